using Grasshopper.Kernel;

namespace SimplexGh.UIWidgets
{
    /// <summary>
    /// One unit of a switcher component together with its solve logic.
    /// </summary>
    public abstract class SubComponent
    {
        /// <summary>
        /// Name of the unit this sub-component registers.
        /// </summary>
        public abstract string name();

        public abstract string display_name();

        public abstract void registerEvaluationUnits(EvaluationUnitManager mngr);

        /// <summary>
        /// Solves the unit; <paramref name="msg"/> is "" when there is nothing to report.
        /// </summary>
        public abstract void SolveInstance(IGH_DataAccess DA, out string msg, out GH_RuntimeMessageLevel level);

        /// <summary>
        /// Does nothing by default. Override it only for work that must run when the owning
        /// component loads.
        /// </summary>
        public virtual void OnComponentLoaded()
        {
        }
    }
}
