/*
 * Holds the system variable items, with lookup by id, Load, Start and Stop, and manual refresh of
 * all items or of a single group.
 */
using System.Collections.Generic;

using DALMELIO.Models.Base.Specific.Variable;

namespace DALMELIO.Models.Base.Specific
{
    public interface ISystemVariableService
    {
        IReadOnlyList<ISystemVariableItem> Items { get; }

        void Stop();

        void Start();

        ISystemVariableItem GetItemById(string id);

        void Load();

        void ManualUpdate();

        void ManualUpdateGroup(SystemVariableItemGroup group);
    }
}
