// Stand-in for the collector service's common library: the event log collection configuration,
// read from JSON by DataContractJsonSerializer with its own mapping of these public properties.
using System.Collections.Generic;

namespace Intel.IXMEBEX.Common.EventLogCollection
{
    public class Configuration
    {
        public List<EventInfo> EventLogCollection { get; set; }

        public Configuration()
            : this(new List<EventInfo>())
        { }

        public Configuration(List<EventInfo> eventLogCollection)
        {
            EventLogCollection = eventLogCollection;
        }
    }
}
