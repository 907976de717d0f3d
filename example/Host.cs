// The host's part, as Grasshopper does it for the plug-in: place components on a document, wire them, set
// input values, solve, and read outputs and runtime messages. Used by the example program and the tests.
using Auth0.OidcClient;
using Grasshopper.Kernel;
using SimplexGh;
using System.Windows.Forms;

namespace Example
{
    public static class Host
    {
        /// <summary>Signs in the way Authentication.Login does, minus its WPF message box.</summary>
        public static void SignIn()
        {
            var auth = Authentication.PribedexAuth;
            Authentication.client = new Auth0Client(new Auth0ClientOptions { Domain = auth.Domain, ClientId = auth.ClientId });
            Authentication.loginResult = Authentication.client.LoginAsync(new Dictionary<string, string> { { "audience", auth.Audience } }).Result;
        }

        /// <summary>Places a component (or free parameter) on the document, as a user drops it on the canvas.</summary>
        public static T Add<T>(GH_Document doc, T obj) where T : IGH_DocumentObject
        {
            doc.AddObject(obj, false);
            return obj;
        }

        /// <summary>Wires output <paramref name="output"/> of <paramref name="source"/> into the named input.</summary>
        public static void Connect(GH_Component target, string input, GH_Component source, int output = 0)
        {
            Input(target, input).AddSource(source.Params.Output[output]);
        }

        /// <summary>Types values into the named input, as its persistent data.</summary>
        public static void Set(GH_Component target, string input, params object[] values)
        {
            ((IGH_PersistentParam)Input(target, input)).SetPersistentData(values);
        }

        public static IGH_Param Input(GH_Component target, string input)
        {
            int index = target.Params.IndexOfInputParam(input);
            if (index < 0)
                throw new ArgumentException($"{target.Name} has no input {input}");
            return target.Params.Input[index];
        }

        /// <summary>The values of an output, unwrapped.</summary>
        public static List<object> Out(GH_Component comp, int output)
        {
            return comp.Params.Output[output].VolatileData.AllData(false).Select(g => g?.ScriptVariable()).ToList();
        }

        public static List<object> Out(GH_Component comp, string output) => Out(comp, comp.Params.IndexOfOutputParam(output));

        public static object Out1(GH_Component comp, int output) => Out(comp, output).FirstOrDefault();

        public static object Out1(GH_Component comp, string output) => Out(comp, output).FirstOrDefault();

        /// <summary>Warnings and errors of the last solution.</summary>
        public static List<string> Messages(GH_ActiveObject obj)
        {
            return obj.RuntimeMessages(GH_RuntimeMessageLevel.Error).Select(m => "Error: " + m)
                .Concat(obj.RuntimeMessages(GH_RuntimeMessageLevel.Warning).Select(m => "Warning: " + m)).ToList();
        }

        /// <summary>Clicks a component's context menu item, as a user does (e.g. a unit of a switcher component).</summary>
        public static void ClickMenu(GH_DocumentObject comp, string text)
        {
            var menu = new ContextMenuStrip();
            comp.AppendMenuItems(menu);
            var item = Items(menu.Items).FirstOrDefault(i => i.Text == text)
                ?? throw new ArgumentException($"{comp.Name} has no menu item {text}");
            item.PerformClick();
        }

        private static IEnumerable<ToolStripMenuItem> Items(ToolStripItemCollection items)
        {
            foreach (var item in items.OfType<ToolStripMenuItem>())
            {
                yield return item;
                foreach (var sub in Items(item.DropDownItems))
                    yield return sub;
            }
        }
    }
}
