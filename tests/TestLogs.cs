/*
 * Each instance gives one test a fresh temporary folder, points EVENT_LOG_DIR at it, and writes
 * logs there in the form the EventLogReader stub reads. It also builds events, a query with three
 * fixed outputs, and options with a fixed window and a log captured in a StringWriter. Because
 * EVENT_LOG_DIR and PolicyManager are shared by the whole process, the assembly runs its tests one
 * at a time. Dispose deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AnalyzerTask;
using Intel.IXMEBEX.Common;
using Intel.IXMEBEX.Common.EventLogCollection;
using Xunit;

// The tests set EVENT_LOG_DIR and the singletons, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Intel.IXMEBEX.EventLogCollection.Tests
{
    /// <summary>
    /// A temporary EVENT_LOG_DIR, with the events, queries and options that the tests share.
    /// </summary>
    public sealed class TestLogs : IDisposable
    {
        /// <summary>
        /// Options uses WindowEnd as StartTime, and the tests pass WindowStart as the last analysis
        /// time.
        /// </summary>
        public static readonly DateTime WindowStart = new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc);
        public static readonly DateTime WindowEnd = new DateTime(2026, 1, 1, 12, 0, 0, DateTimeKind.Utc);

        public string Folder { get; private set; }
        public StringWriter Log { get; private set; }

        public TestLogs()
        {
            // A new GUID name per instance keeps one test's files away from another's.
            Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("EVENT_LOG_DIR", Folder);
            Log = new StringWriter();
        }

        public void Write(string logName, params string[] events)
        {
            // A "/" is written as %4, as the stub reader expects. So
            // Microsoft-Windows-Test/Operational becomes one file name, not a subfolder.
            File.WriteAllText(Path.Combine(Folder, logName.Replace("/", "%4") + ".xml"),
                "<Events>" + string.Concat(events) + "</Events>");
        }

        public static string Event(int id, string time, string user, string status)
        {
            // Every event carries the Windows event namespace, which the stub reader strips before
            // matching. Channel is always Application, whichever log file the event is written to.
            return string.Format("<Event xmlns='http://schemas.microsoft.com/win/2004/08/events/event'><System>" +
                "<Provider Name='Test-Provider'/><EventID>{0}</EventID><TimeCreated SystemTime='{1}'/>" +
                "<Channel>Application</Channel></System><EventData><Data Name='User'>{2}</Data>" +
                "<Data Name='Status'>{3}</Data></EventData></Event>", id, time, user, status);
        }

        /// <summary>
        /// Every query gets the same three outputs: user as a string, status as the hex number
        /// inside its Data text, and id from EventID as an integer.
        /// </summary>
        public static EventInfo Query(string name, string queryString, params string[] sources)
        {
            return new EventInfo
            {
                Name = name,
                Query = new EventQuery { QueryString = queryString, Sources = new List<string>(sources) },
                Output = new List<EventOutput>
                {
                    new EventOutput { Key = "user", XPath = "Event/EventData/Data[@Name='User']", DataType = DataType.String },
                    new EventOutput { Key = "status", XPath = "Event/EventData/Data[@Name='Status']", Pattern = "0x[0-9A-F]+", DataType = DataType.HexInteger },
                    new EventOutput { Key = "id", XPath = "Event/System/EventID", DataType = DataType.Integer },
                },
            };
        }

        public AnalyzerTaskExecutionOptions Options(DateTime lastAnalysisTime)
        {
            // The window ends at WindowEnd, 12:00 UTC, and starts at lastAnalysisTime.
            return new AnalyzerTaskExecutionOptions
            {
                Logger = new SvcLogger(Log),
                LastAnalysisTime = lastAnalysisTime,
                StartTime = WindowEnd,
                SystemGuid = "guid-1",
                CollectorDataLocation = Folder,
                DefaultRelativeUploadDataLocation = "upload",
            };
        }

        public void Dispose()
        {
            // The recursive delete also removes the log files and any upload folder created
            // inside.
            Directory.Delete(Folder, true);
        }
    }
}
