// Stand-in for RhinoCommon (the Rhino 3D SDK), written from the plug-in's calls:
// the viewport drawing of Rhino.Display. There is no viewport here: the pipeline records each draw call.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Display
{
    /// <summary>How points are drawn.</summary>
    public enum PointStyle
    {
        RoundSimple,
    }

    /// <summary>A shaded-surface material: diffuse colour and transparency (0 opaque, 1 invisible).</summary>
    public class DisplayMaterial
    {
        public DisplayMaterial(Color diffuse, double transparency)
        {
            Diffuse = diffuse;
        }

        internal Color Diffuse { get; }
    }

    /// <summary>A pen for outlines.</summary>
    public class DisplayPen
    {
        public Color Color { get; set; }
        public float Thickness { get; set; }
    }

    /// <summary>A text placed in 3d on a plane.</summary>
    public class Text3d
    {
        public Text3d(string text)
        {
            Text = text;
        }

        internal string Text { get; }
        public double Height { get; set; } = 1.0;
        public string FontFace { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public Plane TextPlane { get; set; } = Plane.WorldXY;
        public TextHorizontalAlignment HorizontalAlignment { get; set; }
        public TextVerticalAlignment VerticalAlignment { get; set; }
    }

    /// <summary>A view of the scene: its name ("Top", "Front", "Perspective", ...) and camera frame.</summary>
    public class RhinoViewport
    {
        public string Name { get; } = "Top";
        public Point3d CameraLocation { get; } = new Point3d(0, 0, 100);
        public Vector3d CameraX { get; } = Vector3d.XAxis;
        public Vector3d CameraY { get; } = Vector3d.YAxis;
    }

    /// <summary>
    /// Draws into a viewport. This stand-in draws nothing: every Draw* call appends one line to Records,
    /// "Method Geometry A,R,G,B" plus " \"text\"" when the call carries a text (line breaks written as \n),
    /// e.g. <c>DrawMeshShaded Mesh 255,128,128,128</c>, <c>DrawPoints Point3d[2] 255,211,211,211</c>,
    /// <c>Draw2dText Point2d 255,40,40,40 "Project\nModel"</c>.
    /// </summary>
    public class DisplayPipeline
    {
        public List<string> Records { get; } = new List<string>();

        private void Record(string method, string geometry, Color color, string text = null)
        {
            string line = $"{method} {geometry} {color.A},{color.R},{color.G},{color.B}";
            if (text != null)
                line += " \"" + text.Replace("\r", "").Replace("\n", "\\n") + "\"";
            Records.Add(line);
        }

        private static string Points(IEnumerable<Point3d> points) => $"Point3d[{points.Count()}]";

        public void DrawMeshShaded(Mesh mesh, DisplayMaterial material) => Record(nameof(DrawMeshShaded), nameof(Mesh), material.Diffuse);

        public void DrawMeshWires(Mesh mesh, Color color) => Record(nameof(DrawMeshWires), nameof(Mesh), color);

        public void DrawHatch(Hatch hatch, Color hatchColor, DisplayPen boundary, Color backgroundFillColor) =>
            Record(nameof(DrawHatch), nameof(Hatch), hatchColor);

        public void DrawHatch(Hatch hatch, Color hatchColor, Color boundaryColor) => Record(nameof(DrawHatch), nameof(Hatch), hatchColor);

        public void DrawDot(TextDot dot, Color fillColor, Color textColor, Color borderColor) =>
            Record(nameof(DrawDot), nameof(TextDot), fillColor, dot.Text);

        public void Draw2dText(string text, Color color, Point2d screenCoordinate, bool middleJustified, int height, string fontface) =>
            Record(nameof(Draw2dText), nameof(Point2d), color, text);

        public void Draw3dText(Text3d text, Color color) => Record(nameof(Draw3dText), nameof(Text3d), color, text.Text);

        public void Draw3dText(string text, Color color, Plane textPlane, double height, string fontface) =>
            Record(nameof(Draw3dText), nameof(Plane), color, text);

        public void DrawCurve(Curve curve, Color color, int thickness) => Record(nameof(DrawCurve), curve.GetType().Name, color);

        public void DrawArrowHead(Point3d tip, Vector3d direction, Color color, double screenSize, double worldSize) =>
            Record(nameof(DrawArrowHead), nameof(Point3d), color);

        public void DrawPatternedPolyline(IEnumerable<Point3d> points, Color color, int pattern, int thickness, bool close) =>
            Record(nameof(DrawPatternedPolyline), Points(points), color);

        public void DrawPoints(IEnumerable<Point3d> points, PointStyle style, float radius, Color color) =>
            Record(nameof(DrawPoints), Points(points), color);
    }

    /// <summary>The arguments of a conduit's draw callback.</summary>
    public class DrawEventArgs : System.EventArgs
    {
        internal DrawEventArgs(DisplayPipeline display)
        {
            Display = display;
        }

        public DisplayPipeline Display { get; }
    }

    /// <summary>Draws extra content into the viewports while Enabled.</summary>
    public class DisplayConduit
    {
        private static readonly List<DisplayConduit> _enabledConduits = new List<DisplayConduit>();
        private bool _enabled;

        public bool Enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;

                _enabled = value;
                if (value)
                    _enabledConduits.Add(this);
                else
                    _enabledConduits.Remove(this);
            }
        }

        protected virtual void DrawForeground(DrawEventArgs e)
        {
        }

        /// <summary>
        /// Stand-in only (Rhino calls the conduits itself when it redraws a viewport): the host calls this to draw
        /// every enabled conduit's foreground into the pipeline.
        /// </summary>
        public static void DrawAll(DisplayPipeline pipeline)
        {
            var e = new DrawEventArgs(pipeline);
            foreach (var conduit in _enabledConduits.ToList())
                conduit.DrawForeground(e);
        }
    }
}
