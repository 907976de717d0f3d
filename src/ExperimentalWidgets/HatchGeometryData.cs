/*
 * Holds hatches with one color each, kept in two parallel lists.
 */
namespace SimplexGh
{
  using Rhino.Geometry;
  using System.Collections.Generic;
  using System.Drawing;

  public class HatchGeometryData
  {
    public List<Hatch> Geometry { get; set; }
    public List<Color> Colors { get; set; }
    public HatchGeometryData(Hatch geometry, Color color) { Geometry = new List<Hatch>() { geometry }; Colors = new List<Color>() { color }; }
    public HatchGeometryData(List<Hatch> geometry, List<Color> color) { Geometry = geometry; Colors = color; }
    /// <summary>
    /// Appends to both lists together so Colors[i] stays the color of Geometry[i], creating either
    /// list first if it is missing. The list constructor stores both lists as given, so the pairing
    /// there depends on the caller.
    /// </summary>
    public void Add(Hatch geometry, Color color) { if (Geometry == null) Geometry = new List<Hatch>(); Geometry.Add(geometry); if (Colors == null) Colors = new List<Color>(); Colors.Add(color); }
  }
}
