/*
 * Hosts four sub-components behind one switchable component that is kept out of the toolbar.
 * RegisterEvaluationUnits fills the sub-component list, and each sub-component then adds its own
 * unit to the manager. SolveInstance passes the data access to the sub-component whose name
 * matches the active unit and turns its message into a runtime message. Load notifications are
 * forwarded to every sub-component.
 */
namespace SimplexGh
{
  using System;
  using System.Collections.Generic;
  using GH = Grasshopper.Kernel;
  using UI = SimplexGh.UIWidgets;

  public class SoilMtrl_OBSOLETE_1_1_0 : UI.GH_SwitcherComponent
  {
    // Evaluation units (EU)
    private List<UI.SubComponent> _subcomponents = new List<UI.SubComponent>();


    public SoilMtrl_OBSOLETE_1_1_0() : base("SoilMtrl", "SoilMtrl", "Create a soil material for Boreholes.", SimplexPluginInfo.Name, RibbonLayout.Foundation)
    {
      Hidden = true;
      Message = Category;
    }

    public override GH.GH_Exposure Exposure => GH.GH_Exposure.hidden;

    public override string UnitMenuName => "SoilMtrl";

    protected override System.Drawing.Bitmap Icon => Properties.Resources.soil_material;

    /// <summary>
    /// Reads the first registered sub-component, so it relies on RegisterEvaluationUnits having
    /// already filled the list.
    /// </summary>
    protected override string DefaultEvaluationUnit => _subcomponents[0].name();

    public override Guid ComponentGuid => new Guid("{153C1E3F-C8FB-47D1-B6D4-982CD78B1F4B}");

    protected override void RegisterInputParams(GH.GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Name", "Name", "Name of the soil material.", GH.GH_ParamAccess.item);
      pManager[pManager.ParamCount - 1].Optional = true;

      // Falls back to Linear when unconnected.
      pManager.AddTextParameter("MaterialModel", "Model", "Only `Linear` is allowed at this stage.", GH.GH_ParamAccess.item, "Linear");
      pManager[pManager.ParamCount - 1].Optional = true;
      pManager.HideParameter(pManager.ParamCount - 1);
    }

    protected override void RegisterOutputParams(GH.GH_Component.GH_OutputParamManager pManager)
    {
      pManager.RegisterParam(new GH.Parameters.Param_GenericObject(), "Soil", "Soil", "Soil material for Boreholes.");
    }

    // Creates all evaluation units for the component
    // and adds them to the component menu through the provided UIWidgets.EvaluationUnitManager instance.
    protected  override void RegisterEvaluationUnits(UI.EvaluationUnitManager mngr)
    {
      _subcomponents.Add(new SoilDrained_OBSOLETE_1_1_0());
      _subcomponents.Add(new SoilUnDrained_OBSOLETE_1_1_0());
      _subcomponents.Add(new SoilCombined_OBSOLETE_1_1_0());
      _subcomponents.Add(new SoilRock_OBSOLETE_1_1_0());

      foreach (var unit in _subcomponents)
      {
        unit.registerEvaluationUnits(mngr);
      }
    }

    protected override void OnComponentLoaded()
    {
      base.OnComponentLoaded();

      foreach (var unit in _subcomponents)
      {
        unit.OnComponentLoaded();
      }
    }

    protected override void SolveInstance(GH.IGH_DataAccess DA, UI.EvaluationUnit unit)
    {
      // With no active unit nothing is computed and the output stays empty.
      if (unit == null)
        return;

      foreach (var subcomponent in _subcomponents)
      {
        if (unit.Name.Equals(subcomponent.name()))
        {
          subcomponent.SolveInstance(DA, out string message, out GH.GH_RuntimeMessageLevel level);
          // An empty message means the sub-component had nothing to report, so no runtime message
          // is added.
          if (message != "")
            AddRuntimeMessage(level, message);
          return;
        }
      }
      // Reached only when no sub-component's name matches the active unit.
      throw new Exception("Invalid sub-component");
    }

    public override void AppendAdditionalMenuItems(System.Windows.Forms.ToolStripDropDown menu)
    {
      base.AppendAdditionalMenuItems(menu);
    }

    private void Menu_ActivateUnit(object sender, EventArgs e)
    {
      try
      {
        var clickedItem = (System.Windows.Forms.ToolStripMenuItem)sender;
        var unit = (UI.EvaluationUnit)clickedItem.Tag;
        if (unit != null)
        {
          // Switches to the unit stored in the clicked menu item's Tag; a null Tag is ignored.
          SwitchUnit(unit, true, true);
        }
      }
      catch(Exception)
      {
        throw;
      }
    }
  }
}
