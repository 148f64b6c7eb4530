/*
 * Describes a view over a source collection that can be filtered, sorted, grouped and moved to a
 * position, with the underlying view object exposed as Control. Sort and group descriptions are
 * added one at a time and removed only by the matching Clear call. DeferRefresh returns an
 * IDisposable scope for batching changes.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace DALMELIO.Core.Collections
{
    public interface ICollectionViewContainer
    {
        IEnumerable Control { get; }
        bool IsEmpty { get; }
        IEnumerable SourceCollection { get; }
        event EventHandler<CollectionFilterEventArgs> Filter;
        bool Contains(object item);
        void Refresh();
        void ClearSortDescriptions();
        void AddSortDescription(string propertyName, ListSortDirection direction);
        void AddGroupDescription(string propertyName, StringComparison comparison);
        void ClearGroupDescriptions();
        IDisposable DeferRefresh();
        void MoveCurrentToPosition(int position);
    }
}
