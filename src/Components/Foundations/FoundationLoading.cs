/*
 * Collects a named set of foundation forces and moments, with a combination type and a self-weight
 * factor, and outputs one FoundationLoad. Before each solve the Type input is given a drop-down
 * value list of combination names. During the solve the type string is parsed into
 * CombinationType, the kN and kNm inputs are scaled by 1000 and the load object is created. An
 * upward normal force produces a warning but still yields a load.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Rhino.Geometry;
using System;
using Grasshopper.Kernel.Types;
using StruOM.Loading;
using System.Drawing;
using SimplexGh.UIWidgets;
using System.Linq;

namespace SimplexGh
{
    public class FoundationLoading : GH_Component
    {
        /// <summary>
        /// The UlsPerm name is the default text of the Type input.
        /// </summary>
        private static string _type = CombinationType.UlsPerm.ToString();
        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        protected override Bitmap Icon => Properties.Resources.foundation_loading;
        public override Guid ComponentGuid => new Guid("{D97B8E5D-33DF-47B5-AB28-4078F1BC51AB}");
        public FoundationLoading() : base("Loading", "Loading", "Create a complex loading for foundation analysis.\nThis component collects the forces acting on the foundation and returns a complex object containing the loads, load cases and load combinations.", SimplexPluginInfo.Name, RibbonLayout.Foundation)
        {
            Message = $"{Name}" + "\n" + $"{SimplexPluginInfo.Name}";
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "", "Name of the loading.", GH_ParamAccess.item, "Loadcomb");
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddTextParameter("Type", "", "Load combination type.\nConnect ValueList to get the options.", GH_ParamAccess.item, _type);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddNumberParameter("Hx", "", "Horizontal force in width direction [kN].", GH_ParamAccess.item, 0);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddNumberParameter("Hy", "", "Horizontal force in length direction [kN].", GH_ParamAccess.item, 0);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddNumberParameter("N", "", "Normal (vertical) force [kN]\n\nNote: Positive 'N' force acts in positive z-direction (up) and negative force value acts in the negative z-direction (down).", GH_ParamAccess.item, 0);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddNumberParameter("Mx", "", "Moment in width direction [kNm].", GH_ParamAccess.item, 0);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddNumberParameter("My", "", "Moment in length direction [kNm].", GH_ParamAccess.item, 0);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddNumberParameter("swFactor", "SW", "Self-weight multiplier factor for concrete part of the foundation. If zero, the self-weight won't be considered for loading.", GH_ParamAccess.item, 1);
            pManager[pManager.ParamCount - 1].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Loading", "Loading", "Loading object.");
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            DA.GetData(0, ref name);
            string type = "";
            DA.GetData(1, ref type);
            double Hx = 0;
            DA.GetData(2, ref Hx);
            double Hy = 0;
            DA.GetData(3, ref Hy);
            double N = 0;
            DA.GetData(4, ref N);
            double Mx = 0;
            DA.GetData(5, ref Mx);
            double My = 0;
            DA.GetData(6, ref My);
            // Falls back to 1 when no value arrives. A zero factor is passed on unchanged, like
            // any other value.
            double swFact = 1.0;
            DA.GetData(7, ref swFact);

            // Only strictly positive values warn. Zero and negative N pass without a message.
            if(N >0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "'N' force points upward. Compression forces must act in a negative z-direction!");
            }
            // Enum.Parse is case-sensitive here and throws for any text that is not a
            // CombinationType member name, including an empty string.
            CombinationType combType = (CombinationType)Enum.Parse(typeof(CombinationType), type);
            // Every force and moment is multiplied by 1e3. For example, N = -250 kN reaches
            // FoundationLoad as -250000 and Mx = 12.5 kNm as 12500, while swFact passes through
            // unscaled.
            var loadcomb = new FoundationLoad(name, Hx * 1e3, Hy * 1e3, N * 1e3, Mx * 1e3, My * 1e3, combType, swFact);
            DA.SetData(0, loadcomb);
        }
        protected override void BeforeSolveInstance()
        {
            // Feeds input 1 with all CombinationType names except the first declared member, which
            // is skipped and so never offered in the list.
            ValueList.UpdateValueLists(this, 1, Enum.GetNames(typeof(CombinationType)).Skip(1).ToList(), null, GH_ValueListMode.DropDown, 3);
        }
    }
}
