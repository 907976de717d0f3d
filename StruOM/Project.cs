/*
 * Holds a foundation project's model, settings and info, and turns them into the protobuf
 * front-end message that SaveAsJson writes as JSON. ConvertTo builds that message by calling a
 * private Convert overload per domain type. Foundations become structure elements with their
 * geometry and rebars. The load model and soil become the structure's loading and soil. Model and
 * soil materials are merged into one material list. A set frontEndProject replaces the fresh
 * conversion at save time, so whatever was placed there, results included, is what gets saved.
 * Null info, settings or soil convert to null.
 */
using Google.Protobuf;
using StruOM.Foundations;
using StruOM.Loading;
using StruOM.Materials;
using StruOM.Settings;

namespace StruOM
{
    /// <summary>
    /// A foundation project: model, settings and info, with its front-end message.
    /// </summary>
    public class Project
    {
        public Project()
        {
        }

        public Project(Model model, ProjectSettings settings, ProjectInfo info)
        {
            Model = model;
            Settings = settings;
            Info = info;
        }

        public Model Model { get; set; }

        public ProjectSettings Settings { get; set; }

        public ProjectInfo Info { get; set; }

        /// <summary>
        /// The project as sent to the calculation service (with its results once calculated).
        /// </summary>
        public Ng.Frontend.Foundation.Project frontEndProject { get; set; }

        /// <summary>
        /// The front-end message of the project: ids as guid strings (the StruOM Ids), the foundation as the first element of
        /// the first structure with its rebars, loading and soil; the materials in MtrlDb; settings and info; Output and Log empty.
        /// </summary>
        public Ng.Frontend.Foundation.Project ConvertTo()
        {
            // The loading and soil become part of a single structure, and every foundation of the
            // model goes into its Elements.
            var structure = new Ng.Structure.Data { Loading = Convert(Model.Loading), Soil = Convert(Model.Soil) };
            // Only Foundation elements are kept; OfType drops any other element type.
            structure.Elements.Add(Model.Structure.Elements.OfType<Foundation>().Select(Convert));

            // Stratum materials are collected only for complex soil, so a simple or missing soil
            // adds nothing to the material list.
            var soilMaterials = Model.Soil == null || Model.Soil.IsSimpleSoil
                ? Enumerable.Empty<Material>()
                : Model.Soil.Boreholes.SelectMany(b => b.Stratums);
            var input = new Ng.Project.Input { ProjectInfo = Convert(Info), Settings = Convert(Settings?.CalculationSettings) };
            input.Structures.Add(structure);
            // Model materials come first, and each Guid keeps only its first entry, so a stratum
            // material that is also in Model.Materials is written once, in the model's version.
            // For example, model [A, B] and strata [B, C] give A, B, C.
            input.MtrlDb.Add(Model.Materials.Concat(soilMaterials).GroupBy(m => m.Id.Guid).Select(g => Convert(g.First())));

            // Output and Log are sent as empty messages rather than left unset.
            var data = new Ng.Project.Data { Input = input, Output = new Ng.Output.Data(), Log = new Ng.Log.Log() };
            return new Ng.Frontend.Foundation.Project { Data = data };
        }

        /// <summary>
        /// Writes the front-end message (<see cref="frontEndProject"/>, or <see cref="ConvertTo"/> when not set) as protobuf JSON to <paramref name="path"/>.
        /// </summary>
        public void SaveAsJson(string path, out string json)
        {
            // A set frontEndProject wins over a fresh conversion, so results stored in it are
            // kept. The JSON is indented and is also handed back through json.
            json = new JsonFormatter(JsonFormatter.Settings.Default.WithIndentation()).Format(frontEndProject ?? ConvertTo());
            File.WriteAllText(path, json);
        }

        /// <summary>
        /// Protobuf string fields don't accept null, so a missing name is written as an empty
        /// string; the same reason holds for every ?? "" below.
        /// </summary>
        private static Ng.Utils.ID Convert(Id id) => new Ng.Utils.ID { Guid = id.Guid.ToString(), Name = id.Name ?? "" };

        private static Ng.Geometry.Point3D Convert(Geometry.Point3d p) => new Ng.Geometry.Point3D { X = p.X, Y = p.Y, Z = p.Z };

        private static Ng.Geometry.Vector3D Convert(Geometry.Vector3d v) => new Ng.Geometry.Vector3D { X = v.X, Y = v.Y, Z = v.Z };

