/*
 * Collects seven text inputs describing a project and packs them into one metadata object for the
 * Project component's Info input. Inputs are read by name, and most have registered defaults, so
 * the local initial values only apply when an input supplies no data.
 */
namespace SimplexGh
{
  using System;
  using GH = Grasshopper.Kernel;


  public class ProjectInfo : GH.GH_Component
  {
    public override GH.GH_Exposure Exposure => GH.GH_Exposure.quarternary;

    protected override System.Drawing.Bitmap Icon => Properties.Resources.info;

    public override Guid ComponentGuid => new Guid("{D3C47F21-0F23-4BC5-BD5A-104FAFADE0CC}");

    public ProjectInfo() : base("ProjectInfo", "Info", "Metadata for a Simplex web application project. For more information, see Simplex application GUI.", RibbonLayout.Category, RibbonLayout.Project)
    {
      Message = Name + "\n" + Category;
    }

    protected override void RegisterInputParams(GH.GH_Component.GH_InputParamManager pManager)
    {
      // These registered default strings match the fallback metadata the Project component uses
      // when its Info input is empty.
      pManager.AddTextParameter("Project", "Project", "Construction project name.", GH.GH_ParamAccess.item, "Sample project");
      pManager[pManager.ParamCount - 1].Optional = true;

      pManager.AddTextParameter("Name", "Name", "Name of the model.", GH.GH_ParamAccess.item, "Sample model");
      pManager.AddTextParameter("Description", "Description", "Description of the model.", GH.GH_ParamAccess.item, "Default start-up project");
      pManager[pManager.ParamCount - 1].Optional = true;

      pManager.AddTextParameter("Location", "Location", "Location of the project.", GH.GH_ParamAccess.item, "Location");
      pManager[pManager.ParamCount - 1].Optional = true;

      pManager.AddTextParameter("Company", "Company", "Company name of the model owner.", GH.GH_ParamAccess.item, "Company name");
      pManager[pManager.ParamCount - 1].Optional = true;

      pManager.AddTextParameter("Signature", "Signature", "Signature of the model owner.", GH.GH_ParamAccess.item, "NN");
      pManager[pManager.ParamCount - 1].Optional = true;

      // No default is registered here, so an unconnected Comments input leaves comments as an
      // empty string.
      pManager.AddTextParameter("Comments", "Comments", "Project comments.", GH.GH_ParamAccess.item);
      pManager[pManager.ParamCount - 1].Optional = true;
    }

    protected override void RegisterOutputParams(GH.GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("ProjectInfo", "Info", "Information about the project.", GH.GH_ParamAccess.item);
    }

    protected override void SolveInstance(GH.IGH_DataAccess DA)
    {
      // INPUT

      string project = "MyProject";
      DA.GetData("Project", ref project);

      string name = "MyName";
      DA.GetData("Name", ref name);

      string description = "";
      DA.GetData("Description", ref description);

      string location = "";
      DA.GetData("Location", ref location);

      string company = "";
      DA.GetData("Company", ref company);

      string signature = "NN";
      DA.GetData("Signature", ref signature);

      string comments = "";
      DA.GetData("Comments", ref comments);

      // The constructor takes name before description and project, which is not the input order;
      // swapping these arguments would exchange the model and project names.
      StruOM.ProjectInfo info = new StruOM.ProjectInfo(name, description, project, location, company, signature, comments);

      // Set output ...
      DA.SetData(0, info);
    }
  }
}
