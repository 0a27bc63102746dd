/*
 * Top-level result of one analysis run, holding the task name, system GUID, total duration in
 * milliseconds and one EventReport per event type, converted to nested dictionaries for JSON
 * output.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Intel.IXMEBEX.EventLogCollection.Events
{
    /// <summary>
    /// The output of event log collection's analyzer.
    /// </summary>
    public class AnalysisReport : IDictionarizable
    {
        public IList<EventReport> Data { get; private set; }
        public long Duration { get; set; }
        public string Guid { get; set; }
        public string Name { get; set; }

        public AnalysisReport()
        {
            Data = new List<EventReport>();
        }


        /// <summary>
        /// Data is projected lazily with Select, so each EventReport's dictionary is built only
        /// when the serializer enumerates it.
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                {"name", Name },
                {"guid", Guid },
                {"duration", Duration },
                {"data", Data.Select(d=>d.ToDictionary()) },
            };
        }
    }
}
