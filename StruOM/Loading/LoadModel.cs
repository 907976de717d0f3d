using StruOM.Foundations;
using StruOM.Geometry;

namespace StruOM.Loading
{
    /// <summary>
    /// Kinds of load combination (EN 1990 6.4-6.5). Undefined is a placeholder; the names offered skip it, and UlsPerm is the 4th offered:
    /// SlsCharacteristic, SlsFrequent, SlsQuasiPermanent, UlsPerm (persistent/transient), UlsAccidental, UlsSeismic.
    /// </summary>
    public enum CombinationType
    {
        Undefined,
        SlsCharacteristic,
        SlsFrequent,
        SlsQuasiPermanent,
        UlsPerm,
        UlsAccidental,
        UlsSeismic,
    }

    public enum LoadType
    {
        Force,
        Moment,
    }

    /// <summary>
    /// The loads at the top of a foundation for one combination [N, Nm].
    /// </summary>
    public class FoundationLoad
    {
        public FoundationLoad(string name, double hx, double hy, double n, double mx, double my, CombinationType type, double swFactor)
        {
            Name = name;
            Hx = hx;
            Hy = hy;
            N = n;
            Mx = mx;
            My = my;
            Type = type;
            SwFactor = swFactor;
        }

        public string Name { get; }
        public double Hx { get; }
        public double Hy { get; }

        /// <summary>Vertical force, negative downwards [N].</summary>
        public double N { get; }
        public double Mx { get; }
        public double My { get; }
        public CombinationType Type { get; }

        /// <summary>Factor on the self-weight.</summary>
        public double SwFactor { get; }
    }

    /// <summary>
    /// A load: a value at a position. A force acts along Direction; a moment turns about Direction.
    /// </summary>
    public class Load : IdElement
    {
        public Id Id { get; set; } = new Id();

        public string Name
        {
            get => Id.Name;
            set => Id.Name = value;
        }

        /// <summary>Values [N or Nm].</summary>
        public List<double> Values { get; set; } = new List<double>();

        /// <summary>Points of application [m].</summary>
        public List<Point3d> Positions { get; set; } = new List<Point3d>();

        public Vector3d Direction { get; set; }

        public LoadType Type { get; set; }
    }

    public class LoadCase : IdElement
    {
        public Id Id { get; set; } = new Id();

        public string Name
        {
            get => Id.Name;
            set => Id.Name = value;
        }

        public List<Load> Loads { get; set; } = new List<Load>();
    }

    /// <summary>
    /// A load case with its coefficient in a combination.
    /// </summary>
    public class CombinationPart
    {
        public LoadCase Case { get; set; }

        public double? Coeff { get; set; }
    }

    public class LoadCombination : IdElement
    {
        public Id Id { get; set; } = new Id();

        public string Name
        {
            get => Id.Name;
            set => Id.Name = value;
        }

        public CombinationType Type { get; set; }

        public List<CombinationPart> Parts { get; set; } = new List<CombinationPart>();
    }

    /// <summary>
    /// Load cases and their combinations.
    /// </summary>
    public class LoadModel
    {
        // Name of the self-weight load case.
        private const string SelfWeight = "SW";

        public List<LoadCase> LoadCases { get; set; } = new List<LoadCase>();

        public List<LoadCombination> Combinations { get; set; } = new List<LoadCombination>();

        /// <summary>
        /// Per load: a case named after it with the loads name_fx, _fy, _fz (forces along X, Y, Z) and name_mx, _my
        /// (moments about X, Y) at the top centre of the foundation,
        /// and a combination (name, type) of that case x 1 and the shared self-weight case "SW" x swFactor.
        /// </summary>
        public void AddFoundationLoads(List<FoundationLoad> loads, Foundation foundation)
        {
            var position = new Point3d(foundation.Center.X, foundation.Center.Y, foundation.Center.Z + foundation.Height);
            var selfWeight = LoadCases.FirstOrDefault(c => c.Name == SelfWeight);
            if (selfWeight == null)
            {
                selfWeight = new LoadCase { Name = SelfWeight };
                LoadCases.Add(selfWeight);
            }

            foreach (var load in loads)
            {
                var loadCase = new LoadCase { Name = load.Name };
                loadCase.Loads.Add(NewLoad(load.Name + "_fx", load.Hx, Vector3d.UnitX, LoadType.Force, position));
                loadCase.Loads.Add(NewLoad(load.Name + "_fy", load.Hy, Vector3d.UnitY, LoadType.Force, position));
                loadCase.Loads.Add(NewLoad(load.Name + "_fz", load.N, Vector3d.UnitZ, LoadType.Force, position));
                loadCase.Loads.Add(NewLoad(load.Name + "_mx", load.Mx, Vector3d.UnitX, LoadType.Moment, position));
                loadCase.Loads.Add(NewLoad(load.Name + "_my", load.My, Vector3d.UnitY, LoadType.Moment, position));
                LoadCases.Add(loadCase);

                var combination = new LoadCombination { Name = load.Name, Type = load.Type };
                combination.Parts.Add(new CombinationPart { Case = loadCase, Coeff = 1.0 });
                combination.Parts.Add(new CombinationPart { Case = selfWeight, Coeff = load.SwFactor });
                Combinations.Add(combination);
            }
        }

        /// <summary>
        /// The load cases of the combination named <paramref name="name"/> (empty if there is none).
        /// </summary>
        public List<LoadCase> GetLoadCasesByCombination(string name)
            => Combinations.FirstOrDefault(c => c.Name == name)?.Parts.Select(p => p.Case).ToList() ?? new List<LoadCase>();

        /// <summary>
        /// The loads of <paramref name="loadCase"/>.
        /// </summary>
        public List<Load> GetLoadsByLoadCase(LoadCase loadCase) => loadCase.Loads;

        private static Load NewLoad(string name, double value, Vector3d direction, LoadType type, Point3d position)
            => new Load { Name = name, Values = { value }, Positions = { position }, Direction = direction, Type = type };
    }
}
