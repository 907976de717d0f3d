using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using System.Drawing;

namespace SimplexGh.UIWidgets
{
    /// <summary>
    /// One set of inputs and outputs a <see cref="GH_SwitcherComponent"/> can switch to.
    /// </summary>
    public class EvaluationUnit
    {
        private readonly List<GH_ExtendableMenu> _menus = new List<GH_ExtendableMenu>();

        public EvaluationUnit(string name, string displayName, string description, Bitmap icon = null)
        {
            Name = name;
            DisplayName = displayName;
            Description = description;
            Icon = icon;
        }

        /// <summary>
        /// Unique name of the unit within its component.
        /// </summary>
        public string Name { get; }

        public string DisplayName { get; }

        public string Description { get; }

        public Bitmap Icon { get; set; }

        /// <summary>
        /// The unit's inputs, in registration order.
        /// </summary>
        public List<ExtendedPlug> Inputs { get; } = new List<ExtendedPlug>();

        /// <summary>
        /// The unit's outputs, in registration order.
        /// </summary>
        public List<ExtendedPlug> Outputs { get; } = new List<ExtendedPlug>();

        /// <summary>
        /// Names the parameter and adds it as an input; a default value becomes its persistent data.
        /// </summary>
        public void RegisterInputParam(IGH_Param param, string name, string nickName, string description, GH_ParamAccess access = GH_ParamAccess.item, IGH_Goo defaultValue = null)
        {
            param.Name = name;
            param.NickName = nickName;
            param.Description = description;
            param.Access = access;
            if (defaultValue != null)
            {
                (param as IGH_PersistentParam)?.SetPersistentData(defaultValue);
            }
            Inputs.Add(new ExtendedPlug(param, this));
        }

        /// <summary>
        /// Names the parameter and adds it as an output.
        /// </summary>
        public void RegisterOutputParam(IGH_Param param, string name, string nickName, string description)
        {
            param.Name = name;
            param.NickName = nickName;
            param.Description = description;
            Outputs.Add(new ExtendedPlug(param, this));
        }

        /// <summary>
        /// Adds a menu to the unit.
        /// </summary>
        public void AddMenu(GH_ExtendableMenu menu)
        {
            _menus.Add(menu);
        }
    }

    /// <summary>
    /// A parameter of an <see cref="EvaluationUnit"/>.
    /// </summary>
    public class ExtendedPlug
    {
        public ExtendedPlug(IGH_Param parameter, EvaluationUnit unit)
        {
            Parameter = parameter;
            Unit = unit;
        }

        public IGH_Param Parameter { get; }

        /// <summary>
        /// Items offered in a value list connected to this input; null for none.
        /// </summary>
        public List<string> EnumInput { get; set; }

        /// <summary>
        /// Mode given to a value list connected to this input.
        /// </summary>
        public GH_ValueListMode gH_ValueListMode { get; set; } = GH_ValueListMode.DropDown;

        public EvaluationUnit Unit { get; }

        /// <summary>
        /// True when the plug is shown in one of the unit's menus.
        /// </summary>
        public bool IsMenu { get; internal set; }
    }

    /// <summary>
    /// The evaluation units of one component.
    /// </summary>
    public class EvaluationUnitManager
    {
        public List<EvaluationUnit> Units { get; } = new List<EvaluationUnit>();

        /// <summary>
        /// Adds a unit.
        /// </summary>
        public void RegisterUnit(EvaluationUnit unit)
        {
            Units.Add(unit);
        }
    }
}
