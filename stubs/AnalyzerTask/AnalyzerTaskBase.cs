// Stand-in for the collector service's task API: the base class of the tasks that the service loads.
using System.Collections.Generic;

namespace AnalyzerTask
{
    public abstract class AnalyzerTaskBase
    {
        public string Id { get; private set; }

        protected AnalyzerTaskBase(string id, List<string> dependencies, string paramString)
        {
            Id = id;
        }

        public abstract void Execute(AnalyzerTaskExecutionOptions options);
    }
}
