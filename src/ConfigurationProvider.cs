/*
 * Supplies the event log collection Configuration, either from a JSON file on disk or from a
 * policy object, through one lazily created shared instance. The file-based path caches the last
 * parsed configuration together with its path and last write time. Repeated calls reread the file
 * only when the path changes or, when updates are allowed, when the timestamp differs. Read
 * failures are wrapped in an IOException that names the path.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using Intel.IXMEBEX.Common;
using Intel.IXMEBEX.Common.EventLogCollection;

namespace Intel.IXMEBEX.EventLogCollection
{
    public class ConfigurationProvider
    {
        /// <summary>
        /// Task name that the Analyzer stamps into each AnalysisReport's Name.
        /// </summary>
        public static readonly string EventLogCollectionTaskName = "event_log_colleciton";

        private static ConfigurationProvider s_Instance;

        /// <summary>
        /// These three fields are the cache for the file-based GetConfig, and all three are set
        /// together only after a successful read.
        /// </summary>
        private DateTime m_LastChageTime;
        private Configuration m_LastConfig;
        private string m_LastPath;


        /// <summary>
        /// Any failure, including a missing file or malformed JSON, surfaces as an IOException with
        /// the original exception as its inner exception.
        /// </summary>
        private static Configuration ReadConfig(string path)
        {
            try
            {
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    var dataSerializer = new DataContractJsonSerializer(typeof(Configuration));

                    return (Configuration)(dataSerializer.ReadObject(fs));
                }
            }
            catch (Exception ex)
            {
                throw new IOException("Unable to read configuration from " + path, ex);
            }
        }


        public static ConfigurationProvider Instance
        {
            get { return s_Instance ?? (s_Instance = new ConfigurationProvider()); }
        }

        private ConfigurationProvider()
        {
        }

        public Configuration GetConfig(string path, bool update = true)
        {
            var info = new FileInfo(path);

            if (!info.Exists) throw new IOException("Configuration file not found at " + path);

            DateTime changeTime = info.LastWriteTime;

            // m_LastConfig is null only before the first successful read, so the short circuit
            // keeps the still-null m_LastPath from being dereferenced. With update false, a file
            // edited after caching is ignored as long as the path matches.
            if (m_LastConfig == null || !m_LastPath.Equals(path) || (update && !changeTime.Equals(m_LastChageTime)))
            {
                m_LastConfig = ReadConfig(path);
                m_LastPath = path;
                m_LastChageTime = changeTime;
            }

            return m_LastConfig;

        }


        /// <summary>
        /// Bypasses the file cache entirely; a null policy or a missing EventLogCollection section
        /// yields a default Configuration.
        /// </summary>
        public Configuration GetConfig(PolicyContent policy)
        {
            return (policy == null || policy.EventLogCollection == null)
                ? new Configuration()
                : new Configuration(policy.EventLogCollection);
        }
    }
}
