using StruOM.Geometry;
using StruOM.Materials;
using System.Drawing;

namespace StruOM
{
    /// <summary>
    /// Side of the foundation a rebar layer lies at (numbers = Ng.Reinf.Zone).
    /// </summary>
    public enum FoundationSide
    {
        Undefined = 0,
        Bottom = 1,
        Top = 2,
    }

    /// <summary>
    /// A layer of parallel rebars. Sizes in mm.
    /// </summary>
    public class Layer : IdElement
    {
        /// <summary>
        /// The bar diameters offered [mm].
        /// </summary>
        public static IEnumerable<int> UsableDiameters => new[] { 6, 8, 10, 12, 14, 16, 20, 25, 32, 40 };

        public Layer()
        {
        }

        public Layer(double diameter, double spacing, double concreteCover, double sideCover, Material material, FoundationSide zone, string name)
        {
            Diameter = diameter;
            Spacing = spacing;
            ConcreteCover = concreteCover;
            SideCover = sideCover;
            Material = material;
            Zone = zone;
            Id = new Id { Name = name };
        }

        public Id Id { get; set; } = new Id();

        /// <summary>Bar diameter [mm].</summary>
        public double Diameter { get; set; }

        /// <summary>Distance between the bar axes [mm].</summary>
        public double Spacing { get; set; }

        /// <summary>Cover perpendicular to the layer [mm].</summary>
        public double ConcreteCover { get; set; }

        /// <summary>Cover in the plane of the layer [mm].</summary>
        public double SideCover { get; set; }

        public FoundationSide Zone { get; set; }

        public Material Material { get; set; }

        public Color Color { get; set; }
    }

    /// <summary>
    /// A rebar layer laid in a direction.
    /// </summary>
    public class Rebar
    {
        public Rebar()
        {
        }

        public Rebar(Vector3d dir, Layer layer)
        {
            Direction = dir;
            Layer = layer;
        }

        public Layer Layer { get; set; }

        public Vector3d Direction { get; set; }
    }

    /// <summary>
    /// The rebars of a foundation.
    /// </summary>
    public class Reinforcement
    {
        public List<Rebar> Rebars { get; set; } = new List<Rebar>();

        /// <summary>
        /// The rebars parallel to X; true if there are any.
        /// </summary>
        public bool HaveRebarsInXDir(out List<Rebar> rebars) => HaveRebarsIn(Vector3d.UnitX, out rebars);

        /// <summary>
        /// The rebars parallel to Y; true if there are any.
        /// </summary>
        public bool HaveRebarsInYDir(out List<Rebar> rebars) => HaveRebarsIn(Vector3d.UnitY, out rebars);

        private bool HaveRebarsIn(Vector3d dir, out List<Rebar> rebars)
        {
            rebars = Rebars.Where(r => r.Direction.IsParallel(dir) != 0).ToList();
            return rebars.Count > 0;
        }
    }
}
