using Grasshopper.Kernel;
using System.Windows.Forms;

namespace SimplexGh.UIWidgets
{
    /// <summary>
    /// A component whose inputs and outputs come from one of several evaluation units.
    /// Params hold the component's fixed params first, then the active unit's, in registration order.
    /// </summary>
    public abstract class GH_SwitcherComponent : GH_Component
    {
        private readonly EvaluationUnitManager _evaluationUnits = new EvaluationUnitManager();
        private EvaluationUnit _activeUnit;

        protected GH_SwitcherComponent(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
            RegisterEvaluationUnits(_evaluationUnits);
            var unit = _evaluationUnits.Units.FirstOrDefault(u => u.Name == DefaultEvaluationUnit) ?? _evaluationUnits.Units.FirstOrDefault();
            if (unit != null)
            {
                SwitchUnit(unit, false, false);
            }
            OnComponentLoaded();
        }

        /// <summary>
        /// Title of the context submenu that switches the unit.
        /// </summary>
        public virtual string UnitMenuName => "Unit";

        /// <summary>
        /// Name of the unit active after construction; null means the first registered unit.
        /// </summary>
        protected virtual string DefaultEvaluationUnit => null;

        /// <summary>
        /// Registers the component's units; called once during construction.
        /// </summary>
        protected virtual void RegisterEvaluationUnits(EvaluationUnitManager mngr)
        {
        }

        /// <summary>
        /// Called at the end of construction, once the units are registered and the default unit is active.
        /// </summary>
        protected virtual void OnComponentLoaded()
        {
        }

        /// <summary>
        /// Solves the component for the active unit.
        /// </summary>
        protected abstract void SolveInstance(IGH_DataAccess DA, EvaluationUnit unit);

        protected sealed override void SolveInstance(IGH_DataAccess DA)
        {
            SolveInstance(DA, _activeUnit);
        }

        /// <summary>
        /// Replaces the active unit's params with those of <paramref name="unit"/>.
        /// There is no undo here, so <paramref name="recordEvent"/> has no effect.
        /// </summary>
        protected void SwitchUnit(EvaluationUnit unit, bool recompute, bool recordEvent)
        {
            if (unit == _activeUnit)
            {
                return;
            }
            if (_activeUnit != null)
            {
                _activeUnit.Inputs.ForEach(p => Params.UnregisterInputParameter(p.Parameter));
                _activeUnit.Outputs.ForEach(p => Params.UnregisterOutputParameter(p.Parameter));
            }
            _activeUnit = unit;
            unit.Inputs.ForEach(p => Params.RegisterInputParam(p.Parameter));
            unit.Outputs.ForEach(p => Params.RegisterOutputParam(p.Parameter));
            Params.OnParametersChanged();
            if (recompute)
            {
                ExpireSolution(true);
            }
        }

        /// <summary>
        /// Adds a submenu with one item per unit when there is more than one unit to choose from.
        /// </summary>
        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);
            if (_evaluationUnits.Units.Count < 2)
            {
                return;
            }
            var unitMenu = Menu_AppendItem(menu, UnitMenuName);
            foreach (var unit in _evaluationUnits.Units)
            {
                Menu_AppendItem(unitMenu.DropDown, unit.Name, Menu_SwitchUnit, true, unit == _activeUnit).Tag = unit;
            }
        }

        private void Menu_SwitchUnit(object sender, EventArgs e)
        {
            if (((ToolStripMenuItem)sender).Tag is EvaluationUnit unit)
            {
                SwitchUnit(unit, true, true);
            }
        }

        /// <summary>
        /// Fills the value lists connected to active-unit inputs that carry EnumInput.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            base.BeforeSolveInstance();
            if (_activeUnit == null)
            {
                return;
            }
            foreach (var plug in _activeUnit.Inputs.Where(p => p.EnumInput != null))
            {
                var defaultText = (plug.Parameter as IGH_PersistentParam)?.PersistentData.AllData(true).FirstOrDefault()?.ToString();
                var selected = Math.Max(0, plug.EnumInput.IndexOf(defaultText));
                ValueList.UpdateValueLists(this, Params.Input.IndexOf(plug.Parameter), plug.EnumInput, null, plug.gH_ValueListMode, selected);
            }
        }
    }
}
