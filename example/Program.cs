/*
 * Runs the event log collection task once, outside the collector service, from four arguments: a
 * JSON config file, the collector data folder, the last analysis time and the system guid. The
 * config's queries are installed as the policy before the task is built, the upload folder is
 * created under the data folder, and the task then executes with options taken from the remaining
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using AnalyzerTask;
using Intel.IXMEBEX.Common;
using Intel.IXMEBEX.EventLogCollection.Events;

namespace Intel.IXMEBEX.EventLogCollection.Example
{
    /// <summary>
    /// Does the collector service's part: hands the task the configured queries as its policy,
    /// then runs it once with the service's options.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Both the folder created below and DefaultRelativeUploadDataLocation use this one value,
        /// so they always name the same folder.
        /// </summary>
        private const string UploadFolder = "upload";

        private static int Main(string[] args)
        {
            // Any count other than four prints the usage and returns 1 before any file is read.
            if (args.Length != 4)
            {
                Console.Error.WriteLine("Usage: mono Example.exe <config.json> <collector data folder> <last analysis time> <system guid>");
                return 1;
            }

            var config = ConfigurationProvider.Instance.GetConfig(args[0]);
            // This must be set before Execute, because the tests likewise give the task its
            // queries only through PolicyManager.
            PolicyManager.Instance.Policy = new PolicyContent { EventLogCollection = config.EventLogCollection };
            Directory.CreateDirectory(Path.Combine(args[1], UploadFolder));

            var task = new EventLogCollectionAnalyzerTask(new List<string>());
            // The invariant culture makes a value such as 2026-01-01T10:00:00 parse the same on
            // every machine. The tests show that DateTime.MinValue as the last analysis time makes
            // the task skip collection.
            task.Execute(new AnalyzerTaskExecutionOptions
            {
                Logger = new SvcLogger(Console.Out),
                LastAnalysisTime = DateTime.Parse(args[2], CultureInfo.InvariantCulture),
                StartTime = DateTime.Now,
                SystemGuid = args[3],
                CollectorDataLocation = args[1],
                DefaultRelativeUploadDataLocation = UploadFolder,
            });
            return 0;
        }
    }
}
