/*
 * Declares an empty internal class that the other types in this namespace never reference.
 */
namespace Intel.IXMEBEX.EventLogCollection.Events
{
    internal class NamespaceDoc
    {
    }
}
