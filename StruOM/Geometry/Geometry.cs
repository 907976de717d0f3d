/*
 * Immutable point and vector value types in metres, whose components are set only by constructor.
 * Vector3d.IsParallel compares directions by the cosine of the angle between two vectors, using a
 * one-degree tolerance.
 */
namespace StruOM.Geometry
{
    /// <summary>
    /// A point [m].
    /// </summary>
    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    /// <summary>
    /// A vector.
    /// </summary>
    public struct Vector3d
    {
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3d UnitX => new Vector3d(1, 0, 0);
        public static Vector3d UnitY => new Vector3d(0, 1, 0);
        public static Vector3d UnitZ => new Vector3d(0, 0, 1);

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        /// <summary>
        /// 1 if parallel to <paramref name="other"/>, -1 if antiparallel, 0 otherwise (within 1 degree; 0 for a zero vector).
        /// </summary>
        public int IsParallel(Vector3d other)
        {
            // Multiplying the squared lengths under one root gives |a|·|b| with a single square
            // root.
            var lengths = Math.Sqrt((X * X + Y * Y + Z * Z) * (other.X * other.X + other.Y * other.Y + other.Z * other.Z));
            // A zero-length vector has no direction, so it returns 0 here instead of dividing by
            // zero.
            if (lengths == 0)
                return 0;
            var cos = (X * other.X + Y * other.Y + Z * other.Z) / lengths;
            // cos 1° ≈ 0.99985; UnitX against (1, 0.01, 0) gives cos ≈ 0.99995, so the result is
            // 1.
            var limit = Math.Cos(Math.PI / 180);
            return cos >= limit ? 1 : cos <= -limit ? -1 : 0;
        }
    }
}
