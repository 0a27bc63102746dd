// Stand-in for the collector service's common library: its logger, writing each entry to the writer it is given.
using System;
using System.IO;

namespace Intel.IXMEBEX.Common
{
    public class SvcLogger
    {
        public enum LogLevel
        {
            Error,
            Warning,
            Info,
        }

        private readonly TextWriter m_Writer;

        public SvcLogger(TextWriter writer)
        {
            m_Writer = writer;
        }

        public void Log(LogLevel level, string message)
        {
            m_Writer.WriteLine("{0:o} {1}: {2}", DateTime.Now, level, message);
        }
    }
}
