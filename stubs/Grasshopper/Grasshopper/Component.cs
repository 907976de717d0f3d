// Stand-in for Grasshopper (the Rhino plug-in host), written from the plug-in's calls.
using System.Drawing;
using Grasshopper.Kernel.Parameters;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    /// <summary>What a component's preview draws with.</summary>
    public interface IGH_PreviewArgs
    {
        DisplayPipeline Display { get; }
        RhinoViewport Viewport { get; }
    }

    /// <summary>Preview arguments the host passes to DrawViewportMeshes / DrawViewportWires.</summary>
    public class GH_PreviewArgs : IGH_PreviewArgs
    {
        public GH_PreviewArgs(DisplayPipeline display, RhinoViewport viewport)
        {
            Display = display;
            Viewport = viewport;
        }

        public DisplayPipeline Display { get; }
        public RhinoViewport Viewport { get; }
    }

    /// <summary>The inputs and outputs of a component, in order.</summary>
    public class GH_ComponentParamServer
    {
        private readonly GH_Component m_owner;

        internal GH_ComponentParamServer(GH_Component owner)
        {
            m_owner = owner;
        }

        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();

        public bool RegisterInputParam(IGH_Param p) => Register(Input, p);
        public bool RegisterOutputParam(IGH_Param p) => Register(Output, p);

        private bool Register(List<IGH_Param> list, IGH_Param p)
        {
            if (p == null || Input.Contains(p) || Output.Contains(p))
                return false;
            list.Add(p);
            Adopt();
            return true;
        }

        /// <summary>Removes an input and its wires.</summary>
        public bool UnregisterInputParameter(IGH_Param p)
        {
            if (!Input.Remove(p))
                return false;
            p.RemoveAllSources();
            ((GH_DocumentObject)p).m_owner = null;
            return true;
        }

        /// <summary>Removes an output and its wires.</summary>
        public bool UnregisterOutputParameter(IGH_Param p)
        {
            if (!Output.Remove(p))
                return false;
            foreach (var recipient in p.Recipients.ToList())
                recipient.RemoveSource(p);
            ((GH_DocumentObject)p).m_owner = null;
            return true;
        }

        public int IndexOfInputParam(string name) => Input.FindIndex(p => p.Name == name);
        public int IndexOfOutputParam(string name) => Output.FindIndex(p => p.Name == name);

        /// <summary>Tells the component its parameters changed.</summary>
        public void OnParametersChanged() => Adopt();

        internal void Adopt()
        {
            foreach (var p in Input.Concat(Output).OfType<GH_DocumentObject>())
                p.m_owner = m_owner;
        }
    }

    /// <summary>A component: registers its parameters at construction, solves through SolveInstance.</summary>
    public abstract class GH_Component : GH_ActiveObject
    {
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
            Params = new GH_ComponentParamServer(this);
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public abstract Guid ComponentGuid { get; }
        public GH_ComponentParamServer Params { get; }

        /// <summary>1-based count of the SolveInstance calls in the current solution.</summary>
        public int RunCount { get; private set; }

        public virtual bool IsPreviewCapable => false;
        public virtual bool IsBakeCapable => false;
        public virtual BoundingBox ClippingBox => BoundingBox.Empty;

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        protected virtual void BeforeSolveInstance() { }
        protected virtual void AfterSolveInstance() { }

        /// <summary>
        /// This method and DrawViewportWires draw nothing in this stub, unlike Grasshopper, whose
        /// default preview draws the geometry held by the component's outputs.
        /// </summary>
        public virtual void DrawViewportMeshes(IGH_PreviewArgs args) { }
        public virtual void DrawViewportWires(IGH_PreviewArgs args) { }
        public virtual void BakeGeometry(RhinoDoc doc, List<Guid> obj_ids) => BakeGeometry(doc, null, obj_ids);
        /// <summary>
        /// Bakes nothing in this stub, unlike Grasshopper, whose component by default bakes the
        /// geometry its outputs hold into the Rhino document.
        /// </summary>
        public virtual void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids) { }

        /// <summary>
        /// Solves the component: clears messages and outputs, BeforeSolveInstance, collects the inputs, runs SolveInstance once
        /// per item of the longest item-access input (list inputs whole, shorter ones repeat their last item), AfterSolveInstance.
        /// </summary>
        public override void ComputeData()
        {
            ClearRuntimeMessages();
            RunCount = 0;
            Params.Adopt();
            foreach (var p in Params.Output.OfType<IGH_ParamData>())
                p.ClearData();
            if (Locked)
                return;
            Guarded(BeforeSolveInstance);
            var inputs = Params.Input.ToList();
            foreach (var p in inputs.OfType<IGH_ParamData>())
                p.CollectData();
            var missing = inputs.Where(p => !p.Optional && p.VolatileDataCount == 0).ToList();
            foreach (var p in missing)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input parameter {(string.IsNullOrEmpty(p.NickName) ? p.Name : p.NickName)} failed to collect data");
            if (missing.Count == 0)
            {
                // Every item of each item-access input is counted with branches ignored, so data
                // trees act as one flat list here, unlike Grasshopper, which matches inputs branch
                // by branch and runs list-access inputs once per branch. For example, item inputs
                // holding 3 and 5 items give 5 iterations.
                int iterations = Math.Max(1, inputs.Where(p => p.Access == GH_ParamAccess.item).Select(p => p.VolatileDataCount).DefaultIfEmpty(1).Max());
                var access = new GH_DataAccess(this, inputs, Params.Output.ToList());
                for (int i = 0; i < iterations; i++)
                {
                    access.Iteration = i;
                    RunCount++;
                    Guarded(() => SolveInstance(access));
                    access.Flush();
                }
            }
            Guarded(AfterSolveInstance);
        }

        private void Guarded(Action action)
        {
            try { action(); }
            catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message); }
        }

        /// <summary>Registers the inputs; a default value becomes the input's persistent data. Each Add* returns the index.</summary>
        public class GH_InputParamManager
        {
            private readonly GH_Component m_owner;

            public GH_InputParamManager(GH_Component owner)
            {
                m_owner = owner;
            }

            public int ParamCount => m_owner.Params.Input.Count;
            public IGH_Param this[int index] => m_owner.Params.Input[index];
            public void HideParameter(int index) => this[index].Hidden = true;

            public int AddParameter(IGH_Param p, string name, string nickname, string description, GH_ParamAccess access)
            {
                p.Name = name;
                p.NickName = nickname;
                p.Description = description;
                p.Access = access;
                m_owner.Params.RegisterInputParam(p);
                return ParamCount - 1;
            }

            private int Add(IGH_Param p, string name, string nickname, string description, GH_ParamAccess access, object @default)
            {
                int index = AddParameter(p, name, nickname, description, access);
                ((IGH_PersistentParam)p).SetPersistentData(@default);
                return index;
            }

            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_String(), name, nickname, description, access);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string @default) => Add(new Param_String(), name, nickname, description, access, @default);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_Number(), name, nickname, description, access);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default) => Add(new Param_Number(), name, nickname, description, access, @default);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default) => Add(new Param_Integer(), name, nickname, description, access, @default);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) => Add(new Param_Boolean(), name, nickname, description, access, @default);
            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access, Color @default) => Add(new Param_Colour(), name, nickname, description, access, @default);
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_GenericObject(), name, nickname, description, access);
        }

        /// <summary>Registers the outputs.</summary>
        public class GH_OutputParamManager
        {
            private readonly GH_Component m_owner;

            public GH_OutputParamManager(GH_Component owner)
            {
                m_owner = owner;
            }

            public int AddParameter(IGH_Param p, string name, string nickname, string description, GH_ParamAccess access)
            {
                p.Name = name;
                p.NickName = nickname;
                p.Description = description;
                p.Access = access;
                m_owner.Params.RegisterOutputParam(p);
                return m_owner.Params.Output.Count - 1;
            }

            public void RegisterParam(IGH_Param p, string name, string nickname, string description) => AddParameter(p, name, nickname, description, GH_ParamAccess.item);
            public void Register_GenericParam(string name, string nickname, string description) => AddGenericParameter(name, nickname, description, GH_ParamAccess.item);
            public void Register_StringParam(string name, string nickname, string description) => AddTextParameter(name, nickname, description, GH_ParamAccess.item);
            public void Register_StringParam(string name, string nickname, string description, GH_ParamAccess access) => AddTextParameter(name, nickname, description, access);
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_GenericObject(), name, nickname, description, access);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_String(), name, nickname, description, access);
        }
    }
}
