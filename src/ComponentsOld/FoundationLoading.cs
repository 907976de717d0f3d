/*
 * Turns one set of foundation forces, given in kN and kNm, into a single FoundationLoad object on
 * the Loading output. Before each solve, BeforeSolveInstance offers the CombinationType names as a
 * drop-down on the Type input. SolveInstance then reads the eight inputs by index and parses the
 * type text into the enum. It scales the five force and moment values by 1000 and passes them,
 * with the name and self-weight factor, to the FoundationLoad constructor.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Special;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

using StruOM.Loading;
using SimplexGh.Properties;
using SimplexGh.UIWidgets;
using SimplexGh.Utils;
using StruOM;

namespace SimplexGh
{
    public class FoundationLoading_OBSOLETE_1_0_1 : GH_Component
    {
        /// <summary>
        /// Evaluated on every access, this supplies the Type input's default text, the
        /// CombinationType.Undefined name, so an unconnected Type input still parses in
        /// SolveInstance.
        /// </summary>
        private static string _type => CombinationType.Undefined.ToString();
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Resources.foundation_loading;
        public override Guid ComponentGuid => new Guid("{E4C75E5F-8B81-4F24-AAC1-4216E2399C73}");

        public FoundationLoading_OBSOLETE_1_0_1()
          : base("Loading", "Loading",
              "Create a complex loading for foundation analysis.\n" +
              "This component collects the forces acting on the foundation and " +
              "returns a complex object containing the loads, load cases and load combinations.",
              SimplexPluginInfo.Name,
              SimplexGh.RibbonLayout.Foundation)
        {
            Message = Name + "\n" + SimplexPluginInfo.Name;
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Every input is optional and has a default, so an unconnected input still yields a
            // value. SolveInstance reads them by registration order: 0 Name, 1 Type, 2 to 6 the
            // forces and moments, 7 the self-weight factor.
            pManager.AddTextParameter("Name", "", "Name of the loading.", GH_ParamAccess.item, "Loadcomb");
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddTextParameter("Type", "", "Load combination type.\nConnect ValueList to get the options.", GH_ParamAccess.item, _type);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddNumberParameter("Hx", "", "Horizontal force in width direction [kN].", GH_ParamAccess.item, 0.0);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddNumberParameter("Hy", "", "Horizontal force in length direction [kN].", GH_ParamAccess.item, 0.0);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddNumberParameter("N", "", "Normal (vertical) force [kN].", GH_ParamAccess.item, 0.0);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddNumberParameter("Mx", "", "Moment in width direction [kNm].", GH_ParamAccess.item, 0.0);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddNumberParameter("My", "", "Moment in length direction [kNm].", GH_ParamAccess.item, 0.0);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddNumberParameter("swFactor", "SW", "Self-weight multiplier factor for concrete part of the foundation. If zero, the self-weight won't be considered for loading.", GH_ParamAccess.item, 1.0);
            pManager[pManager.ParamCount - 1].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Loading", "Loading", "Loading object.");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // These local initial values only survive if GetData fails; otherwise the registered
            // defaults or the connected values overwrite them.
            string name = "";
            DA.GetData(0, ref name);
            string type = "";
            DA.GetData(1, ref type);
            double hx = 0.0;
            DA.GetData(2, ref hx);
            double hy = 0.0;
            DA.GetData(3, ref hy);
            double n = 0.0;
            DA.GetData(4, ref n);
            double mx = 0.0;
            DA.GetData(5, ref mx);
            double my = 0.0;
            DA.GetData(6, ref my);
            double swFac = 1.0;
            DA.GetData(7, ref swFac);

            // Enum.Parse is case-sensitive and throws for any text that is not a CombinationType
            // name, so a misspelt Type makes the solve fail instead of falling back to a default.
            CombinationType type_enum = (CombinationType)Enum.Parse(typeof(CombinationType), type);

            // Each force and moment is multiplied by 1000, so the kN and kNm inputs reach the
            // constructor in N and Nm; for example Hx = 12.5 becomes 12500 and Mx = 3 becomes
            // 3000. swFac passes through unscaled.
            FoundationLoad load = new FoundationLoad(name, hx * 1E3, hy * 1E3, n * 1E3, mx * 1E3, my * 1E3, type_enum, swFac);
            DA.SetData(0, load);
        }
        protected override void BeforeSolveInstance()
        {
            // type input
            IEnumerable<string> cmbNames = Enum.GetNames(typeof(CombinationType)).Skip(1);
            // Skip(1) leaves the first name returned by Enum.GetNames out of the offered options.
            // The remaining names are handed to the helper for input index 1, the Type input, and
            // this refresh happens before every solve.
            ValueList.UpdateValueLists(this, 1, cmbNames.ToList<string>(), null, GH_ValueListMode.DropDown, 3);
        }
    }
}
