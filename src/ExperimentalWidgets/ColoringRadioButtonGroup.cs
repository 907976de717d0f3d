/*
 * A radio button group that turns its single selected button into a coloring mode.
 */
namespace SimplexGh
{
  using System;
  using UI = SimplexGh.UIWidgets;

  public class ColoringRadioButtonGroup : UI.MenuRadioButtonGroup
  {
    public ColoringMode Mode
    {
      get
      {
        var active = GetActive();
        // Zero or several active buttons throw. A single active button whose name is not one of
        // the three listed falls back to ByElement.
        if ((active == null) || (active.Count != 1))
          throw new InvalidOperationException("This ColoringRadioButtonGroup cannot be null and must have only one active button!");

        return active[0].Name switch
        {
          "ByElement" => ColoringMode.ByElement,
          "ByID" => ColoringMode.ByID,
          "ByMaterial" => ColoringMode.ByMaterial,
          _ => ColoringMode.ByElement
        };
      }
    }
    public ColoringRadioButtonGroup(int index = 0, string id = "") : base(index, id) { }
  }
}
