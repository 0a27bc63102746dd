// Stand-in for the Windows Event Log API (System.Diagnostics.Eventing.Reader), which Mono lacks:
// one record, every property read from the event's own XML.
using System.Xml.Linq;

namespace System.Diagnostics.Eventing.Reader
{
    public class EventRecord
    {
        private readonly XElement m_Xml;

        internal EventRecord(XElement xml)
        {
            m_Xml = xml;
        }

        private XElement SystemField(string name)
        {
            return m_Xml.Element(m_Xml.Name.Namespace + "System").Element(m_Xml.Name.Namespace + name);
        }

        public string ProviderName
        {
            get { return (string)SystemField("Provider").Attribute("Name"); }
        }

        public int Id
        {
            get { return (int)SystemField("EventID"); }
        }

        public string LogName
        {
            get { return (string)SystemField("Channel"); }
        }

        public DateTime? TimeCreated
        {
            // The cast keeps the kind that the SystemTime text gives (Utc for a trailing Z),
            // unlike the Windows API, which gives local time.
            get { return (DateTime?)SystemField("TimeCreated").Attribute("SystemTime"); }
        }

        public string ToXml()
        {
            return m_Xml.ToString(SaveOptions.DisableFormatting);
        }
    }
}
