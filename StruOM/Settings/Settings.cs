namespace StruOM.Settings
{
    /// <summary>National annex of the Eurocodes.</summary>
    public enum Annex
    {
        Undefined,
        Denmark,
        Finland,
        Norway,
        NorwayII,
        Sweden,
        Other,
    }

    /// <summary>Consequence class (EN 1990 Annex B).</summary>
    public enum ConsequenceClass
    {
        Undefined,
        CC1,
        CC2,
        CC3,
    }

    /// <summary>Reliability class (EN 1990 Annex B).</summary>
    public enum ReliabilityClass
    {
        Undefined,
        RC1,
        RC2,
        RC3,
    }

    /// <summary>Exposure class (EN 1992-1-1 Table 4.1).</summary>
    public enum ExposureClass
    {
        Undefined,
        X0,
        XC1,
        XC2,
        XC3,
        XC4,
        XD1,
        XD2,
        XD3,
        XS1,
        XS2,
        XS3,
        XF1,
        XF2,
        XF3,
        XF4,
        XA1,
        XA2,
        XA3,
    }

    /// <summary>Design working life [years] (EN 1990 2.3).</summary>
    public enum LifeCategory
    {
        Undefined,
        L50,
        L100,
    }

    /// <summary>Code settings; defaults as the Settings component: Denmark, CC2, RC2.</summary>
    public class CodeSettings
    {
        public Annex NationalAnnex { get; set; } = Annex.Denmark;
        public ConsequenceClass ConsequenceClass { get; set; } = ConsequenceClass.CC2;
        public ReliabilityClass ReliabilityClass { get; set; } = ReliabilityClass.RC2;
    }

    /// <summary>Code, concrete and soil settings, each defaulting to the components' defaults.</summary>
    public class CalculationSettings
    {
        public CodeSettings CodeSettings { get; set; } = new CodeSettings();
        public Concrete.ConcreteSettings ConcreteSettings { get; set; } = new Concrete.ConcreteSettings();
        public Soil.SoilSettings SoilSettings { get; set; } = new Soil.SoilSettings();
    }

    /// <summary>Settings of a project.</summary>
    public class ProjectSettings
    {
        public ProjectSettings(CalculationSettings calculationSettings)
        {
            CalculationSettings = calculationSettings;
        }

        public CalculationSettings CalculationSettings { get; set; }
    }
}
