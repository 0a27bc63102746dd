// Stand-in for the collector service's common library: the type an output's value is parsed to.
// DataContractJsonSerializer maps an enum to its number.
namespace Intel.IXMEBEX.Common.EventLogCollection
{
    public enum DataType
    {
        String = 0,
        Integer = 1,
        HexInteger = 2,
        Double = 3,
        Boolean = 4,
        Date = 5,
    }
}
