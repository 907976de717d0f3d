// Stand-in for Grasshopper (the Rhino plug-in host), written from the plug-in's calls.
using System.Drawing;
using System.Globalization;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    /// <summary>A value that flows between parameters. ToString gives its text.</summary>
    public interface IGH_Goo
    {
        string TypeName { get; }
        object ScriptVariable();
    }
}

namespace Grasshopper.Kernel.Types
{
    /// <summary>Base of the value types: holds one value of type T.</summary>
    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected GH_Goo(T value)
        {
            Value = value;
        }

        public T Value { get; }

        /// <summary>The class name without its "GH_" prefix (Number, Integer, String...).</summary>
        public virtual string TypeName => GetType().Name.StartsWith("GH_") ? GetType().Name.Substring(3) : GetType().Name;

        public virtual object ScriptVariable() => Value;

        public override string ToString() => Convert.ToString(Value, CultureInfo.InvariantCulture) ?? "";
    }

    public class GH_Number : GH_Goo<double>
    {
        public GH_Number(double value) : base(value) { }
    }

    public class GH_Integer : GH_Goo<int>
    {
        public GH_Integer(int value) : base(value) { }
    }

    public class GH_Boolean : GH_Goo<bool>
    {
        public GH_Boolean(bool value) : base(value) { }
    }

    public class GH_String : GH_Goo<string>
    {
        public GH_String(string value) : base(value) { }
    }

    public class GH_Colour : GH_Goo<Color>
    {
        public GH_Colour(Color value) : base(value) { }
    }

    public class GH_Interval : GH_Goo<Interval>
    {
        public GH_Interval(Interval value) : base(value) { }
    }

    public class GH_Point : GH_Goo<Point3d>
    {
        public GH_Point(Point3d value) : base(value) { }
    }

    /// <summary>Holds any other object (the plug-in's own types).</summary>
    public class GH_ObjectWrapper : GH_Goo<object>
    {
        public GH_ObjectWrapper(object value) : base(value) { }

        public override string TypeName => Value?.GetType().Name ?? "Null";
    }
}
