/*
 * Maps each DataType to a parser that turns extracted event text into a typed value for the
 * Analyzer's EventData bodies.
 */
using System;
using System.Collections.Generic;
using Intel.IXMEBEX.Common.EventLogCollection;

namespace Intel.IXMEBEX.EventLogCollection.Events
{
    public static class DataTypeExtensions
    {
        delegate object Parser(string source);

        /// <summary>
        /// Integer and Double parse with the current culture, HexInteger reads base 16 so "ff"
        /// gives 255, and Date is converted to UTC after parsing.
        /// </summary>
        private static readonly Dictionary<DataType, Parser> Parsers =
            new Dictionary<DataType, Parser>
            {
                {DataType.String, s => s},
                {DataType.Integer, s => long.Parse(s)},
                {DataType.HexInteger, s => Convert.ToInt64(s,16)},
                {DataType.Double, s => double.Parse(s)},
                {DataType.Boolean, s => bool.Parse(s)},
                {DataType.Date, s => DateTime.Parse(s).ToUniversalTime()},
            };


        /// <summary>
        /// A DataType missing from the table throws KeyNotFoundException; bad text throws
        /// FormatException or OverflowException.
        /// </summary>
        public static object Parse(this DataType dataType, string source)
        {
            return Parsers[dataType].Invoke(source);
        }
    }
}
