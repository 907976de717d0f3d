/*
 * Builds a single rebar layer for foundation reinforcement from diameter, spacing, covers, zone
 * and material. BeforeSolveInstance refreshes drop-down helpers for the zone, material and
 * diameter inputs. SolveInstance reads the six inputs by index, resolves the material name as
 * steel bars and parses the zone text into FoundationSide. It then outputs a StruOM.Layer whose Id
 * name is derived from that zone.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Special;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

using StruOM.Materials;
using SimplexGh.Properties;
using SimplexGh.UIWidgets;
using SimplexGh.Utils;

namespace SimplexGh
{
    public class Layer_OBSOLETE_1_1_0 : GH_Component
    {
        /// <summary>
        /// Evaluated on every access, this supplies the default zone text "Bottom", which
        /// Enum.Parse in SolveInstance accepts.
        /// </summary>
        private static string _zone => StruOM.FoundationSide.Bottom.ToString();
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Resources.layer;
        public override Guid ComponentGuid => new Guid("{668E6278-80DB-4BCA-B936-8FAC5B95D54F}");

        public Layer_OBSOLETE_1_1_0()
          : base("Layer", "Layer",
              "Create rebar layers for foundation reinforcement.",
              SimplexPluginInfo.Name,
              SimplexGh.RibbonLayout.Foundation)
        {
            Message = Name + "\n" + SimplexPluginInfo.Name;
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // All lengths are integers in millimetres. Inputs 0 to 4 are marked optional; the
            // Material input at index 5 is not.
            pManager.AddIntegerParameter("Diameter", "D", "Diameter of the rebar [mm].", GH_ParamAccess.item, 10);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddIntegerParameter("Spacing", "S", "Distance between the axes of the rebars [mm].", GH_ParamAccess.item, 100);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddIntegerParameter("ConcreteCover", "ConcCov", "Concrete cover [mm]. Perpendicular to the plane of the reinforcement layer.", GH_ParamAccess.item, 50);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddIntegerParameter("SideCover", "SideCov", "Side cover [mm]. Cover in the plane of the reinforcement layer.", GH_ParamAccess.item, 50);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddTextParameter("Zone", "Zone", "Definition zone of the reinforcement layer.Top or bottom side of the foundation.\nConnect 'ValueList' to get the options.", GH_ParamAccess.item, _zone);
            pManager[pManager.ParamCount - 1].Optional = true;
            pManager.AddTextParameter("Material", "Mat", "Material of the rebar.\nConnect 'ValueList' to get the options.", GH_ParamAccess.item, Material.B500);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Layer", "Layer", "Rebar layer.");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int diameter = 10;
            DA.GetData(0, ref diameter);
            int spacing = 100;
            DA.GetData(1, ref spacing);
            int concCover = 50;
            DA.GetData(2, ref concCover);
            int sideCover = 50;
            DA.GetData(3, ref sideCover);
            string zone = StruOM.FoundationSide.Bottom.ToString();
            DA.GetData(4, ref zone);
            string material = Material.B500;
            DA.GetData(5, ref material);

            // The material name is resolved within the SteelBars material type, the same set that
            // feeds the material drop-down.
            Material reinf_mat = Materials.FromName(material, StruOM.Materials.MaterialType.SteelBars);
            // Enum.Parse is case-sensitive and throws for text that is not a FoundationSide name,
            // so "bottom" in lower case would make the solve fail.
            StruOM.FoundationSide zone_enum = (StruOM.FoundationSide)Enum.Parse(typeof(StruOM.FoundationSide), zone);

            StruOM.Layer layer = new StruOM.Layer(diameter, spacing, concCover, sideCover, reinf_mat, zone_enum, "layer");
            // Replaces the "layer" name given to the constructor with the zone plus a suffix; for
            // example the Bottom zone gives "Bottom_lay".
            layer.Id.Name = zone_enum.ToString() + "_lay";
            DA.SetData(0, layer);
        }
        protected override void BeforeSolveInstance()
        {
            // zone
            List<String> col_zns = new List<string> { StruOM.FoundationSide.Bottom.ToString(), StruOM.FoundationSide.Top.ToString() };
            // Three helper calls bind option lists to inputs. Input 4 gets Bottom and Top, input 5
            // gets the reinforcement material names, and input 0 gets Layer.UsableDiameters
            // converted to strings. All three are refreshed before every solve.
            ValueList.UpdateValueLists(this, 4, col_zns, null, GH_ValueListMode.DropDown, 0);
            // material list
            ValueList.UpdateValueLists(this, 5, Materials.reinforcementMaterialNames, null, GH_ValueListMode.DropDown, 0);
            // diameter
            ValueList.UpdateValueLists(this, 0, StruOM.Layer.UsableDiameters.Select(x => x.ToString()).ToList(), null, GH_ValueListMode.DropDown, 2);
        }
    }
}
