/*
 * Wraps a WPF CollectionViewSource over any source object and exposes its default view for
 * sorting, grouping, filtering, current position and refresh. Filtering is bridged: the view
 * source's per-item Filter event becomes a CollectionFilterEventArgs, which is raised as this
 * class's own Filter event, and the subscriber's Accepted decision is copied back.
 */
using DALMELIO.Core.Collections;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Data;

namespace DALMELIO.Windows.Infrastructure.WPFContainers
{
	public class CollectionViewContainer:ICollectionViewContainer
	{
		private readonly CollectionViewSource _collectionViewSource;
		IEnumerable ICollectionViewContainer.Control => Control;

		public ICollectionView Control => _collectionViewSource.View;

		public bool IsEmpty => Control.IsEmpty;

		public IEnumerable SourceCollection => Control.SourceCollection;

		public event EventHandler<CollectionFilterEventArgs> Filter;

		public CollectionViewContainer(object source)
		{
			_collectionViewSource = new CollectionViewSource
			{
				Source = source
			};
			_collectionViewSource.Filter += OnFilter;
		}

		public void Refresh()
		{
			Control.Refresh();
		}

		public bool Contains(object item)
		{
			return Control.Contains(item);
		}

		/// <summary>
		/// WPF raises this for each item while the view is built or refreshed. With no subscriber,
		/// the item's acceptance is whatever CollectionFilterEventArgs starts with.
		/// </summary>
		private void OnFilter(object sender, FilterEventArgs e)
		{
			var args = new CollectionFilterEventArgs(e.Item);
			OnFilter(args);
			e.Accepted = args.Accepted;
		}

		private void OnFilter(CollectionFilterEventArgs e)
		{
			Filter?.Invoke(this, e);
		}

		public void ClearSortDescriptions()
		{
			Control.SortDescriptions.Clear();
		}

		public void AddSortDescription(string propertyName, ListSortDirection direction)
		{
			Control.SortDescriptions.Add(new SortDescription(propertyName, direction));
		}

		public void AddGroupDescription(string propertyName, StringComparison comparison)
		{
			Control.GroupDescriptions.Add(new PropertyGroupDescription(propertyName)
			{
				StringComparison = comparison
			});
		}

		public void ClearGroupDescriptions()
		{
			Control.GroupDescriptions.Clear();
		}

		/// <summary>
		/// Disposing the returned object ends the deferral. Several sort or group changes made
		/// inside it cause only one refresh of the view.
		/// </summary>
		public IDisposable DeferRefresh()
		{
			return Control.DeferRefresh();
		}

		public void MoveCurrentToPosition(int position)
		{
			Control.MoveCurrentToPosition(position);
		}
	}
}
