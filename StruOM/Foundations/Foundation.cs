using StruOM.Geometry;
using StruOM.Materials;
using System.Drawing;

namespace StruOM.Foundations
{
    /// <summary>
    /// A foundation with one concrete body on the soil.
    /// </summary>
    public interface ISimpleFoundation
    {
        /// <summary>Centre of the base (bottom face) [m].</summary>
        Point3d Center { get; set; }

        Material Material { get; set; }

        /// <summary>Never null: empty when the foundation has no rebars.</summary>
        Reinforcement Reinforcement { get; set; }

        /// <summary>Height [m].</summary>
        double Height { get; set; }
    }

    /// <summary>
    /// Base of the foundations.
    /// </summary>
    public abstract class Foundation : StructuralElement
    {
        protected Foundation(double height, Point3d center, Material material, string name)
        {
            Height = height;
            Center = center;
            Material = material;
            Id.Name = name;
        }

        public Color Color { get; set; } = Color.FromArgb(150, Color.LightGray);

        /// <summary>Centre of the base (bottom face) [m].</summary>
        public Point3d Center { get; set; }

        public Material Material { get; set; }

        /// <summary>Never null: empty when the foundation has no rebars.</summary>
        public Reinforcement Reinforcement { get; set; } = new Reinforcement();

        /// <summary>Height [m].</summary>
        public double Height { get; set; }

        /// <summary>
        /// Adds the rebars of <paramref name="reinforcement"/> to the foundation's.
        /// </summary>
        public void AddReinforcement(Reinforcement reinforcement)
        {
            if (reinforcement != null)
                Reinforcement.Rebars.AddRange(reinforcement.Rebars);
        }
    }

    /// <summary>
    /// A pad foundation under a column: a rectangle or a circle in plan.
    /// </summary>
    public class PointFoundation : Foundation, ISimpleFoundation
    {
        public PointFoundation(Rectangle shape, double height, Point3d center, Material material)
            : base(height, center, material, "PF")
        {
            Shape = shape;
        }

        /// <summary>
        /// A circular foundation of <paramref name="diameter"/> [m]; <paramref name="subgradeModulus"/> [N/m3]; optional reinforcement.
        /// </summary>
        public PointFoundation(double height, double diameter, Point3d center, Material material, double subgradeModulus, Reinforcement reinforcement)
            : base(height, center, material, "PF")
        {
            Shape = new Circle(diameter);
            SubgradeModulus = subgradeModulus;
            AddReinforcement(reinforcement);
        }

        public Shape Shape { get; set; }

        /// <summary>Subgrade modulus of the soil under the foundation [N/m3], 0 if not given.</summary>
        public double SubgradeModulus { get; set; }
    }

    /// <summary>
    /// A strip foundation under a wall, per metre of length.
    /// </summary>
    public class LineFoundation : Foundation, ISimpleFoundation
    {
        public LineFoundation(double bottomWidth, double topWidth, double height, double topWidthEccentricity, Point3d center, Material material)
            : base(height, center, material, "LF")
        {
            BottomWidth = bottomWidth;
            TopWidth = topWidth;
            TopWidthEccentricity = topWidthEccentricity;
        }

        /// <summary>Width of the base [m].</summary>
        public double BottomWidth { get; set; }

        /// <summary>Width of the wall on top [m].</summary>
        public double TopWidth { get; set; }

        /// <summary>Offset of the wall from the centre in the width direction [m].</summary>
        public double TopWidthEccentricity { get; set; }
    }

    /// <summary>
    /// Plan shape of a point foundation.
    /// </summary>
    public abstract class Shape
    {
    }

    /// <summary>
    /// A rectangular base (width along X, length along Y) with a rectangular column on top [m].
    /// </summary>
    public class Rectangle : Shape
    {
        public Rectangle(double bottomWidth, double bottomLength, double topWidth, double topLength, double topWidthEccentricity, double topLengthEccentricity)
        {
            BottomWidth = bottomWidth;
            BottomLength = bottomLength;
            TopWidth = topWidth;
            TopLength = topLength;
            TopWidthEccentricity = topWidthEccentricity;
            TopLengthEccentricity = topLengthEccentricity;
        }

        public double BottomWidth { get; set; }
        public double BottomLength { get; set; }
        public double TopWidth { get; set; }
        public double TopLength { get; set; }
        public double TopWidthEccentricity { get; set; }
        public double TopLengthEccentricity { get; set; }
    }

    /// <summary>
    /// A circular base [m].
    /// </summary>
    public class Circle : Shape
    {
        public Circle(double diameter)
        {
            Diameter = diameter;
        }

        public double Diameter { get; set; }
    }
}
