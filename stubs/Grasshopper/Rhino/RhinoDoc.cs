// Stand-in for RhinoCommon (the Rhino 3D SDK), written from the plug-in's calls:
// the application (RhinoApp) and an in-memory document (RhinoDoc) with its object, layer and group tables.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

namespace Rhino
{
    /// <summary>The Rhino application: its command line is the console here.</summary>
    public static class RhinoApp
    {
        public static void WriteLine(string message) => System.Console.WriteLine(message);
    }

    /// <summary>A Rhino document kept in memory, with one layer "Default" (index 0) to begin with.</summary>
    public class RhinoDoc
    {
        private RhinoDoc()
        {
            Layers.Add(new Layer { Name = "Default" });
        }

        /// <summary>A document without a window; the template is not read here.</summary>
        public static RhinoDoc CreateHeadless(string file3dmTemplatePath) => new RhinoDoc();

        public ObjectTable Objects { get; } = new ObjectTable();
        public LayerTable Layers { get; } = new LayerTable();
        public GroupTable Groups { get; } = new GroupTable();

        /// <summary>Attributes on the default layer, in no group.</summary>
        public ObjectAttributes CreateDefaultAttributes() => new ObjectAttributes { LayerIndex = 0 };
    }
}

namespace Rhino.DocObjects.Tables
{
    /// <summary>The objects of a document (none are kept: nothing reads them back).</summary>
    public class ObjectTable
    {
        internal ObjectTable()
        {
        }

        /// <summary>Adds the mesh: a new id, or Guid.Empty when the mesh is not valid.</summary>
        public System.Guid AddMesh(Mesh mesh, ObjectAttributes attributes) =>
            mesh == null || !mesh.IsValid ? System.Guid.Empty : System.Guid.NewGuid();
    }

    /// <summary>The layers of a document; a layer's index is its place in the table.</summary>
    public class LayerTable : IEnumerable<Layer>
    {
        private readonly List<Layer> _layers = new List<Layer>();

        internal LayerTable()
        {
        }

        /// <summary>Adds the layer and answers its index.</summary>
        public int Add(Layer layer)
        {
            layer.Index = _layers.Count;
            _layers.Add(layer);
            return layer.Index;
        }

        /// <summary>The index of the layer with this full path (a top-level layer's path is its name), else notFoundReturnValue.</summary>
        public int FindByFullPath(string layerPath, int notFoundReturnValue) =>
            _layers.FirstOrDefault(l => l.Name == layerPath)?.Index ?? notFoundReturnValue;

        public IEnumerator<Layer> GetEnumerator() => _layers.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The groups of a document; a group's index is its place in the table.</summary>
    public class GroupTable : IEnumerable<Group>
    {
        private readonly List<Group> _groups = new List<Group>();

        internal GroupTable()
        {
        }

        /// <summary>Adds a group with this name and answers its index.</summary>
        public int Add(string groupName)
        {
            _groups.Add(new Group(groupName, _groups.Count));
            return _groups.Count - 1;
        }

        /// <summary>The group with this name, or null.</summary>
        public Group FindName(string groupName) => _groups.FirstOrDefault(g => g.Name == groupName);

        public IEnumerator<Group> GetEnumerator() => _groups.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
