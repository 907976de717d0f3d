namespace StruOM.Calculate
{
    /// <summary>
    /// A range searched from Min to Max by Step.
    /// </summary>
    public class Interval
    {
        public Interval(double min, double max, double step)
        {
            Min = min;
            Max = max;
            Step = step;
        }

        public double Min { get; set; }
        public double Max { get; set; }
        public double Step { get; set; }
    }

    /// <summary>
    /// Concrete cover and spacing of a rebar layer [mm].
    /// </summary>
    public class CoverAndSpace
    {
        public CoverAndSpace(Guid layerGuid, FoundationSide zone, double concreteCover, double spacing, double sideCover)
        {
            LayerGuid = layerGuid;
            Zone = zone;
            ConcreteCover = concreteCover;
            Spacing = spacing;
            SideCover = sideCover;
        }

        public Guid LayerGuid { get; set; }
        public FoundationSide Zone { get; set; }
        public double ConcreteCover { get; set; }
        public double Spacing { get; set; }
        public double SideCover { get; set; }
    }

    /// <summary>
    /// An auto-design request: foundation size (m) or reinforcement (mm) of an element.
    /// </summary>
    public class AutoDesign
    {
        public bool Active { get; set; }

        public DesignSettings Settings { get; set; }

        /// <summary>
        /// The request message of the calculation service (guids as strings).
        /// </summary>
        public Ng.EndPointArguments.AutoDesign ConvertTo()
        {
            var foundation = Settings?.FoundationSettings;
            var concrete = Settings?.ConcreteSettings;
            var request = new Ng.EndPointArguments.AutoDesign
            {
                Active = Active,
                ElementGuid = Settings?.ElementGuid.ToString() ?? "",
                UtilisationLimit = Settings?.UtilisationLimit ?? 0,
                Width = Convert(foundation?.Width),
                Length = Convert(foundation?.Length),
                Height = Convert(foundation?.Height),
                LengthWidthRatio = foundation?.LengthWidthRatio ?? 0,
                SpacingLimits = Convert(concrete?.SpacingLimits),
                RnfrMatGuid = concrete?.RnfrMatGuid.ToString() ?? "",
            };
            if (concrete != null)
            {
                request.RnfrDia.Add(concrete.RnfrDia);
                request.Distances.Add(concrete.Distances.Select(d => new Ng.EndPointArguments.CoverAndSpace
                {
                    LayerGuid = d.LayerGuid.ToString(), Zone = (Ng.Reinf.Zone)(int)d.Zone, ConcreteCover = d.ConcreteCover, Spacing = d.Spacing, SideCover = d.SideCover,
                }));
            }
            return request;
        }

        private static Ng.EndPointArguments.Interval Convert(Interval interval)
            => interval == null ? null : new Ng.EndPointArguments.Interval { Min = interval.Min, Max = interval.Max, Step = interval.Step };

        public class DesignSettings
        {
            /// <summary>Largest utilisation allowed.</summary>
            public double UtilisationLimit { get; set; }
            public Guid ElementGuid { get; set; }
            public Foundation FoundationSettings { get; set; }
            public Concrete ConcreteSettings { get; set; }
        }

        /// <summary>Sizes tried [m]; LengthWidthRatio 1 keeps the length equal to the width, 0 leaves it free.</summary>
        public class Foundation
        {
            public Interval Width { get; set; }
            public Interval Length { get; set; }
            public Interval Height { get; set; }
            public double LengthWidthRatio { get; set; }
        }

        /// <summary>Bars tried: diameters and spacings [mm] of the bar material, keeping the layers' covers.</summary>
        public class Concrete
        {
            public List<int> RnfrDia { get; set; } = new List<int>();
            public Interval SpacingLimits { get; set; }
            public Guid RnfrMatGuid { get; set; }
            public List<CoverAndSpace> Distances { get; set; } = new List<CoverAndSpace>();
        }
    }
}
