// Stand-in for Grasshopper (the Rhino plug-in host), written from the plug-in's calls.
using System.Drawing;
using System.Windows.Forms;

namespace Grasshopper.Kernel
{
    public interface IGH_DocumentObject
    {
        string Name { get; set; }
        string NickName { get; set; }
        string Description { get; set; }

        delegate void ObjectChangedEventHandler(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e);
    }

    public class GH_ObjectChangedEventArgs : EventArgs
    {
        public GH_ObjectChangedEventArgs(GH_ObjectEventType type)
        {
            Type = type;
        }

        public GH_ObjectEventType Type { get; }
    }

    /// <summary>Anything that can sit in a document: components and parameters.</summary>
    public abstract class GH_DocumentObject : IGH_DocumentObject
    {
        internal GH_Document m_document;
        internal GH_Component m_owner;

        /// <summary>
        /// subCategory is not kept in this stub. Grasshopper keeps it as SubCategory.
        /// </summary>
        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
        }

        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; }

        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        protected virtual Bitmap Icon => null;

        public event IGH_DocumentObject.ObjectChangedEventHandler ObjectChanged;

        /// <summary>The document this object (or the component owning this parameter) is in, else null.</summary>
        public GH_Document OnPingDocument() => m_owner != null ? m_owner.OnPingDocument() : m_document;

        public void OnObjectChanged(GH_ObjectEventType type) => ObjectChanged?.Invoke(this, new GH_ObjectChangedEventArgs(type));

        /// <summary>
        /// Does nothing in this stub. In Grasshopper it expires the object's preview cache and,
        /// with redraw, repaints the canvas.
        /// </summary>
        public virtual void ExpirePreview(bool redraw) { }
        public virtual void AddedToDocument(GH_Document document) { }
        public virtual void RemovedFromDocument(GH_Document document) { }
        public virtual void DocumentContextChanged(GH_Document document, GH_DocumentContext context) { }

        /// <summary>Builds the object's context menu: its name, Preview and Enabled, then the additional items.</summary>
        public bool AppendMenuItems(ToolStripDropDown menu)
        {
            Menu_AppendItem(menu, NickName, null, false);
            if (this is GH_ActiveObject active)
            {
                if (this is GH_Component component && component.IsPreviewCapable)
                    Menu_AppendItem(menu, "Preview", (s, e) => { active.Hidden = !active.Hidden; ExpirePreview(true); }, true, !active.Hidden);
                Menu_AppendItem(menu, "Enabled", (s, e) => { active.Locked = !active.Locked; active.ExpireSolution(true); }, true, !active.Locked);
            }
            Menu_AppendSeparator(menu);
            AppendAdditionalMenuItems(menu);
            return true;
        }

        public virtual void AppendAdditionalMenuItems(ToolStripDropDown menu) { }

        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click = null, bool enabled = true, bool @checked = false)
        {
            var item = new ToolStripMenuItem(text) { Enabled = enabled, Checked = @checked };
            if (click != null)
                item.Click += click;
            menu.Items.Add(item);
            return item;
        }

        public static void Menu_AppendSeparator(ToolStrip menu) => menu.Items.Add(new ToolStripSeparator());
    }

    /// <summary>An object that takes part in solutions and carries runtime messages.</summary>
    public abstract class GH_ActiveObject : GH_DocumentObject
    {
        private readonly Dictionary<GH_RuntimeMessageLevel, List<string>> m_messages = new Dictionary<GH_RuntimeMessageLevel, List<string>>();
        private bool m_locked;
        private bool m_hidden;
        internal bool m_expired = true;

        protected GH_ActiveObject(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }

        public string Message { get; set; }

        /// <summary>Disabled: a locked object is not solved.</summary>
        public bool Locked
        {
            get => m_locked;
            set { if (m_locked != value) { m_locked = value; OnObjectChanged(GH_ObjectEventType.Enabled); } }
        }

        /// <summary>Preview off.</summary>
        public bool Hidden
        {
            get => m_hidden;
            set { if (m_hidden != value) { m_hidden = value; OnObjectChanged(GH_ObjectEventType.Preview); } }
        }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            if (!m_messages.TryGetValue(level, out var list))
                m_messages[level] = list = new List<string>();
            if (!list.Contains(text))
                list.Add(text);
        }

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) =>
            m_messages.TryGetValue(level, out var list) ? list.ToList() : new List<string>();

        public void ClearRuntimeMessages() => m_messages.Clear();

        /// <summary>
        /// Marks this object and everything downstream as expired; with recompute, the document solves them
        /// (at once, or after the running solution when called during one).
        /// </summary>
        public virtual void ExpireSolution(bool recompute)
        {
            if (m_owner != null)
            {
                m_owner.ExpireSolution(recompute);
                return;
            }
            var doc = OnPingDocument();
            if (doc == null)
            {
                m_expired = true;
                return;
            }
            doc.ExpireDownStream(this);
            if (recompute)
                doc.NewSolution(false);
        }

        /// <summary>Marks the object expired after a change of its data or wiring, unless a solution is running.</summary>
        internal void Touch()
        {
            var top = (GH_ActiveObject)m_owner ?? this;
            var doc = OnPingDocument();
            if (doc == null)
                top.m_expired = true;
            else if (doc.SolutionState != GH_SolutionState.Solving)
                doc.ExpireDownStream(top);
        }

        /// <summary>Solves this object alone, with what its sources hold now.</summary>
        public abstract void ComputeData();
    }
}
