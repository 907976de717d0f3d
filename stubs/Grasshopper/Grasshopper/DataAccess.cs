// Stand-in for Grasshopper (the Rhino plug-in host), written from the plug-in's calls.
using System.Collections;
using System.Globalization;

namespace Grasshopper.Kernel
{
    /// <summary>How SolveInstance reads its inputs and writes its outputs, for the current iteration.</summary>
    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetData<T>(string name, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool SetData(int index, object data);
        bool SetDataList(int index, IEnumerable data);
    }

    internal class GH_DataAccess : IGH_DataAccess
    {
        private readonly GH_Component m_component;
        private readonly List<IGH_Param> m_inputs;
        private readonly List<IGH_Goo>[] m_inputData;
        private readonly List<IGH_Param> m_outputs;
        private readonly Dictionary<int, List<IGH_Goo>> m_set = new Dictionary<int, List<IGH_Goo>>();

        public GH_DataAccess(GH_Component component, List<IGH_Param> inputs, List<IGH_Param> outputs)
        {
            m_component = component;
            m_inputs = inputs;
            m_inputData = inputs.Select(p => p.VolatileData.AllData(false).ToList()).ToArray();
            m_outputs = outputs;
        }

        public int Iteration { get; set; }

        /// <summary>The input's items of this iteration: all of a list input, else the item (the last one once they run out).</summary>
        private List<IGH_Goo> Items(int index)
        {
            var data = m_inputData[index];
            if (m_inputs[index].Access == GH_ParamAccess.list || data.Count == 0)
                return data;
            return new List<IGH_Goo> { data[Math.Min(Iteration, data.Count - 1)] };
        }

        public bool GetData<T>(int index, ref T destination)
        {
            var items = Items(index);
            if (items.Count == 0 || !TryCast(items[0], out T value))
                return false;
            destination = value;
            return true;
        }

        public bool GetData<T>(string name, ref T destination)
        {
            int index = m_inputs.FindIndex(p => p.Name == name);
            return index >= 0 && GetData(index, ref destination);
        }

        /// <summary>Appends the input's items; false when it has none or one failed to convert.</summary>
        public bool GetDataList<T>(int index, List<T> list)
        {
            var items = Items(index);
            bool ok = items.Count > 0;
            foreach (var goo in items.Where(g => g != null))
            {
                if (TryCast(goo, out T value))
                    list.Add(value);
                else
                    ok = false;
            }
            return ok;
        }

        /// <summary>
        /// Goo to T: the goo itself, its value (numbers, text, booleans, colours, intervals, points, wrapped objects),
        /// or its value converted (a number to int or text...). Else an Error "Data conversion failed from X to Y".
        /// </summary>
        private bool TryCast<T>(IGH_Goo goo, out T value)
        {
            value = default;
            if (goo == null)
                return false;
            if (goo is T same)
            {
                value = same;
                return true;
            }
            var raw = goo.ScriptVariable();
            if (raw is T direct)
            {
                value = direct;
                return true;
            }
            try
            {
                if (typeof(T) == typeof(string) && raw != null)
                {
                    value = (T)(object)Convert.ToString(raw, CultureInfo.InvariantCulture);
                    return true;
                }
                if (raw is IConvertible && (typeof(T).IsPrimitive || typeof(T) == typeof(decimal)))
                {
                    value = (T)Convert.ChangeType(raw, typeof(T), CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception) { }
            m_component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Data conversion failed from {goo.TypeName} to {typeof(T).Name}");
            return false;
        }

        /// <summary>Sets the output's item of this iteration, converted to the output's type (a non-text value on a text output becomes its text).</summary>
        public bool SetData(int index, object data) => Set(index, new[] { data });

        /// <summary>Sets the output's items of this iteration.</summary>
        public bool SetDataList(int index, IEnumerable data) => Set(index, data?.Cast<object>() ?? Enumerable.Empty<object>());

        private bool Set(int index, IEnumerable<object> values)
        {
            var param = (IGH_ParamData)m_outputs[index];
            var items = new List<IGH_Goo>();
            bool ok = true;
            foreach (var value in values)
            {
                var goo = param.Cast(value, out bool failed);
                if (failed)
                {
                    m_component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, param.DataConversionError(value));
                    ok = false;
                }
                items.Add(goo);
            }
            m_set[index] = items;
            return ok;
        }

        /// <summary>Moves what this iteration set into the outputs.</summary>
        public void Flush()
        {
            foreach (var pair in m_set.OrderBy(p => p.Key))
                foreach (var goo in pair.Value)
                    ((IGH_ParamData)m_outputs[pair.Key]).Append(goo);
            m_set.Clear();
        }
    }
}
