namespace StruOM.Settings.Concrete
{
    /// <summary>Soil pressure distribution used for the section forces in the concrete.</summary>
    public enum FoundationDistribution
    {
        Undefined,
        Elastic,
    }

    /// <summary>How the foundation is made.</summary>
    public enum Fabrication
    {
        Undefined,
        InSitu,
        PrefabElement,
    }

    /// <summary>Settings of the concrete calculations; defaults as the ConcreteSettings component.</summary>
    public class ConcreteSettings
    {
        /// <summary>Convergence criterion of the crack calculations.</summary>
        public double CrackConvergence { get; set; } = 0.001;
        public FoundationDistribution FoundationDistribution { get; set; } = FoundationDistribution.Elastic;
        public Fabrication Fabrication { get; set; } = Fabrication.InSitu;
        public bool CrackedInShear { get; set; }
        public bool LowStrengthVariation { get; set; }
        public bool ConsiderMinReinforcement { get; set; } = true;
        public bool DssseMethod { get; set; }
        public ExposureClass ExposureClass { get; set; } = ExposureClass.XS2;
        public LifeCategory LifeCategory { get; set; } = LifeCategory.L100;
    }
}
