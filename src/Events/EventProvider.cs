/*
 * Default IEventProvider that opens a reader treating the path as an event log channel name rather
 * than a log file.
 */
using System.Diagnostics.Eventing.Reader;

namespace Intel.IXMEBEX.EventLogCollection.Events
{
    public class EventProvider : IEventProvider
    {
        public IEventReader GetEventReader(string path, string query)
        {
            return new EventReader(path, query, PathType.LogName);
        }
    }
}
