namespace StruOM.Settings.Soil
{
    /// <summary>Design approach (EN 1997-1 2.4.7.3.4).</summary>
    public enum DesignApproach
    {
        Undefined,
        Approach1,
        Approach2,
        Approach3,
    }

    /// <summary>Geotechnical category (EN 1997-1 2.1).</summary>
    public enum GeotechnicalCategory
    {
        Undefined,
        Category1,
        Category2,
        Category3,
    }

    /// <summary>Stress distribution for soil punching to a deeper weak layer.</summary>
    public enum SoilPunching
    {
        Undefined,
        None,
        Type14,
    }

    /// <summary>Settings of the soil calculations; defaults as the SoilSettings component.</summary>
    public class SoilSettings
    {
        public DesignApproach DesignApproach { get; set; } = DesignApproach.Approach3;
        public GeotechnicalCategory GeotechnicalCategory { get; set; } = GeotechnicalCategory.Category2;
        public SoilPunching SoilPunching { get; set; } = SoilPunching.Type14;
        public bool CheckSettlement { get; set; } = true;

        /// <summary>Allowed settlement [m].</summary>
        public double AbsoluteSettlement { get; set; } = 0.020;
        public bool IncludeDepthFactor { get; set; } = true;
        public bool NoWaterInterface { get; set; }
    }
}
