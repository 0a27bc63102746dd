/*
 * Checks that the reader from EventProvider yields only the records that match its query. It must
 * read the log afresh on every enumeration and after Reset. The log name contains a slash, which
 * TestLogs stores as %4 in the file name.
 */
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using Intel.IXMEBEX.EventLogCollection.Events;
using Xunit;

namespace Intel.IXMEBEX.EventLogCollection.Tests
{
    public class EventReaderTests
    {
        [Fact]
        public void EventReader_ReadsTheMatchingRecordsOfALogAnewOnEachEnumeration()
        {
            using (var logs = new TestLogs())
            {
                logs.Write("Microsoft-Windows-Test/Operational",
                    TestLogs.Event(1, "2026-01-01T10:00:00Z", "a", "0x1"),
                    TestLogs.Event(2, "2026-01-01T10:01:00Z", "b", "0x2"),
                    TestLogs.Event(2, "2026-01-01T10:02:00Z", "c", "0x3"));

                var reader = new EventProvider().GetEventReader("Microsoft-Windows-Test/Operational", "*[System[EventID=2]]");

                Assert.Equal(new[] { 2, 2 }, reader.Select(r => r.Id));
                // A second enumeration gives the same two records, so one pass does not use the
                // reader up.
                Assert.Equal(2, reader.Count());
                using (var records = reader.GetEnumerator())
                {
                    while (records.MoveNext()) { }
                    // After a full pass, Reset must start again from the first match, record b.
                    records.Reset();
                    Assert.True(records.MoveNext());
                    Assert.Contains("<Data Name=\"User\">b</Data>", records.Current.ToXml());
                }
            }
        }
    }
}
