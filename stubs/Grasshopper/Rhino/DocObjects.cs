// Stand-in for RhinoCommon (the Rhino 3D SDK), written from the plug-in's calls:
// the document objects of Rhino.DocObjects (attributes, layers, groups, hatch patterns, text alignment).
using System.Collections.Generic;

namespace Rhino.DocObjects
{
    public enum TextHorizontalAlignment
    {
        Left,
        Right,
    }

    public enum TextVerticalAlignment
    {
        Top,
        Bottom,
    }

    /// <summary>The patterns a hatch can be filled with, by their index.</summary>
    public class HatchPattern
    {
        private HatchPattern(int index)
        {
            Index = index;
        }

        public int Index { get; }

        public static class Defaults
        {
            public static HatchPattern Dash { get; } = new HatchPattern(0);
            public static HatchPattern Grid { get; } = new HatchPattern(1);
        }
    }

    /// <summary>A document layer; Index is its place in the document's layer table.</summary>
    public class Layer
    {
        public string Name { get; set; }
        public int Index { get; internal set; } = -1;
    }

    /// <summary>A named group of objects; Index is its place in the document's group table.</summary>
    public class Group
    {
        internal Group(string name, int index)
        {
            Name = name;
            Index = index;
        }

        public string Name { get; }
        public int Index { get; }
    }

    /// <summary>The layer and groups of a document object.</summary>
    public class ObjectAttributes
    {
        private readonly List<int> _groups = new List<int>();

        public int LayerIndex { get; set; }

        public ObjectAttributes Duplicate()
        {
            var copy = new ObjectAttributes { LayerIndex = LayerIndex };
            copy._groups.AddRange(_groups);
            return copy;
        }

        public void RemoveFromAllGroups() => _groups.Clear();

        public void AddToGroup(int groupIndex)
        {
            if (!_groups.Contains(groupIndex))
                _groups.Add(groupIndex);
        }
    }
}
