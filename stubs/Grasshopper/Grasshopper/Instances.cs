// Stand-in for Grasshopper (the Rhino plug-in host), written from the plug-in's calls.
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace Grasshopper
{
    /// <summary>The running Grasshopper: its component server, canvas and editor window.</summary>
    public static class Instances
    {
        private static GH_DocumentEditor s_editor;

        public static GH_ComponentServer ComponentServer { get; } = new GH_ComponentServer();

        /// <summary>The editor window (a WinForms Form with a menu strip), made on first use.</summary>
        public static GH_DocumentEditor DocumentEditor => s_editor ??= new GH_DocumentEditor();

        public static event GH_Canvas.CanvasCreatedEventHandler CanvasCreated;

        /// <summary>Stand-in only: the host calls it when its canvas exists; CanvasCreated is raised.</summary>
        public static void RaiseCanvasCreated(GH_Canvas canvas)
        {
            CanvasCreated?.Invoke(canvas);
        }
    }
}

namespace Grasshopper.Kernel
{
    /// <summary>Keeps what plug-ins register for the ribbon categories.</summary>
    public class GH_ComponentServer
    {
        public Dictionary<string, Bitmap> CategoryIcons { get; } = new Dictionary<string, Bitmap>();
        public Dictionary<string, char> CategorySymbolNames { get; } = new Dictionary<string, char>();

        public void AddCategoryIcon(string category, Bitmap icon) => CategoryIcons[category] = icon;
        public void AddCategorySymbolName(string category, char symbol) => CategorySymbolNames[category] = symbol;
    }
}

namespace Grasshopper.GUI
{
    /// <summary>The Grasshopper editor window; plug-ins add menus to its MainMenuStrip.</summary>
    public class GH_DocumentEditor : Form
    {
        public GH_DocumentEditor()
        {
            Text = "Grasshopper";
            var strip = new MenuStrip();
            Controls.Add(strip);
            MainMenuStrip = strip;
        }
    }
}

namespace Grasshopper.GUI.Canvas
{
    /// <summary>The canvas the documents are drawn on (nothing is drawn here).</summary>
    public class GH_Canvas
    {
        public delegate void CanvasCreatedEventHandler(GH_Canvas canvas);
    }
}
