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
        private static ToolStripMenuItem _logoutItem;

        /// <summary>
        /// Runs once, when the canvas is created.
        /// </summary>
        public static void OnStartup(GH_Canvas canvas)
        {
            Instances.CanvasCreated -= OnStartup;
            var mainMenu = Instances.DocumentEditor.MainMenuStrip;
            if (mainMenu.Items.ContainsKey("Simplex")) { return; }

            var simplexMenu = new ToolStripMenuItem("Simplex") { Name = "Simplex" };
            simplexMenu.DropDownItems.Add(new ToolStripMenuItem("Login", null, Login_Click));
            _logoutItem = new ToolStripMenuItem("Logout", null, Logout_Click) { Enabled = false };
            simplexMenu.DropDownItems.Add(_logoutItem);
            mainMenu.Items.Add(simplexMenu);
        }

        private static async void Login_Click(object sender, EventArgs e)
        {
            try
            {
                if (await Authentication.Login(Authentication.PribedexAuth)) { _logoutItem.Enabled = true; }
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
                if (await Authentication.Logout()) { _logoutItem.Enabled = false; }
            }
            catch (Exception ex)
            {
                Rhino.RhinoApp.WriteLine("Simplex logout failed: " + ex.Message);
            }
        }
    }
}
