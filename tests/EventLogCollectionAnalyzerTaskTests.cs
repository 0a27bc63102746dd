/*
 * Runs the whole task as the service would. The queries come from the PolicyManager singleton and
 * the logs from TestLogs, and one JSON report is expected in the upload folder, named with the
 * task ID and system guid. The tests also check that a last analysis time of DateTime.MinValue
 * writes nothing and is logged as skipped. A report larger than 2.2 MB must still be written as a
 * single file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Intel.IXMEBEX.Common;
using Intel.IXMEBEX.Common.EventLogCollection;
using Intel.IXMEBEX.EventLogCollection.Events;
using Xunit;

namespace Intel.IXMEBEX.EventLogCollection.Tests
{
    public class EventLogCollectionAnalyzerTaskTests
    {
        [Fact]
        public void Execute_WritesOneReportUnderTheUploadFolderOnlyWithALastAnalysisTime()
        {
            using (var logs = new TestLogs())
            {
                logs.Write("Application",
                    TestLogs.Event(4625, "2026-01-01T09:00:00Z", "early", "status 0x1"),
                    TestLogs.Event(4625, "2026-01-01T10:30:00Z", "alice", "status 0xC000006D"));
                // The task takes its queries from the process-wide PolicyManager, so the policy
                // must be set before Execute.
                PolicyManager.Instance.Policy = new PolicyContent
                {
                    EventLogCollection = new List<EventInfo> { TestLogs.Query("logons", "*", "Application") },
                };
                var upload = Directory.CreateDirectory(Path.Combine(logs.Folder, "upload")).FullName;
                var task = new EventLogCollectionAnalyzerTask(new List<string>());

                // With DateTime.MinValue there is no window, so the upload folder stays empty.
                task.Execute(logs.Options(DateTime.MinValue));
                Assert.Empty(Directory.GetFiles(upload));
                Assert.Contains("Skipping event log data collection", logs.Log.ToString());

                // The second run uses the same task object with a window of 10:00 to 12:00, which
                // leaves out the 09:00 record "early".
                task.Execute(logs.Options(TestLogs.WindowStart));
                var report = Directory.GetFiles(upload, EventLogCollectionAnalyzerTask.ID + "_guid-1_*.json");
                var json = File.ReadAllText(report[0]);
                Assert.Single(report);
                Assert.Contains("\"name\":\"event_log_colleciton\"", json);
                Assert.Contains("\"guid\":\"guid-1\"", json);
                // Keys appear in the order of the Output list, and the hex status is written as
                // its decimal value, 3221225581.
                Assert.Contains("\"body\":{\"user\":\"alice\",\"status\":3221225581,\"id\":4625}", json);
                Assert.DoesNotContain("early", json);
            }
        }

        [Fact]
        public void Execute_WritesAReportLongerThanTheSerializerDefaultLimit()
        {
            using (var logs = new TestLogs())
            {
                // 1000 records, each with a 2200-character user, give a body of more than
                // 2,200,000 characters, which the size check below relies on.
                var events = new string[1000];
                for (var i = 0; i < events.Length; i++)
                {
                    events[i] = TestLogs.Event(4625, "2026-01-01T10:30:00Z", new string('u', 2200), "status 0x1");
                }
                logs.Write("Application", events);
                PolicyManager.Instance.Policy = new PolicyContent
                {
                    EventLogCollection = new List<EventInfo> { TestLogs.Query("logons", "*", "Application") },
                };
                var upload = Directory.CreateDirectory(Path.Combine(logs.Folder, "upload")).FullName;

                new EventLogCollectionAnalyzerTask(new List<string>()).Execute(logs.Options(TestLogs.WindowStart));
                var report = Directory.GetFiles(upload, "*.json");
                Assert.Single(report);
                Assert.True(new FileInfo(report[0]).Length > 2200 * 1000);
            }
        }
    }
}
