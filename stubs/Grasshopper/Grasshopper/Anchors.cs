// Stand-in for Grasshopper (the Rhino plug-in host), written from the plug-in's calls.
// The plug-in imports these namespaces without using a type from them; one anchor type each lets the `using` lines compile.

namespace Grasshopper.Kernel.Data
{
    /// <summary>Anchor of the namespace (no members).</summary>
    public static class GH_DataNamespaceAnchor { }
}

namespace Grasshopper.Kernel.Components
{
    /// <summary>Anchor of the namespace (no members).</summary>
    public static class GH_ComponentsNamespaceAnchor { }
}

namespace Grasshopper.Kernel.Expressions
{
    /// <summary>Anchor of the namespace (no members).</summary>
    public static class GH_ExpressionsNamespaceAnchor { }
}

namespace Grasshopper.GUI.Gradient
{
    /// <summary>Anchor of the namespace (no members).</summary>
    public static class GH_GradientNamespaceAnchor { }
}
