// Stand-in for the collector service's common library: one configured event query and its outputs.
using System.Collections.Generic;

namespace Intel.IXMEBEX.Common.EventLogCollection
{
    public class EventInfo
    {
        public string Name { get; set; }
        public EventQuery Query { get; set; }
        public List<EventOutput> Output { get; set; }
    }
}
