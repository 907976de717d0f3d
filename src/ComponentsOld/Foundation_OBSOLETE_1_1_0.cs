/*
 * Provides one switchable component that creates either a point or a line foundation object,
 * chosen through evaluation units. RegisterEvaluationUnits fills _subcomponents, and each
 * SubComponent registers its own unit with its own inputs. SolveInstance looks up the subcomponent
 * whose name matches the active unit and delegates the work to it. Each subcomponent reads its
 * inputs by registration index and places the foundation centre at the top-of-footing level minus
 * the height. It attaches reinforcement only when that optional input delivers a value, then
 * writes the object to the single shared output.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using SimplexGh.UIWidgets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SimplexGh
{
    public class Foundation_OBSOLETE_1_1_0 : GH_SwitcherComponent
    {
        public override string UnitMenuName => "Foundation";
        /// <summary>
        /// This reads _subcomponents[0], so the list must already be populated when it is
        /// evaluated. With the order used in RegisterEvaluationUnits, the default unit is
        /// PointFoundation.
        /// </summary>
        protected override string DefaultEvaluationUnit => _subcomponents[0].name();

        public override Guid ComponentGuid => new Guid("{D50E582D-5880-4628-B09D-4C436ECB39E8}");
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override System.Drawing.Bitmap Icon => SimplexGh.Properties.Resources.foundation;

        /// <summary>
        /// The list order sets which unit is the default, and the names held here are what
        /// SolveInstance matches against the active unit.
        /// </summary>
        private List<SubComponent> _subcomponents = new List<SubComponent>();
        public Foundation_OBSOLETE_1_1_0()
          : base("Foundation", "Foundation",
              "Create a foundation object.",
              SimplexPluginInfo.Name,
              SimplexGh.RibbonLayout.Foundation)
        {
            // Hides the component's preview and shows its category as the message under the
            // component.
            Hidden= true; 
            Message= Category;      
        }
        /// <summary>
        /// Left empty because each evaluation unit registers its own input parameters; only the
        /// Foundation output is shared by both units.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.RegisterParam(new Grasshopper.Kernel.Parameters.Param_GenericObject(), "Foundation", "Foundation", "Foundation object.");
        }
        protected override void RegisterEvaluationUnits(EvaluationUnitManager mngr)
        {
            _subcomponents.Add(new PointFoundation_OBSOLETE_1_1_0());
            _subcomponents.Add(new LineFoundation_OBSOLETE_1_1_0());
            // Each subcomponent registers its own EvaluationUnit with the manager; this must run
            // before dispatch can match a unit name.
            foreach (SubComponent component in _subcomponents) { component.registerEvaluationUnits(mngr); }
        }
        protected override void OnComponentLoaded()
        {
            base.OnComponentLoaded();
            // Forwards the load notification to every subcomponent after the base class has
            // handled it.
            foreach (SubComponent component in _subcomponents) { component.OnComponentLoaded(); }
        }
        protected override void SolveInstance(IGH_DataAccess DA, EvaluationUnit unit)
        {

            // With no active unit there is nothing to dispatch to, so the output stays empty.
            if (unit == null) { return; }

            foreach (SubComponent component in _subcomponents)
            {
                // Each subcomponent builds its EvaluationUnit with name() as the unit name, so
                // comparing the two strings finds the subcomponent that created the active unit.
                if (unit.Name.Equals(component.name()))
                {
                    component.SolveInstance(DA, out string message, out GH_RuntimeMessageLevel level);
                    // The two subcomponents shown here always return an empty message with level
                    // Blank, so for them no runtime message is added.
                    if (message != "") { AddRuntimeMessage(level, message); }
                    return;
                }
            }
            // Reached only when the active unit's name matches no registered subcomponent.
            throw new Exception("Invalid sub-component");
        }
        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);
        }
   
        /// <summary>
        /// Takes the EvaluationUnit stored in the clicked menu item's Tag and switches to it. A
        /// null Tag is ignored, while a sender that is not a ToolStripMenuItem fails the cast.
        /// </summary>
        private void Menu_ActivateUnit(object sender, EventArgs e)
        {
            try
            {
                EvaluationUnit unit = (EvaluationUnit)((ToolStripMenuItem)sender).Tag;
                if (unit != null) { SwitchUnit(unit, true, true); }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
    public class LineFoundation_OBSOLETE_1_1_0 : SubComponent
    {
        public override string name() => "LineFoundation";

        public override string display_name() => "LineFoundation";

        /// <summary>
        /// Registers the unit first and then adds seven inputs. Their order fixes the indices used
        /// in SolveInstance: 0 LxBottom, 1 LxTop, 2 Height, 3 EccentricityX, 4 Material, 5
        /// Reinforcement, 6 TopOfFooting.
        /// </summary>
        public override void registerEvaluationUnits(EvaluationUnitManager mngr)
        {
            EvaluationUnit unit = new EvaluationUnit(name(), display_name(), "Create a line foundation object.", null);
            unit.Icon = SimplexGh.Properties.Resources.foundation;
            mngr.RegisterUnit(unit);
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_Number(), "LxBottom", "Lx1", "Foundation width [m].", GH_ParamAccess.item, new GH_Number(1.4));
            unit.Inputs.Last().Parameter.Optional = true;
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_Number(), "LxTop", "Lx2", "Width of the wall [m].", GH_ParamAccess.item, new GH_Number(0.3));
            unit.Inputs.Last().Parameter.Optional = true;
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_Number(), "Height", "H", "Height of the foundation [m].", GH_ParamAccess.item, new GH_Number(0.4));
            unit.Inputs.Last().Parameter.Optional = true;
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_Number(), "EccentricityX", "ex", "Eccentricity in width direction [m].", GH_ParamAccess.item, new GH_Number(0.0));
            unit.Inputs.Last().Parameter.Optional = true;
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_String(), "Material", "Mat", $"Material of the foundation.\nConnect ValueList to get the options.", GH_ParamAccess.item, new GH_String(StruOM.Materials.Material.C32_40));
            unit.Inputs.Last().Parameter.Optional = true;
            // Attaches the concrete material names to the Material input as its list of choices.
            unit.Inputs.Last().EnumInput = Utils.Materials.concreteMaterialNames;
            // Reinforcement is the only input without a default value, so its GetData can fail,
            // and SolveInstance depends on that.
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_GenericObject(), "Reinforcement", "Reinf", "Foundation reinforcement.", GH_ParamAccess.item);
            unit.Inputs.Last().Parameter.Optional = true;
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_Number(), "TopOfFooting", "TopOfFooting", "The level of the top plane of the foundation [m].\n\nNote: Underground levels are considered to be negative numbers.", GH_ParamAccess.item, new GH_Number(0.0));
            unit.Inputs.Last().Parameter.Optional = true;
        }

        public override void SolveInstance(IGH_DataAccess DA, out string msg, out GH_RuntimeMessageLevel level)
        {
            msg = "";
            level = GH_RuntimeMessageLevel.Blank;
            // These starting values repeat the registered defaults, so a failed GetData leaves the
            // same numbers the unit advertises.
            double lxBottom = 1.4, lxTop = 0.3, height = 0.4, ex = 0.0, tof = 0.0;
            DA.GetData(0, ref lxBottom);
            DA.GetData(1, ref lxTop);
            DA.GetData(2, ref height);
            DA.GetData(3, ref ex);
            string mat = StruOM.Materials.Material.C32_40;
            DA.GetData(4, ref mat);
            DA.GetData(6, ref tof);

            // The centre sits at the plan origin and one foundation height below the top plane;
            // for example TopOfFooting -0.5 with Height 0.4 gives z = -0.9.
            var center = new StruOM.Geometry.Point3d(0, 0, tof - height);
            var foundation = new StruOM.Foundations.LineFoundation(lxBottom, lxTop, height, ex, center, Utils.Materials.FromName(mat, StruOM.Materials.MaterialType.Concrete));
            StruOM.Reinforcement reinforcement = null;
            // Reinforcement is attached only when GetData succeeds, meaning a value arrived on the
            // optional input; otherwise the foundation is returned without it.
            if (DA.GetData(5, ref reinforcement)) { foundation.AddReinforcement(reinforcement); }
            DA.SetData(0, foundation);
        }
    }
    public class PointFoundation_OBSOLETE_1_1_0 : SubComponent
    {
        public override string name() => "PointFoundation";

        public override string display_name() => "PointFoundation";

        /// <summary>
        /// Ten inputs are registered after the unit: 0 to 6 are the plan dimensions, height and
        /// eccentricities, 7 Material, 8 Reinforcement and 9 TopOfFooting. SolveInstance reads them
        /// by exactly these indices.
        /// </summary>
        public override void registerEvaluationUnits(EvaluationUnitManager mngr)
        {
            EvaluationUnit unit = new EvaluationUnit(name(), display_name(), "Create a point foundation object.", null);
            unit.Icon = SimplexGh.Properties.Resources.foundation;
            mngr.RegisterUnit(unit);

            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_Number(), "LxBottom", "Lx1", "Foundation width [m].", GH_ParamAccess.item, new GH_Number(1.4));
            unit.Inputs.Last().Parameter.Optional = true;
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_Number(), "LyBottom", "Ly1", "Foundation length [m].", GH_ParamAccess.item, new GH_Number(1.4));
            unit.Inputs.Last().Parameter.Optional = true;
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_Number(), "LxTop", "Lx2", "Width of the column [m].", GH_ParamAccess.item, new GH_Number(0.3));
            unit.Inputs.Last().Parameter.Optional = true;
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_Number(), "LyTop", "Ly2", "Length of the column [m].", GH_ParamAccess.item, new GH_Number(0.3));
            unit.Inputs.Last().Parameter.Optional = true;
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_Number(), "Height", "H", "Height of the foundation [m].", GH_ParamAccess.item, new GH_Number(0.4));
            unit.Inputs.Last().Parameter.Optional = true;
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_Number(), "EccentricityX", "ex", "Eccentricity in width direction [m].", GH_ParamAccess.item, new GH_Number(0.0));
            unit.Inputs.Last().Parameter.Optional = true;
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_Number(), "EccentricityY", "ey", "Eccentricity in length direction [m].", GH_ParamAccess.item, new GH_Number(0.0));
            unit.Inputs.Last().Parameter.Optional = true;
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_String(), "Material", "Mat", $"Material of the foundation.\nConnect ValueList to get the options.", GH_ParamAccess.item, new GH_String(StruOM.Materials.Material.C32_40));
            unit.Inputs.Last().Parameter.Optional = true;
            unit.Inputs.Last().EnumInput = Utils.Materials.concreteMaterialNames;
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_GenericObject(), "Reinforcement", "Reinf", "Foundation reinforcement.", GH_ParamAccess.item);
            unit.Inputs.Last().Parameter.Optional = true;
            unit.RegisterInputParam(new Grasshopper.Kernel.Parameters.Param_Number(), "TopOfFooting", "TopOfFooting", "The level of the top plane of the foundation [m].\n\nNote: Underground levels are considered to be negative numbers.", GH_ParamAccess.item, new GH_Number(0.0));
            unit.Inputs.Last().Parameter.Optional = true;
        }

        public override void SolveInstance(IGH_DataAccess DA, out string msg, out GH_RuntimeMessageLevel level)
        {
            msg = "";
            level = GH_RuntimeMessageLevel.Blank;
            // These starting values mirror the registered defaults, so a failed read keeps the
            // same figures the unit advertises.
            double lxBottom = 1.4, lyBottom = 1.4, lxTop = 0.3, lyTop = 0.3, height = 0.4, ex = 0.0, ey = 0.0, tof = 0.0;
            DA.GetData(0, ref lxBottom);
            DA.GetData(1, ref lyBottom);
            DA.GetData(2, ref lxTop);
            DA.GetData(3, ref lyTop);
            DA.GetData(4, ref height);
            DA.GetData(5, ref ex);
            DA.GetData(6, ref ey);
            string mat = StruOM.Materials.Material.C32_40;
            DA.GetData(7, ref mat);
            // Index 9 is read before index 8 because reinforcement is fetched only after the
            // foundation exists.
            DA.GetData(9, ref tof);

            // The rectangle holds the bottom plan size, the column size on top and the column
            // eccentricities in both directions; the height is passed separately to
            // PointFoundation.
            var shape = new StruOM.Foundations.Rectangle(lxBottom, lyBottom, lxTop, lyTop, ex, ey);
            // As in the line foundation, the centre's z is TopOfFooting minus Height, for example
            // 0.0 - 0.4 = -0.4 with the defaults.
            var center = new StruOM.Geometry.Point3d(0, 0, tof - height);
            var foundation = new StruOM.Foundations.PointFoundation(shape, height, center, Utils.Materials.FromName(mat, StruOM.Materials.MaterialType.Concrete));
            StruOM.Reinforcement reinforcement = null;
            if (DA.GetData(8, ref reinforcement)) { foundation.AddReinforcement(reinforcement); }
            DA.SetData(0, foundation);
        }
    }
}
