using System.Drawing;

namespace SimplexGh.Properties
{
    /// <summary>
    /// Icons of the plug-in: blank 24x24 placeholders made in code (the art files are not part of the project).
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap SimplexIconBlue => Blank();
        internal static Bitmap bore_hole => Blank();
        internal static Bitmap concrete_settings => Blank();
        internal static Bitmap foundation => Blank();
        internal static Bitmap foundation_loading => Blank();
        internal static Bitmap foundation_result => Blank();
        internal static Bitmap info => Blank();
        internal static Bitmap layer => Blank();
        internal static Bitmap project => Blank();
        internal static Bitmap project_visualiser => Blank();
        internal static Bitmap reinforcement => Blank();
        internal static Bitmap run_code_check => Blank();
        internal static Bitmap run_design => Blank();
        internal static Bitmap save_as_json => Blank();
        internal static Bitmap settings => Blank();
        internal static Bitmap soil => Blank();
        internal static Bitmap soil_material => Blank();
        internal static Bitmap soil_settings => Blank();

        /// <summary>
        /// A new transparent 24x24 bitmap.
        /// </summary>
        private static Bitmap Blank() => new Bitmap(24, 24);
    }
}
