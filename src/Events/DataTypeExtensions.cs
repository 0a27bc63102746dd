using System;
using System.Collections.Generic;

namespace Intel.IXMEBEX.EventLogCollection.Events
{
    public static class DataTypeExtensions
    {
        delegate object Parser(string source);

        /// <summary>
        /// Parsing uses the current culture, except hex. A DataType with no entry here makes Parse
        /// throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Intel.IXMEBEX.Common.EventLogCollection.DataType, Parser> Parsers =
            new Dictionary<Common.EventLogCollection.DataType, Parser>
            {
                {Common.EventLogCollection.DataType.String, s => s},
                {Common.EventLogCollection.DataType.Integer, s => long.Parse(s)},
                {Common.EventLogCollection.DataType.HexInteger, s => Convert.ToInt64(s,16)},
                {Common.EventLogCollection.DataType.Double, s => double.Parse(s)},
                {Common.EventLogCollection.DataType.Boolean, s => bool.Parse(s)},
                {Common.EventLogCollection.DataType.Date, s => DateTime.Parse(s).ToUniversalTime()},
            };


        public static object Parse(this Common.EventLogCollection.DataType dataType, string source)
        {
            return Parsers[dataType].Invoke(source);
        }
    }
}
