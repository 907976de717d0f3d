// Stand-in for RhinoCommon (the Rhino 3D SDK), written from the plug-in's calls:
// lines, arcs, polylines, hatches and text dots of Rhino.Geometry.
// Every curve here is parameterized by arc length: its domain is [0, GetLength()].
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    /// <summary>A curve with the domain [0, length].</summary>
    public abstract class Curve
    {
        /// <summary>Relative tolerance of the divisions: 1.4 / 0.1 = 13.999... still counts as 14 segments.</summary>
        private const double DivisionTolerance = 1e-9;

        public abstract double GetLength();

        /// <summary>The unit tangent at parameter t.</summary>
        public abstract Vector3d TangentAt(double t);

        internal abstract Point3d PointAt(double t);

        public Point3d PointAtEnd => PointAt(GetLength());
        public Vector3d TangentAtEnd => TangentAt(GetLength());

        public virtual bool TryGetArc(out Arc arc)
        {
            arc = default;
            return false;
        }

        /// <summary>
        /// Points every segmentLength from the start. With includeEnds the start is included, and the end when the
        /// length is a whole number of segments; without it neither end is. Returns the parameters of the points.
        /// </summary>
        public double[] DivideByLength(double segmentLength, bool includeEnds, out Point3d[] points)
        {
            var parameters = new List<double>();
            if (segmentLength > 0)
            {
                double length = GetLength();
                double ratio = length / segmentLength;
                int count = (int)System.Math.Floor(ratio + DivisionTolerance);
                bool endIsDivision = System.Math.Abs(ratio - count) < DivisionTolerance;

                int last = endIsDivision && !includeEnds ? count - 1 : count;
                for (int i = includeEnds ? 0 : 1; i <= last; i++)
                    parameters.Add(i == count && endIsDivision ? length : i * segmentLength);
            }

            points = parameters.Select(PointAt).ToArray();
            return parameters.ToArray();
        }

        /// <summary>segmentCount equal segments: segmentCount + 1 points with includeEnds, segmentCount - 1 without.</summary>
        public double[] DivideByCount(int segmentCount, bool includeEnds, out Point3d[] points)
        {
            var parameters = new List<double>();
            double length = GetLength();
            for (int i = includeEnds ? 0 : 1; i <= (includeEnds ? segmentCount : segmentCount - 1); i++)
                parameters.Add(length * i / segmentCount);

            points = parameters.Select(PointAt).ToArray();
            return parameters.ToArray();
        }
    }

    /// <summary>A straight segment from one point to another.</summary>
    public class LineCurve : Curve
    {
        private readonly Point3d _from;
        private readonly Point3d _to;

        public LineCurve(Point3d from, Point3d to)
        {
            _from = from;
            _to = to;
        }

        public override double GetLength() => _from.DistanceTo(_to);

        public override Vector3d TangentAt(double t) => (_to - _from).Unit;

        internal override Point3d PointAt(double t)
        {
            double length = GetLength();
            return length == 0 ? _from : _from + (_to - _from) * (t / length);
        }
    }

    /// <summary>A circular arc: centred on the plane origin, from Origin + Radius X counter-clockwise about Z through Angle.</summary>
    public struct Arc
    {
        public Arc(Plane plane, double radius, double angleRadians)
        {
            Plane = plane;
            Radius = radius;
            Angle = angleRadians;
        }

        internal Plane Plane { get; }
        internal double Radius { get; }
        internal double Angle { get; }
        public double Diameter => 2 * Radius;
    }

    /// <summary>A curve along an arc.</summary>
    public class ArcCurve : Curve
    {
        private readonly Arc _arc;

        public ArcCurve(Arc arc)
        {
            _arc = arc;
        }

        public override double GetLength() => _arc.Radius * _arc.Angle;

        public override Vector3d TangentAt(double t)
        {
            double a = t / _arc.Radius;
            return _arc.Plane.XAxis * -System.Math.Sin(a) + _arc.Plane.YAxis * System.Math.Cos(a);
        }

        internal override Point3d PointAt(double t)
        {
            double a = t / _arc.Radius;
            return _arc.Plane.PointAt(_arc.Radius * System.Math.Cos(a), _arc.Radius * System.Math.Sin(a));
        }

        public override bool TryGetArc(out Arc arc)
        {
            arc = _arc;
            return true;
        }
    }

    /// <summary>A curve through points joined by straight spans (degree 1), as polylines and rectangles give.</summary>
    public class NurbsCurve : Curve
    {
        private readonly Point3d[] _points;

        internal NurbsCurve(IEnumerable<Point3d> points)
        {
            _points = points.ToArray();
        }

        public override double GetLength()
        {
            double length = 0;
            for (int i = 1; i < _points.Length; i++)
                length += _points[i - 1].DistanceTo(_points[i]);
            return length;
        }

        public override Vector3d TangentAt(double t)
        {
            int i = Span(ref t);
            return (_points[i + 1] - _points[i]).Unit;
        }

        internal override Point3d PointAt(double t)
        {
            int i = Span(ref t);
            return _points[i] + (_points[i + 1] - _points[i]).Unit * t;
        }

        /// <summary>The span holding the arc length t (the last one past the end); t becomes the length into that span.</summary>
        private int Span(ref double t)
        {
            int i = 0;
            for (; i < _points.Length - 2; i++)
            {
                double span = _points[i].DistanceTo(_points[i + 1]);
                if (t <= span)
                    break;
                t -= span;
            }
            return i;
        }
    }

    /// <summary>An ordered list of points.</summary>
    public class Polyline : List<Point3d>
    {
        public Polyline(IEnumerable<Point3d> collection)
            : base(collection)
        {
        }

        public NurbsCurve ToNurbsCurve() => new NurbsCurve(this);
    }

    /// <summary>A hatch pattern filling the region inside a closed boundary curve.</summary>
    public class Hatch
    {
        private Hatch()
        {
        }

        /// <summary>One hatch when the curve is closed (its ends within tolerance), none otherwise.</summary>
        public static Hatch[] Create(Curve curve, int hatchPatternIndex, double rotationRadians, double scale, double tolerance)
        {
            // The pattern index, rotation and scale are ignored in this stub. RhinoCommon lays out
            // the hatch with them.
            bool closed = curve != null && curve.GetLength() > 0 && curve.PointAt(0).DistanceTo(curve.PointAtEnd) <= tolerance;
            return closed ? new[] { new Hatch() } : new Hatch[0];
        }
    }

    /// <summary>A text label at a point, drawn facing the screen.</summary>
    public class TextDot
    {
        /// <summary>
        /// The location is not kept in this stub. RhinoCommon's TextDot holds it as Point.
        /// </summary>
        public TextDot(string text, Point3d location)
        {
            Text = text;
        }

        internal string Text { get; }
        public string FontFace { get; set; }
        public int FontHeight { get; set; }
    }
}
