// Stand-in for Grasshopper (the Rhino plug-in host), written from the plug-in's calls.

namespace Grasshopper.Kernel
{
    /// <summary>
    /// A Grasshopper document: its objects (components and free parameters) and their solution.
    /// A solution solves the expired objects in wiring order, sources first.
    /// </summary>
    public class GH_Document
    {
        private const int MaxPasses = 10;
        private readonly List<IGH_DocumentObject> m_objects = new List<IGH_DocumentObject>();

        public IList<IGH_DocumentObject> Objects => m_objects.AsReadOnly();

        /// <summary>Path of the saved file; null while unsaved.</summary>
        public string FilePath { get; set; }

        public GH_SolutionState SolutionState { get; private set; }

        /// <summary>Adds an object (it is expired), calls AddedToDocument; with update, a solution follows.</summary>
        public bool AddObject(IGH_DocumentObject obj, bool update)
        {
            if (!(obj is GH_DocumentObject docObject) || m_objects.Contains(obj))
                return false;
            m_objects.Add(obj);
            docObject.m_document = this;
            docObject.AddedToDocument(this);
            if (obj is GH_ActiveObject active)
                active.m_expired = true;
            if (update)
                NewSolution(false);
            return true;
        }

        /// <summary>Removes an object and its wires, calls RemovedFromDocument; with update, a solution follows.</summary>
        public bool RemoveObject(IGH_DocumentObject obj, bool update)
        {
            if (!m_objects.Contains(obj))
                return false;
            var active = obj as GH_ActiveObject;
            foreach (var input in Inputs(active))
                input.RemoveAllSources();
            foreach (var output in Outputs(active))
                foreach (var recipient in output.Recipients.ToList())
                    recipient.RemoveSource(output);
            m_objects.Remove(obj);
            ((GH_DocumentObject)obj).m_document = null;
            ((GH_DocumentObject)obj).RemovedFromDocument(this);
            if (update)
                NewSolution(false);
            return true;
        }

        /// <summary>
        /// Solves the expired objects (all of them with expireAllObjects), sources first. Objects expired while it runs
        /// are solved in further passes, at most 10. Called during a solution, it only marks.
        /// </summary>
        public void NewSolution(bool expireAllObjects)
        {
            if (expireAllObjects)
                foreach (var active in m_objects.OfType<GH_ActiveObject>())
                    active.m_expired = true;
            if (SolutionState == GH_SolutionState.Solving)
                return;
            SolutionState = GH_SolutionState.Solving;
            try
            {
                for (int pass = 0; pass < MaxPasses && m_objects.OfType<GH_ActiveObject>().Any(o => o.m_expired); pass++)
                    foreach (var active in Order().Where(o => o.m_expired))
                    {
                        active.m_expired = false;
                        active.ComputeData();
                    }
            }
            finally
            {
                SolutionState = GH_SolutionState.Idle;
            }
        }

        /// <summary>Marks the object and everything fed by it as expired.</summary>
        internal void ExpireDownStream(GH_ActiveObject start)
        {
            var seen = new HashSet<GH_ActiveObject>();
            var stack = new Stack<GH_ActiveObject>();
            stack.Push(start);
            while (stack.Count > 0)
            {
                var active = stack.Pop();
                if (!seen.Add(active))
                    continue;
                active.m_expired = true;
                foreach (var output in Outputs(active))
                    foreach (var recipient in output.Recipients)
                        if (Top(recipient) is GH_ActiveObject next && m_objects.Contains(next))
                            stack.Push(next);
            }
        }

        /// <summary>The active objects, each after the objects feeding it.</summary>
        private List<GH_ActiveObject> Order()
        {
            var order = new List<GH_ActiveObject>();
            var seen = new HashSet<GH_ActiveObject>();
            foreach (var active in m_objects.OfType<GH_ActiveObject>())
                Visit(active, seen, order);
            return order;
        }

        private void Visit(GH_ActiveObject active, HashSet<GH_ActiveObject> seen, List<GH_ActiveObject> order)
        {
            if (!seen.Add(active))
                return;
            (active as GH_Component)?.Params.Adopt();
            foreach (var input in Inputs(active))
                foreach (var source in input.Sources)
                    if (Top(source) is GH_ActiveObject upstream && m_objects.Contains(upstream))
                        Visit(upstream, seen, order);
            order.Add(active);
        }

        private static GH_DocumentObject Top(IGH_Param p) => ((GH_DocumentObject)p).m_owner ?? (GH_DocumentObject)p;

        private static IEnumerable<IGH_Param> Inputs(GH_ActiveObject active) =>
            active is GH_Component c ? c.Params.Input : active is IGH_Param p ? new[] { p } : Enumerable.Empty<IGH_Param>();

        private static IEnumerable<IGH_Param> Outputs(GH_ActiveObject active) =>
            active is GH_Component c ? c.Params.Output : active is IGH_Param p ? new[] { p } : Enumerable.Empty<IGH_Param>();
    }
}
