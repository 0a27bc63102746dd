/*
 * Collected records for one configured event type, with its name and the milliseconds spent
 * querying all of its sources.
 */
using System.Collections.Generic;
using System.Linq;

namespace Intel.IXMEBEX.EventLogCollection.Events
{
    public class EventReport : IDictionarizable
    {
        public IList<EventData> Data { get; private set; }
        public long Duration { get; set; }
        public string Name { get; set; }

        public EventReport()
        {
            Data = new List<EventData>();
        }


        /// <summary>
        /// Each EventData becomes a dictionary lazily, as the serializer walks the data list.
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                {"name", Name },
                {"duration", Duration },
                {"data", Data.Select(d=>d.ToDictionary()) },
            };
        }
    }
}
