/*
 * Contract for report types that turn themselves into nested dictionaries, which JsonHelper
 * serializes to JSON.
 */
using System.Collections.Generic;

namespace Intel.IXMEBEX.EventLogCollection
{
    public interface IDictionarizable
    {
        Dictionary<string, object> ToDictionary();
    }
}
