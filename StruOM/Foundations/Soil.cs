using StruOM.Geometry;
using StruOM.Materials;
using System.Drawing;

namespace StruOM.Foundations
{
    /// <summary>
    /// A borehole: soil strata from the top down, each from its top level [m] to the next one.
    /// </summary>
    public class Borehole
    {
        /// <summary>
        /// Strata of <paramref name="soilMaterials"/> with the top levels <paramref name="topLevels"/> (one per material, any order) [m].
        /// </summary>
        public Borehole(List<Material> soilMaterials, List<double> topLevels, Point3d position, double groundWaterLevel, double finalGroundLevel)
        {
            if (soilMaterials.Count != topLevels.Count)
                throw new ArgumentException($"The number of soil materials ({soilMaterials.Count}) must match the number of layers ({topLevels.Count}).");

            var order = Enumerable.Range(0, topLevels.Count).OrderByDescending(i => topLevels[i]).ToList();
            Stratums = order.Select(i => soilMaterials[i]).ToList();
            StratumTopLevels = order.Select(i => topLevels[i]).ToList();
            Position = position;
            GroundWaterLevel = groundWaterLevel;
            FinalGroundLevel = finalGroundLevel;
        }

        /// <summary>Stratum materials, top down.</summary>
        public List<Material> Stratums { get; set; }

        /// <summary>Top level of each stratum, top down [m].</summary>
        public List<double> StratumTopLevels { get; set; }

        public Point3d Position { get; set; }

        public double GroundWaterLevel { get; set; }

        public double FinalGroundLevel { get; set; }
    }

    /// <summary>
    /// The soil under the foundation: simple (allowed pressures) or complex (boreholes with strata).
    /// </summary>
    public class Soil
    {
        /// <summary>Depth limit of a simple soil, for display [m].</summary>
        private const double SimpleDepthLimit = -4.0;

        private Soil()
        {
        }

        /// <summary>
        /// Soil checked against allowed pressures [Pa] and a friction coefficient; one stratum named <paramref name="name"/> from the final ground level 0.0 down to -4.0 (no ground water above it).
        /// </summary>
        public static Soil Simple(double ulsPressure, double slsPressure, double friction, string name)
        {
            var stratum = new Material { Name = name, Color = Color.FromArgb(150, Color.SandyBrown) };
            var borehole = new Borehole(new List<Material> { stratum }, new List<double> { 0.0 }, new Point3d(0, 0, 0), SimpleDepthLimit, 0.0);
            return new Soil
            {
                IsSimpleSoil = true,
                UlsPressure = ulsPressure,
                SlsPressure = slsPressure,
                Friction = friction,
                DepthLimit = SimpleDepthLimit,
                FinalGroundLevel = 0.0,
                Boreholes = new List<Borehole> { borehole },
            };
        }

        /// <summary>
        /// Soil of a copy of the borehole's strata down to <paramref name="depthLimit"/>, with the ground water at <paramref name="groundWaterLevel"/> [m].
        /// </summary>
        public static Soil Complex(double depthLimit, double groundWaterLevel, Borehole borehole)
        {
            borehole = borehole.DeepClone();
            borehole.GroundWaterLevel = groundWaterLevel;
            return new Soil
            {
                IsSimpleSoil = false,
                DepthLimit = depthLimit,
                FinalGroundLevel = borehole.FinalGroundLevel,
                Boreholes = new List<Borehole> { borehole },
            };
        }

        public bool IsSimpleSoil { get; set; }

        /// <summary>Allowed ULS pressure of a simple soil [Pa].</summary>
        public double UlsPressure { get; set; }

        /// <summary>Allowed SLS pressure of a simple soil [Pa].</summary>
        public double SlsPressure { get; set; }

        /// <summary>Friction coefficient of a simple soil.</summary>
        public double Friction { get; set; }

        /// <summary>Lowest level of the soil considered [m].</summary>
        public double DepthLimit { get; set; }

        public double FinalGroundLevel { get; set; }

        public List<Borehole> Boreholes { get; set; }
    }
}
