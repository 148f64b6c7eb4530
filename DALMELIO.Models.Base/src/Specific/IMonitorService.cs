/*
 * Keeps the list of monitored items. MonitorItem takes an IDataItem, while UnmonitorItem and
 * Contains work by item id; list changes raise MonitoredItemChanged, and Save and Load persist the
 * list against a project path.
 */
using System.Collections.Generic;
using System.Xml.Linq;

using DALMELIO.Core.Collections;
using DALMELIO.Core.Interfaces;

namespace DALMELIO.Models.Base.Specific
{
    public interface IMonitorService : IResetService
    {
        IReadOnlyList<IMonitorItem> MonitoredItems { get; }
        
        event CollectionChangedEventHandler<IMonitorItem> MonitoredItemChanged;

        void MonitorItem(IDataItem item);

        void UnmonitorItem(string itemId);

        /// <summary>
        /// evrinexPath locates the project files.
        /// </summary>
        XElement Save(string evrinexPath);

        void Load(string evrinexPath, XElement ele);

        bool Contains(string itemId);
    }
}
