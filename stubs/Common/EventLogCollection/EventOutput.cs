// Stand-in for the collector service's common library: one typed field taken from each event's XML.
namespace Intel.IXMEBEX.Common.EventLogCollection
{
    public class EventOutput
    {
        public string Key { get; set; }
        public string XPath { get; set; }
        public string Pattern { get; set; }
        public DataType DataType { get; set; }
    }
}
