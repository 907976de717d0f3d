/*
 * Builds a soil settings object for foundation design as a hidden Grasshopper component, using the
 * same evaluation-unit pattern as the concrete settings component. RegisterEvaluationUnits adds
 * five inputs in a fixed order and plugs all of them into one General menu. SolveInstance reads
 * them back by indices 0 to 4, parses the three string inputs into enums, scales the settlement
 * and emits one SoilSettings item. The GetData indices and the menu indices both follow the
 * registration order.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;

using Rhino.Geometry;
using StruOM.Settings;
using StruOM.Settings.Soil;

using SimplexGh.UIWidgets;

namespace SimplexGh 
{
    public class SoilSettings_OBSOLETE_1_2_0 : GH_SwitcherComponent
    {
        /// <summary>
        /// Default enum names for the string inputs, rebuilt from the enum values on each read.
        /// </summary>
        private static string _approach { get => DesignApproach.Approach3.ToString(); }
        private static string _geoCat { get => GeotechnicalCategory.Category2.ToString(); }
        private static string _punching { get => SoilPunching.None.ToString(); }

        /// <summary>
        /// Saved definitions find this component by this GUID, so it must not change.
        /// </summary>
        public override Guid ComponentGuid { get => new Guid("{6573C537-5929-4312-AD1A-D477F5262B95}"); }
        public override GH_Exposure Exposure => GH_Exposure.hidden | GH_Exposure.obscure;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.soil_settings;
        public SoilSettings_OBSOLETE_1_2_0()
          : base("SoilSettings", "SoilSettings", "Create settings for soil calculations.", SimplexPluginInfo.Name, RibbonLayout.Foundation)
        {
            // The label under the component shows its name and the plugin name on two lines.
            Message = Name + "\n" + SimplexPluginInfo.Name;
        }

        /// <summary>
        /// Left empty because all inputs are registered on the evaluation unit.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // The single output at index 0 carries the SoilSettings object set in SolveInstance.
            pManager.AddGenericParameter("SoilSettings", "SoilSettings", "Settings for soil calculations.", GH_ParamAccess.item);
        }
        protected override void RegisterEvaluationUnits(EvaluationUnitManager mngr)
        {
            // The only unit; the registration order below sets input indices 0 to 4.
            var u = new EvaluationUnit("ExtendableComponent 2", "ExtComp 2", "B Test Component");
            mngr.RegisterUnit(u);

            u.RegisterInputParam(
            new Grasshopper.Kernel.Parameters.Param_String(),
            "DesignApproach", "DesAppr", "Design approach (EN1997-1 2.4.7.3.4).\nConnect ValueList to get the options.", GH_ParamAccess.item, new GH_String(_approach));
            u.Inputs.Last().Parameter.Optional = true;
            // EnumInput lists every DesignApproach name except the first in Enum.GetNames order.
            u.Inputs.Last().EnumInput = Enum.GetNames(typeof(DesignApproach)).Skip(1).ToList();

            u.RegisterInputParam(
            new Grasshopper.Kernel.Parameters.Param_String(),
            "GeotechnicalCategory", "GeoCat", "Geotechnical category (EN1997-1 2.1.(10)).\nConnect ValueList to get the options.", GH_ParamAccess.item, new GH_String(_geoCat));
            u.Inputs.Last().Parameter.Optional = true;
            u.Inputs.Last().EnumInput = Enum.GetNames(typeof(GeotechnicalCategory)).Skip(1).ToList();

            // Index 2 is the settlement check flag, default true; index 3 is the settlement value,
            // default 20.
            u.RegisterInputParam(
            new Grasshopper.Kernel.Parameters.Param_Boolean(),
            "CheckSettlement", "CheckSettl", "If true, the settlement check is considered.", GH_ParamAccess.item, new GH_Boolean(true));

            u.RegisterInputParam(
            new Grasshopper.Kernel.Parameters.Param_Number(),
            "AbsoluteSettlement", "AbsSttl", "Settlement for the foundation. The settlement is calculated on basic of 1:2 method.", GH_ParamAccess.item, new GH_Number(20));

            u.RegisterInputParam(
            new Grasshopper.Kernel.Parameters.Param_String(),
            "SoilPunching", "Punching", "The stress distribution for soil punching to a deeper weak clay layer.\nConnect ValueList to get the options.", GH_ParamAccess.item, new GH_String(_punching));
            u.Inputs.Last().Parameter.Optional = true;
            u.Inputs.Last().EnumInput = Enum.GetNames(typeof(SoilPunching)).Skip(1).ToList();

            // All five inputs go into the single General menu, plugged by index.
            var menu = new GH_ExtendableMenu(0, "General");
            menu.Name = "General";
            menu.Expand();
            u.AddMenu(menu);
            menu.RegisterInputPlug(u.Inputs[0]);
            menu.RegisterInputPlug(u.Inputs[1]);
            menu.RegisterInputPlug(u.Inputs[2]);
            menu.RegisterInputPlug(u.Inputs[3]);
            menu.RegisterInputPlug(u.Inputs[4]);

        }
        protected override void SolveInstance(IGH_DataAccess DA, UIWidgets.EvaluationUnit unit)
        {
            // Fallbacks are kept only when GetData assigns nothing; these are literal names, not
            // enum ToString calls, so renaming an enum member would make the matching Enum.Parse
            // throw.
            string app = "Approach3";
            DA.GetData(0, ref app);
            // Enum.Parse is case sensitive and throws ArgumentException on a name that
            // DesignApproach does not define.
            var da = (DesignApproach)Enum.Parse(typeof(DesignApproach), app);

            string geoc = "Category3";
            DA.GetData(1, ref geoc);
            var gCat = (GeotechnicalCategory)Enum.Parse(typeof(GeotechnicalCategory), geoc);

            var checkSettlement = true;
            DA.GetData(2, ref checkSettlement);

            double absoluteSettlement = 20;
            DA.GetData(3, ref absoluteSettlement);

            string punching = "Type14";
            DA.GetData(4, ref punching);
            var soilPunching = (SoilPunching)Enum.Parse(typeof(SoilPunching), punching);

            // AbsoluteSettlement is divided by 1000 on the way in, so the default 20 becomes 0.02.
            var soilSettings = new StruOM.Settings.Soil.SoilSettings()
            {
                DesignApproach = da,                
                GeotechnicalCategory = gCat,
                CheckSettlement = checkSettlement,
                AbsoluteSettlement = absoluteSettlement / 1000,
                SoilPunching = soilPunching
            };

            DA.SetData(0, soilSettings);
            return;
        }

        /// <summary>
        /// ExpireSolution(true) expires the component and schedules a new solution, so
        /// SolveInstance runs again.
        /// </summary>
        protected void setModelProps()
        {
            ExpireSolution(true);
        }

    }

}
