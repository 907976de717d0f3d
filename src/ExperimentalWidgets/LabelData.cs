/*
 * Describes text labels placed at 3D points with a font, size and color, plus a list wrapper that
 * collects them.
 */
namespace SimplexGh
{
  using System.Collections.Generic;
  using Rhino.Geometry;
  using System.Drawing;

  public class LabelData
  {
    public string Text { get; set; }
    public Point3d Position { get; set; }
    /// <summary>
    /// Defaults apply unless changed: this font, size 10, and black text unless the color
    /// constructor is used.
    /// </summary>
    public string FontName { get; set; } = "Segoe UI Variable Small";
    public double FontSize { get; set; } = 10;
    public Color FontColor { get; set; } = Color.Black;
    public LabelData(string text, Point3d position) { Text = text; Position = position; }
    public LabelData(string text, Point3d position, Color color) { Text = text; Position = position; FontColor = color; }
  }

  public class LabelDataList
  {
    public List<LabelData> Labels { get; set; }
    public LabelDataList() { Labels = new List<LabelData>(); }
    public LabelDataList(List<LabelData> labels) { Labels = labels; }
    /// <summary>
    /// Appends to Labels as is, so a wrapper built from a null list has nothing to add to.
    /// </summary>
    public void Add(LabelData label) { Labels.Add(label); }
  }
}
