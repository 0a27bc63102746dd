/*
 * Declares an empty internal class in the root namespace that the other types never reference.
 */
namespace Intel.IXMEBEX.EventLogCollection
{
    internal class NamespaceDoc
    {
    }
}
