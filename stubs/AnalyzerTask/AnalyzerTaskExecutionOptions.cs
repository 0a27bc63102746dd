// Stand-in for the collector service's task API: the options that the service hands a task on each run.
using System;
using Intel.IXMEBEX.Common;

namespace AnalyzerTask
{
    public class AnalyzerTaskExecutionOptions
    {
        public SvcLogger Logger { get; set; }
        public DateTime LastAnalysisTime { get; set; }
        public DateTime StartTime { get; set; }
        public string SystemGuid { get; set; }
        public string CollectorDataLocation { get; set; }
        public string DefaultRelativeUploadDataLocation { get; set; }
    }
}
