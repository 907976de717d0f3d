// Stand-in for Grasshopper (the Rhino plug-in host), written from the plug-in's calls.
using System.Drawing;
using System.Globalization;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    /// <summary>The data of a parameter (one flat branch).</summary>
    public interface IGH_Structure
    {
        IEnumerable<IGH_Goo> AllData(bool skipNulls);
        int DataCount { get; }
    }

    public class GH_Structure<T> : IGH_Structure where T : IGH_Goo
    {
        private readonly List<T> m_items = new List<T>();

        public void Append(T item) => m_items.Add(item);
        public void Clear() => m_items.Clear();
        public int DataCount => m_items.Count;
        public List<T> FlattenData() => new List<T>(m_items);
        public IEnumerable<IGH_Goo> AllData(bool skipNulls) => m_items.Where(x => !skipNulls || x != null).Cast<IGH_Goo>();
    }

    public interface IGH_Param : IGH_DocumentObject
    {
        GH_ParamAccess Access { get; set; }
        bool Optional { get; set; }
        bool Hidden { get; set; }
        IList<IGH_Param> Sources { get; }
        IList<IGH_Param> Recipients { get; }
        void AddSource(IGH_Param source);
        void RemoveSource(IGH_Param source);
        void RemoveAllSources();
        IGH_Structure VolatileData { get; }
        int VolatileDataCount { get; }
    }

    public interface IGH_PersistentParam
    {
        IGH_Structure PersistentData { get; }
        void ClearPersistentData();
        void SetPersistentData(params object[] values);
    }

    /// <summary>What the solver needs of a parameter, whatever its goo type.</summary>
    internal interface IGH_ParamData
    {
        IGH_Goo Cast(object value, out bool failed);
        void Append(IGH_Goo goo);
        string DataConversionError(object value);
        void CollectData();
        void ClearData();
    }

    /// <summary>A parameter holding goo of type T: an input or output of a component, or a free object in a document.</summary>
    public abstract class GH_Param<T> : GH_ActiveObject, IGH_Param, IGH_ParamData where T : class, IGH_Goo
    {
        protected readonly GH_Structure<T> m_data = new GH_Structure<T>();
        private readonly List<IGH_Param> m_sources = new List<IGH_Param>();
        private readonly List<IGH_Param> m_recipients = new List<IGH_Param>();

        /// <summary>
        /// Every parameter here gets the category Params and the subcategory Primitive, whereas
        /// Grasshopper files some under other subcategories, such as the point parameter under
        /// Geometry.
        /// </summary>
        protected GH_Param(string name, string nickname, string description)
            : base(name, nickname, description, "Params", "Primitive") { }

        public GH_ParamAccess Access { get; set; }
        public bool Optional { get; set; }
        public IList<IGH_Param> Sources => m_sources;
        public IList<IGH_Param> Recipients => m_recipients;
        public virtual IGH_Structure VolatileData => m_data;
        public int VolatileDataCount => VolatileData.DataCount;

        public void AddSource(IGH_Param source)
        {
            if (source == null || source == this || m_sources.Contains(source))
                return;
            m_sources.Add(source);
            source.Recipients.Add(this);
            SourcesChanged(GH_ObjectEventType.SourcesOfThis);
        }

        public void RemoveSource(IGH_Param source)
        {
            if (!m_sources.Remove(source))
                return;
            source.Recipients.Remove(this);
            SourcesChanged(GH_ObjectEventType.SourceRemoved);
        }

        public void RemoveAllSources()
        {
            foreach (var source in m_sources.ToList())
                RemoveSource(source);
        }

        private void SourcesChanged(GH_ObjectEventType type)
        {
            OnObjectChanged(type);
            m_owner?.OnObjectChanged(type);
            Touch();
        }

        /// <summary>Converts a value (plain or goo) to T; null stays null, failed tells a conversion that did not work.</summary>
        internal T Cast(object value, out bool failed)
        {
            failed = false;
            if (value == null || value is T)
                return (T)value;
            var raw = value is IGH_Goo goo ? goo.ScriptVariable() : value;
            T result = null;
            if (raw != null)
                try { result = FromValue(raw); } catch (Exception) { }
            failed = result == null;
            return result;
        }

        /// <summary>Makes a T of a plain value, or null when it cannot.</summary>
        protected abstract T FromValue(object value);

        string IGH_ParamData.DataConversionError(object value) => DataConversionError(value);

        internal string DataConversionError(object value) =>
            $"Data conversion failed from {(value as IGH_Goo)?.TypeName ?? value.GetType().Name} to {typeof(T).Name.Replace("GH_", "")}";

        /// <summary>Takes the data of the sources, or the persistent data when there are no sources.</summary>
        public virtual void CollectData()
        {
            m_data.Clear();
            if (m_sources.Count == 0)
            {
                CollectPersistentData();
                return;
            }
            foreach (var source in m_sources)
                foreach (var goo in source.VolatileData.AllData(false))
                {
                    var item = Cast(goo, out bool failed);
                    if (failed)
                        ((GH_ActiveObject)m_owner ?? this).AddRuntimeMessage(GH_RuntimeMessageLevel.Error, DataConversionError(goo));
                    m_data.Append(item);
                }
        }

        protected virtual void CollectPersistentData() { }

        public override void ComputeData()
        {
            ClearRuntimeMessages();
            CollectData();
        }

        IGH_Goo IGH_ParamData.Cast(object value, out bool failed) => Cast(value, out failed);
        void IGH_ParamData.Append(IGH_Goo goo) => m_data.Append((T)goo);
        void IGH_ParamData.ClearData() => m_data.Clear();
    }

    /// <summary>A parameter with data of its own (its default), used when it has no sources.</summary>
    public abstract class GH_PersistentParam<T> : GH_Param<T>, IGH_PersistentParam where T : class, IGH_Goo
    {
        protected GH_PersistentParam(string name, string nickname, string description) : base(name, nickname, description) { }

        public GH_Structure<T> PersistentData { get; } = new GH_Structure<T>();
        IGH_Structure IGH_PersistentParam.PersistentData => PersistentData;

        public void ClearPersistentData()
        {
            PersistentData.Clear();
            Touch();
        }

        /// <summary>Replaces the persistent data; each value is a T, another goo or a plain value, converted.</summary>
        public void SetPersistentData(params object[] values)
        {
            PersistentData.Clear();
            foreach (var value in values)
            {
                var item = Cast(value, out bool failed);
                if (failed)
                    throw new InvalidCastException(DataConversionError(value));
                PersistentData.Append(item);
            }
            Touch();
        }

        protected override void CollectPersistentData()
        {
            foreach (var item in PersistentData.FlattenData())
                m_data.Append(item);
        }
    }
}

