/*
 * Provides one switchable Grasshopper component that creates either a rectangular point foundation
 * or a line foundation, depending on the selected evaluation unit. The host registers one
 * evaluation unit per sub-component, each with its own input list. On every solve it hands control
 * to the sub-component whose name equals the active unit's name. Each sub-component reads its
 * inputs by index, converts the Rhino position and the material name into StruOM types and builds
 * the foundation. It attaches reinforcement only when supplied and then sets colour and
 * identifier. Messages produced by a sub-component are forwarded as runtime messages on the host.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Components;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using StruOM.Loading;
using Grasshopper.Kernel.Parameters;
using System.Drawing;
using StruOM.Geometry;
using StruOM.Materials;
using SimplexGh.UIWidgets;
using System.Windows.Forms;
using SimplexGh.Utils;
using StruOM.Foundations;

namespace SimplexGh
{
    public class Foundation : GH_SwitcherComponent
    {
        /// <summary>
        /// Filled in RegisterEvaluationUnits. The order matters because the first entry names the
        /// default unit and SolveInstance scans the entries in this order.
        /// </summary>
        private List<SubComponent> _subcomponents = new List<SubComponent>();
        public override string UnitMenuName => "Foundation";  
        /// <summary>
        /// Resolves to PointFoundation, the first entry added below, so it relies on
        /// RegisterEvaluationUnits having filled the list.
        /// </summary>
        protected override string DefaultEvaluationUnit => _subcomponents[0].name();
        public override Guid ComponentGuid => new Guid("{E03D1136-3BC4-458B-84AD-927A1AF64871}");
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => Properties.Resources.foundation;
        public Foundation() : base("Foundation", "Foundation", "Create a foundation object.", SimplexPluginInfo.Name, RibbonLayout.Foundation)
        {
            Hidden = true;
            Message = Category;
        }
        /// <summary>
        /// Left empty because each evaluation unit registers its own inputs.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.RegisterParam(new Param_GenericObject(), "Foundation", "Foundation", "Foundation object.");
        }
        protected override void RegisterEvaluationUnits(EvaluationUnitManager mngr)
        {
            // This registration order fixes _subcomponents[0], and with it the default unit, as
            // PointFoundation.
            _subcomponents.Add(new PointFoundation());
            _subcomponents.Add(new LineFoundation());
            foreach (var item in _subcomponents)
            {
                item.registerEvaluationUnits(mngr);
            }
        }
        protected override void OnComponentLoaded()
        {
            base.OnComponentLoaded();
            // Lets every sub-component react to loading after the base class has finished its own
            // work.
            foreach (var sub in _subcomponents)
            {
                sub.OnComponentLoaded();
            }
        }
        protected override void SolveInstance(IGH_DataAccess DA, EvaluationUnit unit)
        {
            // No unit is active yet, so no output is produced for this iteration.
            if (unit == null) { return; }
            foreach (var subcomponent in _subcomponents)
            {
                // Names are matched by exact, case-sensitive string equality, so a unit name must
                // equal a sub-component's name() value exactly.
                if (unit.Name.Equals(subcomponent.name()))
                {
                    subcomponent.SolveInstance(DA, out string message, out GH_RuntimeMessageLevel mesLevel);
                    // Sub-components return an empty message when there is nothing to report. In
                    // that case no runtime message is added and the Blank level is ignored.
                    if (message != "")
                    {
                        AddRuntimeMessage(mesLevel, message);
                    }
                    return;
                }
            }
            // Reached only when the active unit's name matches none of the registered
            // sub-components.
            throw new Exception("Invalid sub-component");
        }
        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);
        }
        private void Menu_ActivateUnit(object sender, EventArgs e)
        {
            try
            {
                // Expects the sender to be a ToolStripMenuItem whose Tag holds the unit. A failed
                // cast throws, and the catch block rethrows it unchanged.
                var unit = (EvaluationUnit)((ToolStripMenuItem)sender).Tag;
                if (unit != null)
                {
                    SwitchUnit(unit, true, true);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
    /// <summary>
    /// Evaluation unit for a strip foundation described by a bottom width, a top width, a height
    /// and an eccentricity in the width direction. Its nine inputs are read by position, so the
    /// indices in SolveInstance must follow the registration order: widths 0 and 1, height 2,
    /// eccentricity 3, material 4, reinforcement 5, position 6, colour 7 and identifier 8.
    /// </summary>
    public class LineFoundation : SubComponent
    {
        /// <summary>
        /// Shared default colour: light gray at alpha 150, so partly transparent. It is also the
        /// fallback when the colour input yields nothing.
        /// </summary>
        static Color _color = Color.FromArgb(150, Color.LightGray);
        public override string name() => "LineFoundation";
        public override string display_name() => "LineFoundation";
        public override void registerEvaluationUnits(EvaluationUnitManager mngr)
        {
            var unit = new EvaluationUnit(name(), display_name(), "Create a line foundation object.");
            unit.Icon = Properties.Resources.foundation;
            mngr.RegisterUnit(unit);
            //Inputs
            unit.RegisterInputParam(new Param_Number(), "LxBottom", "Lx1", "Foundation width [m].", GH_ParamAccess.item, new GH_Number(1.4));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_Number(), "LxTop", "Lx2", "Width of the wall [m].", GH_ParamAccess.item, new GH_Number(0.3));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_Number(), "Height", "H", "Height of the foundation [m].", GH_ParamAccess.item, new GH_Number(0.4));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_Number(), "EccentricityX", "ex", "Eccentricity in width direction [m].", GH_ParamAccess.item, new GH_Number(0));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_String(), "Material", "Mat", "Material of the foundation.\nConnect ValueList to get the options.", GH_ParamAccess.item, new GH_String(Material.C32_40));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            // Attaches the concrete material names as the choice list for this input.
            unit.Inputs[unit.Inputs.Count - 1].EnumInput = Materials.concreteMaterialNames;
            unit.RegisterInputParam(new Param_GenericObject(), "Reinforcement", "Reinf", "Foundation reinforcement.", GH_ParamAccess.item);
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_Point(), "Position", "Pos", "Position of the foundation. This is the center point of the foundation base. The coordinates are expected to be in meters.\n\nNote: Underground levels are considered to be negative numbers.", GH_ParamAccess.item);
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_Colour(), "Color", "Color", "Color of the foundation.", GH_ParamAccess.item, new GH_Colour(_color));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_String(), "Identifier", "ID", "Identifier of the foundation.", GH_ParamAccess.item, new GH_String("LF"));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
        }
        public override void SolveInstance(IGH_DataAccess DA, out string msg, out GH_RuntimeMessageLevel level)
        {
            msg = "";
            level = GH_RuntimeMessageLevel.Blank;
            // Locals start at the same values as the registered defaults, so the result is the
            // same whether GetData supplies the default or leaves the local untouched.
            double lxBottom = 1.4, lxTop = 0.3, height = 0.4, ex = 0.0;
            DA.GetData(0, ref lxBottom);
            DA.GetData(1, ref lxTop);
            DA.GetData(2, ref height);
            DA.GetData(3, ref ex);
            string mat = Material.C32_40;
            DA.GetData(4, ref mat);
            var pos = new Rhino.Geometry.Point3d(0, 0, 0);
            // Position has no registered default. When it is unconnected the origin stays in
            // place, putting the base centre at (0, 0, 0).
            DA.GetData(6, ref pos);
            Color color = _color;
            DA.GetData(7, ref color);
            string id = "LF";
            DA.GetData(8, ref id);

            // Copies the Rhino point coordinates one by one into the StruOM point type that the
            // foundation constructor takes.
            var center = new StruOM.Geometry.Point3d(pos.X, pos.Y, pos.Z);
            // The material string is resolved against the concrete material type.
            var foundation = new StruOM.Foundations.LineFoundation(lxBottom, lxTop, height, ex, center, Materials.FromName(mat, MaterialType.Concrete));
            //Reinforcement
            StruOM.Reinforcement reinforcement = null;
            // Read after construction because it is attached to the finished foundation. The null
            // default is never passed on, since AddReinforcement runs only when GetData reports a
            // value.
            if (DA.GetData(5, ref reinforcement))
            {
                foundation.AddReinforcement(reinforcement);
            }
            foundation.Color = color;
            foundation.Id.Name = id;
            DA.SetData(0, foundation);
        }
    }
    /// <summary>
    /// Evaluation unit for an isolated foundation whose footprint is a rectangle, with bottom and
    /// top dimensions in both directions plus two eccentricities. Its twelve inputs are read by
    /// position: dimensions 0 to 3, height 4, eccentricities 5 and 6, material 7, reinforcement 8,
    /// position 9, colour 10 and identifier 11.
    /// </summary>
    public class PointFoundation : SubComponent
    {
        static Color _color = Color.FromArgb(150, Color.LightGray);
        public override string name() => "PointFoundation";
        public override string display_name() => "PointFoundation";
        public override void registerEvaluationUnits(EvaluationUnitManager mngr)
        {
            var unit = new EvaluationUnit(name(), display_name(), "Create a point foundation object.");
            unit.Icon = Properties.Resources.foundation;
            mngr.RegisterUnit(unit);
            //Inputs
            unit.RegisterInputParam(new Param_Number(), "LxBottom", "Lx1", "Foundation width [m].", GH_ParamAccess.item, new GH_Number(1.4));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_Number(), "LyBottom", "Ly1", "Foundation length [m].", GH_ParamAccess.item, new GH_Number(1.4));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_Number(), "LxTop", "Lx2", "Width of the column [m].", GH_ParamAccess.item, new GH_Number(0.3));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_Number(), "LyTop", "Ly2", "Length of the column [m].", GH_ParamAccess.item, new GH_Number(0.3));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_Number(), "Height", "H", "Height of the foundation [m].", GH_ParamAccess.item, new GH_Number(0.4));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_Number(), "EccentricityX", "ex", "Eccentricity in width direction [m].", GH_ParamAccess.item, new GH_Number(0));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_Number(), "EccentricityY", "ey", "Eccentricity in length direction [m].", GH_ParamAccess.item, new GH_Number(0));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_String(), "Material", "Mat", "Material of the foundation.\nConnect ValueList to get the options.", GH_ParamAccess.item, new GH_String(Material.C32_40));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.Inputs[unit.Inputs.Count - 1].EnumInput = Materials.concreteMaterialNames;
            unit.RegisterInputParam(new Param_GenericObject(), "Reinforcement", "Reinf", "Foundation reinforcement.", GH_ParamAccess.item);
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_Point(), "Position", "Pos", "Position of the foundation. This is the center point of the foundation base. The coordinates are expected to be in meters.\n\nNote: Underground levels are considered to be negative numbers.", GH_ParamAccess.item);
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_Colour(), "Color", "Color", "Color of the foundation.", GH_ParamAccess.item, new GH_Colour(_color));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
            unit.RegisterInputParam(new Param_String(), "Identifier", "ID", "Identifier of the foundation.", GH_ParamAccess.item, new GH_String("PF"));
            unit.Inputs[unit.Inputs.Count - 1].Parameter.Optional = true;
        }
        public override void SolveInstance(IGH_DataAccess DA, out string msg, out GH_RuntimeMessageLevel level)
        {
            msg = "";
            level = GH_RuntimeMessageLevel.Blank;
            // These fallbacks mirror the registered defaults: a 1.4 x 1.4 base under a 0.3 x 0.3
            // top, 0.4 high and centred with zero eccentricity.
            double lxBottom = 1.4, lyBottom = 1.4, lxTop = 0.3, lyTop = 0.3, height = 0.4, ex = 0.0, ey = 0.0;
            DA.GetData(0, ref lxBottom);
            DA.GetData(1, ref lyBottom);
            DA.GetData(2, ref lxTop);
            DA.GetData(3, ref lyTop);
            DA.GetData(4, ref height);
            DA.GetData(5, ref ex);
            DA.GetData(6, ref ey);
            string mat = Material.C32_40;
            DA.GetData(7, ref mat);
            var pos = new Rhino.Geometry.Point3d(0, 0, 0);
            DA.GetData(9, ref pos);
            Color color = _color;
            DA.GetData(10, ref color);
            string id = "PF";
            DA.GetData(11, ref id);

            // The six plan dimensions are bundled into a Rectangle shape first. Height, centre and
            // material are passed separately to the foundation constructor.
            var shape = new StruOM.Foundations.Rectangle(lxBottom, lyBottom, lxTop, lyTop, ex, ey);
            var center = new StruOM.Geometry.Point3d(pos.X, pos.Y, pos.Z);
            var foundation = new StruOM.Foundations.PointFoundation(shape, height, center, Materials.FromName(mat, MaterialType.Concrete));
            //Reinforcement
            StruOM.Reinforcement reinforcement = null;
            // Index 8 is the reinforcement input. It is read last and applied only when supplied.
            if (DA.GetData(8, ref reinforcement))
            {
                foundation.AddReinforcement(reinforcement);
            }
            // Colour and identifier are set on the constructed object rather than passed to the
            // constructor. The identifier defaults to PF.
            foundation.Color = color;
            foundation.Id.Name = id;
            DA.SetData(0, foundation);
        }
    }
}
