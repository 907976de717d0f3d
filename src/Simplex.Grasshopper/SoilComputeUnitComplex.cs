using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using SimplexGh.UIWidgets;

namespace SimplexGh
{
    public class SoilComplex : SubComponent
    {
        public override string name() => "SoilComplex";

        public override string display_name() => "SoilComplex";

        public override void registerEvaluationUnits(EvaluationUnitManager mngr)
        {
            var unit = new EvaluationUnit(name(), display_name(), "Create a soil object for full soil calculations.");
            unit.Icon = Properties.Resources.soil;

            mngr.RegisterUnit(unit);

            // Inputs
            //
            unit.RegisterInputParam(new Param_Number(), "DepthLimit", "DepthLimit",
                "Depth limit of the soil [m].\nNote: Underground levels are considered to be negative numbers.",
                GH_ParamAccess.item, new GH_Number(-4.0));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;

            unit.RegisterInputParam(new Param_Number(), "GroundWater", "GroundWater",
                "Ground water level [m].\nNote: Underground levels are considered to be negative numbers.",
                GH_ParamAccess.item, new GH_Number(-1.0));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;

            unit.RegisterInputParam(new Param_GenericObject(), "Borehole", "Borehole",
                "Borehole object.", GH_ParamAccess.item);
        }
    }
}
