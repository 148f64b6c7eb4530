/*
 * Edits the flows of a queue atom. AtomSettingQueueViewModel mirrors each FlowInfo of the
 * AtomQueueSetting as a FlowInfoViewModel, and each of those mirrors its DataItemInfo entries as
 * FlowDataInfoViewModels. The lists change only through the model's FlowsChanged and DatasChanged
 * events, and the add and delete commands edit the shared Setting rather than the lists. Data
 * items are tied across flows by Id, so a type or name change on one is copied to the same-Id item
 * of every flow. Clean on the outer two levels unsubscribes their handlers and cleans the children
 * below them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Flow
{
    public class AtomSettingQueueViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Backing field for SelectedItem; it is also pushed into _setting.SelectedFlow whenever it
        /// is not null.
        /// </summary>
        private FlowInfoViewModel _selectedItem;
        private AtomQueueSetting _setting;
        public AtomQueueSetting Setting =>_setting;
        private ObservableCollection<FlowInfoViewModel> _items;
        public ReadOnlyObservableCollection<FlowInfoViewModel> Items { get; private set; }
        public FlowInfoViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                RaisePropertyChanged("SelectedItem");
                // Setting null leaves SelectedFlow at its previous flow instead of clearing it.
                if (_selectedItem != null)
                {
                    _setting.SelectedFlow = _selectedItem.Info;
                }
            }
        }

        public AtomSettingQueueViewModel(IAtom atom) : base(atom)
        {
            (atom as IAtomFlow).Refresh();
            InitializeMySetting();
        }

        public override AtomSettingWindowSize WindowSize { get => AtomSettingWindowSize.MediumLarge; }

        private void InitializeMySetting()
        {
            // The collection and its read-only wrapper are built once, so Items keeps the same
            // instance if this runs again; later runs only clear and refill it.
            if (_items == null)
            {
                _items = new ObservableCollection<FlowInfoViewModel>();
                this.Items = _items.AsReadOnly();
            }
            _items.Clear();
            _setting = (InputSetting as AtomQueueSetting);
            if (_setting != null)
            {
                // Removing before adding keeps exactly one subscription when this method runs more
                // than once.
                _setting.FlowsChanged -= OnFlowsChanged;
                _setting.FlowsChanged += OnFlowsChanged;
                foreach(var item in _setting.Flows)
                {
                    // SelectedFlow is moved to each flow in turn while its view model is built, so
                    // after the loop it points at the last flow until the SelectedItem assignment
                    // below moves it to the first.
                    _setting.SelectedFlow = item;
                    _items.Add(new FlowInfoViewModel(this, Atom, item));
                }

                if (_items.Count > 0)
                {
                    // Going through the setter raises SelectedItem and sets _setting.SelectedFlow
                    // to the first flow. With no flows, nothing is selected and SelectedFlow keeps
                    // the last value it had.
                    this.SelectedItem = _items[0];
                }
            }

            UpdateControlStatus();

        }

        protected override void OnClean()
        {
            base.OnClean();
            _setting.FlowsChanged -= OnFlowsChanged;
            foreach (var item in _items)
            {
                item.Clean();
            }
        }

        /// <summary>
        /// Added flows are appended at the end of the list. Removed flows are matched by Id, and
        /// their view models are cleaned after they are removed. An Id with no matching view model
        /// is ignored.
        /// </summary>
        private void OnFlowsChanged(object sender, CollectionChangedArgs<FlowInfo> e)
        {
            foreach (var item in e.AddedItems)
            {
                _items.Add(new FlowInfoViewModel(this, Atom, item));
            }
            foreach (var item in e.RemovedItems)
            {
                var vm = _items.FirstOrDefault(x => x.Id == item.Id);
                if (vm != null)
                {
                    _items.Remove(vm);
                    vm.Clean();
                }
            }
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            // _items is null until InitializeMySetting has created it, and this check covers calls
            // made before that point.
            if (_items != null)
            {
                foreach (var item in _items)
                {
                    // In runtime mode the add buttons of every flow, and every data row with its
                    // delete button, are disabled. The state is set once per call, so rows added
                    // later keep their own defaults until this runs again.
                    item.AddCommand.IsEnabled = !IsRuntime;
                    item.AddMultiOutputExCommand.IsEnabled = !IsRuntime;
                    foreach (var dataInfo in item.Items)
                    {
                        dataInfo.IsEnabled = !IsRuntime;
                        dataInfo.DeleteCommand.IsEnabled = !IsRuntime;
                    }
                }
            }
        }
    }


    public class FlowInfoViewModel :ViewModel
    {
        AtomSettingQueueViewModel _settingVm;
        IAtom _atom;
        private FlowInfo _info;
        public FlowInfo Info => _info;
        private FlowDataInfoViewModel _selectedItem;
        public ButtonCommand AddCommand { get; private set; }
        public ButtonCommand AddMultiOutputExCommand { get; set; }
        public ReadOnlyObservableCollection<FlowDataInfoViewModel> Items { get; private set; }
        public FlowDataInfoViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

      
        /// <summary>
        /// Recomputed on every read: the atoms that FlowPage reports as available to _atom on the
        /// page that owns it.
        /// </summary>
        public IEnumerable<IAtom> ContainerAtoms
        {
            get
            {
                return GetAvailableAtoms();
            }
        }

        public IEnumerable<Type> FilterTypes
        {
            get
            {
                return GetFilterTypes();
            }
        }

        /// <summary>
        /// Read through from the FlowInfo, and used by the parent to match removed flows.
        /// </summary>
        public string Id { get => _info.Id; }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    // Renames are written straight through to the model, and the change is raised
                    // only when the value differs.
                    this._info.Name = _name;
                    RaisePropertyChanged("Name");
                }
            }
        }


        private ObservableCollection<FlowDataInfoViewModel> _items;


        public FlowInfoViewModel(AtomSettingQueueViewModel settingVm, IAtom atom, FlowInfo info)
        {
            this._settingVm = settingVm;
            this._atom = atom;
            this._info = info;

            // Going through the setter writes the same name back into _info and raises Name once.
            this.Name = info.Name;

            _items = new ObservableCollection<FlowDataInfoViewModel>();
            this.Items = _items.AsReadOnly();
            this.AddCommand = new ButtonCommand("Add", OnAddExecuted);
            AddMultiOutputExCommand = new ButtonCommand("AlgoCntr.AddMulitInput", OnAddMultiOutputEx);
            // Rows are built from the data items present now, and later changes arrive only
            // through OnDatasChanged, which is subscribed after this loop.
            foreach (var item in _info.Datas)
            {
                _items.Add(new FlowDataInfoViewModel(_settingVm, _atom, item));
            }
            _info.DatasChanged += OnDatasChanged;
        }

        protected override void OnClean()
        {
            _info.DatasChanged -= OnDatasChanged;
            foreach (var item in this._items)
            {
                item.Clean();
            }
            base.OnClean();
        }

        private void OnAddExecuted(object obj)
        {
            // Adds through the shared queue setting with a null type rather than through _info.
            // This row list changes only when OnDatasChanged reports the added item.
            this._settingVm.Setting.AddData(null);
        }

        private void OnAddMultiOutputEx(object obj)
        {
            // Only a list of SelectableReferenceTreeData is handled, and any other argument does
            // nothing. For each entry, a data item of the entry's Type is added and then bound to
            // the entry's Id.
            if (obj is IList<SelectableReferenceTreeData> list)
            {
                foreach (var x in list)
                {
                    var item = this._settingVm.Setting.AddData(x.Type);
                    this._settingVm.Setting.SetReference(item.Item, x.Id);
                }
            }
        }

        private void OnDatasChanged(object sender, CollectionChangedArgs<DataItemInfo> e)
        {
            foreach (var item in e.AddedItems)
            {
                _items.Add(new FlowDataInfoViewModel(_settingVm, _atom, item));
            }
            foreach (var item in e.RemovedItems)
            {
                // Removed items are matched by their integer Id, and an Id with no matching row is
                // skipped.
                var vm = _items.FirstOrDefault(x => x.Id == item.Id);
                if (vm != null)
                {
                    _items.Remove(vm);
                }
            }
        }

        private IEnumerable<IAtom> GetAvailableAtoms()
        {
            var availableAtoms =
             FlowPage.GetAvailableAtoms(ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.GetOwnerPage(_atom), _atom)
             ;

            return availableAtoms;
        }

        private IEnumerable<Type> GetFilterTypes()
        {
            // FilterTypes therefore reads as null every time.
            return null;
        }
    }


    public class FlowDataInfoViewModel: ViewModel
    {
        AtomSettingQueueViewModel _settingVm;
       private DataItemInfo _info;

        /// <summary>
        /// The shared key that links this row to the same-Id row in every other flow of the queue.
        /// </summary>
        public int Id { get => _info.Id; }

        public RefInputItemControlViewModel Data { get; set; }

        public ButtonCommand DeleteCommand { get; private set; }

        public FlowDataInfoViewModel(AtomSettingQueueViewModel settingVm,IAtom atom, DataItemInfo info)
        {
            _settingVm = settingVm;
            this._info = info;

            // Data wraps the model's info.Data for editing, and its property changes drive the
            // syncing below.
            this.Data = new AtomRefInputItemControlViewModel(atom, info.Data);

            this.Data.PropertyChanged += OnDataPropertyChanged;
            DeleteCommand = new ButtonCommand("Delete", OnDeleteExecuted);
        }

        private void OnDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A type change here is copied into the same-Id row of every flow in the parent, this
            // row included. Both the Type property and ChangeType are applied there, and the code
            // dereferences the lookup result, so it relies on each flow holding a row with this
            // Id.
            if (e.PropertyName == nameof(Data.Type))
            {
                for (int i = 0; i < _settingVm.Items.Count; i++)
                {
                    var settingItem = _settingVm.Items[i].Items.FirstOrDefault(x => x.Id == this.Id);
                    settingItem.Data.Type = Data.Type;
                    settingItem.Data.ChangeType(Data.Type);
                }
            }
            // Renames follow the same pattern: Name and Rename are applied to the same-Id row in
            // every flow.
            if (e.PropertyName == nameof(Data.Name))
            {
                for (int i = 0; i < _settingVm.Items.Count; i++)
                {
                    var settingItem = _settingVm.Items[i].Items.FirstOrDefault(x => x.Id == this.Id);
                    settingItem.Data.Name = Data.Name;
                    settingItem.Data.Rename(Data.Name);
                }
            }
        }

        protected override void OnClean()
        {
            this.Data.PropertyChanged -= OnDataPropertyChanged;
            base.OnClean();
        }

        private void OnDeleteExecuted(object obj)
        {

            // Stops syncing first and then asks the setting to remove _info. The row leaves its
            // flow's list only when OnDatasChanged receives the item in RemovedItems.
            this.Data.PropertyChanged -= OnDataPropertyChanged;
            _settingVm.Setting.RemoveData(_info);
        }


    }
 
}
