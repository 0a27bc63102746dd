/*
 * Identifying metadata of one event record, serialized with snake_case keys for the JSON report.
 */
using System;
using System.Collections.Generic;

namespace Intel.IXMEBEX.EventLogCollection.Events
{
    public class EventDataHeader: IDictionarizable
    {
        public string Channel { get; set; }
        public int EventId { get; set; }
        public string Provider { get; set; }
        public DateTime TimeCreated { get; set; }

        /// <summary>
        /// TimeCreated is converted to UTC and written in round-trip "o" format, so it ends in Z
        /// like the query bounds.
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                {"provider", Provider},
                {"event_id", EventId},
                {"time_created", TimeCreated.ToUniversalTime().ToString("o")},
                {"channel", Channel},
            };
        }
    }
}
