// Stand-in for the Windows Event Log API (System.Diagnostics.Eventing.Reader), which Mono lacks.
namespace System.Diagnostics.Eventing.Reader
{
    public enum PathType
    {
        LogName = 1,
    }
}
