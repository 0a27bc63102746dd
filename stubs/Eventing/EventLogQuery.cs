// Stand-in for the Windows Event Log API (System.Diagnostics.Eventing.Reader), which Mono lacks.
namespace System.Diagnostics.Eventing.Reader
{
    public class EventLogQuery
    {
        internal string Path { get; private set; }
        internal string Query { get; private set; }

        public EventLogQuery(string path, PathType pathType, string query)
        {
            Path = path;
            Query = query;
        }
    }
}
