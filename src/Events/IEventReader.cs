using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;

namespace Intel.IXMEBEX.EventLogCollection.Events
{
    /// <summary>
    /// The records of one log that match one query, as the analyzer enumerates them.
    /// </summary>
    public interface IEventReader : IEnumerable<EventRecord>
    {
    }
}
