/*
 * Groups menu sliders for display scales and exposes each slider's current value as a scale.
 */
namespace SimplexGh
{
  using UI = SimplexGh.UIWidgets;

  public class SliderParamServer
  {
    /// <summary>
    /// Each scale reads Value from its slider when called. Every slider must therefore be assigned
    /// first, because the constructor leaves them all null.
    /// </summary>
    public double TextOverlayScale { get { return TextOverlay.Value; } }
    public double LoadValuesScale { get { return LoadValues.Value; } }
    public double ForcesScale { get { return Forces.Value; } }
    public double LabelTextScale { get { return LabelText.Value; } }
    public double StratumNameScale { get { return StratumName.Value; } }
    public double SoilXScale { get { return SoilX.Value; } }
    public double SoilYScale { get { return SoilY.Value; } }
    public UI.MenuSlider TextOverlay { get; set; }
    public UI.MenuSlider LoadValues { get; set; }
    public UI.MenuSlider Forces { get; set; }
    public UI.MenuSlider LabelText { get; set; }
    public UI.MenuSlider StratumName { get; set; }
    public UI.MenuSlider SoilX { get; set; }
    public UI.MenuSlider SoilY { get; set; }
    public SliderParamServer() { }
  }
}
