/*
 * Defines the Combined soil material as a SubComponent: it registers its own evaluation unit with
 * six optional numeric inputs and, when solved, turns them into a material through
 * StruOM.Materials.Material.SoilCombined. SolveInstance reads the material name and model from
 * indices 0 and 1 and the six parameters from indices 2 to 7 in registration order, so each unit
 * input sits two places after its position in the unit. No message is ever reported.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using SimplexGh.UIWidgets;
using System.Drawing;

namespace SimplexGh
{
    public class SoilCombined_OBSOLETE_1_1_0 : SubComponent
    {
        /// <summary>
        /// Used as the unit name, the display name and the fallback material name.
        /// </summary>
        public override string name()
        {
            return "Combined";
        }

        public override string display_name()
        {
            return "Combined";
        }

        public override void registerEvaluationUnits(EvaluationUnitManager mngr)
        {
            // The unit is named after name(), so this string also identifies the material kind.
            var u = new EvaluationUnit(
                name(), 
                display_name(), 
                "Create a combined soil material.");
            u.Icon = Properties.Resources.soil_material;

            mngr.RegisterUnit(u);

            u.RegisterInputParam(
                new Param_Number(), 
                "Phik", 
                "Phik", 
                "Characteristic friction angle [deg].\nTypically 32-38 degrees.", GH_ParamAccess.item, new GH_Number(35));
            // u.Inputs.Count - 1 is the input just registered; making it Optional lets the unit
            // solve with nothing connected.
            u.Inputs[u.Inputs.Count - 1].Parameter.Optional = true;

            u.RegisterInputParam(
                new Param_Number(), 
                "Ck", 
                "Ck", 
                "Effective characteristic shear strength [kN/m2].\nTypically 0 kN/m2.", GH_ParamAccess.item, new GH_Number(0));
            u.Inputs[u.Inputs.Count - 1].Parameter.Optional = true;

            u.RegisterInputParam(
                new Param_Number(), 
                "Cuk", 
                "Cuk", 
                "Effective characteristic undrained shear strength [kN/m2].\nTypically 40-250 kN/m2.", GH_ParamAccess.item, new GH_Number(40));
            u.Inputs[u.Inputs.Count - 1].Parameter.Optional = true;

            u.RegisterInputParam(
                new Param_Number(), 
                "Gamma", 
                "Gamma", 
                "Density of soil above groundwaterlevel (dry density) [kN/m3].\nTypically 16-20 kN/m2.", GH_ParamAccess.item, new GH_Number(16));
            u.Inputs[u.Inputs.Count - 1].Parameter.Optional = true;

            u.RegisterInputParam(
                new Param_Number(), 
                "GammaEff", 
                "GammaEff", 
                "Effective density of soil below groundwaterlevel (satured density minus water density) [kN/m3].\nTypically 7-10 kN/m2.", GH_ParamAccess.item, new GH_Number(8));
            u.Inputs[u.Inputs.Count - 1].Parameter.Optional = true;

            u.RegisterInputParam(
                new Param_Number(), 
                "M0", 
                "M0", 
                "Elasticity modulus of soil [kN/m2].\nTypically 5000-50000 kN/m2.\nNote: If the value is set to 0, the settlement will not be calculated.", GH_ParamAccess.item, new GH_Number(5000));
            u.Inputs[u.Inputs.Count - 1].Parameter.Optional = true;
        }

        /// <summary>
        /// msg stays empty and level Blank on every path, so the caller receives no warning from
        /// this subcomponent.
        /// </summary>
        public override void SolveInstance(IGH_DataAccess DA, out string msg, out GH_RuntimeMessageLevel level)
        {
            msg = "";
            level = GH_RuntimeMessageLevel.Blank;

            // The name falls back to "Combined" and the model to "Linear" when GetData assigns
            // nothing.
            string mtrlName = name();
            DA.GetData(0, ref mtrlName);
            string model = "Linear";
            DA.GetData(1, ref model);
            // Fallbacks match the registered defaults; no range check is made, so zero or negative
            // values such as m0 = 0 reach the factory unchanged.
            double phik = 35, ck = 0, cuk = 40, gamma = 16, gammaEff = 8, m0 = 5000;
            DA.GetData(2, ref phik);
            DA.GetData(3, ref ck);
            DA.GetData(4, ref cuk);
            DA.GetData(5, ref gamma);
            DA.GetData(6, ref gammaEff);
            DA.GetData(7, ref m0);

            // Arguments go to the factory in input order, phik through m0.
            var material = StruOM.Materials.Material.SoilCombined(mtrlName, model, phik, ck, cuk, gamma, gammaEff, m0);
            DA.SetData(0, material);
        }

    }

}
