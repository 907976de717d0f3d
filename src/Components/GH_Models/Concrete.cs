/*
 * Builds a concrete settings object for foundation design as a hidden Grasshopper component whose
 * inputs all live on one evaluation unit rather than in RegisterInputParams.
 * RegisterEvaluationUnits adds eight optional inputs in a fixed order and groups them into three
 * menus by their index in u.Inputs. SolveInstance reads them back by the same indices 0 to 7,
 * parses the string inputs into enums and emits one ConcreteSettings item. Adding, removing or
 * reordering an input therefore has to be mirrored in the menu indices and in every GetData index.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino.Geometry;
using StruOM.Settings;
using StruOM.Settings.Concrete;

using SimplexGh.UIWidgets;
using Grasshopper.Kernel.Parameters;

namespace SimplexGh 
{
    public class ConcreteSettings_OBSOLETE_1_2_0 : GH_SwitcherComponent
    {
        /// <summary>
        /// Default names shown on the string inputs; they are rebuilt from the enum values on each
        /// read, so they always name an existing enum member.
        /// </summary>
        private static string _distribution { get => FoundationDistribution.Elastic.ToString(); }
        private static string _fabrication { get => Fabrication.PrefabElement.ToString(); }
        private static string _exposureClass { get => ExposureClass.XS1.ToString(); }
        private static string _lifeCategory { get => LifeCategory.L50.ToString(); }

        /// <summary>
        /// Grasshopper identifies this component in saved definitions by this GUID, so changing it
        /// stops existing files from reloading it as this component.
        /// </summary>
        public override Guid ComponentGuid { get => new Guid("{FFE4CDBF-1B44-4F9B-9C50-24A1C08BD4E7}"); }
        /// <summary>
        /// The hidden flag keeps the component off the toolbar panels, while copies already placed
        /// in a definition keep working.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden | GH_Exposure.obscure;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.concrete_settings;
        public ConcreteSettings_OBSOLETE_1_2_0()
          : base("ConcreteSettings", "ConcreteSettings", "Create settings for concrete calculations.", SimplexPluginInfo.Name, RibbonLayout.Foundation)
        {
            // The label under the component shows its name and the plugin name on two lines.
            Message = Name + "\n" + SimplexPluginInfo.Name;
        }
        /// <summary>
        /// Left empty because every input is registered on the evaluation unit in
        /// RegisterEvaluationUnits instead.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // The single output at index 0 carries the ConcreteSettings object set in
            // SolveInstance.
            pManager.AddGenericParameter("ConcreteSettings", "ConcreteSettings", "Settings for concrete calculations.", GH_ParamAccess.item);
        }

        protected override void RegisterEvaluationUnits(UIWidgets.EvaluationUnitManager mngr)
        {
            // One unit holds all eight inputs; the order of the RegisterInputParam calls below
            // fixes each input's index in u.Inputs and in SolveInstance.
            var u = new UIWidgets.EvaluationUnit("ExtendableComponent", "ExtComp", "A Test Component");

            mngr.RegisterUnit(u);

            // Index 0 is the crack convergence tolerance, default 0.001.
            u.RegisterInputParam(
            new Grasshopper.Kernel.Parameters.Param_Number(),
            "Crack", "Crack", "Convergence criterion for crack calculations.", GH_ParamAccess.item, new GH_Number(0.001));
            // Optional, so an unconnected input does not stop the component from solving.
            u.Inputs.Last().Parameter.Optional = true;

            u.RegisterInputParam(
            new Grasshopper.Kernel.Parameters.Param_String(),
            "Distribution", "Distr", "Soil pressure distribution used to calculate section forces in concrete.\nConnect ValueList to get the options.", GH_ParamAccess.item, new GH_String(_distribution));
            u.Inputs.Last().Parameter.Optional = true;
            // EnumInput gets every enum name except the first in Enum.GetNames order, which sorts
            // names by underlying value; Enum.Parse in SolveInstance would still accept that first
            // name if it arrived as text.
            u.Inputs.Last().EnumInput = Enum.GetNames(typeof(FoundationDistribution)).Skip(1).ToList();


            u.RegisterInputParam(
            new Grasshopper.Kernel.Parameters.Param_String(),
            "Fabrication", "Fabrication", "Type of foundation fabrication.\nConnect ValueList to get the options.", GH_ParamAccess.item, new GH_String(_fabrication));
            u.Inputs.Last().Parameter.Optional = true;
            u.Inputs.Last().EnumInput = Enum.GetNames(typeof(Fabrication)).Skip(1).ToList();


            // Indices 3 to 5 are booleans: CrackedInShear and LowStrengthVariation default to
            // false, ConsiderMinReinf to true.
            u.RegisterInputParam(
            new Grasshopper.Kernel.Parameters.Param_Boolean(),
            "CrackedInShear", "CrackedInShear", "For shear capacity calculations and if selected, this option overrides any calculated crack state to be cracked all the time (EN1992-1-1 6.2.2 (2)).", GH_ParamAccess.item, new GH_Boolean(false));
            u.Inputs.Last().Parameter.Optional = true;


            u.RegisterInputParam(
            new Grasshopper.Kernel.Parameters.Param_Boolean(),
            "LowStrengthVariation", "LowStrengthVariation", "Weather or not to consider reduced partial coefficient due to low (< 10%) variation of strength (EN1992-1-1 Annex A.2.2 (2)).", GH_ParamAccess.item, new GH_Boolean(false));
            u.Inputs.Last().Parameter.Optional = true;


            u.RegisterInputParam(
            new Grasshopper.Kernel.Parameters.Param_Boolean(),
            "ConsiderMinReinf", "ConsiderMinReinf", "If true, a minimum reinforcement is considered in the calculations if needed.", GH_ParamAccess.item, new GH_Boolean(true));
            u.Inputs.Last().Parameter.Optional = true;


            // Indices 6 and 7 are parsed into StruOM.Settings enums in SolveInstance.
            u.RegisterInputParam(
            new Grasshopper.Kernel.Parameters.Param_String(),
            "Exposure class", "Exposure class", "Exposure classes related to environmental conditions (EN1992-1-1 4.2).\nConnect ValueList to get the options.", GH_ParamAccess.item, new GH_String(_exposureClass));
            u.Inputs.Last().Parameter.Optional = true;
            u.Inputs.Last().EnumInput = Enum.GetNames(typeof(ExposureClass)).Skip(1).ToList();


            u.RegisterInputParam(
            new Grasshopper.Kernel.Parameters.Param_String(),
            "Life category", "Life category", "Design life (EN1990-1-1 2.3).\nConnect ValueList to get the options.", GH_ParamAccess.item, new GH_String(_lifeCategory));
            u.Inputs.Last().Parameter.Optional = true;
            u.Inputs.Last().EnumInput = Enum.GetNames(typeof(LifeCategory)).Skip(1).ToList();


            // Menus group inputs purely by index: General takes 0 and 1, Element 2 to 5 and Stage
            // 6 and 7, so these numbers must follow the registration order above and each input is
            // plugged into exactly one menu.
            var menu = new GH_ExtendableMenu(0, "General");
            menu.Name = "General";
            menu.Expand();
            u.AddMenu(menu);
            menu.RegisterInputPlug(u.Inputs[0]);
            menu.RegisterInputPlug(u.Inputs[1]);

            menu = new GH_ExtendableMenu(0, "Element");
            menu.Name = "Element";
            menu.Expand();
            u.AddMenu(menu);
            menu.RegisterInputPlug(u.Inputs[2]);
            menu.RegisterInputPlug(u.Inputs[3]);
            menu.RegisterInputPlug(u.Inputs[4]);
            menu.RegisterInputPlug(u.Inputs[5]);

            menu = new GH_ExtendableMenu(0, "Stage");
            menu.Name = "Stage";
            menu.Expand();
            u.AddMenu(menu);
            menu.RegisterInputPlug(u.Inputs[6]);
            menu.RegisterInputPlug(u.Inputs[7]);
        }

        protected override void SolveInstance(IGH_DataAccess DA, UIWidgets.EvaluationUnit unit)
        {
            // Each local starts with a fallback that is kept only when GetData assigns nothing;
            // the bool returned by GetData is not checked.
            double crack = 0.001d;
            DA.GetData(0, ref crack);

            string distr = FoundationDistribution.Elastic.ToString();
            DA.GetData(1, ref distr);
            // Enum.Parse is case sensitive and throws ArgumentException for a string that is not a
            // FoundationDistribution name, for example "elastic"; a numeric string such as "1" is
            // accepted as the underlying value.
            var foundationDistribution = (FoundationDistribution)Enum.Parse(typeof(FoundationDistribution), distr);

            string fab = Fabrication.InSitu.ToString();
            DA.GetData(2, ref fab);
            var fabrication = (Fabrication)Enum.Parse(typeof(Fabrication), fab);

            var crackedInShear = false;
            DA.GetData(3, ref crackedInShear);
            var lowStrengthVariation = false;
            DA.GetData(4, ref lowStrengthVariation);
            var considerMinReinf = true;
            DA.GetData(5, ref considerMinReinf);

            string exposureClass = StruOM.Settings.ExposureClass.XS2.ToString();
            DA.GetData(6, ref exposureClass);
            var exp = (StruOM.Settings.ExposureClass)Enum.Parse(typeof(StruOM.Settings.ExposureClass), exposureClass);

            string catLife = StruOM.Settings.LifeCategory.L100.ToString();
            DA.GetData(7, ref catLife);
            var life_cat = (StruOM.Settings.LifeCategory)Enum.Parse(typeof(StruOM.Settings.LifeCategory), catLife);

            // All eight values are copied into a new settings object; the crack tolerance is
            // passed as entered, without scaling.
            var concSettings = new StruOM.Settings.Concrete.ConcreteSettings()
            {
                CrackConvergence = crack,
                FoundationDistribution = foundationDistribution,
                Fabrication = fabrication,
                CrackedInShear = crackedInShear,
                LowStrengthVariation = lowStrengthVariation,
                ConsiderMinReinforcement = considerMinReinf,
                ExposureClass = exp,
                LifeCategory = life_cat
            };

            // Output index 0 gets one settings object per solution.
            DA.SetData(0, concSettings);
            return;
        }

        /// <summary>
        /// ExpireSolution(true) marks the component expired and schedules a new solution, so
        /// SolveInstance runs again.
        /// </summary>
        protected void setModelProps()
        {
            ExpireSolution(true);
        }

    }

}
