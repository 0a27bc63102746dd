/*
 * One collected event record, holding a header of record metadata and a body that maps each
 * configured output key to its parsed value, both emitted as dictionaries for JSON.
 */
using System.Collections.Generic;
using System.Linq;
using DataType = Intel.IXMEBEX.Common.EventLogCollection.DataType;

namespace Intel.IXMEBEX.EventLogCollection.Events
{
    public class EventData : IDictionarizable
    {
        public Dictionary<string, object> Body { get; private set; }

        public EventDataHeader Header { get; set; }

        public EventData()
        {
            Body = new Dictionary<string, object>();
        }


        /// <summary>
        /// Header must be set before this is called or dereferencing it throws; the Analyzer
        /// assigns it when creating each EventData.
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                {"header", Header.ToDictionary()},
                {"body", Body },
            };
        }
    }
}
