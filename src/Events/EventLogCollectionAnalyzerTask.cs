/*
 * Analyzer task that collects events logged since the last analysis and writes the report as UTF-8
 * JSON into the upload data folder. The configuration is read from the current policy once, in the
 * constructor, so later policy changes reach only new task instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AnalyzerTask;
using Intel.IXMEBEX.Common;
using Intel.IXMEBEX.Common.EventLogCollection;

namespace Intel.IXMEBEX.EventLogCollection.Events
{
    public class EventLogCollectionAnalyzerTask : AnalyzerTaskBase
    {
        public const string ID = "EventLogCollectionAnalyzerTask";

        private readonly Configuration m_Config;

        public EventLogCollectionAnalyzerTask(List<string> dependencies, string paramString = null)
            : base(ID, dependencies, paramString)
        {
            m_Config = ConfigurationProvider.Instance.GetConfig(PolicyManager.Instance.Policy);
        }

        public override void Execute(AnalyzerTaskExecutionOptions options)
        {
            // With no previous analysis time there is no lower bound for the event query, so the
            // run is skipped and no file is written.
            if (options.LastAnalysisTime == DateTime.MinValue)
            {
                options.Logger.Log(SvcLogger.LogLevel.Info,
                    "Last Analysis Time not specified. Skipping event log data collection.");
                return;
            }

            var analyzer = new Analyzer(m_Config.EventLogCollection, options);

            // The file name is built from the task Id, the system GUID and the local time to the
            // second, inside the combined upload data folder.
            var destination = string.Format("{0}\\\\{1}_{2}_{3}.json", 
                Path.Combine(options.CollectorDataLocation, options.DefaultRelativeUploadDataLocation),
                Id, options.SystemGuid,
                DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));

            options.Logger.Log(SvcLogger.LogLevel.Info, "Events analysis started");

            // The first read of Analysis runs the whole collection synchronously here.
            var analysis = analyzer.Analysis;

            options.Logger.Log(SvcLogger.LogLevel.Info, "Events analysis complete");

            File.WriteAllText(destination, analysis.ToJson(), System.Text.Encoding.UTF8);

            options.Logger.Log(SvcLogger.LogLevel.Info, "Events analysis written to " + destination);
        }
    }
}
