namespace SimplexGh.UIWidgets
{
    /// <summary>
    /// A menu of an <see cref="EvaluationUnit"/>: panels of widgets and the unit's plugs shown in it.
    /// </summary>
    public class GH_ExtendableMenu
    {
        private readonly List<MenuPanel> _panels = new List<MenuPanel>();
        private readonly List<ExtendedPlug> _inputs = new List<ExtendedPlug>();
        private readonly List<ExtendedPlug> _outputs = new List<ExtendedPlug>();

        public GH_ExtendableMenu(int index, string id)
        {
            Name = id;
        }

        public string Name { get; set; }

        /// <summary>
        /// True once the menu is unfolded.
        /// </summary>
        public bool Expanded { get; private set; }

        public void Expand()
        {
            Expanded = true;
        }

        public void AddControl(MenuPanel panel)
        {
            _panels.Add(panel);
        }

        /// <summary>
        /// Shows an input plug in this menu; the component's param order stays as it is.
        /// </summary>
        public void RegisterInputPlug(ExtendedPlug plug)
        {
            plug.IsMenu = true;
            _inputs.Add(plug);
        }

        /// <summary>
        /// Shows an output plug in this menu; the component's param order stays as it is.
        /// </summary>
        public void RegisterOutputPlug(ExtendedPlug plug)
        {
            plug.IsMenu = true;
            _outputs.Add(plug);
        }
    }

    /// <summary>
    /// Base of the menu widgets.
    /// </summary>
    public abstract class MenuWidget
    {
        public string Name { get; set; }

        public string Desciption { get; set; }

        /// <summary>
        /// Title shown above the widget when not empty.
        /// </summary>
        public string Header { get; set; }

        public bool ShowToolTip { get; set; }
    }

    /// <summary>
    /// A group of widgets in a menu.
    /// </summary>
    public class MenuPanel : MenuWidget
    {
        private readonly List<MenuWidget> _controls = new List<MenuWidget>();

        public MenuPanel(int index, string id)
        {
            Name = id;
        }

        public void AddControl(MenuWidget control)
        {
            _controls.Add(control);
        }
    }

    /// <summary>
    /// A check box; raises ValueChanged when <see cref="Active"/> changes.
    /// </summary>
    public class MenuCheckBox : MenuWidget
    {
        private bool _active;

        public MenuCheckBox(int index, string id, string tag)
        {
            Name = tag;
            Desciption = id;
        }

        public event EventHandler ValueChanged;

        public bool Active
        {
            get { return _active; }
            set
            {
                if (_active == value)
                {
                    return;
                }
                _active = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A radio button, usually one of a <see cref="MenuRadioButtonGroup"/>; raises ValueChanged when <see cref="Active"/> changes.
    /// </summary>
    public class MenuRadioButton : MenuWidget
    {
        private bool _active;

        public enum Alignment { Vertical, Horizontal }

        public MenuRadioButton(int index, string id, string tag, Alignment alignment)
        {
            Name = tag;
            Desciption = id;
        }

        public event EventHandler ValueChanged;

        public bool Active
        {
            get { return _active; }
            set
            {
                if (_active == value)
                {
                    return;
                }
                _active = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Radio buttons of which between <see cref="MinActive"/> and <see cref="MaxActive"/> are active;
    /// raises ValueChanged when the active buttons change.
    /// </summary>
    public class MenuRadioButtonGroup : MenuWidget
    {
        private readonly List<MenuRadioButton> _buttons = new List<MenuRadioButton>();
        private bool _updating;

        public enum LayoutDirection { Vertical, Horizontal }

        public MenuRadioButtonGroup(int index, string id)
        {
            Name = id;
        }

        public event EventHandler ValueChanged;

        public LayoutDirection Direction { get; set; }

        public int MinActive { get; set; } = 1;

        public int MaxActive { get; set; } = 1;

        public void AddButton(MenuRadioButton button)
        {
            _buttons.Add(button);
            button.ValueChanged += OnButtonChanged;
        }

        /// <summary>
        /// The active buttons, in the order they were added.
        /// </summary>
        public List<MenuRadioButton> GetActive()
        {
            return _buttons.Where(b => b.Active).ToList();
        }

        private void OnButtonChanged(object sender, EventArgs e)
        {
            if (_updating)
            {
                return;
            }
            var button = (MenuRadioButton)sender;
            var active = GetActive();
            _updating = true;
            if (!button.Active && active.Count < MinActive)
            {
                button.Active = true;
                _updating = false;
                return;
            }
            foreach (var other in active.Where(b => b != button).Take(active.Count - MaxActive))
            {
                other.Active = false;
            }
            _updating = false;
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A slider between a minimum and a maximum; raises ValueChanged when <see cref="Value"/> changes.
    /// </summary>
    public class MenuSlider : MenuWidget
    {
        private readonly double _min;
        private readonly double _max;
        private readonly int _decimals;
        private double _value;

        public MenuSlider(int index, string id, double min, double max, double value, int decimals)
        {
            Name = id;
            _min = min;
            _max = max;
            _decimals = decimals;
            _value = Math.Round(Math.Min(max, Math.Max(min, value)), decimals);
        }

        public event EventHandler ValueChanged;

        /// <summary>
        /// The value, kept between the minimum and the maximum and rounded to the slider's decimals.
        /// </summary>
        public double Value
        {
            get { return _value; }
            set
            {
                var v = Math.Round(Math.Min(_max, Math.Max(_min, value)), _decimals);
                if (v == _value)
                {
                    return;
                }
                _value = v;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A line of text in a menu.
    /// </summary>
    public class MenuStaticText : MenuWidget
    {
        public string Text { get; set; }
    }
}
