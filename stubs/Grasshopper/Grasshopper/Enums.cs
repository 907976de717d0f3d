// Stand-in for Grasshopper (the Rhino plug-in host), written from the plug-in's calls.

namespace Grasshopper.Kernel
{
    /// <summary>Ribbon panel of a component; the numbers are Grasshopper's.</summary>
    [Flags]
    public enum GH_Exposure
    {
        hidden = -1,
        primary = 2,
        secondary = 4,
        tertiary = 8,
        quarternary = 16,
        quinary = 32,
        octonary = 256,
        obscure = 0x10000
    }

    public enum GH_ParamAccess
    {
        item = 0,
        list = 1
    }

    public enum GH_RuntimeMessageLevel
    {
        Blank = 0,
        Warning = 10,
        Error = 20,
        Remark = 255
    }

    public enum GH_ObjectEventType
    {
        Enabled,
        Preview,
        /// <summary>A source was connected to an input of the object.</summary>
        SourcesOfThis,
        /// <summary>A source was disconnected from an input of the object.</summary>
        SourceRemoved
    }

    public enum GH_DocumentContext
    {
        Loaded,
        Open,
        Close,
        Unloaded
    }

    public enum GH_LoadingInstruction
    {
        Proceed,
        Abort,
        Continue
    }

    /// <summary>Whether a document is running a solution.</summary>
    public enum GH_SolutionState
    {
        Idle,
        Solving
    }
}
