/*
 * Enumerates event records matching an XPath query in one log. A fresh EventLogQuery and
 * EventLogReader are created each time enumeration starts, so the same instance can be enumerated
 * again. The nested enumerator pulls one record per MoveNext and owns the reader, which foreach
 * disposes when the loop ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO;

namespace Intel.IXMEBEX.EventLogCollection.Events
{
    public class EventReader : IEventReader
    {
        private readonly string m_Path;
        private readonly string m_Query;
        private readonly PathType m_PathType;


        public EventReader(string path, string query, PathType pathType)
        {
            m_Path = path;
            m_Query = query;
            m_PathType = pathType;
        }


        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IEnumerable<EventRecord> Members

        public IEnumerator<EventRecord> GetEnumerator()
        {
            var log = new EventLogQuery(m_Path, m_PathType, m_Query);
            var reader = new EventLogReader(log);

            return new EventEnumerator(reader);
        }

        #endregion

        private class EventEnumerator : IEnumerator<EventRecord>
        {
            private readonly EventLogReader m_Reader;

            public EventEnumerator(EventLogReader reader)
            {
                m_Reader = reader;
            }

            #region IDisposable Members

            public void Dispose()
            {
                m_Reader.Dispose();
            }

            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                // ReadEvent returns null once results are exhausted, which ends enumeration and
                // leaves Current null.
                return (Current = m_Reader.ReadEvent()) != null;
            }

            public void Reset()
            {
                // Moves the reader back to the first result, so enumeration restarts without
                // building a new query.
                m_Reader.Seek(SeekOrigin.Begin, 0);
            }

            #endregion

            #region IEnumerator<EventRecord> Members

            public EventRecord Current { get; private set; }

            #endregion
        }
    }
}
