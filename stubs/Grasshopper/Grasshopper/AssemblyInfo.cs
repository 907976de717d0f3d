// Stand-in for Grasshopper (the Rhino plug-in host), written from the plug-in's calls.
using System.Drawing;

namespace Grasshopper.Kernel
{
    /// <summary>Describes a plug-in assembly to Grasshopper.</summary>
    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => null;
        public virtual Bitmap Icon => null;
        public virtual string Description => null;
        public virtual Guid Id => Guid.Empty;
        public virtual string AuthorName => null;
        public virtual string AuthorContact => null;
        public virtual string AssemblyVersion => null;
    }

    /// <summary>Code a plug-in runs when Grasshopper loads it, before its components are made.</summary>
    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }
}
