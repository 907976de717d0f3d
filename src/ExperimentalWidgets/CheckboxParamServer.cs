/*
 * Groups menu checkboxes for display options and exposes each checkbox's on/off state as a Render
 * flag.
 */
namespace SimplexGh
{
  using UI = SimplexGh.UIWidgets;

  public class CheckboxParamServer
  {
    /// <summary>
    /// Each Render flag reads Active from its checkbox at call time. Every checkbox must therefore
    /// be assigned before its flag is read, because the constructor leaves all of them null.
    /// </summary>
    public bool RenderTextOverlay { get { return TextOverlay.Active; } }
    public bool RenderElemID { get { return ElemID.Active; } }
    public bool RenderLoadValues { get { return LoadValues.Active; } }
    public bool RenderForces { get { return Forces.Active; } }
    public bool RenderMatName { get { return MatName.Active; } }
    public bool RenderReinf { get { return Reinf.Active; } }
    public bool RenderGhostReinf { get { return GhostReinf.Active; } }
    public bool RenderSoil { get { return Soil.Active; } }
    public UI.MenuCheckBox TextOverlay { get; set; }
    public UI.MenuCheckBox ElemID { get; set; }
    public UI.MenuCheckBox LoadValues { get; set; }
    public UI.MenuCheckBox Forces { get; set; }
    public UI.MenuCheckBox MatName { get; set; }
    public UI.MenuCheckBox Reinf { get; set; }
    public UI.MenuCheckBox GhostReinf { get; set; }
    public UI.MenuCheckBox Soil { get; set; }
    public CheckboxParamServer() { }
  }
}
