using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace SimplexGh.UIWidgets
{
    /// <summary>
    /// Fills the value lists a user connected to a component input.
    /// </summary>
    public static class ValueList
    {
        /// <summary>
        /// Gives each value list connected to input <paramref name="paramOrdinal"/> of <paramref name="param"/> the
        /// <paramref name="items"/> (as text), unless it already has them; <paramref name="selected"/> is then selected
        /// (nothing in CheckList mode) and the list expired. No list is created. <paramref name="emptyFirst"/> is not used.
        /// </summary>
        public static void UpdateValueLists(GH_Component param, int paramOrdinal, List<string> items, List<int> emptyFirst = null, GH_ValueListMode mode = GH_ValueListMode.DropDown, int selected = 0)
        {
            foreach (var valueList in param.Params.Input[paramOrdinal].Sources.OfType<GH_ValueList>().ToList())
            {
                if (valueList.ListItems.Select(i => i.Name).SequenceEqual(items))
                {
                    continue;
                }
                valueList.ListItems.Clear();
                valueList.ListItems.AddRange(items.Select(i => new GH_ValueListItem(i, $"\"{i}\"")));
                valueList.ListMode = mode;
                if (mode != GH_ValueListMode.CheckList)
                {
                    valueList.SelectItem(selected);
                }
                valueList.ExpireSolution(true);
            }
        }
    }
}
