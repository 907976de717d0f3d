using Grasshopper.Kernel;
using System.IO;
using static SimplexGh.SimplexPluginInfo;

namespace SimplexGh
{
    // For more information on how to make a component, visit:
    //  https://developer.rhino3d.com/api/grasshopper/html/T_Grasshopper_Kernel_GH_Component.htm

    public class SaveAsJson : GH_Component
    {
        /// <summary>
        /// Gets the exposure of the component.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.save_as_json;
        public override Guid ComponentGuid => new("{6C4A48B6-03AE-4287-9262-71B59E7DC94F}");

        public SaveAsJson() : base("SaveAsJson", "SaveAsJson", "Serialize the project into a json file.", SimplexPluginInfo.Name, RibbonLayout.Project)
        {
            Message = Name + "\n" + SimplexPluginInfo.Name;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Project", "Project", "Simplex Foundation project.", GH_ParamAccess.item);
            pManager.AddTextParameter("FilePath", "FilePath", "Filepath or filename.", GH_ParamAccess.item);
            pManager[pManager.ParamCount - 1].Optional = true;
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Project", "Project", "Simplex Foundation project.");
            pManager.Register_StringParam("Json", "Json", "Simplex Foundation project in json.");
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Get inputs.
            StruOM.Project simplexFnd = new();
            // When no project arrives, GetData returns false and the freshly constructed default
            // Project is what gets saved.
            DA.GetData(0, ref simplexFnd);

            // Setting the FilePath to the Grasshopper script path output. 
            string path = "";
            DA.GetData(1, ref path);
            // A missing or whitespace-only path falls back to a name placed beside the Grasshopper
            // file.
            if (string.IsNullOrWhiteSpace(path))
            {
                string? grasshopperFilePath = OnPingDocument().FilePath;
                // FilePath is null until the Grasshopper document has been saved. In that case the
                // component warns and returns without writing a file or setting any output.
                if (grasshopperFilePath != null)
                {
                    // For example, Info.Project "P1", Info.Name "F1" and RunCount 1 give
                    // "P1_F1_1.json" in the document's folder. RunCount counts the iterations
                    // within one solution, so several projects in one solution get distinct names.
                    path = Path.Combine(Path.GetDirectoryName(grasshopperFilePath)!, $"{simplexFnd.Info.Project}_{simplexFnd.Info.Name}_{RunCount}.json");
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, $"File successfully saved to {path}");
                }
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Set a `FilePath` or save the grasshopper file first.");
                    return;
                }
            }
            simplexFnd.SaveAsJson(path, out string json);

            // Assigning outputs
            DA.SetData(0, simplexFnd);
            DA.SetData(1, json);
        }
    }
}
