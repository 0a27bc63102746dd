/*
 * Lets Analyzer obtain event readers from a substitute instead of the real event log.
 */
namespace Intel.IXMEBEX.EventLogCollection.Events
{
    public interface IEventProvider
    {
        IEventReader GetEventReader(string path, string query);
    }
}
