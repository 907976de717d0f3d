/*
 * Builds a foundation object from a diameter, a height, an optional material, an optional
 * reinforcement and a top level, and sends it to the single output. The solve reads each input
 * into a local that already holds a fallback. It places the base point on the z axis below the top
 * level and constructs a StruOM PointFoundation. Reinforcement is attached only when one arrives.
 * The component is registered with obscure and hidden exposure.
 */
using System;
using Grasshopper.Kernel;
using StruOM;
using StruOM.Foundations;
using StruOM.Loading;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using System.Drawing;
using StruOM.Materials;
using StruOM.Geometry;

namespace SimplexGh
{
    public class CircleFoundation_Hidden : GH_Component
    {
        public override GH_Exposure Exposure => GH_Exposure.obscure | GH_Exposure.hidden;
        protected override Bitmap Icon => Properties.Resources.foundation;
        public override Guid ComponentGuid => new Guid("{0958659F-A788-46C1-88B3-45A4C1CFCF40}");
        public CircleFoundation_Hidden() : base("CircleFoundation", "CircleFoundation", "Create a circle foundation object", RibbonLayout.Category, RibbonLayout.Foundation)
        {
            Message = $"{Name}" + "\n" + $"{Category}";
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("BottomDiameter", "Db", "Diameter of the foundation [m].", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "H", "Height of the foundation [m].", GH_ParamAccess.item);
            pManager.AddGenericParameter("Material", "Mat", "Material of the foundation.\nConnect ValueList to get the options.", GH_ParamAccess.item);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddGenericParameter("Reinforcement", "Reinf", "Foundation reinforcement.", GH_ParamAccess.item);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddNumberParameter("TopOfFooting", "TopOfFooting", "The level of the top plane of the foundation [m].\n\nNote: Underground levels are considered to be negative numbers.", GH_ParamAccess.item, 0);
            pManager[pManager.ParamCount - 1].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Foundation", "Foundation", "Circle foundation object.", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double d = 0;
            DA.GetData(0, ref d);
            double h = 0;
            DA.GetData(1, ref h);
            // Used when the optional material input is unconnected.
            Material mat = Material.C30_37;
            DA.GetData(2, ref mat);
            double tof = 0;
            DA.GetData(4, ref tof);
            // The point sits one foundation height below the top level: TopOfFooting -0.5 and
            // Height 0.8 give z = -1.3, while x and y stay at the origin.
            var ptPos = new StruOM.Geometry.Point3d(0, 0, tof - h);
            var fnd = new StruOM.Foundations.PointFoundation(h, d, ptPos, mat, 1e7, null);
            //Reinforcement
            StruOM.Reinforcement reinforcement = new StruOM.Reinforcement();
            // GetData returns false when the optional input is empty, so the default-constructed
            // instance above is then dropped and nothing is attached.
            if (DA.GetData(3, ref reinforcement))
            {
                fnd.AddReinforcement(reinforcement);
            }
            DA.SetData(0, fnd);
        }
    }
}
