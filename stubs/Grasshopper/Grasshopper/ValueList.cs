// Stand-in for Grasshopper (the Rhino plug-in host), written from the plug-in's calls.
using System.Globalization;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Special
{
    public enum GH_ValueListMode
    {
        CheckList,
        DropDown
    }

    /// <summary>One entry of a value list: a name shown to the user and the expression of its value.</summary>
    public class GH_ValueListItem
    {
        public GH_ValueListItem(string name, string expression)
        {
            Name = name;
            Expression = expression;
        }

        public string Name { get; }
        public string Expression { get; }
        public bool Selected { get; set; }

        /// <summary>The value of the expression: "\"text\"" is text, true/false a boolean, a number a number; else null.</summary>
        public IGH_Goo Value
        {
            get
            {
                string e = Expression?.Trim() ?? "";
                if (e.Length >= 2 && e[0] == '"' && e[e.Length - 1] == '"')
                    return new GH_String(e.Substring(1, e.Length - 2));
                if (bool.TryParse(e, out bool b))
                    return new GH_Boolean(b);
                if (double.TryParse(e, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                    return new GH_Number(d);
                return null;
            }
        }
    }

    /// <summary>
    /// A free parameter offering a list of values; as a source it gives the values of its selected items,
    /// taken when the recipient collects its data.
    /// </summary>
    public class GH_ValueList : GH_Param<IGH_Goo>
    {
        public GH_ValueList() : base("Value List", "List", "Provides a list of preset values to choose from.") { }

        public List<GH_ValueListItem> ListItems { get; } = new List<GH_ValueListItem>();
        public GH_ValueListMode ListMode { get; set; } = GH_ValueListMode.DropDown;

        /// <summary>The selected items; outside CheckList mode the first item when none is selected.</summary>
        public IEnumerable<GH_ValueListItem> SelectedItems
        {
            get
            {
                var selected = ListItems.Where(i => i.Selected).ToList();
                return selected.Count == 0 && ListMode != GH_ValueListMode.CheckList ? ListItems.Take(1) : selected;
            }
        }

        /// <summary>Selects the item; outside CheckList mode the others are deselected.</summary>
        public void SelectItem(int index)
        {
            if (ListMode != GH_ValueListMode.CheckList)
                ListItems.ForEach(i => i.Selected = false);
            ListItems[index].Selected = true;
        }

        public override IGH_Structure VolatileData
        {
            get
            {
                m_data.Clear();
                foreach (var item in SelectedItems)
                    m_data.Append(item.Value);
                return m_data;
            }
        }

        public override void CollectData() { }

        protected override IGH_Goo FromValue(object value) => null;
    }
}
