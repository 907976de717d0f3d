/*
 * Holds a list of points with one color for drawing a contour.
 */
namespace SimplexGh
{
  using Rhino.Geometry;
  using System.Collections.Generic;
  using System.Drawing;

  public class ContourGeometryData
  {
    public List<Point3d> Geometry { get; set; }
    public Color Color { get; set; }
    public ContourGeometryData(List<Point3d> geometry, Color color) { Geometry = geometry; Color = color; }
    /// <summary>
    /// Creates the list on first use, so Add works even if the constructor was given null.
    /// </summary>
    public void Add(Point3d geometry) { if (Geometry == null) Geometry = new List<Point3d>(); Geometry.Add(geometry); }
  }
}
