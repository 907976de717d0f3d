// One typical definition, wired the way a user wires it on the canvas.
using Grasshopper.Kernel;
using Rhino.Geometry;
using SimplexGh;
using static Example.Host;

namespace Example
{
    /// <summary>
    /// Builds one foundation definition on its own GH_Document. Each component is placed, given
    /// typed-in values and wired as a user would, then kept in a field so callers can solve Doc and
    /// read any of them.
    /// </summary>
    public class Definition
    {
        public readonly GH_Document Doc = new GH_Document();
        public readonly ProjectInfo Info;
        public readonly SimplexGh.Foundation Foundation;
        public readonly Layer LayerX, LayerY;
        public readonly SimplexGh.Reinforcement Reinforcement;
        public readonly FoundationLoading Uls, Sls;
        public readonly SoilMtrl SoilMtrl;
        public readonly Borehole Borehole;
        public readonly SimplexGh.Soil Soil;
        public readonly SimplexGh.ConcreteSettings ConcreteSettings;
        public readonly SimplexGh.SoilSettings SoilSettings;
        public readonly Settings Settings;
        public readonly SimplexGh.Project Project;
        public readonly CodeCheck_OBSOLETE_1_1_0 CodeCheck;
        public readonly Design Design;
        public readonly FoundationResult Results;
        public readonly ProjectVisualiser Visualiser;
        public readonly SaveAsJson Save;
        public readonly _readProject_ng Read;

        /// <summary>
        /// jsonPath goes to both Save and Read, so the definition writes and reads the same file.
        /// </summary>
        public Definition(string jsonPath)
        {
            Info = Add(Doc, new ProjectInfo());
            Set(Info, "Project", "Warehouse");

            LayerX = Add(Doc, new Layer());
            Set(LayerX, "Diameter", 12);
            Set(LayerX, "Spacing", 150);
            Set(LayerX, "Zone", "Bottom");
            LayerY = Add(Doc, new Layer());
            Set(LayerY, "Diameter", 12);
            Set(LayerY, "Spacing", 150);
            Set(LayerY, "Zone", "Bottom");
            Reinforcement = Add(Doc, new SimplexGh.Reinforcement());
            // Each direction's layer is wired into its own Reinforcement input.
            Connect(Reinforcement, "XDirection", LayerX);
            Connect(Reinforcement, "YDirection", LayerY);

            Foundation = Add(Doc, new SimplexGh.Foundation());
            // The menu click comes before the Set calls. Set looks inputs up by name and throws
            // ArgumentException when the component has no such input.
            ClickMenu(Foundation, "PointFoundation");
            Set(Foundation, "LxBottom", 1.6);
            Set(Foundation, "LyBottom", 1.6);
            Set(Foundation, "Material", "C30/37");
            Set(Foundation, "Position", new Point3d(0, 0, -1.0));
            Connect(Foundation, "Reinforcement", Reinforcement);

            Uls = Add(Doc, new FoundationLoading());
            Set(Uls, "Name", "ULS1");
            Set(Uls, "Type", "UlsPerm");
            // The ULS case gives only N, Hx and Mx, and the SLS case gives N alone; other load
            // inputs get no typed-in value.
            Set(Uls, "N", -600.0);
            Set(Uls, "Hx", 20.0);
            Set(Uls, "Mx", 30.0);
            Sls = Add(Doc, new FoundationLoading());
            Set(Sls, "Name", "SLS1");
            Set(Sls, "Type", "SlsCharacteristic");
            Set(Sls, "N", -450.0);

            SoilMtrl = Add(Doc, new SoilMtrl());
            // As with the foundation, the soil material's variant is picked before its inputs are
            // set.
            ClickMenu(SoilMtrl, "Combined");
            Set(SoilMtrl, "Name", "Sandy clay");
            Borehole = Add(Doc, new Borehole());
            Connect(Borehole, "SoilMaterials", SoilMtrl);
            Set(Borehole, "TopOfLayers", 0.0);
            Soil = Add(Doc, new SimplexGh.Soil());
            Connect(Soil, "Borehole", Borehole);

            // The concrete and soil settings components get no values, so Settings receives
            // whatever they produce untouched.
            ConcreteSettings = Add(Doc, new SimplexGh.ConcreteSettings());
            SoilSettings = Add(Doc, new SimplexGh.SoilSettings());
            Settings = Add(Doc, new Settings());
            Connect(Settings, "ConcreteSettings", ConcreteSettings);
            Connect(Settings, "SoilSettings", SoilSettings);

            Project = Add(Doc, new SimplexGh.Project());
            Connect(Project, "ProjectInfo", Info);
            Connect(Project, "Foundation", Foundation);
            // Both load components feed the one Loading input, because Connect adds a second
            // source rather than replacing the first.
            Connect(Project, "Loading", Uls);
            Connect(Project, "Loading", Sls);
            Connect(Project, "Soil", Soil);
            Connect(Project, "Settings", Settings);

            CodeCheck = Add(Doc, new CodeCheck_OBSOLETE_1_1_0());
            Connect(CodeCheck, "Project", Project);
            Design = Add(Doc, new Design());
            Connect(Design, "Project", Project);
            Results = Add(Doc, new FoundationResult());
            // Results reads from the code check's output, while Design, Visualiser and Save read
            // the project directly.
            Connect(Results, "Project", CodeCheck);
            Visualiser = Add(Doc, new ProjectVisualiser());
            Connect(Visualiser, "Project", Project);
            Save = Add(Doc, new SaveAsJson());
            Connect(Save, "Project", Project);
            Set(Save, "FilePath", jsonPath);
            Read = Add(Doc, new _readProject_ng());
            // Read is not wired to Save; it only shares the file path.
            Set(Read, "FilePath", jsonPath);
        }
    }
}
