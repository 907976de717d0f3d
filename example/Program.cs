// The example host: loads the plug-in and solves one typical definition, as Grasshopper does.
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Display;
using SimplexGh;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Mimics a Grasshopper session in order: plug-in load, canvas creation, sign-in, building
        /// and solving the definition, then preview and bake. Each step prints to the console.
        /// </summary>
        public static void Main()
        {
            // Load the plug-in: assembly info, priority load, then the canvas appears.
            var info = new SimplexSdkInfo();
            Console.WriteLine($"Plug-in {info.Name} {info.AssemblyVersion} by {info.AuthorName}: {info.Description}");
            Console.WriteLine($"PriorityLoad: {new SimplexCategoryIcon().PriorityLoad()}");
            // Raising CanvasCreated runs the handlers registered for it. The menu bar is listed
            // afterwards, so it shows any menus they added.
            Instances.RaiseCanvasCreated(new GH_Canvas());
            foreach (var menu in Instances.DocumentEditor.MainMenuStrip.Items.OfType<System.Windows.Forms.ToolStripMenuItem>())
                Console.WriteLine($"Menu {menu.Text}: " + string.Join(", ", menu.DropDownItems.Cast<System.Windows.Forms.ToolStripItem>().Select(i => i.Text)));

            // Sign in as Authentication.Login does, minus its WPF message box.
            Host.SignIn();
            // SignIn blocks on the login task, so loginResult is already set when it is read here.
            Console.WriteLine($"Signed in: {!Authentication.loginResult.IsError}");

            var definition = new Definition(Path.Combine(Path.GetTempPath(), "SimplexGhExample.json"));
            // NewSolution(true) expires every object and solves the whole document before any
            // output is read.
            definition.Doc.NewSolution(true);
            foreach (var comp in definition.Doc.Objects.OfType<GH_Component>())
            {
                Console.WriteLine($"== {comp.Name} ({comp.GetType().Name})");
                for (int i = 0; i < comp.Params.Output.Count; i++)
                    Console.WriteLine($"  {comp.Params.Output[i].Name}: " + string.Join(" | ", Host.Out(comp, i).Select(Show)));
                // For each component, errors are printed first, then warnings, then remarks, each
                // on one line.
                foreach (var message in Host.Messages(comp).Concat(comp.RuntimeMessages(GH_RuntimeMessageLevel.Remark).Select(m => "Remark: " + m)))
                    Console.WriteLine("  " + message.Replace("\n", " "));
            }

            // Preview and bake, as the Rhino viewport and the Bake command do.
            var display = new DisplayPipeline();
            var args = new GH_PreviewArgs(display, new RhinoViewport());
            definition.Visualiser.DrawViewportMeshes(args);
            definition.Visualiser.DrawViewportWires(args);
            Console.WriteLine($"== Display: {display.Records.Count} draw calls");
            // Draw records are grouped by their first word, with a count and one example per
            // group.
            foreach (var record in display.Records.GroupBy(r => r.Split(' ')[0]))
                Console.WriteLine($"  {record.Key} x{record.Count()}, e.g. {record.First()}");
            var doc = RhinoDoc.CreateHeadless(null);
            var ids = new List<Guid>();
            // Baking writes into a headless document, and ids collects the Guids of the created
            // objects.
            definition.Visualiser.BakeGeometry(doc, doc.CreateDefaultAttributes(), ids);
            Console.WriteLine($"== Baked {ids.Count} objects; layers: " + string.Join(", ", doc.Layers.Select(l => l.Name)) + "; groups: " + string.Join(", ", doc.Groups.Select(g => g.Name)));
        }

        private static string Show(object value)
        {
            var text = value?.ToString() ?? "null";
            text = text.Replace("\n", " ");
            // Long values are cut to 160 characters plus an ellipsis; for example, a 200-character
            // text prints its first 160.
            return text.Length > 160 ? text.Substring(0, 160) + "…" : text;
        }
    }
}
