/*
 * Defines the UnDrained soil material as a SubComponent with an evaluation unit of four optional
 * numeric inputs, turned into a material by StruOM.Materials.Material.SoilUnDrained. SolveInstance
 * reads the name and model from indices 0 and 1 and cuk, gamma, gammaEff and m0 from indices 2 to
 * 5 in registration order, and never reports a message.
 */
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using SimplexGh.UIWidgets;

namespace SimplexGh
{
    public class SoilUnDrained_OBSOLETE_1_1_0 : SubComponent
    {
        /// <summary>
        /// Doubles as the unit name and the fallback material name.
        /// </summary>
        public override string name()
        {
            return "UnDrained";
        }

        public override string display_name()
        {
            return "UnDrained";
        }

        public override void registerEvaluationUnits(EvaluationUnitManager mngr)
        {
            var u = new EvaluationUnit(
                name(), 
                display_name(), 
                "Create a undrained soil material");
            u.Icon = Properties.Resources.soil_material;

            mngr.RegisterUnit(u);

            u.RegisterInputParam(
                new Param_Number(), 
                "Cuk", 
                "Cuk", 
                "Effective characteristic undrained shear strength [kN/m2].\nTypically 40-250 kN/m2.", GH_ParamAccess.item, new GH_Number(100));
            // The input just registered is made Optional so the unit can solve without it.
            u.Inputs[u.Inputs.Count - 1].Parameter.Optional = true;

            u.RegisterInputParam(
                new Param_Number(), 
                "Gamma", 
                "Gamma", 
                "Density of soil above groundwaterlevel (dry density) [kN/m3].\nTypically 16-20 kN/m2.", GH_ParamAccess.item, new GH_Number(18));
            u.Inputs[u.Inputs.Count - 1].Parameter.Optional = true;

            u.RegisterInputParam(
                new Param_Number(), 
                "GammaEff", 
                "GammaEff", 
                "Effective density of soil below groundwaterlevel (satured density minus water density) [kN/m3].\nTypically 7-10 kN/m2.", GH_ParamAccess.item, new GH_Number(10));
            u.Inputs[u.Inputs.Count - 1].Parameter.Optional = true;

            u.RegisterInputParam(
                new Param_Number(), 
                "M0", 
                "M0", 
                "Elasticity modulus of soil [kN/m2].\nTypically 5000-50000 kN/m2.\nNote: If the value is set to 0, the settlement will not be calculated.", GH_ParamAccess.item, new GH_Number(20000));
            u.Inputs[u.Inputs.Count - 1].Parameter.Optional = true;
        }

        /// <summary>
        /// msg and level stay empty and Blank on every path.
        /// </summary>
        public override void SolveInstance(IGH_DataAccess DA, out string msg, out GH_RuntimeMessageLevel level)
        {
            msg = "";
            level = GH_RuntimeMessageLevel.Blank;

            // The name falls back to "UnDrained" and the model to "Linear".
            string mtrlName = name();
            DA.GetData(0, ref mtrlName);
            string model = "Linear";
            DA.GetData(1, ref model);
            // Fallbacks equal the registered defaults; no range check is made before the factory
            // call.
            double cuk = 100, gamma = 18, gammaEff = 10, m0 = 20000;
            DA.GetData(2, ref cuk);
            DA.GetData(3, ref gamma);
            DA.GetData(4, ref gammaEff);
            DA.GetData(5, ref m0);

            // Argument order follows the inputs: cuk, gamma, gammaEff, m0.
            var material = StruOM.Materials.Material.SoilUnDrained(mtrlName, model, cuk, gamma, gammaEff, m0);
            DA.SetData(0, material);
        }

    }

}
