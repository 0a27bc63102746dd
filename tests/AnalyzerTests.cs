/*
 * Checks the Analyzer against XML logs written into a temporary EVENT_LOG_DIR. The tests cover
 * which records it keeps and how it types their outputs. They also check that a query failing on
 * records, or as a whole, is logged and dropped while the other queries still report. Every query
 * comes from TestLogs.Query, and every window runs from WindowStart (10:00 UTC) to WindowEnd
 * (12:00 UTC).
 */
using System.Linq;
using Intel.IXMEBEX.EventLogCollection.Events;
using Xunit;

namespace Intel.IXMEBEX.EventLogCollection.Tests
{
    public class AnalyzerTests
    {
        [Fact]
        public void Analysis_TakesTypedFieldsOfTheMatchingRecordsInTheWindow()
        {
            using (var logs = new TestLogs())
            {
                // Three records are left out: the one at 09:59:59.999 is before the window, the
                // one at 12:00:01 is after it, and the 4624 one fails the EventID filter. That
                // leaves alice and bob, and bob at exactly 12:00:00 shows that the end of the
                // window is included.
                logs.Write("Application",
                    TestLogs.Event(4625, "2026-01-01T09:59:59.9990000Z", "early", "status 0x10"),
                    TestLogs.Event(4625, "2026-01-01T10:30:00.1234567Z", "alice", "status 0xC000006D"),
                    TestLogs.Event(4624, "2026-01-01T11:00:00.0000000Z", "other", "status 0x1"),
                    TestLogs.Event(4625, "2026-01-01T12:00:00.0000000Z", "bob", "status 0x1F"),
                    TestLogs.Event(4625, "2026-01-01T12:00:01.0000000Z", "late", "status 0x20"));

                var report = new Analyzer(new[] { TestLogs.Query("logons", "*[System[EventID=4625]]", "Application") },
                    logs.Options(TestLogs.WindowStart)).Analysis;

                Assert.Equal(ConfigurationProvider.EventLogCollectionTaskName, report.Name);
                Assert.Equal("guid-1", report.Guid);
                var records = report.Data.Single().Data;
                Assert.Equal(new[] { "alice", "bob" }, records.Select(r => r.Body["user"]));
                // The pattern 0x[0-9A-F]+ cuts 0xC000006D out of "status 0xC000006D", and
                // HexInteger turns it into the long 3221225581.
                Assert.Equal(0xC000006DL, records[0].Body["status"]);
                // Integer outputs are compared as long, not int.
                Assert.Equal(4625L, records[0].Body["id"]);
                Assert.Equal("Test-Provider", records[0].Header.Provider);
                Assert.Equal("Application", records[0].Header.Channel);
                // The header keeps all seven fractional digits and the trailing Z of the record's
                // time.
                Assert.Equal("2026-01-01T10:30:00.1234567Z", records[0].Header.ToDictionary()["time_created"]);
            }
        }

        [Fact]
        public void Analysis_SkipsOneBadRecordButDropsAQueryAfterTwoInARow()
        {
            using (var logs = new TestLogs())
            {
                // Application has one bad record between two good ones, while System has two bad
                // ones in a row. "none" has no hex number for the status pattern to match.
                logs.Write("Application",
                    TestLogs.Event(1, "2026-01-01T10:10:00Z", "a", "status 0x1"),
                    TestLogs.Event(1, "2026-01-01T10:20:00Z", "bad", "none"),
                    TestLogs.Event(1, "2026-01-01T10:30:00Z", "c", "status 0x3"));
                logs.Write("System",
                    TestLogs.Event(2, "2026-01-01T10:10:00Z", "bad", "none"),
                    TestLogs.Event(2, "2026-01-01T10:20:00Z", "bad", "none"),
                    TestLogs.Event(2, "2026-01-01T10:30:00Z", "c", "status 0x3"));

                var report = new Analyzer(new[]
                {
                    TestLogs.Query("one_bad", "*", "Application"),
                    TestLogs.Query("two_bad", "*", "System"),
                }, logs.Options(TestLogs.WindowStart), new EventProvider()).Analysis;

                // The two_bad query is dropped as a whole, so even its good third record at 10:30
                // is missing, and the failure is logged.
                var kept = report.Data.Single();
                Assert.Equal("one_bad", kept.Name);
                Assert.Equal(new[] { "a", "c" }, kept.Data.Select(r => r.Body["user"]));
                Assert.Contains("Unable to analyze logs of type 'two_bad'", logs.Log.ToString());
            }
        }

        [Fact]
        public void Analysis_LogsAndDropsFailingQueriesWhileTheOthersReport()
        {
            using (var logs = new TestLogs())
            {
                logs.Write("Application", TestLogs.Event(1, "2026-01-01T10:10:00Z", "a", "status 0x1"));

                // This covers three ways a query can fail: no sources, an XPath that does not
                // compile, and a log file that does not exist. One good query is added to show it
                // still reports.
                var report = new Analyzer(new[]
                {
                    TestLogs.Query("no_sources", "*"),
                    TestLogs.Query("bad_xpath", "*[System[", "Application"),
                    TestLogs.Query("missing_log", "*", "Missing"),
                    TestLogs.Query("good", "*", "Application"),
                }, logs.Options(TestLogs.WindowStart)).Analysis;

                Assert.Equal("good", report.Data.Single().Name);
                var log = logs.Log.ToString();
                Assert.Contains("No sources provided for event no_sources", log);
                Assert.Contains("Unable to analyze logs of type 'bad_xpath'", log);
                Assert.Contains("Unable to analyze logs of type 'missing_log'", log);
            }
        }
    }
}
