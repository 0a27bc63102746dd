// Stand-in for the collector service's common library: the policy, here only its section of event queries.
using System.Collections.Generic;
using Intel.IXMEBEX.Common.EventLogCollection;

namespace Intel.IXMEBEX.Common
{
    public class PolicyContent
    {
        public List<EventInfo> EventLogCollection { get; set; }
    }
}
