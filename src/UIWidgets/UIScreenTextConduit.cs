using Rhino.Display;
using Rhino.Geometry;
using System.Drawing;

namespace SimplexGh.UIWidgets
{
    /// <summary>
    /// A display conduit that draws texts at screen positions in front of the viewport.
    /// </summary>
    public class UIScreenTextConduit : DisplayConduit, IDisposable
    {
        private readonly List<(string Text, Color Color, Point2d Point, bool MiddleJustified, Font Font)> _texts = new List<(string, Color, Point2d, bool, Font)>();

        /// <summary>
        /// Removes all texts.
        /// </summary>
        public void Clear()
        {
            _texts.Clear();
        }

        /// <summary>
        /// Adds a text drawn at <paramref name="screenPoint"/> (pixels) in the given colour and font.
        /// </summary>
        public void AddText(string text, Color color, Point2d screenPoint, bool middleJustified, Font font)
        {
            _texts.Add((text, color, screenPoint, middleJustified, font));
        }

        protected override void DrawForeground(DrawEventArgs e)
        {
            base.DrawForeground(e);
            foreach (var t in _texts)
            {
                e.Display.Draw2dText(t.Text, t.Color, t.Point, t.MiddleJustified, (int)t.Font.Size, t.Font.Name);
            }
        }

        /// <summary>
        /// Disables the conduit and removes its texts; may be called more than once.
        /// </summary>
        public void Dispose()
        {
            Enabled = false;
            Clear();
        }
    }
}