        /// <summary>
        /// An element that isn't set yields an empty string, not null, so references such as
        /// MtrlGuid and CaseGuid can always be assigned.
        /// </summary>
        private static string GuidOf(IdElement element) => element?.Id.Guid.ToString() ?? "";

        /// <summary>
        /// Builds one structure element from a foundation: first the geometry chosen by foundation
        /// type, then one rebar group and one layer per rebar, then the concrete parameters with
        /// the foundation's material.
        /// </summary>
        private static Ng.Element.Data Convert(Foundation foundation)
        {
            var geometry = new Ng.Foundation.FoundationGeometry { Height = foundation.Height, Center = Convert(foundation.Center) };
            if (foundation is LineFoundation line)
            {
                geometry.LineFoundation = new Ng.Foundation.LineFoundation { Width = line.BottomWidth, TopWidth = line.TopWidth, TopWidthEccentricity = line.TopWidthEccentricity };
            }
            else if (foundation is PointFoundation point)
            {
                // Only rectangle and circle shapes carry dimensions; any other shape gives an
                // empty PointFoundation. A foundation that is neither a line nor a point keeps
                // only height and center.
                geometry.PointFoundation = point.Shape switch
                {
                    Rectangle r => new Ng.Foundation.PointFoundation
                    {
                        Rectangle = new Ng.Foundation.Rectangle
                        {
                            Width = r.BottomWidth, Length = r.BottomLength, TopWidth = r.TopWidth, TopLength = r.TopLength,
                            TopWidthEccentricity = r.TopWidthEccentricity, TopLengthEccentricity = r.TopLengthEccentricity,
                        },
                    },
                    Circle c => new Ng.Foundation.PointFoundation { Circle = new Ng.Foundation.Circle { Diameter = c.Diameter } },
                    _ => new Ng.Foundation.PointFoundation(),
                };
            }

            var rebars = new Ng.Reinf.Data();
            foreach (var rebar in foundation.Reinforcement.Rebars)
            {
                var layer = rebar.Layer;
                // Each rebar gets its own group, which holds the direction, diameter and material
                // and is named after its layer; the layer below points back at it through GrpGuid.
                var group = new Ng.Reinf.Group { Id = Convert(new Id { Name = layer.Id.Name }), Direction = Convert(rebar.Direction), Diameter = layer.Diameter, MtrlGuid = GuidOf(layer.Material) };
                rebars.Grps.Add(group);
                // D is the depth of the bar axis: cover plus half the diameter. For example, cover
                // 50 and diameter 12 give 56. Zone is cast by its number.
                rebars.Lays.Add(new Ng.Reinf.Layer
                {
                    Id = Convert(layer.Id), GrpGuid = group.Id.Guid, S = layer.Spacing, D = layer.ConcreteCover + layer.Diameter / 2,
                    Zone = (Ng.Reinf.Zone)(int)layer.Zone, SideCover = layer.SideCover,
                });
            }

            var concrete = new Ng.Foundation.ConcreteParameters { Rebars = rebars, MtrlGuid = GuidOf(foundation.Material) };
            var simple = new Ng.Foundation.SimpleFoundation { Geometry = geometry, ConcreteParameters = concrete };
            return new Ng.Element.Data { Id = Convert(foundation.Id), Foundation = new Ng.Foundation.Data { SimpleFoundation = simple } };
        }

        private static Ng.Material.Data Convert(Material material)
        {
            // The material type is cast by its number, so both enumerations must keep the same
            // order.
            var data = new Ng.Material.Data { Id = Convert(material.Id), Type = (Ng.Material.Mtrl)(int)material.MaterialType };
            // Soil parameters are filled only for types at or after SoilDrained in MaterialType's
            // order; types before it carry only Id and Type.
            if (material.MaterialType >= MaterialType.SoilDrained)
            {
                data.Soil = new Ng.Material.SoilParameters
                {
                    Model = material.Model ?? "", PhiK = material.Phik, CK = material.Ck, CuK = material.Cuk, RK = material.Rk,
                    Gamma = material.Gamma, GammaEff = material.GammaEff, M0 = material.M0,
                };
            }
            return data;
        }

