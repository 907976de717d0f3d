using StruOM.Foundations;
using StruOM.Loading;
using StruOM.Materials;

namespace StruOM
{
    /// <summary>
    /// Base of the elements of a <see cref="Structure"/>.
    /// </summary>
    public abstract class StructuralElement : IdElement
    {
        public Id Id { get; set; } = new Id();
    }

    /// <summary>
    /// The structure: its elements (the foundation first).
    /// </summary>
    public class Structure
    {
        public Structure(Foundation foundation)
        {
            Elements = new List<StructuralElement> { foundation };
        }

        public IList<StructuralElement> Elements { get; set; }

        /// <summary>
        /// The reinforcement of the first simple foundation, or null when it has no rebars.
        /// </summary>
        public Reinforcement Reinforcement
        {
            get
            {
                var reinforcement = Elements.OfType<ISimpleFoundation>().FirstOrDefault()?.Reinforcement;
                return reinforcement?.Rebars.Count > 0 ? reinforcement : null;
            }
        }
    }

    /// <summary>
    /// The analysis model: structure, loading and soil.
    /// </summary>
    public class Model
    {
        public Model(Structure structure, LoadModel loading, Soil soil)
        {
            Structure = structure;
            Loading = loading;
            Soil = soil;
        }

        public Structure Structure { get; set; }
        public LoadModel Loading { get; set; }
        public Soil Soil { get; set; }

        /// <summary>
        /// The materials of the foundations and of their rebar layers, each once (by Guid).
        /// </summary>
        public IEnumerable<Material> Materials
        {
            get
            {
                var foundations = Structure.Elements.OfType<ISimpleFoundation>().ToList();
                return foundations.Select(f => f.Material)
                    .Concat(foundations.SelectMany(f => f.Reinforcement.Rebars).Select(r => r.Layer?.Material))
                    .Where(m => m != null)
                    .GroupBy(m => m.Id.Guid)
                    .Select(g => g.First())
                    .ToList();
            }
        }

        /// <summary>
        /// The foundations of the structure; false when there are none.
        /// </summary>
        public bool TryGetFoundations(out List<Foundation> foundations)
        {
            foundations = Structure?.Elements.OfType<Foundation>().ToList() ?? new List<Foundation>();
            return foundations.Count > 0;
        }
    }
}
