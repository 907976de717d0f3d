/*
 * Turns a single project's foundation, reinforcement, soil strata, groundwater and loads into
 * cached preview geometry and labels, then draws them in the Rhino viewport and bakes them into
 * the document. Each solve starts with BeforeSolveInstance clearing every cache. SolveInstance
 * then rebuilds the caches from the first foundation of the input project, optionally filtered by
 * element ID, and AfterSolveInstance fits the clipping box to the soil meshes. DrawViewportMeshes
 * and DrawViewportWires only read those caches, gated by the visibility checkboxes; slider values
 * and the coloring mode are read both during the solve and while drawing. Menu events decide
 * whether to redraw only the preview or to expire the whole solution. BakeGeometry writes the
 * cached foundation and rebar meshes into named layers and groups.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using SimplexGh.Properties;
using SimplexGh.UIWidgets;
using StruOM;
using StruOM.Foundations;
using StruOM.Loading;
using StruOM.Materials;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SimplexGh
{
    /// <summary>
    /// All computed geometry and label data live in instance lists, so drawing and baking never
    /// touch the project object again. The lists stay valid until the next BeforeSolveInstance
    /// clears them.
    /// </summary>
    public class ProjectVisualiser : GH_SwitcherComponent
    {
        /// <summary>
        /// False while the component is locked or hidden, as recomputed in OnObjectChanged; both
        /// draw overrides return at once when it is false.
        /// </summary>
        private bool _activeRendering = true;

        /// <summary>
        /// Holds the visibility checkboxes; its Render* values are read during the solve (ghost
        /// rebars) and while drawing (everything else).
        /// </summary>
        private CheckboxParamServer _checkboxParams = new CheckboxParamServer();
        /// <summary>
        /// Placeholder instance only: CreateColoringMenuPanel replaces it, and its Mode is what
        /// SetFoundationGeometryColor switches on during the solve.
        /// </summary>
        private ColoringRadioButtonGroup _coloringButtons = new ColoringRadioButtonGroup(0, "");
        /// <summary>
        /// Holds the scale sliders; their *Scale values feed both geometry sizes computed in the
        /// solve and text sizes applied at draw time.
        /// </summary>
        private SliderParamServer _sliderParams = new SliderParamServer();

        /// <summary>
        /// Gets one ProjectInfo per solved iteration; SetProjectInfoOverlay compares these entries
        /// field by field.
        /// </summary>
        private List<StruOM.ProjectInfo> _infos = new List<StruOM.ProjectInfo>();
        private List<LabelData> _materialLabels = new List<LabelData>();
        private List<LabelData> _idLabels = new List<LabelData>();
        /// <summary>
        /// One LabelDataList per soil: the stratum labels plus the foundation level and groundwater
        /// labels, in the order DrawSoilLabels stacks them.
        /// </summary>
        private List<LabelDataList> _stratumLabels = new List<LabelDataList>();
        private List<LabelData> _loadLabels = new List<LabelData>();

        /// <summary>
        /// Each entry pairs the foundation mesh and its superstructure mesh with their colors, so
        /// both are drawn and baked together.
        /// </summary>
        private List<MeshGeometryData> _foundGeometryData = new List<MeshGeometryData>();
        /// <summary>
        /// Filled only for line foundations, with hatches on two faces of the foundation and
        /// superstructure boxes.
        /// </summary>
        private List<HatchGeometryData> _lnFoundHatchData = new List<HatchGeometryData>();

        /// <summary>
        /// One entry per rebar definition, holding one cylinder mesh per bar position.
        /// </summary>
        private List<MeshGeometryData> _reinfGeometryData = new List<MeshGeometryData>();

        private List<MeshGeometryData> _soilGeometryData = new List<MeshGeometryData>();
        private List<HatchGeometryData> _grWaterGeometryData = new List<HatchGeometryData>();
        /// <summary>
        /// Rectangle outlines at foundation level, sized to the soil block and drawn as dashed
        /// closed polylines.
        /// </summary>
        private List<ContourGeometryData> _foundLevelContourData = new List<ContourGeometryData>();

        /// <summary>
        /// Vertical two-point lines from each load's position up to the height where its arrow or
        /// arc starts.
        /// </summary>
        private List<ContourGeometryData> _loadPositionReferenceData = new List<ContourGeometryData>();
        private List<Curve> _loadGeometry = new List<Curve>();
        /// <summary>
        /// Fixed height of the superstructure stub box, independent of project data, in the same
        /// metre units as the rest of the geometry.
        /// </summary>
        private const double _supStrHeight = 0.5;
        /// <summary>
        /// Factor used twice: to offset moment arcs from their planes' origins and, at draw time,
        /// as the arrowhead size relative to curve length or arc diameter.
        /// </summary>
        private const double _loadGeomArrowHeadSize = 0.15;

        private static Color _projInfoOverlayColor = Color.FromArgb(40, 40, 40);
        private static Color _ghostRebarColor = Color.FromArgb(128, Color.DarkGray);
        private static Color _gwColor = Color.DodgerBlue;
        private static Color _loadGeometryColor = Color.FromArgb(0, 101, 168);
        private static Color _loadPositionReferenceColor = Color.LightGray;

        /// <summary>
        /// Only Size and Name of these fonts are read. The overlay multiplies Size by its slider;
        /// the label fonts contribute just their face name.
        /// </summary>
        private static System.Drawing.Font _projInfoOverlayFont = new System.Drawing.Font("Segoe UI Variable Small", 20);
        private static System.Drawing.Font _genericLabelFont = new System.Drawing.Font("Segoe UI Variable Small Semibol", 10);
        private static System.Drawing.Font _stratumLabelFont = new System.Drawing.Font("Segoe UI Variable Small Semibol", 10);

        /// <summary>
        /// These caches are never cleared, so a generated color stays the same for a given ID or
        /// material across solves for the component's lifetime.
        /// </summary>
        private Dictionary<string, Color> _foundationColorsByID = new Dictionary<string, Color>();
        private Dictionary<string, Color> _foundationColorsByMaterial = new Dictionary<string, Color>();

        /// <summary>
        /// Default box of ±10 used until soil meshes exist; Grasshopper reads ClippingBox to keep
        /// the preview inside the viewport clipping range.
        /// </summary>
        private BoundingBox _dynamicClippingBox = new BoundingBox(new Point3d(-10, -10, -10), new Point3d(10, 10, 10));
        public override BoundingBox ClippingBox => _dynamicClippingBox;

        #region Component properties

        public override bool IsPreviewCapable => true;
        public override bool IsBakeCapable => true;
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Resources.project_visualiser;
        /// <summary>
        /// Grasshopper identifies the component by this GUID in saved definitions, so it must stay
        /// fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{D40779FA-59A4-4AE2-829C-4C29745E207A}");

        #endregion Component properties

        public ProjectVisualiser() : base("ProjectVisualiser", "Visualiser",
            "Visualise a Simplex Foundation project data in the Rhino viewport.",
            SimplexPluginInfo.Name, RibbonLayout.Project)
        {
            // Shown under the component on the canvas.
            Message = $"{Name}\n{SimplexPluginInfo.Name}";
            // Unsubscribed again in RemovedFromDocument.
            ObjectChanged += OnObjectChanged;
        }

        #region Component setup

        /// <summary>
        /// Keeps _activeRendering in step with the component's Locked and Hidden state.
        /// </summary>
        private void OnObjectChanged(object sender, GH_ObjectChangedEventArgs e)
        {
            // Only reacts when the component's sources change or one is removed; other change
            // types leave the flag untouched.
            if (e.Type != GH_ObjectEventType.SourcesOfThis
                && e.Type != GH_ObjectEventType.SourceRemoved)
                return;

            _activeRendering = Locked || Hidden ? false : true;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Project", "Project", "Project data to visualise.", GH_ParamAccess.item);
            // An unconnected ID list stays empty, and SolveInstance treats an empty list as "show
            // everything".
            pManager.AddTextParameter("ElementIDs", "IDs", "Element IDs to be displayed. By default, each object is rendered.", GH_ParamAccess.list);
            // Marks the just-added ID input optional, so the component solves without it.
            pManager[pManager.ParamCount - 1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Project", "Project", "Project.", GH_ParamAccess.item);
        }

        /// <summary>
        /// The unit's extra Loading input follows the two registered inputs, so SolveInstance reads
        /// it at index 2.
        /// </summary>
        protected override void RegisterEvaluationUnits(EvaluationUnitManager mngr)
        {
            EvaluationUnit mainUnit = new EvaluationUnit("ProjectVisualiser", "Visualiser", "", null);
            mngr.RegisterUnit(mainUnit);

            // UI elements

            mainUnit.RegisterInputParam(new Param_String(), "Loading", "Loading", "Load case or FoundationLoading name.");
            // ^1 is the Loading input just registered; making it optional lets SetLoadData fall
            // back to the first load combination.
            mainUnit.Inputs[^1].Parameter.Optional = true;

            // Panel and menu share an index; only the visibility menu is created expanded.
            MenuPanel visPanel = CreateVisibilityMenuPanel(1, "VisibilityPanel");

            var visMenu = CreateExtendableMenu(1, "Visibility", visPanel, true);
            mainUnit.AddMenu(visMenu);

            MenuPanel colorPanel = CreateColoringMenuPanel(2, "ColoringPanel");

            var colorMenu = CreateExtendableMenu(2, "Coloring", colorPanel);
            mainUnit.AddMenu(colorMenu);

            MenuPanel scalePanel = CreateScaleMenuPanel(3, "ScalePanel");

            var sizeMenu = CreateExtendableMenu(3, "Scale", scalePanel);
            mainUnit.AddMenu(sizeMenu);
        }

        /// <summary>
        /// Wraps one panel in a collapsible menu, named after the menu title.
        /// </summary>
        public static GH_ExtendableMenu CreateExtendableMenu(int menuIndex, string menuName, MenuPanel panel, bool expanded = false)
        {
            var menu = new GH_ExtendableMenu(menuIndex, menuName);
            menu.Name = menuName;
            menu.AddControl(panel);
            if (expanded)
                menu.Expand();
            return menu;
        }

        /// <summary>
        /// Builds the eight visibility checkboxes, wires their change events and sets their start
        /// states. Indices 0–7 give their order in the panel.
        /// </summary>
        public MenuPanel CreateVisibilityMenuPanel(int panelIndex, string panelName)
        {
            _checkboxParams.TextOverlay = new MenuCheckBox(0, "Turn on/off displaying project info", "Project info");
            _checkboxParams.ElemID = new MenuCheckBox(1, "Turn on/off displaying element identifiers", "Element ID");
            _checkboxParams.LoadValues = new MenuCheckBox(2, "Turn on/off displaying load values", "Load values");
            _checkboxParams.Forces = new MenuCheckBox(3, "Turn on/off displaying forces", "Forces");
            _checkboxParams.MatName = new MenuCheckBox(4, "Turn on/off displaying material names", "Material name");
            _checkboxParams.Reinf = new MenuCheckBox(5, "Turn on/off displaying reinforcement geometry", "Reinforcement");
            _checkboxParams.GhostReinf = new MenuCheckBox(6, "Turn on/off displaying minimum reinforcement geometry for line foundations", "Ghost reinforcement");
            _checkboxParams.Soil = new MenuCheckBox(7, "Turn on/off displaying soil geometry", "Soil");

            _checkboxParams.TextOverlay.Name = "Project info";
            _checkboxParams.ElemID.Name = "Element ID";
            _checkboxParams.LoadValues.Name = "Load values";
            _checkboxParams.Forces.Name = "Forces";
            _checkboxParams.MatName.Name = "Material name";
            _checkboxParams.Reinf.Name = "Reinforcement";
            _checkboxParams.GhostReinf.Name = "Ghost reinforcement";
            _checkboxParams.Soil.Name = "Soil";

            _checkboxParams.TextOverlay.Desciption = "Turn on/off displaying project info";
            _checkboxParams.ElemID.Desciption = "Turn on/off displaying element identifiers";
            _checkboxParams.LoadValues.Desciption = "Turn on/off displaying load values";
            _checkboxParams.Forces.Desciption = "Turn on/off displaying forces";
            _checkboxParams.MatName.Desciption = "Turn on/off displaying material names";
            _checkboxParams.Reinf.Desciption = "urn on/off displaying reinforcement geometry";
            _checkboxParams.GhostReinf.Desciption = "Turn on/off displaying minimum reinforcement geometry for line foundations.\nMinimum reinforcement area is calculated according to EN 1992-1-1:2004, 9.2.1.1 (1)";
            _checkboxParams.Soil.Desciption = "Turn on/off displaying soil geometry";

            _checkboxParams.TextOverlay.ShowToolTip = true;
            _checkboxParams.ElemID.ShowToolTip = true;
            _checkboxParams.LoadValues.ShowToolTip = true;
            _checkboxParams.Forces.ShowToolTip = true;
            _checkboxParams.MatName.ShowToolTip = true;
            _checkboxParams.Reinf.ShowToolTip = true;
            _checkboxParams.GhostReinf.ShowToolTip = true;
            _checkboxParams.Soil.ShowToolTip = true;

            // Every box except GhostReinf shares OnCheckboxChanged. Ghost rebars are generated
            // during the solve, so that box gets a handler that always re-solves.
            _checkboxParams.TextOverlay.ValueChanged += OnCheckboxChanged;
            _checkboxParams.ElemID.ValueChanged += OnCheckboxChanged;
            _checkboxParams.LoadValues.ValueChanged += OnCheckboxChanged;
            _checkboxParams.Forces.ValueChanged += OnCheckboxChanged;
            _checkboxParams.MatName.ValueChanged += OnCheckboxChanged;
            _checkboxParams.Reinf.ValueChanged += OnCheckboxChanged;
            _checkboxParams.GhostReinf.ValueChanged += OnGhostReinfCheckboxChanged;
            _checkboxParams.Soil.ValueChanged += OnCheckboxChanged;

            // Start states: element IDs and material names are hidden and everything else is
            // shown.
            _checkboxParams.TextOverlay.Active = true;
            _checkboxParams.ElemID.Active = false;
            _checkboxParams.LoadValues.Active = true;
            _checkboxParams.Forces.Active = true;
            _checkboxParams.MatName.Active = false;
            _checkboxParams.Reinf.Active = true;
            _checkboxParams.GhostReinf.Active = true;
            _checkboxParams.Soil.Active = true;

            // NOTE: Without setting the Header property to an empty string, the checkboxes will be rendered with its tooltip over eachother
            _checkboxParams.TextOverlay.Header = "";
            _checkboxParams.ElemID.Header = "";
            _checkboxParams.LoadValues.Header = "";
            _checkboxParams.Forces.Header = "";
            _checkboxParams.MatName.Header = "";
            _checkboxParams.Reinf.Header = "";
            _checkboxParams.GhostReinf.Header = "";
            _checkboxParams.Soil.Header = "";

            // Controls appear in the order added below.
            var panel = new MenuPanel(panelIndex, panelName) { Header = "Visibility", ShowToolTip = true };

            panel.AddControl(_checkboxParams.TextOverlay);
            panel.AddControl(_checkboxParams.ElemID);
            panel.AddControl(_checkboxParams.LoadValues);
            panel.AddControl(_checkboxParams.Forces);
            panel.AddControl(_checkboxParams.MatName);
            panel.AddControl(_checkboxParams.Reinf);
            panel.AddControl(_checkboxParams.GhostReinf);
            panel.AddControl(_checkboxParams.Soil);

            return panel;
        }

        /// <summary>
        /// Builds a three-way radio group whose Mode selects the foundation coloring in
        /// SetFoundationGeometryColor; ByElement starts active.
        /// </summary>
        public MenuPanel CreateColoringMenuPanel(int panelIndex, string panelName)
        {
            var byElementButton = new MenuRadioButton(0, "Coloring elements based on the element colours.", "ByElement", MenuRadioButton.Alignment.Horizontal);
            var byIdButton = new MenuRadioButton(1, "Coloring elements based on the identifiers.", "ByID", MenuRadioButton.Alignment.Horizontal);
            var byMaterialButton = new MenuRadioButton(2, "Coloring elements based on their materials.", "ByMaterial", MenuRadioButton.Alignment.Horizontal);

            byElementButton.Name = "ByElement";
            byIdButton.Name = "ByID";
            byMaterialButton.Name = "ByMaterial";

            byElementButton.Desciption = "Coloring elements based on the element colours.";
            byIdButton.Desciption = "Coloring elements based on the identifiers.";
            byMaterialButton.Desciption = "Coloring elements based on their materials.";

            byElementButton.Active = true;
            byIdButton.Active = false;
            byMaterialButton.Active = false;

            // This replaces the placeholder from the field initializer; its handler is attached to
            // this new instance, the same one RemovedFromDocument unsubscribes from.
            _coloringButtons = new ColoringRadioButtonGroup(1, "Coloring radion button group");
            _coloringButtons.Direction = MenuRadioButtonGroup.LayoutDirection.Vertical;
            _coloringButtons.ValueChanged += OnRadioButtonChanged;
            // With both limits at 1, exactly one coloring mode is meant to be active at a time.
            _coloringButtons.MaxActive = 1;
            _coloringButtons.MinActive = 1;
            _coloringButtons.AddButton(byElementButton);
            _coloringButtons.AddButton(byIdButton);
            _coloringButtons.AddButton(byMaterialButton);

            var panel = new MenuPanel(panelIndex, panelName) { Header = "Coloring", ShowToolTip = true };
            panel.AddControl(_coloringButtons);
            return panel;
        }

        /// <summary>
        /// Builds the seven scale sliders, each preceded by a static caption.
        /// </summary>
        public MenuPanel CreateScaleMenuPanel(int panelIndex, string panelName)
        {
            var staticText1 = new MenuStaticText();
            var staticText2 = new MenuStaticText();
            var staticText3 = new MenuStaticText();
            var staticText4 = new MenuStaticText();
            var staticText5 = new MenuStaticText();
            var staticText6 = new MenuStaticText();
            var staticText7 = new MenuStaticText();

            // Where the values go: TextOverlay sizes the overlay font, LoadValues the load dot
            // font and Forces the arrow and arc lengths. LabelText sets label text height and the
            // ID label offset, StratumName the stratum text height. SoilX/SoilY set the soil
            // extent and, for line foundations, the drawn strip length.
            _sliderParams.TextOverlay = new MenuSlider(8, "Project info", 0, 5, 1, 1);
            _sliderParams.LoadValues = new MenuSlider(9, "Load values", 0, 5, 1, 1);
            _sliderParams.Forces = new MenuSlider(10, "Forces", 0, 5, 0.7, 1);
            _sliderParams.LabelText = new MenuSlider(11, "Labels", 0, 5, 1, 1);
            _sliderParams.StratumName = new MenuSlider(12, "Stratum names", 0, 5, 1, 1);
            _sliderParams.SoilX = new MenuSlider(13, "Soil in x-dir", 1, 10, 3.24, 2);
            _sliderParams.SoilY = new MenuSlider(14, "Soil in y-dir", 1, 10, 3.24, 2);

            staticText1.Header = "";
            staticText2.Header = "";
            staticText3.Header = "";
            staticText4.Header = "";
            staticText5.Header = "";
            staticText6.Header = "";
            staticText7.Header = "";

            _sliderParams.TextOverlay.Header = "";
            _sliderParams.LoadValues.Header = "";
            _sliderParams.Forces.Header = "";
            _sliderParams.LabelText.Header = "";
            _sliderParams.StratumName.Header = "";
            _sliderParams.SoilX.Header = "";
            _sliderParams.SoilY.Header = "";

            // Slider headers are blanked above, so these captions are the only visible names in
            // the panel.
            staticText1.Text = "Project info";
            staticText2.Text = "Load values";
            staticText3.Text = "Forces";
            staticText4.Text = "Labels";
            staticText5.Text = "Stratum names";
            staticText6.Text = "Soil in x-dir";
            staticText7.Text = "Soil in y-dir";

            // Every slider expires the full solution, because several values feed geometry built
            // during the solve.
            _sliderParams.TextOverlay.ValueChanged += OnSliderChanged;
            _sliderParams.LoadValues.ValueChanged += OnSliderChanged;
            _sliderParams.Forces.ValueChanged += OnSliderChanged;
            _sliderParams.LabelText.ValueChanged += OnSliderChanged;
            _sliderParams.StratumName.ValueChanged += OnSliderChanged;
            _sliderParams.SoilX.ValueChanged += OnSliderChanged;
            _sliderParams.SoilY.ValueChanged += OnSliderChanged;

            var panel = new MenuPanel(panelIndex, panelName) { Header = "Scale" };

            // Caption and slider pairs are added alternately so each caption sits directly above
            // its slider.
            panel.AddControl(staticText1);
            panel.AddControl(_sliderParams.TextOverlay);
            panel.AddControl(staticText2);
            panel.AddControl(_sliderParams.LoadValues);
            panel.AddControl(staticText3);
            panel.AddControl(_sliderParams.Forces);
            panel.AddControl(staticText4);
            panel.AddControl(_sliderParams.LabelText);
            panel.AddControl(staticText5);
            panel.AddControl(_sliderParams.StratumName);
            panel.AddControl(staticText6);
            panel.AddControl(_sliderParams.SoilX);
            panel.AddControl(staticText7);
            panel.AddControl(_sliderParams.SoilY);

            return panel;
        }

        #endregion Component setup

        #region Solution handling

        /// <summary>
        /// SolveInstance only appends to the caches, one set per iteration. Without this reset,
        /// geometry from earlier solves would pile up and be drawn and baked again.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            base.BeforeSolveInstance();

            _infos.Clear();
            _materialLabels.Clear();
            _idLabels.Clear();
            _stratumLabels.Clear();
            _loadLabels.Clear();

            _foundGeometryData.Clear();
            _lnFoundHatchData.Clear();

            _reinfGeometryData.Clear();

            _soilGeometryData.Clear();
            _grWaterGeometryData.Clear();
            _foundLevelContourData.Clear();

            _loadPositionReferenceData.Clear();
            _loadGeometry.Clear();
        }

        /// <summary>
        /// Builds the caches from the project in a fixed order: foundation, reinforcement, soil,
        /// loads, project info, then labels. A null project, or a foundation filtered out by ID,
        /// returns before anything is cached and leaves the output empty.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA, EvaluationUnit unit)
        {
            StruOM.Project project = null;
            DA.GetData(0, ref project);
            if (project == null)
                return;

            var elemIds = new List<string>();
            // The list stays empty when the input is unconnected, since the optional input yields
            // no items.
            DA.GetDataList(1, elemIds);

            string loadName = string.Empty;
            // Index 2 is the Loading input registered by the evaluation unit; when it has no
            // value, loadName stays empty.
            DA.GetData(2, ref loadName);

            // Get model foundation
            if (!project.Model.TryGetFoundations(out List<StruOM.Foundations.Foundation> modelFoundations))
                throw new InvalidOperationException("No foundations in project model.");

            // Only the first foundation of the model is visualised; any others are ignored.
            var foundation = modelFoundations[0];

            // elemIds is never null here, so this reads as "a filter was given". A non-empty list
            // without this foundation's name ends the iteration with nothing drawn.
            if (elemIds?.Count != 0)
            {
                if (!elemIds.Contains(foundation.Id.Name))
                    return;
            }

            // Throws for foundations that are not ISimpleFoundation, or are point foundations with
            // a non-rectangular shape, which aborts the whole iteration.
            SetFoundationGeometry(foundation);

            // Set reinforcement if exists in model
            var rbrObject = project.Model.Structure.Reinforcement;
            // Reinforcement is optional; without it no rebar or ghost rebar meshes are produced.
            if (rbrObject != null)
                SetReinforcementGeometry(rbrObject, foundation);

            // Set soil if exists in model
            var soilObject = project.Model.Soil;
            // Soil is optional; without it the clipping box keeps its previous extent.
            if (soilObject != null)
                SetSoilGeometry(soilObject, foundation);

            // Set load geometry
            SetLoadData(loadName, project.Model.Loading, foundation);

            // Project info for overlay
            _infos.Add(project.Info);

            // Label data is always built; the MatName and ElemID checkboxes only decide at draw
            // time whether it is shown.
            SetMaterialLabelData(foundation);
            SetElementIdLabelData(foundation);

            DA.SetData(0, project);
        }

        protected override void AfterSolveInstance()
        {
            // Runs after every iteration has filled _soilGeometryData, so the box covers all soil
            // blocks before Grasshopper queries it for preview.
            UpdateClippingBox();
            base.AfterSolveInstance();
        }

        /// <summary>
        /// Computes an axis-aligned box over every soil mesh vertex; foundation, rebar and load
        /// geometry are not included.
        /// </summary>
        private void UpdateClippingBox()
        {
            var vertices = _soilGeometryData
                .SelectMany(d => d.Geometry)
                .SelectMany(m => m.Vertices.ToPoint3dArray());

            // With no soil vertices the box is left as it was: the ±10 default, or the extent from
            // an earlier solve.
            if (vertices.Any())
            {
                var minX = vertices.Min(v => v.X);
                var minY = vertices.Min(v => v.Y);
                var minZ = vertices.Min(v => v.Z);
                var maxX = vertices.Max(v => v.X);
                var maxY = vertices.Max(v => v.Y);
                var maxZ = vertices.Max(v => v.Z);

                _dynamicClippingBox = new BoundingBox(
                    new Point3d(minX, minY, minZ),
                    new Point3d(maxX, maxY, maxZ)
                );
            }
        }

        /// <summary>
        /// Builds the foundation box from the foundation plane, sized by GetFoundationDimensions,
        /// and a _supStrHeight-tall superstructure box on top of it. Both get one shared color
        /// chosen by the coloring mode. Line foundations additionally get hatched faces.
        /// </summary>
        private void SetFoundationGeometry(StruOM.Foundations.Foundation foundation)
        {
            // Get foundation geometry dimensions
            var (fndMainWidth, fndMainLength, fndMainHeight) = GetFoundationDimensions(foundation);

            // Get superstructure geometry dimensions
            var (supWidth, supLength, supWidthEcc, supLengthEcc) = GetSuperstructureDimensions(foundation);

            // Get foundation plane
            var fndPlane = GetFoundationPlane(foundation);

            //==========

            // Get foundation geometry position
            var fndMainOrigin = new Point3d(fndPlane.OriginX + supWidthEcc,
                                            fndPlane.OriginY + supLengthEcc,
                                            fndPlane.OriginZ + fndMainHeight);
            // Superstructure plane: shifted by the top eccentricities and lifted to the foundation
            // top. Example: a center at (0, 0, -1.0), height 0.6 and eccentricities (0.1, 0) gives
            // an origin at (0.1, 0, -0.4).
            var fndPlaneOffsetted = new Plane(fndMainOrigin, fndPlane.XAxis, fndPlane.YAxis);

            // Throws for any foundation that is not ISimpleFoundation, before any geometry is
            // added.
            string matName = foundation switch
            {
                ISimpleFoundation simpleFnd => (string)simpleFnd.Material,
                _ => throw new NotImplementedException("Only ISimpleFoundations are supported."),
            };

            // The material name is only used when the coloring mode is ByMaterial.
            var fndColor = SetFoundationGeometryColor(foundation.Color, foundation.Id.Name, matName);

            //==========

            var fndBox = new Box(fndPlane,
                                 new Interval(-fndMainWidth / 2, fndMainWidth / 2),
                                 new Interval(-fndMainLength / 2, fndMainLength / 2),
                                 new Interval(0, fndMainHeight));
            // One division per side gives exactly six quad faces, which CreateLnFoundHatch relies
            // on when it picks faces by index and reads all four corners.
            var fndMesh = Mesh.CreateFromBox(fndBox, 1, 1, 1);
            var fndGeom = new MeshGeometryData(fndMesh, fndColor);

            //==========

            var supBox = new Box(fndPlaneOffsetted,
                                     new Interval(-supWidth / 2, supWidth / 2),
                                     new Interval(-supLength / 2, supLength / 2),
                                     new Interval(0, _supStrHeight));
            var supMesh = Mesh.CreateFromBox(supBox, 1, 1, 1);
            // Added to the same MeshGeometryData so foundation and superstructure share one draw
            // pass and one bake group.
            fndGeom.Add(supMesh, fndColor);

            _foundGeometryData.Add(fndGeom);

            // Only line foundations are hatched; point foundations get shaded meshes only.
            if (foundation is StruOM.Foundations.LineFoundation)
            {
                var hatchesFnd = CreateLnFoundHatch(fndMesh);
                hatchesFnd.AddRange(CreateLnFoundHatch(supMesh));

                // Starts empty; missing hatches are already dropped by CreateLnFoundHatch, so only
                // valid ones are added.
                var hatchData = new HatchGeometryData(new List<Hatch>(), new List<Color>());

                foreach (var item in hatchesFnd)
                    hatchData.Add(item, fndColor);

                _lnFoundHatchData.Add(hatchData);
            }
        }

        /// <summary>
        /// Returns the plan width, plan length and height used for the foundation box. For a line
        /// foundation the length is not project data but the SoilY slider value, so the strip's
        /// drawn length follows that slider.
        /// </summary>
        private (double width, double length, double height) GetFoundationDimensions(StruOM.Foundations.Foundation foundation)
        {
            switch (foundation)
            {
                case StruOM.Foundations.LineFoundation lnFnd:
                    var fndWidthLn = lnFnd.Height;
                    var fndLengthLn = lnFnd.BottomWidth;

                    // Returned in order: BottomWidth as width, the slider value as length, Height
                    // as height.
                    return (fndLengthLn, _sliderParams.SoilYScale, fndWidthLn);

                // Point foundations are drawn only when their shape is
                // StruOM.Foundations.Rectangle; any other shape throws.
                case StruOM.Foundations.PointFoundation pnFnd:
                    var fndHeightPn = pnFnd.Height;

                    switch (pnFnd.Shape)
                    {
                        case StruOM.Foundations.Rectangle rect:
                            var fndWidthPn = rect.BottomWidth;
                            var fndLengthPn = rect.BottomLength;

                            return (fndWidthPn, fndLengthPn, fndHeightPn);

                        default:
                            throw new NotImplementedException("Circle foundation rendering is not supported yet!");
                    }
                default:
                    throw new NotImplementedException("Unsupported foundation type.");
            }
        }

        /// <summary>
        /// Returns the superstructure's plan size and eccentricities. A line foundation also takes
        /// its length from the SoilY slider and has no eccentricity along Y.
        /// </summary>
        private (double width, double length, double widthEcc, double lengthEcc) GetSuperstructureDimensions(StruOM.Foundations.Foundation foundation)
        {
            switch (foundation)
            {
                case StruOM.Foundations.LineFoundation lnFnd:
                    var supWidthLn = lnFnd.TopWidth;
                    var supWidthEccLn = lnFnd.TopWidthEccentricity;

                    return (supWidthLn, _sliderParams.SoilYScale, supWidthEccLn, 0);

                case StruOM.Foundations.PointFoundation pnFnd:

                    switch (pnFnd.Shape)
                    {
                        case StruOM.Foundations.Rectangle rect:
                            var supWidthPn = rect.TopWidth;
                            var supLengthPn = rect.TopLength;
                            var supWidthEccPn = rect.TopWidthEccentricity;
                            var supLengthEccPn = rect.TopLengthEccentricity;

                            return (supWidthPn, supLengthPn, supWidthEccPn, supLengthEccPn);

                        default:
                            throw new NotImplementedException("Circle foundation rendering is not supported yet!");
                    }
                default:
                    throw new NotImplementedException("Unsupported foundation type.");
            }
        }

        /// <summary>
        /// Places a world-aligned plane at the foundation's Center. The boxes extend from 0 to
        /// +height along Z, so Center acts as the bottom-center of the foundation.
        /// </summary>
        private static Plane GetFoundationPlane(StruOM.Foundations.Foundation foundation)
        {
            var origin = foundation switch
            {
                ISimpleFoundation fnd => new Point3d(fnd.Center.X, fnd.Center.Y, fnd.Center.Z),
                _ => throw new NotImplementedException("Only ISimpleFoundations are supported."),
            };

            return new Plane(origin, Vector3d.XAxis, Vector3d.YAxis);
        }

        /// <summary>
        /// Picks the foundation color for the active mode. ByID and ByMaterial derive the RGB from
        /// the low 24 bits of the key's string hash, cache it per key and keep the element color's
        /// alpha, so transparency is preserved in every mode.
        /// </summary>
        private Color SetFoundationGeometryColor(Color foundColor, string foundID, string materialName)
        {
            switch (_coloringButtons.Mode)
            {
                case ColoringMode.ByElement:
                    return foundColor;

                case ColoringMode.ByID:
                    // A key already seen returns its cached color, so all foundations with the
                    // same ID or material share one color.
                    if (_foundationColorsByID.TryGetValue(foundID, out var idColor))
                        return idColor;

                    var idhash = foundID.GetHashCode();
                    // Example: a hash of 0x12345678 gives R = 0x34 (52), G = 0x56 (86), B = 0x78
                    // (120). Masking also handles negative hashes, since only the low 24 bits are
                    // read.
                    var idr = (idhash & 0xFF0000) >> 16;
                    var idg = (idhash & 0x00FF00) >> 8;
                    var idb = (idhash & 0x0000FF);

                    var newIdColor = Color.FromArgb(foundColor.A, idr, idg, idb);
                    _foundationColorsByID[foundID] = newIdColor;

                    return newIdColor;

                case ColoringMode.ByMaterial:
                    if (_foundationColorsByMaterial.TryGetValue(materialName, out var matColor))
                        return matColor;

                    // Same bit split as in the ByID case, keyed by material name instead.
                    var hash = materialName.GetHashCode();
                    var r = (hash & 0xFF0000) >> 16;
                    var g = (hash & 0x00FF00) >> 8;
                    var b = (hash & 0x0000FF);

                    var newMatColor = Color.FromArgb(foundColor.A, r, g, b);
                    _foundationColorsByMaterial[materialName] = newMatColor;

                    return newMatColor;

                default:
                    throw new NotImplementedException("Unsupported coloring mode.");
            }
        }

        /// <summary>
        /// Outlines two of the box mesh's quad faces, picked by index in CreateFromBox's face
        /// order, and fills them with the dash pattern. A face whose hatch could not be created is
        /// left out, so the list may hold zero, one or two hatches.
        /// </summary>
        private static List<Hatch> CreateLnFoundHatch(Mesh fndGeom)
        {
            var baseFace = fndGeom.Faces[2];
            var topFace = fndGeom.Faces[4];

            var basePolyline = PolylineFromFace(fndGeom, baseFace);
            var topPolyline = PolylineFromFace(fndGeom, topFace);

            var pt = HatchPattern.Defaults.Dash;

            // Pattern rotated -45° with scale 0.2; Hatch.Create returns an array, and only its
            // first hatch is kept.
            var hatchBase = Hatch.Create(basePolyline, pt.Index, -System.Math.PI / 4, 0.2, 0.001);
            var hatchTop = Hatch.Create(topPolyline, pt.Index, -System.Math.PI / 4, 0.2, 0.001);

            var result = new List<Hatch>();

            if (!IsEmptyHatch(hatchBase))
                result.Add(hatchBase[0]);

            if (!IsEmptyHatch(hatchTop))
                result.Add(hatchTop[0]);

            return result;
        }

        /// <summary>
        /// Converts each rebar layer from millimetres to metres, places the bar axes in the
        /// foundation box and meshes them as cylinders. For line foundations with the ghost box
        /// ticked, computed ghost bars are appended to a copy of the rebar list first.
        /// </summary>
        private void SetReinforcementGeometry(StruOM.Reinforcement reinf, StruOM.Foundations.Foundation foundation)
        {
            // Get foundation geometry dimensions
            var (fndMainWidth, fndMainLength, fndMainHeight) = GetFoundationDimensions(foundation);

            // Get foundation geometry position
            var fndOrigin = GetFoundationPlane(foundation).Origin;

            // Get rebar geometry
            var rebars = reinf.Rebars;

            // Add ghost rebars
            if (foundation is StruOM.Foundations.LineFoundation lnFnd && _checkboxParams.RenderGhostReinf)
                rebars = AddGhostRebars(new List<Rebar>(rebars), lnFnd);

            // Set rebar geometries
            foreach (var rbr in rebars)
            {
                var layer = rbr.Layer;
                var dir = rbr.Direction;

                // Example: a 50 mm cover, 12 mm diameter and 150 mm spacing become 0.05, 0.012 and
                // 0.15 m.
                var coverSide = layer.SideCover / 1000;         // [m]
                var coverConcr = layer.ConcreteCover / 1000;    // [m]
                var diameter = layer.Diameter / 1000;           // [m]
                var spacing = layer.Spacing / 1000;             // [m]
                // Height of the bar axis, from the foundation's bottom (originZ) up for bottom
                // layers or down from its top for top layers.
                var posZ = GetLayerZPosition(fndOrigin.Z, fndMainHeight, coverConcr, diameter, layer.Zone);

                (List<Point3d> Points, double Length) geomData;

                // Bars must run along X or Y; any other direction throws and aborts the iteration.
                if (dir.IsParallel(StruOM.Geometry.Vector3d.UnitX) != 0)
                {
                    geomData = GetRebarGeometryInXDirection(fndOrigin, fndMainWidth, fndMainLength, posZ, coverSide, diameter, spacing);
                }
                else if (dir.IsParallel(StruOM.Geometry.Vector3d.UnitY) != 0)
                {
                    geomData = GetRebarGeometryInYDirection(fndOrigin, fndMainWidth, fndMainLength, posZ, coverSide, diameter, spacing);
                }
                else
                {
                    throw new Exception("Incorrect rebar direction. Rebars must be parallel with the X or Y dierctions!");
                }

                // The layer's own color is kept, which for ghost bars is the translucent
                // _ghostRebarColor.
                CreateRebarMeshes(geomData.Points, dir, diameter, geomData.Length, layer.Color);
            }
        }

        /// <summary>
        /// Adds up to two ghost bars running along Y, one for the bottom zone and one for the top,
        /// each only if real layers exist in that zone. rebars[0] must exist, because the steel
        /// yield strength comes from its layer.
        /// </summary>
        private static List<Rebar> AddGhostRebars(List<Rebar> rebars, StruOM.Foundations.LineFoundation foundation)
        {
            var concrMeanTensileStrength = foundation.Material.GetConcreteMeanTensileStrength();
            var rebarYieldStrength = rebars[0].Layer.Material.GetRebarYieldStrength();

            // Minimum steel ratio, the larger of 0.0013 and 0.26·fctm/fyk; both strengths need
            // only share a unit. Example: 2.9 / 500 gives 0.26 × 0.0058 = 0.00151, which beats
            // 0.0013.
            double rho = Math.Max(0.0013, 0.26 * (concrMeanTensileStrength / rebarYieldStrength));

            // These queries are deferred. The bottom ghost bar added before layersTop is
            // enumerated has Zone Bottom, so it does not change the top results.
            var layersTop = rebars.Select(r => r.Layer).Where(l => l.Zone == FoundationSide.Top);
            var layersBot = rebars.Select(r => r.Layer).Where(l => l.Zone == FoundationSide.Bottom);

            if (layersBot.Any())
            {
                // In millimetres: the ghost bar sits just inside the deepest existing bar.
                // Example: 50 mm cover plus a 16 mm bar gives 66 mm.
                var ghostConcrCoverBot = layersBot.Max(l => l.ConcreteCover + l.Diameter);
                var ghostSideCoverBot = layersBot.Max(l => l.SideCover);

                var ghostRebarPropsBot = GetGhostRebarProperties(foundation.Height, ghostConcrCoverBot, rho);

                if (ghostRebarPropsBot.diameter == 0 || ghostRebarPropsBot.spacing == 0)
                    throw new Exception("Cannot determine ghost rebar properties. Please check the foundation and reinforcement properties.");

                // Ghost bars always run along Y, whatever the direction of the real bars.
                var ghostRebarBot = CreateGhostRebar(StruOM.Geometry.Vector3d.UnitY, ghostRebarPropsBot.diameter, ghostRebarPropsBot.spacing, ghostConcrCoverBot, ghostSideCoverBot, FoundationSide.Bottom);

                rebars.Add(ghostRebarBot);
            }

            if (layersTop.Any())
            {
                var ghostConcrCoverTop = layersTop.Max(l => l.ConcreteCover + l.Diameter);
                var ghostSideCoverTop = layersTop.Max(l => l.SideCover);

                var ghostRebarPropsTop = GetGhostRebarProperties(foundation.Height, ghostConcrCoverTop, rho);

                if (ghostRebarPropsTop.diameter == 0 || ghostRebarPropsTop.spacing == 0)
                    throw new Exception("Cannot determine ghost rebar properties. Please check the foundation and reinforcement properties.");

                var ghostRebarTop = CreateGhostRebar(StruOM.Geometry.Vector3d.UnitY, ghostRebarPropsTop.diameter, ghostRebarPropsTop.spacing, ghostConcrCoverTop, ghostSideCoverTop, FoundationSide.Top);

                rebars.Add(ghostRebarTop);
            }

            return rebars;
        }

        /// <summary>
        /// Walks the diameters from smallest to largest and returns the first whose spacing for the
        /// given steel ratio is at least 100 mm; the largest diameter is returned whatever its
        /// spacing. Example: height 0.6 m, cover 62 mm, rho 0.0015. For 12 mm, di = 600 − 62 − 6 =
        /// 532 and smax = 113.1 / (0.0015 × 532) ≈ 141.7, after 8 mm (≈62.8) and 10 mm (≈98.2) fell
        /// short.
        /// </summary>
        private static (double diameter, double spacing) GetGhostRebarProperties(double foundHeight, double concreteCover, double rho)
        {
            // Check from the smallest diameter to the largest
            //============================================================
            double[] phi = { 8, 10, 12, 16, 20, 25, 32, 40 };     // [mm]
            //============================================================

            for (int i = 0; i < phi.Length; i++)
            {
                // Effective depth in mm: foundation height in metres times 1000, less cover and
                // half the bar diameter.
                double di = (foundHeight * 1e3) - concreteCover - (phi[i] / 2);                // [mm]
                // Spacing at which one bar's cross-section area equals rho times the effective
                // depth per unit width.
                double smax = ((phi[i] * phi[i] * Math.PI) / 4) / (rho * di);                 // [mm]

                if (smax >= 100 || i == phi.Length - 1)
                    return (phi[i], smax);
            }

            return (0, 0);
        }

        private static Rebar CreateGhostRebar(StruOM.Geometry.Vector3d dir, double diameter, double spacing, double concreteCover, double sideCover, FoundationSide side)
        {
            // Values stay in millimetres like real layers, because SetReinforcementGeometry
            // divides them by 1000 afterwards.
            var ghostLayer = new StruOM.Layer(diameter, spacing, concreteCover, sideCover,
                                              StruOM.Materials.Material.B500, side, "layer")
            { Color = _ghostRebarColor };

            return new Rebar(dir, ghostLayer);
        }

        /// <summary>
        /// Example: for a bottom at -1.0, a 0.05 cover and a 0.012 bar, a bottom layer lies at
        /// -0.944; with height 0.6, a top layer lies at -0.456.
        /// </summary>
        private static double GetLayerZPosition(double originZ, double height, double cover, double diameter, FoundationSide zone)
        {
            double posZ;

            switch (zone)
            {
                case FoundationSide.Bottom:
                    posZ = originZ + cover + (diameter / 2);
                    break;

                case FoundationSide.Top:
                    posZ = originZ + height - cover - (diameter / 2);
                    break;

                default:
                    throw new NotImplementedException("Unsupported reinforcement layer zone.");
            }
            return posZ;
        }

        /// <summary>
        /// Bars run along X, starting at the -X cover line and spanning width − 2·cover; their
        /// positions are spread along Y. Example: length 1.0, spacing 0.15 gives a half-span of
        /// 0.45 and an edge remainder of 0.05. With cover 0.05 the ends are kept, giving 7 bars
        /// from -0.45 to 0.45. With cover 0.06 the end points are dropped, and two edge bars are
        /// added at ±(0.5 − 0.06 − diameter/2).
        /// </summary>
        private static (List<Point3d> Points, double Length) GetRebarGeometryInXDirection(Point3d origin,
                                                                                         double width, double length, double z,
                                                                                         double cover, double diameter, double spacing)
        {
            var effRebarAxisX = (width / 2) - cover;
            var effRebarAxisY = (length / 2) - cover;
            // The integer cast floors the number of whole spacings that fit, so the half-span is
            // always at most length / 2.
            var effSpacingWhole = spacing * (int)(length / spacing) / 2;
            var effExtraSpacing = (length / 2) - effSpacingWhole;
            var rebarLength = width - (2 * cover);

            var c = new LineCurve(new Point3d(origin.X - effRebarAxisX, origin.Y - effSpacingWhole, z),
                                  new Point3d(origin.X - effRebarAxisX, origin.Y + effSpacingWhole, z));

            var points = new List<Point3d>();

            // When the remainder at each edge is smaller than the cover, the outer division points
            // would break the side cover, so they are swapped for bars set exactly at the cover
            // line.
            if (effExtraSpacing < cover)
            {
                // Moves the edge bars in by half a diameter, so the bar surface, not its axis,
                // meets the cover line.
                effRebarAxisY -= diameter / 2;

                c.DivideByLength(spacing, false, out Point3d[] divPnts);
                points.AddRange(divPnts);

                points.Add(new Point3d(origin.X - effRebarAxisX, origin.Y - effRebarAxisY, z));
                points.Add(new Point3d(origin.X - effRebarAxisX, origin.Y + effRebarAxisY, z));
            }
            else
            {
                c.DivideByLength(spacing, true, out Point3d[] divPnts);
                points.AddRange(divPnts);
            }

            return (points, rebarLength);
        }

        /// <summary>
        /// Mirror of the X-direction method: bars run along Y from the -Y cover line, and their
        /// positions are spread along X using the foundation width.
        /// </summary>
        private static (List<Point3d> Points, double Length) GetRebarGeometryInYDirection(Point3d origin,
                                                                                         double width, double length, double z,
                                                                                         double cover, double diameter, double spacing)
        {
            var effRebarAxisX = (width / 2) - cover;
            var effRebarAxisY = (length / 2) - cover;
            var effSpacingWhole = spacing * (int)(width / spacing) / 2;
            var effExtraSpacing = (width / 2) - effSpacingWhole;
            var rebarLength = length - (2 * cover);

            var c = new LineCurve(new Point3d(origin.X - effSpacingWhole, origin.Y - effRebarAxisY, z),
                                  new Point3d(origin.X + effSpacingWhole, origin.Y - effRebarAxisY, z));

            var points = new List<Point3d>();

            if (effExtraSpacing < cover)
            {
                effRebarAxisX -= diameter / 2;

                c.DivideByLength(spacing, false, out Point3d[] divPnts);
                points.AddRange(divPnts);

                points.Add(new Point3d(origin.X - effRebarAxisX, origin.Y - effRebarAxisY, z));
                points.Add(new Point3d(origin.X + effRebarAxisX, origin.Y - effRebarAxisY, z));
            }
            else
            {
                c.DivideByLength(spacing, true, out Point3d[] divPnts);
                points.AddRange(divPnts);
            }

            return (points, rebarLength);
        }

        /// <summary>
        /// Meshes one capped cylinder per start point and groups all of them in a single
        /// MeshGeometryData, so one rebar definition becomes one bake group.
        /// </summary>
        private void CreateRebarMeshes(IEnumerable<Point3d> points, StruOM.Geometry.Vector3d direction, double diameter, double length, Color color)
        {
            var dir = new Vector3d(direction.X, direction.Y, direction.Z);
            var pGeom = new MeshGeometryData(new List<Mesh>(), new List<Color>());

            foreach (var p in points)
            {
                // The plane's normal is the bar direction, so each cylinder grows from its start
                // point along that direction by the given length.
                var rbrPlane = new Plane(p, dir);

                var cylinder = new Cylinder()
                {
                    Height1 = 0,
                    Height2 = length,
                    BasePlane = rbrPlane,
                    Radius = diameter / 2,
                };

                var mesh = Mesh.CreateFromSurface(Extrusion.CreateCylinderExtrusion(cylinder, true, true));
                pGeom.Add(mesh, color);
            }

            _reinfGeometryData.Add(pGeom);
        }

        /// <summary>
        /// Sizes the soil block as the foundation footprint scaled by the soil sliders. Line
        /// foundations keep their strip length along Y, which already equals the SoilY slider
        /// value.
        /// </summary>
        private void SetSoilGeometry(StruOM.Foundations.Soil soil, StruOM.Foundations.Foundation foundation)
        {
            var fndPlane = GetFoundationPlane(foundation);
            var (fndWidth, fndLength, _) = GetFoundationDimensions(foundation);

            // A slider value below 1 throws instead of drawing a soil block smaller than the
            // foundation.
            if (_sliderParams.SoilXScale < 1 || _sliderParams.SoilYScale < 1)
                throw new Exception("Soil scale factors must be greater than or equal to 1.0!");

            var geoWidth = fndWidth * _sliderParams.SoilXScale;
            var geoLength = fndLength * _sliderParams.SoilYScale;

            if (foundation is StruOM.Foundations.LineFoundation)
                geoLength = fndLength;

            // Passes the element color, not the coloring-mode color, so the foundation-level
            // outline ignores the coloring mode.
            CreateStratumGeometry(soil, fndPlane, geoWidth, geoLength, foundation.Color);
        }

        /// <summary>
        /// Builds one box per stratum from the first borehole only. Each stratum's top level is
        /// paired with the next one, and the last stratum ends at DepthLimit. Labels go, in order,
        /// to the strata, the foundation level and then, for non-simple soil, the groundwater.
        /// stratums and levels are read with the same index.
        /// </summary>
        private void CreateStratumGeometry(StruOM.Foundations.Soil soil, Plane fndPlane, double width, double length, Color fndColor)
        {
            var stratums = soil.Boreholes[0].Stratums;
            var levels = soil.Boreholes[0].StratumTopLevels;
            var gwLevel = soil.Boreholes[0].GroundWaterLevel;

            var matOverLapColor = fndColor;
            var gwOverlapColor = _gwColor;

            var labels = new LabelDataList();

            // Example: levels [0, -2, -5] and DepthLimit -10 give strata 2, 3 and 5 thick, each
            // box hanging down from its top level.
            for (int i = 0; i < levels.Count; i++)
            {
                var upperLevel = levels[i];
                var lowerLevel = i == levels.Count - 1 ? soil.DepthLimit : levels[i + 1];
                var thickness = upperLevel - lowerLevel;

                var stlmntPlane = new Plane(new Point3d(fndPlane.OriginX, fndPlane.OriginY, upperLevel),
                                            Vector3d.XAxis, Vector3d.YAxis);

                var stratumBox = new Box(stlmntPlane,
                                         new Interval(-width / 2, width / 2),
                                         new Interval(-length / 2, length / 2),
                                         new Interval(-thickness, 0));                          // Soil geometry heights are measured downwards

                var mesh = Mesh.CreateFromBox(stratumBox, 1, 1, 1);
                _soilGeometryData.Add(new MeshGeometryData(mesh, stratums[i].Color));

                // Normalised box point at max X, min Y and the stratum's top.
                var labelPos = stratumBox.PointAt(1, 0, 1);
                // Example text: "Clay [0.00, -2.00]", with both levels in two decimals.
                var labelText = $"{stratums[i].Id.Name} [{upperLevel:F2}, {lowerLevel:F2}]";
                var label = new LabelData(labelText, labelPos, stratums[i].Color);
                labels.Add(label);

                // Overlap check for ground level label
                if (lowerLevel < gwLevel && gwLevel <= upperLevel)
                    gwOverlapColor = Color.FromArgb(stratums[i].Color.A, _gwColor.R, _gwColor.G, _gwColor.B);

                // Overlap check for foundation level label
                if (lowerLevel < fndPlane.OriginZ && fndPlane.OriginZ <= upperLevel)
                    matOverLapColor = Color.FromArgb(stratums[i].Color.A, fndColor.R, fndColor.G, fndColor.B);
            }

            // The foundation level contour takes the alpha of the stratum containing the
            // foundation plane's Z, found in the loop above; with no containing stratum, the
            // element color is used as is.
            CreateFoundationLevelGeometry(fndPlane, width, length, matOverLapColor, out var matLabel);

            labels.Add(matLabel);

            // Groundwater geometry and its label are produced only when the soil is not simple
            // soil.
            if (!soil.IsSimpleSoil)
            {
                CreateGroundWaterGeometry(soil, fndPlane, width, length, gwOverlapColor, out var gwLabel);
                labels.Add(gwLabel);
            }

            _stratumLabels.Add(labels);
        }

        /// <summary>
        /// Outlines the soil-sized rectangle at foundation level and returns a label naming the
        /// level, in two decimals.
        /// </summary>
        private void CreateFoundationLevelGeometry(Plane fndPlane, double width, double length, Color color, out LabelData label)
        {
            var templateRect = new Rectangle3d(fndPlane,
                                               new Interval(-width / 2, width / 2),
                                               new Interval(-length / 2, length / 2));

            // Only the four corners are stored; the draw call closes the polyline.
            var contour = new ContourGeometryData(new List<Point3d>(), color);
            for (int i = 0; i < 4; i++)
                contour.Add(templateRect.Corner(i));

            _foundLevelContourData.Add(contour);

            // Set foundation level label
            var labelPos = templateRect.PointAt(1, 0);
            var labelText = $"Foundation level [{fndPlane.OriginZ:F2}]";
            label = new LabelData(labelText, labelPos, color);
        }

        /// <summary>
        /// Hatches a soil-sized rectangle at the first borehole's groundwater level with the grid
        /// pattern. The hatch always uses _gwColor; the passed overlap color only tints the label.
        /// </summary>
        private void CreateGroundWaterGeometry(StruOM.Foundations.Soil soil, Plane fndPlane, double width, double length, Color color, out LabelData label)
        {
            var gwLevel = soil.Boreholes[0].GroundWaterLevel;
            var gwPlane = new Plane(new Point3d(fndPlane.OriginX, fndPlane.OriginY, gwLevel), Vector3d.XAxis, Vector3d.YAxis);
            var gwRect = new Rectangle3d(gwPlane,
                                         new Interval(-width / 2, width / 2),
                                         new Interval(-length / 2, length / 2));

            var pt = HatchPattern.Defaults.Grid;
            var gwHatch = Hatch.Create(gwRect.ToNurbsCurve(), pt.Index, System.Math.PI / 4, 0.25, 0.001);

            // A missing pattern leaves no groundwater hatch, but the label is still returned.
            if (!IsEmptyHatch(gwHatch))
                _grWaterGeometryData.Add(new HatchGeometryData(gwHatch[0], _gwColor));

            // Set ground water label
            var labelPos = gwRect.PointAt(1, 0);
            var labelText = $"Groundwater level [{gwLevel:F2}]";
            label = new LabelData(labelText, labelPos, color);
        }

        /// <summary>
        /// Places the material name above the foundation's +X/+Y corner at 2.5 times the foundation
        /// height. Example: a height of 0.6 gives 1.5 above the foundation origin.
        /// </summary>
        private void SetMaterialLabelData(StruOM.Foundations.Foundation foundation)
        {
            var (fndWidth, fndLength, fndHeight) = GetFoundationDimensions(foundation);
            var fndPlane = GetFoundationPlane(foundation);

            var wOffset = Vector3d.XAxis * fndWidth / 2;
            var lOffset = Vector3d.YAxis * fndLength / 2;
            var hOffset = Vector3d.ZAxis * fndHeight * 2.5;

            var labelPos = fndPlane.Origin + wOffset + lOffset + hOffset;
            // The cast holds, because SetFoundationGeometry has already thrown for any
            // non-ISimpleFoundation.
            var labelText = ((ISimpleFoundation)foundation).Material.Name;
            var label = new LabelData(labelText, labelPos);

            _materialLabels.Add(label);
        }

        /// <summary>
        /// Sits above the material label by half the label scale times the height, so the two do
        /// not overlap. Example: a height of 0.6 at scale 1 gives 0.6 × 3 = 1.8.
        /// </summary>
        private void SetElementIdLabelData(StruOM.Foundations.Foundation foundation)
        {
            var (fndWidth, fndLength, fndHeight) = GetFoundationDimensions(foundation);
            var fndPlane = GetFoundationPlane(foundation);

            var wOffset = Vector3d.XAxis * fndWidth / 2;
            var lOffset = Vector3d.YAxis * fndLength / 2;
            var hOffset = Vector3d.ZAxis * fndHeight * (2.5 + (_sliderParams.LabelTextScale / 2));

            var labelPos = fndPlane.Origin + wOffset + lOffset + hOffset;
            var labelText = foundation.Id.Name;
            var label = new LabelData(labelText, labelPos);

            _idLabels.Add(label);
        }

        /// <summary>
        /// Resolves the load name to its first non-"SW" load case and builds the text label from
        /// that case's loads. It then draws force arrows or moment arcs at one point for point
        /// foundations, or at seven points along the strip for line foundations.
        /// </summary>
        private void SetLoadData(string ldName, LoadModel ldModel, StruOM.Foundations.Foundation foundation)
        {
            // Check if load data is specified
            if (string.IsNullOrEmpty(ldName))
                ldName = ldModel.Combinations[0].Name;

            // Get load elements from the project
            var loadCase = ldModel.GetLoadCasesByCombination(ldName).FirstOrDefault(lc => lc.Name != "SW")   // Get base action (excluding SelfWeight)
                ?? throw new InvalidOperationException($"No load combination named {ldName} in project model.");
            // Only loads of that single base case are shown; the "SW" case appears in the label
            // just as its combination factor.
            var loads = ldModel.GetLoadsByLoadCase(loadCase);

            // Set results label
            var swCoeff = ldModel.Combinations
                .FirstOrDefault(c => c.Name == ldName).Parts
                .FirstOrDefault(p => p.Case.Name == "SW")?.Coeff.Value ?? 0;

            // Create load labels
            var units = foundation switch
            {
                StruOM.Foundations.PointFoundation => ("kN ", "kNm"),
                StruOM.Foundations.LineFoundation => ("kN/m ", "kNm/m"),
                _ => ("", ""),
            };

            var (width, length, height) = GetFoundationDimensions(foundation);
            var fndPlane = GetFoundationPlane(foundation);

            // The label sits a full width and length off toward -X/-Y and four foundation heights
            // up, clear of the geometry.
            var wOffset = -Vector3d.XAxis * width;
            var lOffset = -Vector3d.YAxis * length;
            var hOffset = Vector3d.ZAxis * height * 4;

            var labelPos = fndPlane.Origin + wOffset + lOffset + hOffset;

            SetLoadLabelData(ldName, loads, units, swCoeff, labelPos);

            // Every load is drawn at the first position of the first load, so loads must be
            // non-empty and share that position.
            var posData = loads[0].Positions[0];
            var posRef = new Point3d(posData.X, posData.Y, posData.Z);

            // A segment of the strip's drawn length along Y, centred on the reference point;
            // DivideByCount with ends included gives 7 points.
            var defaultPos = new LineCurve(posRef - (Vector3d.YAxis * length / 2), posRef + Vector3d.YAxis * length / 2);
            defaultPos.DivideByCount(6, true, out Point3d[] divPoints);

            var loadDisplayPositions = foundation switch
            {
                StruOM.Foundations.PointFoundation => new List<Point3d>(1) { posRef },
                StruOM.Foundations.LineFoundation => divPoints.ToList(),
                _ => throw new NotImplementedException("Unsupported foundation type.")
            };

            // Together with the fixed +0.5 inside CreateLoadGeometry, arrows start 1.0 above the
            // load position.
            CreateLoadGeometry(loads, loadDisplayPositions, 0, 0, 0.5);
        }

        /// <summary>
        /// Builds fixed-width text rows: the load name, a dashed rule, one row per recognised load
        /// component in kN or kNm, and the SW factor. Column widths are set so the monospaced dot
        /// font lines up the values.
        /// </summary>
        private void SetLoadLabelData(string ldName, List<Load> loads, (string axial, string moment) units, double swFactor, Point3d position)
        {
            // Line foundations get a wider value column to fit the longer "/m" units. Example
            // (point): "-125.00 kN \n" is 12 characters, padded to 13, which gives "N : -125.00 kN
            // \n".
            var formatStr = units.axial?.Contains("/m") ?? false ? "{0,-2}: {1,15}" : "{0,-2}: {1,13}";
            // Rule length: 16 dashes for point units and 18 for line units.
            var cell2 = new string('-', 16 + units.moment.Length - 3) + '\n';

            var loadLabelText = ldName + '\n' + cell2;

            foreach (var load in loads)
            {
                // Values are divided by 1000, so loads stored in N and Nm show as kN and kNm.
                var loadVal = load.Values[0] / 1000;        //[kN | kNm]

                string loadText;
                var name = load.Name;
                // Components are recognised by name suffix; a load with any other suffix adds an
                // empty row.
                if (name.EndsWith("fx"))
                    loadText = string.Format(formatStr, "Hx", loadVal.ToString("0.00") + ' ' + units.axial + '\n');
                else if (name.EndsWith("fy"))
                    loadText = string.Format(formatStr, "Hy", loadVal.ToString("0.00") + ' ' + units.axial + '\n');
                else if (name.EndsWith("fz"))
                    loadText = string.Format(formatStr, "N", loadVal.ToString("0.00") + ' ' + units.axial + '\n');
                else if (name.EndsWith("mx"))
                    loadText = string.Format(formatStr, "Mx", loadVal.ToString("0.00") + ' ' + units.moment + '\n');
                else if (name.EndsWith("my"))
                    loadText = string.Format(formatStr, "My", loadVal.ToString("0.00") + ' ' + units.moment + '\n');
                else
                    loadText = "";

                loadLabelText += loadText;
            }

            // " --" plus (moment unit length − 1) spaces has as many characters as a space, a unit
            // and a line break, so the SW factor pads like the rows above.
            var noUnit = new string(' ', units.moment.Length - 1);

            loadLabelText += string.Format(formatStr, "SW", swFactor.ToString("0.00") + " --" + noUnit);

            var label = new LabelData(loadLabelText, position);

            _loadLabels.Add(label);
        }

        /// <summary>
        /// For each load, adds a force line or a half-circle moment arc at every display position,
        /// plus a dashed reference line from the load's true position up to the drawing height.
        /// Zero-valued loads get only the reference line.
        /// </summary>
        private void CreateLoadGeometry(List<Load> loads, List<Point3d> ldPos, double offsetX, double offsetY, double offsetZ)
        {
            foreach (var load in loads)
            {
                // Flips the direction for negative values, so arrows show the actual sense of the
                // load.
                int sign = load.Values[0] < 0 ? -1 : 1;

                var dir = new Vector3d(sign * load.Direction.X,
                                       sign * load.Direction.Y,
                                       sign * load.Direction.Z);

                // Set display start points
                var startPnts = ldPos.Select(p => new Point3d(p.X - dir.X * offsetX,
                                                              p.Y - dir.Y * offsetY,
                                                              p.Z + 0.5 + offsetZ)).ToList();
                // Set load geometries
                if (load.Type == LoadType.Force && load.Values[0] != 0)
                {
                    // The line runs from end to start, so its end tangent points along dir and the
                    // arrowhead lands on the start point. Example: Fz = -100 with direction +Z
                    // gives dir = -Z, so the line comes down from 0.7 above the start (default
                    // slider) to the start point.
                    var endPnts = startPnts.Select(c => c - dir * _sliderParams.ForcesScale).ToList();

                    for (int i = 0; i < startPnts.Count; i++)
                        _loadGeometry.Add(new LineCurve(endPnts[i], startPnts[i]));
                }
                else if (load.Type == LoadType.Moment && load.Values[0] != 0)
                {
                    // IsParallelTo returns 1 or -1 for (anti)parallel vectors, so both senses
                    // match. The plane axes, including the sign, set which way the arc turns.
                    var arcPlanes = dir switch
                    {
                        Vector3d d when d.IsParallelTo(Vector3d.XAxis) != 0
                            => startPnts.Select(c => new Plane(c, -sign * Vector3d.ZAxis, Vector3d.YAxis)).ToList(),
                        Vector3d d when d.IsParallelTo(Vector3d.YAxis) != 0
                            => startPnts.Select(c => new Plane(c, -sign * Vector3d.ZAxis, -Vector3d.XAxis)).ToList(),
                        Vector3d d when d.IsParallelTo(Vector3d.ZAxis) != 0
                            => startPnts.Select(c => new Plane(c, -sign * Vector3d.YAxis, Vector3d.XAxis)).ToList(),
                        _ => throw new Exception("Moment direction must be parallel to one of the three main directions: X, Y, or Z!"),
                    };

                    // Arc radius is half the Forces slider, and the plane is moved along its Y
                    // axis by the arrowhead factor times that slider.
                    var scaleFactorArc = _sliderParams.ForcesScale;
                    foreach (var plane in arcPlanes)
                    {
                        var offsetPlane = new Plane(plane);
                        offsetPlane.Origin += plane.YAxis * _loadGeomArrowHeadSize * scaleFactorArc;

                        var arc = new Arc(offsetPlane, scaleFactorArc / 2, Math.PI);

                        _loadGeometry.Add(new ArcCurve(arc));
                    }
                }

                // Set loading centers
                var loadRefStartPoint = new Point3d(load.Positions[0].X, load.Positions[0].Y, load.Positions[0].Z);
                // Vertical line from the load's stored position up to the shared drawing height of
                // the start points.
                var loadRefEndPoint = new Point3d(load.Positions[0].X, load.Positions[0].Y, startPnts[0].Z);

                var posContour = new ContourGeometryData(new List<Point3d>(2) { loadRefStartPoint, loadRefEndPoint },
                    _loadPositionReferenceColor);

                _loadPositionReferenceData.Add(posContour);
            }
        }

        /// <summary>
        /// Closes the quad outline by repeating vertex A; triangular faces would not fit, which is
        /// why the box meshes use quads.
        /// </summary>
        private static Curve PolylineFromFace(Mesh mesh, MeshFace face)
        {
            return new Polyline(new Point3d[]
            {
                mesh.Vertices[face.A],
                mesh.Vertices[face.B],
                mesh.Vertices[face.C],
                mesh.Vertices[face.D],
                mesh.Vertices[face.A]
            }).ToNurbsCurve();
        }

        /// <summary>
        /// Hatch.Create yields null or no hatch when the pattern cannot be used; in that case a
        /// message goes to the Rhino command line and the caller skips the hatch.
        /// </summary>
        private static bool IsEmptyHatch(Hatch[] hatches)
        {
            if (hatches == null || hatches.Length == 0)
            {
                Rhino.RhinoApp.WriteLine("The hatch pattern could not be found. The 'Solid' pattern is used for rendering instead.");
                return true;
            }

            return false;
        }

        #endregion Solution handling

        #region Visualisation

        /// <summary>
        /// Shaded pass: the foundation is always drawn, while reinforcement, soil, the load label
        /// dot and the screen overlay each depend on their checkbox.
        /// </summary>
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            base.DrawViewportMeshes(args);

            if (!_activeRendering)
                return;

            if (_checkboxParams.RenderReinf)
                DrawReinforcementGeometryMeshes(args);

            DrawFoundationGeometryMeshes(args);

            if (_checkboxParams.RenderSoil)
                DrawSoilGeometryMeshes(args);

            if (_checkboxParams.RenderLoadValues)
                DrawLoadLabel(args);

            if (_checkboxParams.RenderTextOverlay)
                DrawProjectInfoOverlay(args);
        }

        private void DrawReinforcementGeometryMeshes(IGH_PreviewArgs args)
        {
            foreach (var data in _reinfGeometryData)
            {
                for (int i = 0; i < data.Geometry.Count; i++)
                {
                    var geo = data.Geometry[i];
                    var col = data.Colors[i];

                    if (geo.IsValid)
                    {
                        // Alpha maps to display transparency. Example: A = 128 gives 1 − 128/255 ≈
                        // 0.50, and A = 255 gives opaque.
                        var transparency = 1 - (col.A / 255.0);

                        args.Display.DrawMeshShaded(geo,
                                                    new DisplayMaterial(col, transparency));
                    }
                }
            }
        }

        private void DrawFoundationGeometryMeshes(IGH_PreviewArgs args)
        {
            foreach (var data in _foundGeometryData)
            {
                for (int i = 0; i < data.Geometry.Count; i++)
                {
                    var geo = data.Geometry[i];
                    var col = data.Colors[i];

                    if (geo.IsValid)
                    {
                        var transparency = 1 - (col.A / 255.0);

                        args.Display.DrawMeshShaded(geo,
                                                    new DisplayMaterial(col, transparency));
                    }
                }
            }

            foreach (var data in _lnFoundHatchData)
            {
                for (int i = 0; i < data.Geometry.Count; i++)
                {
                    var geo = data.Geometry[i];
                    var col = data.Colors[i];

                    // The boundary pen uses the same color as the fill; Color.Empty leaves the
                    // hatch background unfilled.
                    var pen = new DisplayPen { Color = col, Thickness = 2.5f };

                    args.Display.DrawHatch(geo, col, pen, Color.Empty);
                }
            }
        }

        private void DrawSoilGeometryMeshes(IGH_PreviewArgs args)
        {
            foreach (var data in _grWaterGeometryData)
            {
                for (int i = 0; i < data.Geometry.Count; i++)
                {
                    var geo = data.Geometry[i];
                    var col = data.Colors[i];

                    // Makes visible groundwater hatches 30 alpha steps more opaque; fully
                    // transparent ones stay invisible.
                    if (col.A != 0)
                        col = ColorBoost(col, 0, 30);

                    args.Display.DrawHatch(geo, col, col);
                }
            }

            foreach (var data in _soilGeometryData)
            {
                for (int i = 0; i < data.Geometry.Count; i++)
                {
                    var geo = data.Geometry[i];
                    var col = data.Colors[i];

                    if (geo.IsValid)
                    {
                        var transparency = 1 - (col.A / 255.0);
                        args.Display.DrawMeshShaded(geo, new DisplayMaterial(col, transparency));
                    }
                }
            }
        }

        /// <summary>
        /// Draws each load label as a screen-facing dot. Consolas is monospaced, so the padded
        /// columns from SetLoadLabelData line up. The font height is 12 times the slider,
        /// truncated.
        /// </summary>
        private void DrawLoadLabel(IGH_PreviewArgs args)
        {
            foreach (var label in _loadLabels)
            {
                if (string.IsNullOrEmpty(label.Text))
                    return;

                var dot = new TextDot(label.Text, label.Position)
                {
                    FontFace = "Consolas",
                    FontHeight = (int)(12 * _sliderParams.LoadValuesScale)
                };

                // Semi-transparent blue fill and white text at alpha 200; the edge matches the
                // fill.
                var dotFillColor = Color.FromArgb(200, _loadGeometryColor);
                var dotFontColor = Color.FromArgb(200, Color.White);
                var dotEdgeColor = dotFillColor;

                args.Display.DrawDot(dot, dotFillColor, dotFontColor, dotEdgeColor);
            }
        }

        /// <summary>
        /// Writes the project info at a fixed screen position (30, 50). Example: font size 20 at
        /// slider 1.5 gives 30.
        /// </summary>
        private void DrawProjectInfoOverlay(IGH_PreviewArgs args)
        {
            var size = (int)(_projInfoOverlayFont.Size * _sliderParams.TextOverlayScale);

            string overlayText = SetProjectInfoOverlay();
            args.Display.Draw2dText(overlayText, _projInfoOverlayColor, new Point2d(30, 50), false, size, _projInfoOverlayFont.Name);
        }

        /// <summary>
        /// Builds seven lines of project info. When the iterations solved in one run disagree on a
        /// field, that field is shown as "-".
        /// </summary>
        private string SetProjectInfoOverlay()
        {
            // Do not display overlay if not loading data exists
            if (!_infos.Any())
                return string.Empty;

            // Information should be consistent in all components, if not set "-" as value to be visible to the user
            string project = _infos.Select(c => c.Project).Distinct().Count() > 1 ? "-" : _infos[0].Project;
            string name = _infos.Select(c => c.Name).Distinct().Count() > 1 ? "-" : _infos[0].Name;
            string description = _infos.Select(c => c.Description).Distinct().Count() > 1 ? "-" : _infos[0].Description;
            string location = _infos.Select(c => c.Location).Distinct().Count() > 1 ? "-" : _infos[0].Location;
            string company = _infos.Select(c => c.Company).Distinct().Count() > 1 ? "-" : _infos[0].Company;
            string signature = _infos.Select(c => c.Signature).Distinct().Count() > 1 ? "-" : _infos[0].Signature;
            string comments = _infos.Select(c => c.Comments).Distinct().Count() > 1 ? "-" : _infos[0].Comments;

            // Set overlay text
            var text = $"{project}\n" +
                       $"{name}\n" +
                       $"{description}\n" +
                       $"{location}\n" +
                       $"{company}\n" +
                       $"{signature}\n" +
                       $"{comments}";

            return text;
        }

        /// <summary>
        /// Wire pass: load arrows and reference lines follow Forces, soil outlines plus foundation
        /// level and stratum labels follow Soil, and the label checkboxes gate their labels;
        /// foundation edges are always drawn.
        /// </summary>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            base.DrawViewportWires(args);

            if (!_activeRendering)
                return;

            if (_checkboxParams.RenderForces)
            {
                DrawLoadGeometryWires(args);
                DrawLoadPosRefereceWires(args);
            }

            DrawFoundationGeometryWires(args);

            if (_checkboxParams.RenderSoil)
            {
                DrawSoilGeometryWires(args);
                DrawFoundationLevelWires(args);
                DrawSoilLabels(args);
            }

            if (_checkboxParams.RenderMatName)
                DrawMaterialLabel(args);

            if (_checkboxParams.RenderElemID)
                DrawIdLabel(args);
        }

        /// <summary>
        /// Draws each load curve and an arrowhead at its end along the end tangent. Force
        /// arrowheads scale with line length and moment arrowheads with arc diameter. Example: a
        /// 0.7 force line gets a 0.105 head.
        /// </summary>
        private void DrawLoadGeometryWires(IGH_PreviewArgs args)
        {
            foreach (var ld in _loadGeometry)
            {
                args.Display.DrawCurve(ld, _loadGeometryColor, 2);

                double hgt = _loadGeomArrowHeadSize;
                var dir = ld.TangentAtEnd;
                var pnt = ld.PointAtEnd;

                // For arcs, the tip is pushed one head length past the arc end, so the head does
                // not overlap the curve.
                if (ld.TryGetArc(out Arc arc))
                {
                    hgt = _loadGeomArrowHeadSize * arc.Diameter;
                    pnt += dir * hgt;
                }
                else
                    hgt = _loadGeomArrowHeadSize * ld.GetLength();

                args.Display.DrawArrowHead(pnt, dir, _loadGeometryColor, 0, hgt);
            }
        }

        private void DrawLoadPosRefereceWires(IGH_PreviewArgs args)
        {
            foreach (var data in _loadPositionReferenceData)
            {
                // A dashed line with a small dot at each end marks where each load actually acts.
                args.Display.DrawPatternedPolyline(data.Geometry, data.Color, 11, 1, false);
                args.Display.DrawPoints(data.Geometry, PointStyle.RoundSimple, 1.5f, data.Color);
            }
        }

        private void DrawFoundationGeometryWires(IGH_PreviewArgs args)
        {
            foreach (var data in _foundGeometryData)
            {
                for (int i = 0; i < data.Geometry.Count; i++)
                {
                    var geo = data.Geometry[i];

                    if (geo.IsValid)
                    {
                        // Edges are drawn 50 steps darker than the fill color, keeping its alpha.
                        var col = ColorBoost(data.Colors[i], -50, 0);

                        args.Display.DrawMeshWires(geo, col);
                    }
                }
            }
        }

        private void DrawSoilGeometryWires(IGH_PreviewArgs args)
        {
            foreach (var data in _soilGeometryData)
            {
                for (int i = 0; i < data.Geometry.Count; i++)
                {
                    args.Display.DrawMeshWires(data.Geometry[i], data.Colors[i]);
                }
            }
        }

        private void DrawFoundationLevelWires(IGH_PreviewArgs args)
        {
            foreach (var data in _foundLevelContourData)
            {
                var col = data.Color;
                // Makes the foundation level outline lighter and more opaque, unless it is fully
                // transparent.
                if (data.Color.A != 0)
                    col = ColorBoost(data.Color, 30, 30);

                args.Display.DrawPatternedPolyline(data.Geometry, col, 11, 1, true);
            }
        }

        /// <summary>
        /// Draws each soil's labels as 3D text stacked by index. Colors are forced opaque, and dark
        /// ones are made darker still.
        /// </summary>
        private void DrawSoilLabels(IGH_PreviewArgs args)
        {
            foreach (var stratumList in _stratumLabels)
            {
                int index = 0;

                foreach (var stratumData in stratumList.Labels)
                {
                    var col = stratumData.FontColor;

                    // Adding 255 to alpha clamps it to fully opaque.
                    if (col.A != 0)
                        col = ColorBoost(col, 0, 255);

                    var avgRGB = (col.R + col.G + col.B) / 3;

                    // Example: (100, 120, 140) averages 120, below 130, so it becomes (20, 40,
                    // 60).
                    if (avgRGB < 130)
                        col = ColorBoost(col, -80, 0);

                    Text3d txt = new Text3d(stratumData.Text)
                    {
                        Height = 0.1 * _sliderParams.StratumNameScale,
                        FontFace = _stratumLabelFont.Name,
                        Bold = false,
                        Italic = false,
                    };

                    // Equals the number of labels in this list; it sets the stacking rows in the
                    // Top view.
                    var stratumCount = stratumList.Labels.Select(l => l.Text).ToList().Count;

                    txt = SetSoilLabelByViewport(args, txt, stratumCount, index, stratumData.Position);
                    args.Display.Draw3dText(txt, col);

                    index++;
                }
            }
        }

        /// <summary>
        /// Orients and positions the text by the viewport's name. Top and Bottom stack the labels
        /// in rows, while the named side views and any other viewport place each label beside its
        /// own point. Example (Top, 4 rows, height 0.1): row offsets of 0.6, 0.4, 0.2 and 0 along Y
        /// for indices 0–3.
        /// </summary>
        private Text3d SetSoilLabelByViewport(IGH_PreviewArgs args, Text3d txt, int rowCount, int index, Point3d? origin = null)
        {
            var orig = origin ?? new Point3d(0, 0, 0);
            var _off = 0.1;

            var currentViewport = args.Viewport.Name;

            switch (currentViewport)
            {
                //==== RHINO CPLANES
                case "Top":
                    // The first label gets the highest row, so the list reads from top to bottom
                    // in plan.
                    orig = new Point3d(orig.X + _off, orig.Y + (_off + txt.Height) * (rowCount - index - 1), orig.Z);
                    txt.TextPlane = new Plane(orig, Vector3d.XAxis, Vector3d.YAxis);

                    txt.HorizontalAlignment = TextHorizontalAlignment.Left;
                    txt.VerticalAlignment = TextVerticalAlignment.Top;

                    break;

                case "Bottom":
                    orig = new Point3d(orig.X + _off, orig.Y + (_off + txt.Height) * index, orig.Z);
                    txt.TextPlane = new Plane(orig, Vector3d.XAxis, -Vector3d.YAxis);

                    txt.HorizontalAlignment = TextHorizontalAlignment.Left;
                    txt.VerticalAlignment = TextVerticalAlignment.Bottom;

                    break;

                case "Left":
                    orig = new Point3d(orig.X, orig.Y - _off, orig.Z);
                    txt.TextPlane = new Plane(orig, -Vector3d.YAxis, Vector3d.ZAxis);

                    txt.HorizontalAlignment = TextHorizontalAlignment.Left;
                    txt.VerticalAlignment = TextVerticalAlignment.Bottom;

                    break;

                case "Right":
                    orig = new Point3d(orig.X, orig.Y - _off, orig.Z);
                    txt.TextPlane = new Plane(orig, Vector3d.YAxis, Vector3d.ZAxis);

                    txt.HorizontalAlignment = TextHorizontalAlignment.Right;
                    txt.VerticalAlignment = TextVerticalAlignment.Bottom;

                    break;

                case "Front":
                    orig = new Point3d(orig.X + _off, orig.Y, orig.Z);
                    txt.TextPlane = new Plane(orig, Vector3d.XAxis, Vector3d.ZAxis);

                    txt.HorizontalAlignment = TextHorizontalAlignment.Left;
                    txt.VerticalAlignment = TextVerticalAlignment.Bottom;

                    break;

                case "Back":
                    orig = new Point3d(orig.X + _off, orig.Y, orig.Z);
                    txt.TextPlane = new Plane(orig, -Vector3d.XAxis, Vector3d.ZAxis);

                    txt.HorizontalAlignment = TextHorizontalAlignment.Right;
                    txt.VerticalAlignment = TextVerticalAlignment.Bottom;

                    break;

                // Any viewport without a standard name, such as a perspective view, uses this
                // rotated plane.
                default:
                    orig = new Point3d(orig.X + _off, orig.Y, orig.Z);
                    txt.TextPlane = new Plane(orig, Vector3d.YAxis, -Vector3d.XAxis);

                    txt.HorizontalAlignment = TextHorizontalAlignment.Left;
                    txt.VerticalAlignment = TextVerticalAlignment.Bottom;

                    break;
            }

            return txt;
        }

        /// <summary>
        /// Builds a plane through the label point spanned by the camera's X and Y, so the text
        /// faces the camera. Without a viewport it falls back to world XY.
        /// </summary>
        private Plane GetViewPlane(IGH_PreviewArgs args, Point3d? origin = null)
        {
            var viewport = args.Viewport;
            if (viewport == null)
            {
                RhinoApp.WriteLine("No active viewport found.");
                return Plane.WorldXY;
            }

            var textPosition = origin ?? viewport.CameraLocation;

            return new Plane(textPosition, viewport.CameraX, viewport.CameraY);
        }

        private void DrawMaterialLabel(IGH_PreviewArgs args)
        {
            foreach (var label in _materialLabels)
            {
                // Text height is 0.1 times the Labels slider.
                var plane = GetViewPlane(args, label.Position);
                args.Display.Draw3dText(label.Text, label.FontColor, plane, 0.1 * _sliderParams.LabelTextScale, _genericLabelFont.Name);
            }
        }

        private void DrawIdLabel(IGH_PreviewArgs args)
        {
            foreach (var label in _idLabels)
            {
                var plane = GetViewPlane(args, label.Position);
                args.Display.Draw3dText(label.Text, label.FontColor, plane, 0.1 * _sliderParams.LabelTextScale, _genericLabelFont.Name);
            }
        }

        /// <summary>
        /// Shifts R, G and B by one offset and alpha by another, clamping each channel to 0–255.
        /// Example: (200, 100, 150, 250) with -50 gives (200, 50, 100, 200).
        /// </summary>
        public Color ColorBoost(Color color, int rgbOffset, int aOffset = 0)
        {
            return Color.FromArgb(Math.Max(0, Math.Min(255, color.A + aOffset)),     // A
                                  Math.Max(0, Math.Min(255, color.R + rgbOffset)),   // R
                                  Math.Max(0, Math.Min(255, color.G + rgbOffset)),   // G
                                  Math.Max(0, Math.Min(255, color.B + rgbOffset))    // B
                                  );
        }

        #endregion Visualisation

        #region Baking

        /// <summary>
        /// Forwards to the overload with null attributes, so document defaults are used.
        /// </summary>
        public override void BakeGeometry(RhinoDoc doc, List<Guid> objIds)
        {
            BakeGeometry(doc, null, objIds);
        }

        /// <summary>
        /// Only foundation and reinforcement meshes are baked; soil, hatches, load curves and
        /// labels are left out.
        /// </summary>
        public override void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> objIds)
        {
            BakeMeshGeometry(doc, att, objIds, "Sx Foundation geometries", _foundGeometryData);
            BakeMeshGeometry(doc, att, objIds, "Sx Reinforcement", _reinfGeometryData);
        }

        /// <summary>
        /// Puts each MeshGeometryData in its own group on one layer, so each foundation or each
        /// rebar definition stays selectable as a unit. Only meshes the document accepts are
        /// reported in objIds.
        /// </summary>
        private void BakeMeshGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> objIds, string layerName, List<MeshGeometryData> meshData)
        {
            int layer = EnsureLayer(doc, layerName);

            int count = 0;
            foreach (var foundData in meshData)
            {
                // Duplicating leaves the caller's attributes unchanged while the layer and group
                // are set.
                var atr = att != null ? att.Duplicate() : doc.CreateDefaultAttributes();

                atr.LayerIndex = layer;
                // Clears group memberships copied from the caller's attributes, so each object
                // joins only its own group.
                atr.RemoveFromAllGroups();

                // Group names repeat across bakes, so baking again adds objects to the groups
                // already present.
                int group = EnsureGroup(doc, $"{layerName}_Group_{count}");
                atr.AddToGroup(group);

                foreach (var mesh in foundData.Geometry)
                {
                    var guid = doc.Objects.AddMesh(mesh, atr);
                    if (guid != Guid.Empty)
                        objIds.Add(guid);
                }
                count++;
            }
        }

        private static int EnsureLayer(RhinoDoc doc, string name)
        {
            // Passing -1 as the not-found value makes a negative index mean "no such layer".
            int idx = doc.Layers.FindByFullPath(name, -1);
            if (idx >= 0) return idx;
            return doc.Layers.Add(new Rhino.DocObjects.Layer { Name = name });
        }

        private static int EnsureGroup(RhinoDoc doc, string name)
        {
            var existing = doc.Groups.FindName(name);
            if (existing != null && existing.Index >= 0) return existing.Index;
            return doc.Groups.Add(name);
        }

        #endregion Baking

        #region Component state handling

        /// <summary>
        /// Unchecking only redraws the preview, since drawing reads the cached data. Checking
        /// re-solves, so the cached data is rebuilt from the current inputs and settings.
        /// </summary>
        private void OnCheckboxChanged(object sender, EventArgs e)
        {
            SetModelProps((sender as MenuCheckBox).Active == false);
        }

        /// <summary>
        /// Ghost bars are computed during the solve, so both ticking and unticking must re-solve.
        /// </summary>
        private void OnGhostReinfCheckboxChanged(object sender, EventArgs e)
        {
            SetModelProps(false);
        }

        /// <summary>
        /// The coloring mode is applied while the geometry is built, so a change needs a new
        /// solution.
        /// </summary>
        private void OnRadioButtonChanged(object sender, EventArgs e)
        {
            SetModelProps(false);
        }

        /// <summary>
        /// Slider values feed solve-time geometry (soil size, line foundation length, force
        /// lengths, ID label offsets), so every change re-solves.
        /// </summary>
        private void OnSliderChanged(object sender, EventArgs e)
        {
            SetModelProps(false);
        }

        /// <summary>
        /// true redraws the preview from the cached data; false expires the solution, so the caches
        /// are rebuilt.
        /// </summary>
        protected void SetModelProps(bool previewOnly = false)
        {
            if (previewOnly)
                ExpirePreview(true);
            else
                ExpireSolution(true);
        }

        /// <summary>
        /// Detaches the handlers hooked up in the constructor and the menu builders, so the removed
        /// component no longer reacts to these events.
        /// </summary>
        public override void RemovedFromDocument(GH_Document document)
        {
            base.RemovedFromDocument(document);

            ObjectChanged -= OnObjectChanged;

            //--------------------------------------------------

            _checkboxParams.TextOverlay.ValueChanged -= OnCheckboxChanged;
            _checkboxParams.ElemID.ValueChanged -= OnCheckboxChanged;
            _checkboxParams.LoadValues.ValueChanged -= OnCheckboxChanged;
            _checkboxParams.Forces.ValueChanged -= OnCheckboxChanged;
            _checkboxParams.MatName.ValueChanged -= OnCheckboxChanged;
            _checkboxParams.Reinf.ValueChanged -= OnCheckboxChanged;
            _checkboxParams.GhostReinf.ValueChanged -= OnGhostReinfCheckboxChanged;
            _checkboxParams.Soil.ValueChanged -= OnCheckboxChanged;

            _coloringButtons.ValueChanged -= OnRadioButtonChanged;

            _sliderParams.TextOverlay.ValueChanged -= OnSliderChanged;
            _sliderParams.LabelText.ValueChanged -= OnSliderChanged;
            _sliderParams.StratumName.ValueChanged -= OnSliderChanged;
            _sliderParams.LoadValues.ValueChanged -= OnSliderChanged;
            _sliderParams.SoilX.ValueChanged -= OnSliderChanged;
            _sliderParams.SoilY.ValueChanged -= OnSliderChanged;
        }

        #endregion Component state handling

    }   // End of class
}   // End of namespace