        private static Ng.Loading.Data Convert(LoadModel loading)
        {
            var data = new Ng.Loading.Data();
            foreach (var loadCase in loading.LoadCases)
            {
                var ngCase = new Ng.Loading.LoadCase { Id = Convert(loadCase.Id) };
                // Each load keeps only its first position and its first value, and an empty Values
                // list gives 0. The load type is sent by its enum name.
                ngCase.Loads.Add(loadCase.Loads.Select(l => new Ng.Loading.Load
                {
                    Name = l.Name ?? "", Type = l.Type.ToString(), Direction = Convert(l.Direction),
                    Position = Convert(l.Positions.FirstOrDefault()), Value = l.Values.FirstOrDefault(),
                }));
                data.LoadCases.Add(ngCase);
            }
            foreach (var combination in loading.Combinations)
            {
                var ngCombination = new Ng.Loading.LoadCombination { Id = Convert(combination.Id), Type = combination.Type.ToString() };
                // A part without a coefficient counts with 1, and Gamma is sent as 1 for every
                // part.
                ngCombination.Parts.Add(combination.Parts.Select(p => new Ng.Loading.Part { CaseGuid = GuidOf(p.Case), Coeff = p.Coeff ?? 1, Gamma = 1 }));
                data.Combinations.Add(ngCombination);
            }
            return data;
        }

        private static Ng.Soil.Data Convert(Soil soil)
        {
            // No soil means no soil message, so the structure's Soil field stays unset.
            if (soil == null)
                return null;
            var data = new Ng.Soil.Data { FinalGroundLevel = soil.FinalGroundLevel };
            // Simple soil writes only the pressures and friction and returns, so no borehole data
            // is sent for it.
            if (soil.IsSimpleSoil)
            {
                data.Simple = new Ng.Soil.Simple { UlsPressure = soil.UlsPressure, SlsPressure = soil.SlsPressure, Friction = soil.Friction };
                return data;
            }

            // The ground water level comes from the first borehole and falls back to DepthLimit
            // when there is no borehole.
            data.Complex = new Ng.Soil.Complex { DepthLimit = soil.DepthLimit, GroundWaterLevel = soil.Boreholes.FirstOrDefault()?.GroundWaterLevel ?? soil.DepthLimit };
            foreach (var borehole in soil.Boreholes)
            {
                var ngBorehole = new Ng.Soil.Borehole();
                ngBorehole.StratumTopLevels.Add(borehole.StratumTopLevels);
                ngBorehole.StratumMtrlGuids.Add(borehole.Stratums.Select(GuidOf));
                data.Complex.Boreholes.Add(ngBorehole);
            }
            return data;
        }

        /// <summary>
        /// Null info gives null, leaving ProjectInfo unset; otherwise each missing text becomes an
        /// empty string.
        /// </summary>
        private static Ng.Project.ProjectInfo Convert(ProjectInfo info) => info == null ? null : new Ng.Project.ProjectInfo
        {
            Project = info.Project ?? "", Name = info.Name ?? "", Description = info.Description ?? "", Location = info.Location ?? "",
            Company = info.Company ?? "", Signature = info.Signature ?? "", Comments = info.Comments ?? "",
        };

        /// <summary>
        /// Null settings give null. Otherwise each enum setting is sent as its member name, so
        /// renaming a member changes what the service receives.
        /// </summary>
        private static Ng.Settings.Data Convert(CalculationSettings settings)
        {
            if (settings == null)
                return null;
            var code = settings.CodeSettings;
            var concrete = settings.ConcreteSettings;
            var soil = settings.SoilSettings;
            return new Ng.Settings.Data
            {
                CodeSettings = new Ng.Settings.CodeSettings
                {
                    NationalAnnex = code.NationalAnnex.ToString(), ConsequenceClass = code.ConsequenceClass.ToString(), ReliabilityClass = code.ReliabilityClass.ToString(),
                },
                ConcreteSettings = new Ng.Settings.ConcreteSettings
                {
                    CrackConvergence = concrete.CrackConvergence, FoundationDistribution = concrete.FoundationDistribution.ToString(),
                    Fabrication = concrete.Fabrication.ToString(), CrackedInShear = concrete.CrackedInShear, LowStrengthVariation = concrete.LowStrengthVariation,
                    ConsiderMinReinforcement = concrete.ConsiderMinReinforcement, DssseMethod = concrete.DssseMethod,
                    ExposureClass = concrete.ExposureClass.ToString(), LifeCategory = concrete.LifeCategory.ToString(),
                },
                SoilSettings = new Ng.Settings.SoilSettings
                {
                    DesignApproach = soil.DesignApproach.ToString(), GeotechnicalCategory = soil.GeotechnicalCategory.ToString(),
                    SoilPunching = soil.SoilPunching.ToString(), CheckSettlement = soil.CheckSettlement, AbsoluteSettlement = soil.AbsoluteSettlement,
                    IncludeDepthFactor = soil.IncludeDepthFactor, NoWaterInterface = soil.NoWaterInterface,
                },
            };
        }
    }
}
