// Stand-in for the collector service's common library: an event log query and the logs it reads.
using System.Collections.Generic;

namespace Intel.IXMEBEX.Common.EventLogCollection
{
    public class EventQuery
    {
        public string QueryString { get; set; }
        public List<string> Sources { get; set; }
    }
}