namespace Grasshopper.Kernel.Parameters
{
    public class Param_Number : GH_PersistentParam<GH_Number>
    {
        public Param_Number() : base("Number", "Num", "Floating point numbers.") { }
        protected override GH_Number FromValue(object value) => new GH_Number(Convert.ToDouble(value, CultureInfo.InvariantCulture));
    }

    public class Param_Integer : GH_PersistentParam<GH_Integer>
    {
        public Param_Integer() : base("Integer", "Int", "Integer numbers.") { }
        protected override GH_Integer FromValue(object value) => new GH_Integer(Convert.ToInt32(value, CultureInfo.InvariantCulture));
    }

    public class Param_Boolean : GH_PersistentParam<GH_Boolean>
    {
        public Param_Boolean() : base("Boolean", "Bool", "Boolean values.") { }
        protected override GH_Boolean FromValue(object value) => new GH_Boolean(Convert.ToBoolean(value, CultureInfo.InvariantCulture));
    }

    /// <summary>Text; any other value is kept as its text.</summary>
    public class Param_String : GH_PersistentParam<GH_String>
    {
        public Param_String() : base("Text", "Txt", "Text.") { }
        protected override GH_String FromValue(object value) => new GH_String(Convert.ToString(value, CultureInfo.InvariantCulture));
    }

    public class Param_Colour : GH_PersistentParam<GH_Colour>
    {
        public Param_Colour() : base("Colour", "Col", "Colours.") { }
        /// <summary>
        /// Only a Color converts here. Grasshopper's colour goo also converts other values, such as
        /// a colour given as text, so those fail here with a conversion error.
        /// </summary>
        protected override GH_Colour FromValue(object value) => value is Color c ? new GH_Colour(c) : null;
    }

    public class Param_Interval : GH_PersistentParam<GH_Interval>
    {
        public Param_Interval() : base("Domain", "Dom", "Intervals.") { }
        protected override GH_Interval FromValue(object value) => value is Interval i ? new GH_Interval(i) : null;
    }

    public class Param_Point : GH_PersistentParam<GH_Point>
    {
        public Param_Point() : base("Point", "Pt", "Points.") { }
        /// <summary>
        /// Only a Point3d converts here. Grasshopper also turns other values, such as a point
        /// written as text, into a point.
        /// </summary>
        protected override GH_Point FromValue(object value) => value is Point3d p ? new GH_Point(p) : null;
    }

    /// <summary>Any data: numbers, integers, text and booleans as their goo, anything else in a GH_ObjectWrapper.</summary>
    public class Param_GenericObject : GH_PersistentParam<IGH_Goo>
    {
        public Param_GenericObject() : base("Data", "Data", "Any data.") { }

        protected override IGH_Goo FromValue(object value)
        {
            switch (value)
            {
                case double or float or decimal: return new GH_Number(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                case int or short or long or byte: return new GH_Integer(Convert.ToInt32(value, CultureInfo.InvariantCulture));
                case string s: return new GH_String(s);
                case bool b: return new GH_Boolean(b);
                // Anything else is wrapped as it is, including points and colours. Grasshopper
                // instead turns such known types into their own goo, such as a Point3d into
                // GH_Point.
                default: return new GH_ObjectWrapper(value);
            }
        }
    }
}
