/*
 * Shows the items of the referenced-data service as a filterable list of wrappers that pass item
 * changes on to bindings. ReferencedDataServiceViewModel builds one DataItemViewModel per service
 * item in Initialize. It listens to the service's ItemChanged to add or remove wrappers, and it
 * rebuilds Items from TotalItems on every read, applying the text filter. Each DataItemViewModel
 * subscribes to its item's DataItemChanged and must be cleaned to unsubscribe; OnClean and the
 * removal path both do this.
 */
namespace DALMELIO.Presentation.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using DALMELIO.Core;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Procedure;

    public class DataItemViewModel : ViewModel
    {
        private readonly IDataItem _dataItem;

        public DataItemViewModel(IDataItem dataItem)
        {
            this._dataItem = dataItem;
            // The item's event holds a reference to this wrapper until OnClean removes the
            // handler.
            this._dataItem.DataItemChanged += this.DataItem_DataItemChanged;
        }

        public IDataItem DataItem => this._dataItem;

        public string Name => this._dataItem.Name;

        public string DisplayName => this._dataItem.DisplayName;

        public string Id => this._dataItem.Id;

        public Type Type => this._dataItem.Type;

        public object Value => this._dataItem.Value;

        public string HashCode => this._dataItem?.GetHashCode().ToString();

        /// <summary>
        /// The item's own hash code and its current value's hash code are shown as strings;
        /// ValueHashCode is null when Value is null.
        /// </summary>
        public string ValueHashCode => this._dataItem.Value?.GetHashCode().ToString();

        protected override void OnClean()
        {
            base.OnClean();
            this._dataItem.DataItemChanged -= this.DataItem_DataItemChanged;
        }

        /// <summary>
        /// Any change to the item, of whatever kind, raises notifications for the bound properties
        /// so the view reads them again.
        /// </summary>
        private void DataItem_DataItemChanged(object sender, DataItemEventArgs e)
        {
            this.RaisePropertyChanged(nameof(this.Name));
            this.RaisePropertyChanged(nameof(this.Id));
            this.RaisePropertyChanged(nameof(this.Type));
            this.RaisePropertyChanged(nameof(this.Value));
            this.RaisePropertyChanged(nameof(this.HashCode));
            this.RaisePropertyChanged(nameof(this.ValueHashCode));
        }
    }

    public class ReferencedDataServiceViewModel : ViewModel
    {
        private string _filter = string.Empty;

        public ReferencedDataServiceViewModel()
        {
            this.Initialize();
        }

        public List<DataItemViewModel> TotalItems { get; set; } = new List<DataItemViewModel>();

        /// <summary>
        /// Each read builds a new collection as a snapshot of TotalItems. Changes to TotalItems
        /// reach the view only when Items change is raised. For example, the filter "dou" matches
        /// any item whose Type.Name is "Double".
        /// </summary>
        public ObservableCollection<DataItemViewModel> Items
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this._filter))
                {
                    return new ObservableCollection<DataItemViewModel>(this.TotalItems);
                }
                else
                {
                    // Both the item fields and the filter are lowered, so matching ignores case.
                    // A blank or whitespace-only filter shows every item.
                    var filter = this._filter.ToLower();
                    return new ObservableCollection<DataItemViewModel>(this.TotalItems.Where(x =>
                    (x.Name.ToLower().Contains(filter))
                    || (x.DisplayName.ToLower().Contains(filter))
                    || (x.Id.ToLower().Contains(filter))
                    || ((x.Type != null) && (x.Type.Name.ToLower().Contains(filter)))
                    || ((x.Value != null) && (x.Value.ToString().ToLower().Contains(filter)))));
                }
            }
        }

        public string Filter
        {
            get
            {
                return this._filter;
            }

            set
            {
                this._filter = value;
                this.RaisePropertyChanged(nameof(this.Filter));
                // Items depends on the filter, so both notifications are raised. There is no
                // equality check, so assigning the same text still refreshes the list.
                this.RaisePropertyChanged(nameof(this.Items));
            }
        }

        public void Initialize()
        {
            var service = ServiceManager.Instance.GetService<IReferencedDataService>();

            // Removing the handler before adding it keeps a single subscription when Initialize is
            // called again after the constructor.
            service.ItemChanged -= this.Service_ItemChanged;
            service.ItemChanged += this.Service_ItemChanged;
            // TotalItems is replaced by a new list of wrappers, one per item currently in the
            // service.
            this.TotalItems = service.Items.Select(x => new DataItemViewModel(x)).ToList();
        }

        protected override void OnClean()
        {
            base.OnClean();

            var service = ServiceManager.Instance.GetService<IReferencedDataService>();
            service.ItemChanged -= this.Service_ItemChanged;

            foreach (var item in this.TotalItems)
            {
                item.Clean();
            }
        }

        private void Service_ItemChanged(object sender, DataItemEventArgs e)
        {
            // Only Added and Removed are handled; any other change mode is ignored.
            switch (e.ChangeMode)
            {
                case DataItemChangeMode.Added:
                    var item = e.NewValue as IDataItem;
                    // An item whose id is already wrapped is skipped, which keeps one wrapper per
                    // id. The list is changed on the main dispatcher through Invoke, which waits
                    // for it to finish, so the Items notification afterwards sees the new entry.
                    if (!this.TotalItems.Any(x => x.Id == item.Id))
                    {
                        ServiceManager.MainDispatcher.Invoke(() =>
                        {
                            this.TotalItems.Add(new DataItemViewModel(item));
                        });

                        this.RaisePropertyChanged(nameof(this.Items));
                    }

                    break;
                case DataItemChangeMode.Removed:
                    {
                        var removedItem = e.OldValue as IDataItem;
                        var vm = this.TotalItems.FirstOrDefault(x => x.Id == removedItem.Id);
                        if (vm != null)
                        {
                            // The wrapper is cleaned before it is removed so it stops listening to
                            // its item.
                            vm.Clean();
                            ServiceManager.MainDispatcher.Invoke(() =>
                            {
                                this.TotalItems.Remove(vm);
                            });

                            this.RaisePropertyChanged(nameof(this.Items));
                        }
                    }

                    break;
            }
        }
    }
}
