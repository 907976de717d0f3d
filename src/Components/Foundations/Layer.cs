/*
 * Creates one rebar layer for foundation reinforcement from diameter, spacing, concrete cover,
 * side cover, zone, material and colour. Before each solve, value lists are refreshed for the
 * zone, material and diameter inputs. The solve reads every input with a fallback, resolves the
 * material name as steel bars and parses the zone text into FoundationSide. It then builds a
 * StruOM.Layer whose identifier is derived from the zone.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using System;
using System.Drawing;
using SimplexGh.UIWidgets;
using SimplexGh.Utils;
using System.Linq;
using System.Collections.Generic;
using StruOM.Materials;
using StruOM;

namespace SimplexGh
{
    public class Layer : GH_Component
    {
        /// <summary>
        /// Default text for the Zone input, the name of FoundationSide.Top.
        /// </summary>
        private static string _zone = FoundationSide.Top.ToString();
        private static Color _color = Color.FromArgb(0, 101, 168);
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => Properties.Resources.layer;
        public override Guid ComponentGuid => new Guid("{5430519A-4C9D-4267-AD76-9BA68C4C87FE}");
        public Layer() : base("Layer", "Layer", "Create rebar layers for foundation reinforcement.", SimplexPluginInfo.Name, RibbonLayout.Foundation)
        {
            Message = $"{Name}" + "\n" + $"{SimplexPluginInfo.Name}";
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Diameter, spacing and covers are whole millimetres, so these inputs are integers and
            // pass to the layer without conversion.
            pManager.AddIntegerParameter("Diameter", "D", "Diameter of the rebar [mm].", GH_ParamAccess.item, 10);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddIntegerParameter("Spacing", "S", "Distance between the axes of the rebars [mm].", GH_ParamAccess.item, 100);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddIntegerParameter("ConcreteCover", "ConcCov", "Concrete cover [mm]. Perpendicular to the plane of the reinforcement layer.", GH_ParamAccess.item, 50);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddIntegerParameter("SideCover", "SideCov", "Side cover [mm]. Cover in the plane of the reinforcement layer.", GH_ParamAccess.item, 50);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddTextParameter("Zone", "Zone", $"Definition zone of the reinforcement layer.{FoundationSide.Top.ToString()} or {FoundationSide.Bottom.ToString()} side of the foundation.\nConnect 'ValueList' to get the options.", GH_ParamAccess.item, _zone);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddTextParameter("Material", "Mat", "Material of the rebar.\nConnect 'ValueList' to get the options.", GH_ParamAccess.item, Material.B500);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddColourParameter("Color", "Color", "Color of the rebar layer.", GH_ParamAccess.item, _color);
            pManager[pManager.ParamCount - 1].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Layer", "Layer", "Rebar layer.");
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int d = 10;
            DA.GetData(0, ref d);
            int s = 100;
            DA.GetData(1, ref s);
            int cc = 50;
            DA.GetData(2, ref cc);
            int sc = 50;
            DA.GetData(3, ref sc);
            string zone = FoundationSide.Top.ToString();
            DA.GetData(4, ref zone);
            string mat = Material.B500;
            DA.GetData(5, ref mat);
            Color color = _color;
            DA.GetData(6, ref color);
            // The material name is resolved against the steel bar type, unlike the concrete lookup
            // used for foundations.
            var reinf_mat = Materials.FromName(mat, MaterialType.SteelBars);
            // Parsing is case-sensitive and throws for text other than a FoundationSide member
            // name.
            var z = (FoundationSide)Enum.Parse(typeof(FoundationSide), zone);
            var layer = new StruOM.Layer(d, s, cc, sc, reinf_mat, z, "layer") { Color = color };
            // The identifier takes the zone text as typed, so Bottom gives Bottom_lay. This
            // assignment overwrites whatever Id the object held before.
            layer.Id = new Id { Name = $"{zone}_lay" };
            DA.SetData(0, layer);
        }

        /// <summary>
        /// Refreshes value lists by input index, so the indices must match the registration order.
        /// Input 4 is Zone with Top and Bottom, and 5 is Material with the reinforcement names.
        /// Input 0 is Diameter, listed from StruOM.Layer.UsableDiameters converted to strings,
        /// while the input itself stays an integer.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            //Zone
            ValueList.UpdateValueLists(this, 4, new List<string> { FoundationSide.Top.ToString(), FoundationSide.Bottom.ToString() });
            //Material
            ValueList.UpdateValueLists(this, 5, Materials.reinforcementMaterialNames);
            //Diameter
            ValueList.UpdateValueLists(this, 0, StruOM.Layer.UsableDiameters.Select(x => x.ToString()).ToList(), null, GH_ValueListMode.DropDown, 2);
        }
    }
}
