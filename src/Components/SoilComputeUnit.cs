/*
 * Builds a soil object through two switchable sub-components, one for a simplified soil check and
 * one for full soil calculations, and outputs it on a single generic output with no fixed inputs.
 * RegisterEvaluationUnits fills _subcomponents, and each entry registers its own evaluation unit
 * and inputs. OnComponentLoaded is forwarded to every entry. SolveInstance finds the sub-component
 * whose name matches the active unit, lets it write output 0, and turns any message it returns
 * into a runtime message.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using SimplexGh.UIWidgets;
using System.Windows.Forms;

namespace SimplexGh
{
    public class Soil : GH_SwitcherComponent
    {
        /// <summary>
        /// Name of the Drop menu on the Component.
        /// </summary>
        public override string UnitMenuName { get => "Soil"; }

        /// <summary>
        /// Index 1 is SoilComplex because RegisterEvaluationUnits adds SoilSimple first; the list
        /// is indexed directly, so this can only be read after that method has filled it.
        /// </summary>
        protected override string DefaultEvaluationUnit => _subcomponents[1].name();

        /// <summary>
        /// Holds the sub-components in registration order; the order fixes which one
        /// DefaultEvaluationUnit picks.
        /// </summary>
        private List<SubComponent> _subcomponents = new List<SubComponent>();

        public Soil() : base("Soil", "Soil",
            "Create a soil object.",
            SimplexPluginInfo.Name, RibbonLayout.Foundation)
        {
            Hidden = true;
            // Shows the component's category as the message under the component.
            Message = this.Category;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Output index 0 is the slot each sub-component writes with DA.SetData(0, ...).
            pManager.RegisterParam(new Param_GenericObject(), "Soil", "Soil", "Soil.");
        }

        protected override void RegisterEvaluationUnits(EvaluationUnitManager mngr)
        {
            // Reordering these two calls changes the default unit, since DefaultEvaluationUnit
            // reads position 1.
            _subcomponents.Add(new SoilSimple());
            _subcomponents.Add(new SoilComplex());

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
        /// With no active unit the method returns and leaves the output unset; a unit whose name
        /// matches no sub-component reaches the throw below.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA, EvaluationUnit? unit)
        {
            if (unit is null)
                return;

            foreach (var subc in _subcomponents)
            {
                // Matching is by exact, case-sensitive string equality between the unit name and
                // the sub-component's name().
                if (unit.Name.Equals(subc.name()))
                {
                    subc.SolveInstance(DA, out string errstr, out GH_RuntimeMessageLevel level);
                    // An empty message means success, so nothing is added; any other text is
                    // posted at the level the sub-component chose.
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
                // The unit to switch to travels in the menu item's Tag; a Tag holding anything
                // else leaves the active unit unchanged.
                if (((ToolStripMenuItem)sender).Tag is EvaluationUnit unit)
                    SwitchUnit(unit, true, true);
            }
            catch (Exception) { throw; }
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.soil;

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        public override Guid ComponentGuid => new Guid("{1EF521E3-3C7C-49AB-8F0A-1AAB53FB2B60}");
    }
}
