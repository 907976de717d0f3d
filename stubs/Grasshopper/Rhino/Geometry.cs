// Stand-in for RhinoCommon (the Rhino 3D SDK), written from the plug-in's calls:
// points, vectors, intervals, planes and boxes of Rhino.Geometry, with real vector math.

namespace Rhino.Geometry
{
    /// <summary>A point in 2d screen space (its coordinates are not kept: nothing reads them back).</summary>
    public struct Point2d
    {
        public Point2d(double x, double y)
        {
        }
    }

    /// <summary>A point in 3d space.</summary>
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

        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        internal double DistanceTo(Point3d other) => (this - other).Length;
    }

    /// <summary>A vector in 3d space.</summary>
    public struct Vector3d
    {
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);

        internal double Length => System.Math.Sqrt(X * X + Y * Y + Z * Z);
        internal Vector3d Unit => this / Length;

        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator -(Vector3d v) => new Vector3d(-v.X, -v.Y, -v.Z);
        public static Vector3d operator *(Vector3d v, double d) => new Vector3d(v.X * d, v.Y * d, v.Z * d);
        public static Vector3d operator *(double d, Vector3d v) => v * d;
        public static Vector3d operator /(Vector3d v, double d) => new Vector3d(v.X / d, v.Y / d, v.Z / d);

        internal static double Dot(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        internal static Vector3d Cross(Vector3d a, Vector3d b) =>
            new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        /// <summary>1 when parallel, -1 when anti-parallel, 0 otherwise (1 degree tolerance; a zero vector gives 0).</summary>
        public int IsParallelTo(Vector3d other)
        {
            double lengths = Length * other.Length;
            if (lengths == 0)
                return 0;

            double cos = Dot(this, other) / lengths;
            double tolerance = System.Math.Cos(System.Math.PI / 180);
            return cos >= tolerance ? 1 : cos <= -tolerance ? -1 : 0;
        }
    }

    /// <summary>A numeric domain from T0 to T1 (T0 may be larger than T1).</summary>
    public struct Interval
    {
        public Interval(double t0, double t1)
        {
            T0 = t0;
            T1 = t1;
        }

        public double T0 { get; }
        public double T1 { get; }
        public double Min => System.Math.Min(T0, T1);
        public double Max => System.Math.Max(T0, T1);

        /// <summary>The value at the normalized parameter t (0 = T0, 1 = T1).</summary>
        internal double ParameterAt(double t) => T0 + t * (T1 - T0);
    }

    /// <summary>An origin with an orthonormal, right-handed frame (Z = X x Y).</summary>
    public struct Plane
    {
        /// <summary>X = unit(xDirection), Y = unit(yDirection made perpendicular to X), Z = X x Y.</summary>
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            Origin = origin;
            XAxis = xDirection.Unit;
            YAxis = (yDirection - XAxis * Vector3d.Dot(yDirection, XAxis)).Unit;
            ZAxis = Vector3d.Cross(XAxis, YAxis);
        }

        /// <summary>Z = unit(normal); X and Y are an orthonormal pair perpendicular to it.</summary>
        public Plane(Point3d origin, Vector3d normal)
        {
            Origin = origin;
            ZAxis = normal.Unit;
            var helper = System.Math.Abs(ZAxis.Z) < 0.9 ? Vector3d.ZAxis : Vector3d.XAxis;
            XAxis = Vector3d.Cross(helper, ZAxis).Unit;
            YAxis = Vector3d.Cross(ZAxis, XAxis);
        }

        public Plane(Plane other)
        {
            Origin = other.Origin;
            XAxis = other.XAxis;
            YAxis = other.YAxis;
            ZAxis = other.ZAxis;
        }

        public static Plane WorldXY => new Plane(new Point3d(0, 0, 0), Vector3d.XAxis, Vector3d.YAxis);

        public Point3d Origin { get; set; }
        public double OriginX => Origin.X;
        public double OriginY => Origin.Y;
        public double OriginZ => Origin.Z;
        public Vector3d XAxis { get; }
        public Vector3d YAxis { get; }
        internal Vector3d ZAxis { get; }

        /// <summary>Origin + u X + v Y + w Z.</summary>
        internal Point3d PointAt(double u, double v, double w = 0) => Origin + XAxis * u + YAxis * v + ZAxis * w;
    }

    /// <summary>An axis-aligned box given by its corners (not kept: nothing reads them back); Empty is the invalid box.</summary>
    public struct BoundingBox
    {
        public BoundingBox(Point3d min, Point3d max)
        {
        }

        public static BoundingBox Empty => default;
    }

    /// <summary>A box spanned by three intervals along the axes of a plane.</summary>
    public struct Box
    {
        public Box(Plane basePlane, Interval xSize, Interval ySize, Interval zSize)
        {
            Plane = basePlane;
            X = xSize;
            Y = ySize;
            Z = zSize;
        }

        internal Plane Plane { get; }
        internal Interval X { get; }
        internal Interval Y { get; }
        internal Interval Z { get; }

        /// <summary>The point at normalized parameters (0 = T0, 1 = T1 of each interval): PointAt(1, 0, 1) = (x.T1, y.T0, z.T1).</summary>
        public Point3d PointAt(double x, double y, double z) =>
            Plane.PointAt(X.ParameterAt(x), Y.ParameterAt(y), Z.ParameterAt(z));
    }

    /// <summary>A rectangle spanned by two intervals along the X and Y axes of a plane.</summary>
    public struct Rectangle3d
    {
        public Rectangle3d(Plane plane, Interval xSize, Interval ySize)
        {
            Plane = plane;
            X = xSize;
            Y = ySize;
        }

        internal Plane Plane { get; }
        internal Interval X { get; }
        internal Interval Y { get; }

        /// <summary>The point at normalized parameters (0 = T0, 1 = T1 of each interval).</summary>
        public Point3d PointAt(double x, double y) => Plane.PointAt(X.ParameterAt(x), Y.ParameterAt(y));

        /// <summary>Corners counter-clockwise: 0 = (x0, y0), 1 = (x1, y0), 2 = (x1, y1), 3 = (x0, y1).</summary>
        public Point3d Corner(int index) => index switch
        {
            0 => PointAt(0, 0),
            1 => PointAt(1, 0),
            2 => PointAt(1, 1),
            3 => PointAt(0, 1),
            _ => throw new System.ArgumentOutOfRangeException(nameof(index)),
        };

        /// <summary>The outline: a closed polyline curve through corners 0, 1, 2, 3 and back to 0.</summary>
        public NurbsCurve ToNurbsCurve() => new NurbsCurve(new[] { Corner(0), Corner(1), Corner(2), Corner(3), Corner(0) });
    }

    /// <summary>A cylinder on BasePlane (axis = its Z) from Height1 to Height2 along the axis.</summary>
    public struct Cylinder
    {
        public Plane BasePlane { get; set; }
        public double Radius { get; set; }
        public double Height1 { get; set; }
        public double Height2 { get; set; }
    }
}
