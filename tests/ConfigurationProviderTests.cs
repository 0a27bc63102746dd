/*
 * Checks ConfigurationProvider in three ways. It reads a JSON file into the Configuration classes,
 * and returns the cached object unless rereading is asked for. A missing or truncated file becomes
 * an IOException, and a configuration built from a policy always has a list, never null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Intel.IXMEBEX.Common;
using Intel.IXMEBEX.Common.EventLogCollection;
using Xunit;

namespace Intel.IXMEBEX.EventLogCollection.Tests
{
    public class ConfigurationProviderTests
    {
        /// <summary>
        /// The {0} is filled by string.Replace rather than string.Format, because the JSON braces
        /// would make Format throw. DataType 2 maps to HexInteger.
        /// </summary>
        private const string ConfigJson = "{\"EventLogCollection\":[{\"Name\":\"{0}\",\"Query\":{\"QueryString\":\"*\",\"Sources\":[\"System\"]}," +
            "\"Output\":[{\"Key\":\"status\",\"XPath\":\"Event/EventData/Data\",\"Pattern\":\"0x[0-9A-F]+\",\"DataType\":2}]}]}";

        private static string WriteConfig(string path, string name, DateTime writeTime)
        {
            File.WriteAllText(path, ConfigJson.Replace("{0}", name));
            // An explicit write time makes the second write count as newer, even if both writes
            // fall within the file system's timestamp resolution.
            File.SetLastWriteTime(path, writeTime);
            return path;
        }

        [Fact]
        public void GetConfig_ReadsTheFileAndRereadsItOnlyWhenChangedAndAsked()
        {
            using (var logs = new TestLogs())
            {
                var path = WriteConfig(Path.Combine(logs.Folder, "config.json"), "first", new DateTime(2026, 1, 1));

                var config = ConfigurationProvider.Instance.GetConfig(path);

                var eventInfo = config.EventLogCollection[0];
                Assert.Equal("first", eventInfo.Name);
                Assert.Equal(new[] { "System" }, eventInfo.Query.Sources);
                Assert.Equal("0x[0-9A-F]+", eventInfo.Output[0].Pattern);
                Assert.Equal(DataType.HexInteger, eventInfo.Output[0].DataType);

                WriteConfig(path, "second", new DateTime(2026, 1, 2));
                // With false as the second argument, the same cached object comes back although
                // the file changed. With the default, the newer file is read and its name "second"
                // is seen.
                Assert.Same(config, ConfigurationProvider.Instance.GetConfig(path, false));
                Assert.Equal("second", ConfigurationProvider.Instance.GetConfig(path).EventLogCollection[0].Name);
            }
        }

        [Fact]
        public void GetConfig_ThrowsIOExceptionForAMissingOrMalformedFile()
        {
            using (var logs = new TestLogs())
            {
                var path = Path.Combine(logs.Folder, "config.json");
                // The file does not exist yet.
                Assert.Throws<IOException>(() => ConfigurationProvider.Instance.GetConfig(path));

                // Truncated JSON must also surface as an IOException whose message contains the
                // path.
                File.WriteAllText(path, "{\"EventLogCollection\":[");
                var ex = Assert.Throws<IOException>(() => ConfigurationProvider.Instance.GetConfig(path));
                Assert.Contains(path, ex.Message);
            }
        }

        [Fact]
        public void GetConfig_GivesTheQueriesOfThePolicyOrAnEmptyConfiguration()
        {
            var queries = new List<EventInfo> { new EventInfo { Name = "logons" } };

            Assert.Same(queries, ConfigurationProvider.Instance.GetConfig(new PolicyContent { EventLogCollection = queries }).EventLogCollection);
            // A null policy, or a policy without queries, both give an empty list.
            Assert.Empty(ConfigurationProvider.Instance.GetConfig((PolicyContent)null).EventLogCollection);
            Assert.Empty(ConfigurationProvider.Instance.GetConfig(new PolicyContent()).EventLogCollection);
        }
    }
}
