/*
 * Builds a soil material for boreholes through four switchable material types: drained, undrained,
 * combined and rock. Two shared text inputs, Name and MaterialModel, take input indices 0 and 1.
 * Each sub-component therefore reads them first and reads its own unit inputs from index 2 on.
 * Evaluation units are registered from _subcomponents, and OnComponentLoaded is forwarded to each
 * entry. SolveInstance dispatches to the sub-component whose name matches the active unit and
 * posts any message it returns.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using SimplexGh.UIWidgets;
using System.Windows.Forms;

namespace SimplexGh
{
    public class SoilMtrl : GH_SwitcherComponent
    {
        /// <summary>
        /// Name of the Drop menu on the Component.
        /// </summary>
        public override string UnitMenuName { get => "SoilMtrl"; }

        /// <summary>
        /// Index 0 is SoilDrained, the first entry added in RegisterEvaluationUnits; the list must
        /// already be filled when this is read.
        /// </summary>
        protected override string DefaultEvaluationUnit => _subcomponents[0].name();

        private List<SubComponent> _subcomponents = new List<SubComponent>();

        public SoilMtrl() : base("SoilMtrl", "SoilMtrl",
            "Create a soil material for Boreholes.",
            SimplexPluginInfo.Name, RibbonLayout.Foundation)
        {
            Hidden = true;
            // Shows the component's category as the message under the component.
            Message = this.Category;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Name has no default; when it is empty, each sub-component keeps its own name(), for
            // example "Drained", as the material name.
            pManager.AddTextParameter("Name", "Name", "Name of the soil material.", GH_ParamAccess.item);
            pManager[pManager.ParamCount - 1].Optional = true;

            // The registered default "Linear" is also the fallback each sub-component uses when
            // this input gives nothing.
            pManager.AddTextParameter("MaterialModel", "Model", "Only `Linear` is allowed at this stage.", GH_ParamAccess.item, "Linear");
            pManager[pManager.ParamCount - 1].Optional = true;

            pManager.HideParameter(pManager.ParamCount - 1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.RegisterParam(new Param_GenericObject(), "Soil", "Soil", "Soil material for Boreholes.");
        }

        protected override void RegisterEvaluationUnits(EvaluationUnitManager mngr)
        {
            // The order of these Add calls decides the default unit, which is the first one added.
            _subcomponents.Add(new SoilDrained());
            _subcomponents.Add(new SoilUnDrained());
            _subcomponents.Add(new SoilCombined());
            _subcomponents.Add(new SoilRock());

            foreach (var u in _subcomponents)
                u.registerEvaluationUnits(mngr);
        }

        protected override void OnComponentLoaded()
        {
            base.OnComponentLoaded();

            foreach (var subc in _subcomponents)
                subc.OnComponentLoaded();
        }

        /// <summary>
        /// A null unit returns without output, and an unmatched unit name throws after the loop.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA, EvaluationUnit? unit)
        {
            if (unit is null)
                return;

            foreach (var subc in _subcomponents)
            {
                if (unit.Name.Equals(subc.name()))
                {
                    subc.SolveInstance(DA, out string errstr, out GH_RuntimeMessageLevel level);
                    // Only a non-empty message is posted, at the level the sub-component returned.
                    if (errstr != "")
                        AddRuntimeMessage(level, errstr);

                    return;
                }
            }

            // throw if OOB
            throw new Exception("Invalid sub-component");
        }

        public override void AppendAdditionalMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);
        }

        /// <summary>
        /// Activate reference by clicking from the menu.
        /// </summary>
        private void Menu_ActivateUnit(object sender, EventArgs e)
        {
            try
            {
                // The target unit is carried in the clicked menu item's Tag; any other Tag does
                // nothing.
                if (((ToolStripMenuItem)sender).Tag is EvaluationUnit unit)
                    SwitchUnit(unit, true, true);
            }
            catch (Exception) { throw; }
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.soil_material;

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        public override Guid ComponentGuid => new Guid("{6F5651C7-8D73-4A18-B308-6B98E7853DB4}");
    }
}
