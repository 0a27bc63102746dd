/*
 * Serializes any IDictionarizable to JSON through one lazily created JavaScriptSerializer shared
 * by all calls.
 */
using System.Web.Script.Serialization;

namespace Intel.IXMEBEX.EventLogCollection
{
    public static class JsonHelper
    {
        private static JavaScriptSerializer s_Serializer;

        public static string ToJson(this IDictionarizable source)
        {
            // MaxJsonLength is raised to int.MaxValue so a large report does not exceed the
            // serializer's default length limit.
            s_Serializer = s_Serializer ?? new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
            return s_Serializer.Serialize(source.ToDictionary());
        }
    }
}
