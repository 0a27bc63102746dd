// Stand-in for the Windows Event Log API (System.Diagnostics.Eventing.Reader), which Mono lacks.
// A log is the file <log name>.xml ('/' written as %4) in the folder that EVENT_LOG_DIR names: an
// <Events> root of <Event> elements, as wevtutil qe <log> /f:xml /e:Events prints it. The query is
// XPath 1.0 on each event without its namespace; ISO UTC times in the query and every SystemTime
// value are turned into ticks first, so that they compare as times.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace System.Diagnostics.Eventing.Reader
{
    public class EventLogReader : IDisposable
    {
        private static readonly Regex s_QuotedTime = new Regex(@"(['""])(\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d(\.\d+)?Z)\1");

        private readonly List<XElement> m_Events;
        private readonly XPathExpression m_Query;
        private int m_Position;

        public EventLogReader(EventLogQuery eventQuery)
        {
            m_Query = XPathExpression.Compile(string.Format("boolean({0})",
                s_QuotedTime.Replace(eventQuery.Query, m => m.Groups[1].Value + ToTicks(m.Groups[2].Value) + m.Groups[1].Value)));
            var file = Path.Combine(Environment.GetEnvironmentVariable("EVENT_LOG_DIR") ?? string.Empty,
                eventQuery.Path.Replace("/", "%4") + ".xml");
            m_Events = XDocument.Load(file).Root.Elements().ToList();
        }

        private static string ToTicks(string isoTime)
        {
            return XmlConvert.ToDateTime(isoTime, XmlDateTimeSerializationMode.Utc).Ticks.ToString(CultureInfo.InvariantCulture);
        }

        private bool Matches(XElement xmlEvent)
        {
            var plain = new XElement(xmlEvent);
            foreach (var element in plain.DescendantsAndSelf())
            {
                element.Name = element.Name.LocalName;
            }
            foreach (var systemTime in plain.Descendants().Attributes("SystemTime"))
            {
                systemTime.Value = ToTicks(systemTime.Value);
            }
            return (bool)new XDocument(plain).CreateNavigator().Evaluate(m_Query);
        }

        /// <summary>
        /// The next record that matches the query, or null after the last.
        /// </summary>
        public EventRecord ReadEvent()
        {
            while (m_Position < m_Events.Count)
            {
                var xmlEvent = m_Events[m_Position++];
                if (Matches(xmlEvent))
                {
                    return new EventRecord(xmlEvent);
                }
            }
            return null;
        }

        public void Seek(SeekOrigin origin, long offset)
        {
            m_Position = (origin == SeekOrigin.Begin ? 0 : origin == SeekOrigin.End ? m_Events.Count : m_Position) + (int)offset;
        }

        public void Dispose()
        {
        }
    }
}
