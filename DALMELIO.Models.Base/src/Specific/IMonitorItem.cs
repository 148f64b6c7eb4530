/*
 * Exposes through get-only members a monitored value's owner id, id, item type, value, name and
 * Type.
 */
using System;

namespace DALMELIO.Models.Base.Specific
{
    public interface IMonitorItem
    {
        string OwnerId { get; }

        string Id { get; }

        ItemType ItemType { get; }
        
        object Value { get; }

        string Name { get; }

        Type Type { get; }
    }
}
