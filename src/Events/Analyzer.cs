/*
 * Queries Windows event logs for each configured EventInfo over the window between the last and
 * current analysis times. Each matching record becomes an EventData whose body holds values pulled
 * out by XPath, an optional regex and a typed parser. Analysis builds the report on first access
 * and caches it. A failing event type is logged and left out of the report. Within one type, a
 * single bad record is logged and skipped, but two failures in a row abort that type. Log access
 * goes through IEventProvider, so a different reader can be injected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using AnalyzerTask;
using Intel.IXMEBEX.Common;
using Intel.IXMEBEX.Common.EventLogCollection;
using Microsoft.Win32;
using EventInfo = Intel.IXMEBEX.Common.EventLogCollection.EventInfo;

namespace Intel.IXMEBEX.EventLogCollection.Events
{
    public class Analyzer
    {
        private readonly IEnumerable<EventInfo> m_EventLogCollection;
        private readonly IEventProvider m_EventProvider;
        private readonly DateTime m_LastAnalysisTime;
        private readonly string m_IXMEBEXGuid;
        private readonly SvcLogger m_Log;
        
        /// <summary>
        /// Filled on the first read of Analysis and reused afterwards; the time window is fixed at
        /// construction.
        /// </summary>
        private AnalysisReport m_Analysis;
        private DateTime m_CurrentAnalysisTime;

        public AnalysisReport Analysis
        {
            get { return m_Analysis ?? (m_Analysis = Analize()); }
        }


        /// <summary>
        /// Uses the default EventProvider, which reads the Windows event log by channel name.
        /// </summary>
        public Analyzer(IEnumerable<EventInfo> eventLogCollection, AnalyzerTaskExecutionOptions options)
            : this (eventLogCollection, options, null)
        { }

        public Analyzer(IEnumerable<EventInfo> eventLogCollection, AnalyzerTaskExecutionOptions options,
            IEventProvider eventProvider)
        {
            m_EventLogCollection = eventLogCollection;
            m_Log = options.Logger;
            m_LastAnalysisTime = options.LastAnalysisTime;
            m_CurrentAnalysisTime = options.StartTime;
            m_EventProvider = eventProvider ?? new EventProvider();
            m_IXMEBEXGuid = options.SystemGuid;
        }

        
        /// <summary>
        /// Exceptions from Collect are caught per EventInfo, so one bad event type does not stop
        /// the rest. A null collection yields a report with only name, GUID and duration.
        /// </summary>
        private AnalysisReport Analize()
        {
            var start = DateTime.Now;

            var result = new AnalysisReport
            {
                Name = ConfigurationProvider.EventLogCollectionTaskName,
                Guid = m_IXMEBEXGuid,
            };

            if (m_EventLogCollection != null)
            {
                foreach (var eventInfo in m_EventLogCollection)
                {
                    try
                    {
                        result.Data.Add(Collect(eventInfo));
                    }
                    catch (Exception ex)
                    {
                        m_Log.Log(SvcLogger.LogLevel.Error, string.Format("Unable to analyze logs of type '{0}': {1}", eventInfo.Name, ex.Message));
                    }
                }
            }

            result.Duration = (long)(DateTime.Now - start).TotalMilliseconds;

            return result;
        }

        /// <summary>
        /// ANDs the configured query with an inclusive TimeCreated range and runs it against every
        /// source in turn. All matching records are appended to one EventReport.
        /// </summary>
        private EventReport Collect(EventInfo eventInfo)
        {
            var start = DateTime.Now;

            // The configured query is wrapped in parentheses because XPath "and" binds tighter
            // than "or"; without them, "A or B" would apply the time filter only to B. Both bounds
            // are UTC in round-trip format, for example ending in T09:00:00.0000000Z.
            const string queryPattern = "(({0})) and (*[System[TimeCreated[@SystemTime >= '{1}'] and TimeCreated[@SystemTime <= '{2}']]])";
            var eventQuery = eventInfo.Query.QueryString;
            var query = string.Format(queryPattern, eventQuery, m_LastAnalysisTime.ToUniversalTime().ToString("o"),
                m_CurrentAnalysisTime.ToUniversalTime().ToString("o"));

            var result = new EventReport
            {
                Name = eventInfo.Name,
            };

            // The exception is caught and logged by Analize, which drops this event type from the
            // report.
            if (eventInfo.Query.Sources.Count == 0)
            {
                throw new InvalidOperationException("No sources provided for event " + eventInfo.Name);
            }

            foreach (var source in eventInfo.Query.Sources)
            {
                // Resets for each source and after each good record. For example, good, bad, good,
                // bad skips both bad records, while good, bad, bad rethrows. That rethrow abandons
                // any remaining sources, and Analize discards the partly filled report.
                var errorsInARow = 0;

                foreach (var record in m_EventProvider.GetEventReader(source, query))
                {
                    try
                    {
                        result.Data.Add(Collect(eventInfo.Output, record));
                        errorsInARow = 0;
                    }
                    catch (Exception ex)
                    {
                        m_Log.Log(SvcLogger.LogLevel.Error,
                            string.Format("Unable to analyze log at {2} of type '{0}' from '{3}': {1}", eventInfo.Name, ex.Message, record.TimeCreated, source));
                        if (++errorsInARow > 1)
                        {
                            throw;
                        }
                    }
                }
            }

            result.Duration = (long)(DateTime.Now - start).TotalMilliseconds;

            return result;
        }

        /// <summary>
        /// The header comes from record metadata, and a record with no creation time gets
        /// DateTime.MinValue. For each EventOutput, the record XML is reparsed and the first
        /// element matched by its XPath is taken. The text is optionally narrowed to the first
        /// regex match and stored, parsed, under the output's key.
        /// </summary>
        private EventData Collect(IEnumerable<EventOutput> eventOutputs, EventRecord record)
        {
            var result = new EventData
            {
                Header = new EventDataHeader
                {
                    Provider = record.ProviderName,
                    EventId = record.Id,
                    Channel = record.LogName,
                    TimeCreated = record.TimeCreated ?? DateTime.MinValue,
                }
            };

            foreach (var output in eventOutputs)
            {
                // Declared outside the try so the FormatException handler can report the text that
                // failed to parse.
                var value = "placeholder";
                try
                {
                    var xmlRecord = record.ToXml();
                    // Stripping the namespace declaration lets the configured XPath use plain
                    // element names without namespace prefixes.
                    using (var reader = new StringReader(Regex.Replace(xmlRecord, "xmlns=[^>]+", "")))
                    {
                        // DTDs are ignored and no resolver is set, so the reader does not fetch
                        // external resources referenced by the record XML.
                        var xtr = new XmlTextReader(reader) { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                        var doc = XDocument.Load(xtr);
                        // The XPath must select elements; any other result makes a cast throw
                        // InvalidCastException, which passes both handlers below and counts as a
                        // failed record.
                        var fields = ((System.Collections.IEnumerable)doc.XPathEvaluate(output.XPath)).Cast<XElement>().ToList();

                        if (fields.Count == 0)
                        {
                            throw new IOException(string.Format("Unable to get key {0} using query '{1}': no key found", output.Key, output.XPath));
                        }

                        if (fields.Count > 1)
                        {
                            m_Log.Log(SvcLogger.LogLevel.Warning,
                                string.Format("More than one field found for key {0} using query {1}, using the 1st field only",
                                    output.Key, output.XPath));
                        }

                        value = fields[0].Value;

                        if (!string.IsNullOrWhiteSpace(output.Pattern))
                        {
                            // For example, value "Code 0x1F" with pattern 0x[0-9A-F]+ keeps
                            // "0x1F"; if nothing matches, the whole record fails.
                            var matching = Regex.Match(value,output.Pattern);

                            if (!matching.Success)
                            {
                                throw new IOException(string.Format("Failed to match patten '{0}' for key {1} of value '{2}'",
                                    output.Pattern, output.Key, value));
                            }

                            value = matching.Value;
                        }

                        // Body.Add throws on a duplicate key, so two outputs sharing a key make
                        // every record fail.
                        result.Body.Add(output.Key, output.DataType.Parse(value));
                    }
                }
                catch (FormatException fex)
                {
                    // Rewrapped with the key, data type and raw value, and handled like any other
                    // failure by the per-record counter in Collect(EventInfo).
                    throw new FormatException(string.Format("Failed to parse key {0} of type {1} using value '{2}': {3}",
                        output.Key, output.DataType, value, fex.Message));
                }
                catch (XPathException xex)
                {
                    throw new IOException(string.Format("Bad query '{1}' used to find key {0}: {2}", output.Key, output.XPath, xex.Message));
                }
            }
                
            return result;
        }
    }
}
