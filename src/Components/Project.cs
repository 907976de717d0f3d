/*
 * Builds a foundation project from Grasshopper inputs: metadata, a foundation, a list of loads,
 * soil and calculation settings, with built-in defaults for the optional inputs. It warns when a
 * point or line foundation sits less than 0.3 below the soil's final ground level. It then gathers
 * the loads into a load model and wraps foundation, loads and soil into a model. The output is a
 * single project, with its front-end form attached.
 */
namespace SimplexGh
{
  using System;
  using GH = Grasshopper.Kernel;
  using StruOM;
  using System.Collections.Generic;
  using StruOM.Foundations;
  using StruOM.Loading;
  using StruOM.Geometry;
  using StruOM.Settings;

  public class Project : GH.GH_Component
  {
    public override GH.GH_Exposure Exposure => GH.GH_Exposure.quarternary;

    protected override System.Drawing.Bitmap Icon => Properties.Resources.project;

    public override Guid ComponentGuid => new Guid("{2E647069-126E-478E-975F-2AC1B668AEE6}");

    public Project() : base("Project", "Project", "Create a Simplex Foundation project.", SimplexPluginInfo.Name, RibbonLayout.Project)
    {
      Message = Name + "\n" + Category;
    }

    protected override void RegisterInputParams(GH.GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("ProjectInfo", "Info", "Metadata for a Simplex web application project. For more information, see Simplex application GUI.", GH.GH_ParamAccess.item);
      pManager[pManager.ParamCount - 1].Optional = true;

      pManager.AddGenericParameter("Foundation", "Foundation", "Foundation object.", GH.GH_ParamAccess.item);
      pManager.AddGenericParameter("Loading", "Loading", "Foundation Loading.", GH.GH_ParamAccess.list);

      pManager.AddGenericParameter("Soil", "Soil", "Soil object. By default, the simplified soil check is set.", GH.GH_ParamAccess.item);
      pManager[pManager.ParamCount - 1].Optional = true;

      pManager.AddGenericParameter("Settings", "Settings", "Calculation settings.", GH.GH_ParamAccess.item);
      pManager[pManager.ParamCount - 1].Optional = true;
    }

    protected override void RegisterOutputParams(GH.GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Project", "Project", "Simplex Foundation project.", GH.GH_ParamAccess.item);
    }

    protected override void SolveInstance(GH.IGH_DataAccess DA)
    {
      // Fallback metadata for an empty input 0. The values match the ProjectInfo component's
      // registered defaults and follow its constructor order: name, description, project,
      // location, company, signature, comments.
      var projInfo = new StruOM.ProjectInfo("Sample model", "Default start-up project", "Sample project", "Location", "Company name", "NN", "");
      DA.GetData(0, ref projInfo);

      StruOM.Foundations.Foundation fund = default;
      DA.GetData(1, ref fund);

      var foundLoads = new List<FoundationLoad>();
      DA.GetDataList(2, foundLoads);

      // Fallback soil for the optional input 3; GetData leaves this value unchanged when nothing
      // is connected.
      var soil = StruOM.Foundations.Soil.Simple(300000, 200000, 0.1, "Soil");   
      DA.GetData(3, ref soil);

      var calcSettings = new CalculationSettings();
      DA.GetData(4, ref calcSettings);

      // Foundation level validation
      var foundLevel = 0.0;
      // Only point and line foundations give a level, taken from the Z of their center; any other
      // foundation keeps 0.0 and is still compared below.
      if(fund is ISimpleFoundation)
      {
        foundLevel = fund is StruOM.Foundations.PointFoundation
          ? (fund as StruOM.Foundations.PointFoundation).Center.Z
          : fund is StruOM.Foundations.LineFoundation
          ? (fund as StruOM.Foundations.LineFoundation).Center.Z
          : 0.0; 
      }
      
      // Warns when the level is above a point 0.3 under the final ground level. For example,
      // ground 0.0 and center Z -0.2 gives -0.2 > -0.3, so it warns, while Z -0.5 does not.
      if(foundLevel > (soil.FinalGroundLevel - 0.3))
        AddRuntimeMessage(GH.GH_RuntimeMessageLevel.Warning, "Foundation level is recommended at least 0.3-0.5 m below the final ground level.");

      StruOM.Loading.LoadModel loading = new StruOM.Loading.LoadModel();
      // With no loads connected the load model stays empty; otherwise each load is attached
      // together with the foundation it acts on.
      if (foundLoads?.Count > 0)
        loading.AddFoundationLoads(foundLoads, fund);

      var model = new StruOM.Model(new StruOM.Structure(fund), loading, soil);

      var projSettings = new ProjectSettings(calcSettings);
      var proj = new StruOM.Project(model, projSettings, projInfo);
      // The converted front-end form is stored on the project itself, so it travels with the
      // single output item.
      proj.frontEndProject = proj.ConvertTo();

      // Set output ...
      DA.SetData(0, proj);

    }
  }
}
