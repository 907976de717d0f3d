/*
 * Adds a Simplex menu with Login and Logout entries to the editor's menu bar once the canvas
 * exists. Both clicks are routed to Authentication, and failures are reported on the Rhino command
 * line.
 */
using Grasshopper;
using Grasshopper.GUI.Canvas;
using System;
using System.Windows.Forms;

namespace SimplexGh.Menu
{
    /// <summary>
    /// Adds the "Simplex" menu (Login, Logout) to the Grasshopper editor's menu bar.
    /// </summary>
    public static class MenuLoad
    {
        /// <summary>
        /// Runs once, when the canvas is created.
        /// </summary>
        public static void OnStartup(GH_Canvas canvas)
        {
            // Unsubscribing first keeps a later CanvasCreated from adding a second Simplex menu.
            Instances.CanvasCreated -= OnStartup;
            var mainMenu = Instances.DocumentEditor.MainMenuStrip;
            var simplexMenu = new ToolStripMenuItem("Simplex");
            simplexMenu.DropDownItems.Add(new ToolStripMenuItem("Login", null, Login_Click));
            simplexMenu.DropDownItems.Add(new ToolStripMenuItem("Logout", null, Logout_Click));
            mainMenu.Items.Add(simplexMenu);
        }

        /// <summary>
        /// The handlers are async void, so an exception not caught here would escape to the UI
        /// thread. The catch turns it into a command-line message instead.
        /// </summary>
        private static async void Login_Click(object sender, EventArgs e)
        {
            try
            {
                await Authentication.Login(Authentication.PribedexAuth);
            }
            catch (Exception ex)
            {
                Rhino.RhinoApp.WriteLine("Simplex login failed: " + ex.Message);
            }
        }

        private static async void Logout_Click(object sender, EventArgs e)
        {
            try
            {
                await Authentication.Logout();
            }
            catch (Exception ex)
            {
                Rhino.RhinoApp.WriteLine("Simplex logout failed: " + ex.Message);
            }
        }
    }
}
