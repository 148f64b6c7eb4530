/*
 * Edits the setting of a branch-end atom through three nested view models: the top one mirrors the
 * setting's branches as BranchInfoViewModel rows, and each of those mirrors its branch's data
 * items as DataInfoViewModel rows. Commands only call the shared setting (AddData, SetReference,
 * RemoveData); the rows then appear or disappear when the setting's BranchesChanged or the
 * branch's DatasChanged events report the change. A type or name change on one data row is copied
 * to the row with the same Id in every branch. UpdateControlStatus disables editing while
 * IsRuntime is true, and each Clean detaches the handlers its constructor or initializer attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Flow
{
	/// <summary>
	/// Top-level view model; it owns the branch rows and exposes the setting so child rows can call
	/// it directly.
	/// </summary>
	public class AtomSettingBranchEndViewModel : AtomSettingViewModelBase
	{
		private BranchInfoViewModel _selectedItem;
		private AtomBranchEndSetting _setting;
		private ObservableCollection<BranchInfoViewModel> _items;

		public AtomBranchEndSetting Setting
		{
			get { return this._setting; }
		}

		public ReadOnlyObservableCollection<BranchInfoViewModel> Items { get; private set; }

		/// <summary>
		/// Selecting a branch also makes it the setting's SelectedBranch; a null selection leaves
		/// the setting's previous SelectedBranch in place.
		/// </summary>
		public BranchInfoViewModel SelectedItem
		{
			get { return this._selectedItem; }
			set
			{
				this._selectedItem = value;
				RaisePropertyChanged("SelectedItem");

                if (_selectedItem != null) _setting.SelectedBranch = _selectedItem.Info;
            }
		}

		public override AtomSettingWindowSize WindowSize
		{
			get { return AtomSettingWindowSize.MediumLarge; }
		}

		#region Constructor, Destructor

		/// <summary>
		/// The atom must implement IAtomBranchEnd: the as-cast yields null otherwise and the
		/// Refresh call throws before any setting is read.
		/// </summary>
		public AtomSettingBranchEndViewModel(IAtom atom) : base(atom)
		{
			(atom as IAtomBranchEnd).Refresh();

			this.InitializeMySetting();
		}

		private void InitializeMySetting()
		{
			// The collection is created once so the Items wrapper stays the same object across
			// re-initialization; later calls only clear and refill it.
			if (_items == null)
			{
				_items = new ObservableCollection<BranchInfoViewModel>();
				this.Items = _items.AsReadOnly();
			}

			_items.Clear();
			this._setting = this.InputSetting as AtomBranchEndSetting;
			if (_setting != null)
			{
				// Detaching first keeps a repeated initialization from attaching the handler
				// twice, which would add every new branch row twice.
				this._setting.BranchesChanged -= OnBranchesChanged;
				this._setting.BranchesChanged += OnBranchesChanged;

				foreach (var branch in this._setting.Branches)
				{
					this._setting.SelectedBranch = branch;  // Prepare the data output in the setting to be added in the atom ViewModel.
					_items.Add(new BranchInfoViewModel(this, this.Atom, branch));
				}

				// The loop leaves SelectedBranch on the last branch; with branches A, B and C it
				// ends on C, and selecting the first row here sets it back to A. With no branches
				// the selection is left unset.
				if (_items.Count > 0)
					SelectedItem = _items[0];
			}

			// Runs after the rows are built so they pick up the current runtime state.
			UpdateControlStatus();
		}

		protected override void OnClean()
		{
			base.OnClean();

			// This line expects _setting to be set, that is, InputSetting was an
			// AtomBranchEndSetting.
			this._setting.BranchesChanged -= OnBranchesChanged;

			foreach (var item in _items)
				item.Clean();
		}

		/// <summary>
		/// Added branches are appended at the end of the list whatever their position in the
		/// setting; removed ones are matched by Id, dropped and cleaned so their own DatasChanged
		/// handlers are detached.
		/// </summary>
		private void OnBranchesChanged(object sender, CollectionChangedArgs<BranchInfo> e)
		{
			foreach (var data in e.AddedItems)
				_items.Add(new BranchInfoViewModel(this, this.Atom, data));

			foreach (var item in e.RemovedItems)
			{
				var viewModel = _items.FirstOrDefault(x => x.Id == item.Id);
				if (viewModel != null)
				{
					_items.Remove(viewModel);
					viewModel.Clean();
				}
			}
		}

		#endregion

		/// <summary>
		/// At runtime both add commands on every branch and every data row with its delete command
		/// are disabled; otherwise they are all enabled.
		/// </summary>
		protected override void UpdateControlStatus()
		{
			base.UpdateControlStatus();

			if (this._items != null)
			{
				foreach (var item in this._items)
				{
					item.AddCommand.IsEnabled = !this.IsRuntime;
					item.AddMultiOutputExCommand.IsEnabled = !this.IsRuntime;
					foreach (var data in item.Items)
					{
						data.IsEnabled = !this.IsRuntime;
						data.DeleteCommand.IsEnabled = !this.IsRuntime;
					}
				}
			}
		}
    }

	/// <summary>
	/// ViewModel for each branch item within Setting for User Interface.
	/// </summary>
	public class BranchInfoViewModel : DALMELIO.Infrastructure.ViewModels.ViewModel
	{
		private AtomSettingBranchEndViewModel _settingVm;
		private IAtom _atom;
		private BranchInfo _info;
		private DataInfoViewModel _selectedItem;
		private string _name;

		private ObservableCollection<DataInfoViewModel> _items;

		public BranchInfo Info
		{
			get { return _info; }
		}

		public ButtonCommand AddCommand { get; private set; }
		/// <summary>
		/// Takes a list of picked reference sources and adds one data item per source.
		/// </summary>
		public ButtonCommand AddMultiOutputExCommand { get; set; }

		public ReadOnlyObservableCollection<DataInfoViewModel> Items { get; private set; }

		public DataInfoViewModel SelectedItem
		{
			get { return this._selectedItem; }
			set
			{
				this._selectedItem = value;
				RaisePropertyChanged("SelectedItem");
			}
		}

		#region Constructor, Destructor

		public BranchInfoViewModel(AtomSettingBranchEndViewModel settingVm, IAtom atom, BranchInfo info)
		{
			this._settingVm = settingVm;
			this._atom = atom;
			this._info = info;

			// Goes through the Name setter, which also writes the same name back to the branch
			// info.
			this.Name = info.Name;

			this._items = new ObservableCollection<DataInfoViewModel>();
			this.Items = _items.AsReadOnly();

			this.AddCommand = new ButtonCommand("Add", OnAddExecuted);
			this.AddMultiOutputExCommand = new ButtonCommand("AlgoCntr.AddMulitInput", OnAddMultiOutputEx);

			foreach (var data in info.Datas)
				_items.Add(new DataInfoViewModel(_settingVm, this._atom, this._info, data));

			// Detached again in OnClean; the handler must not outlive this row.
			_info.DatasChanged += OnDatasChanged;
		}

		/// <summary>
		/// Any argument that is not an IList&lt;SelectableReferenceTreeData&gt; is ignored. For
		/// each source the setting adds a data item of the source's type, then points that item's
		/// reference at the source's Id. The new rows appear only once DatasChanged reports them.
		/// </summary>
		private void OnAddMultiOutputEx(object obj)
		{
			var srcs = obj as IList<SelectableReferenceTreeData>;
			if(srcs != null)
			{
				foreach(var src in srcs)
				{
					var item = _settingVm.Setting.AddData(src.Type);
					_settingVm.Setting.SetReference(item.Item, src.Id);
				}
			}
		}

		protected override void OnClean()
		{
			_info.DatasChanged -= OnDatasChanged;

			foreach (var item in _items)
				item.Clean();

			base.OnClean();
		}

		private void OnAddExecuted(object obj)
		{
			_settingVm.Setting.AddData();
		}

		/// <summary>
		/// Added data are appended as new rows; removed data are matched by their int Id and taken
		/// out of the list.
		/// </summary>
		private void OnDatasChanged(object sender, CollectionChangedArgs<DataItemInfo> e)
		{
			foreach (var data in e.AddedItems)
				_items.Add(new DataInfoViewModel(_settingVm, this._atom, this._info, data));

			foreach (var data in e.RemovedItems)
			{
				var item = _items.FirstOrDefault(x => x.Id == data.Id);
				if(item != null)
					_items.Remove(item);
			}
		}

		#endregion

		public string Id
		{
			get { return this._info.Id; }
		}

		public string Name
		{
			get { return this._name; }
			// Writes through to the branch info and raises the change only when the value differs.
			set
			{
				if (this._name != value)
				{
					this._name = value;
					this._info.Name = this._name;
					RaisePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Recomputed on every read from the flow page that owns the atom.
		/// </summary>
		public IEnumerable<IAtom> ContainerAtoms => GetAvailableAtoms();

		public IEnumerable<Type> FilterTypes => GetFilterTypes();

		private IEnumerable<IAtom> GetAvailableAtoms()
		{
			var flowPageSet = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet;
			var owner = flowPageSet.GetOwnerPage(this._atom);
			return FlowPage.GetAvailableAtoms(owner, this._atom, false);
		}

		/// <summary>
		/// Returns null, so FilterTypes is always null.
		/// </summary>
		private IEnumerable<Type> GetFilterTypes()
        {
            return null;
        }
	}

	/// <summary>
	/// ViewModel for each data within Setting for User Interface.
	/// </summary>
	public class DataInfoViewModel : DALMELIO.Infrastructure.ViewModels.ViewModel
	{
		private AtomSettingBranchEndViewModel _settingVm;
		private BranchInfo _branchInfo;
		private DataItemInfo _info;

		/// <summary>
		/// Shared by the matching rows in every branch; OnDataPropertyChanged pairs rows by this
		/// value.
		/// </summary>
		public int Id { get { return this._info.Id; } }
		public RefInputItemControlViewModel Data { get; set; }

		public ButtonCommand DeleteCommand { get; private set; }

		public DataInfoViewModel(AtomSettingBranchEndViewModel settingVm, IAtom atom, BranchInfo branchInfo, DataItemInfo info)
		{
			this._settingVm = settingVm;
			this._info = info;
			this._branchInfo = branchInfo;
			// The row's editor wraps the data item's own Data; its property changes drive the
			// cross-branch sync below.
			this.Data = new AtomRefInputItemControlViewModel(atom, info.Data, null);
			this.Data.PropertyChanged += OnDataPropertyChanged;
			this.DeleteCommand = new ButtonCommand("Delete", OnDeleteExecuted);
		}

		/// <summary>
		/// A "Type" or "Name" change is copied to the row with the same Id in each branch, this row
		/// included. For example, setting row 3 to int in branch A sets row 3 to int in branches B
		/// and C, and ChangeType converts each of them.
		/// </summary>
		private void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == "Type")
            {
				foreach(var branchInfo in _settingVm.Items)
                {
					var data = branchInfo.Items.FirstOrDefault(x => x.Id == this.Id);
					data.Data.Type = this.Data.Type;

					data.Data.ChangeType(Data.Type, null);
				}
            }
			else if(e.PropertyName == "Name")
            {
				foreach (var branchInfo in _settingVm.Items)
				{
					var data = branchInfo.Items.FirstOrDefault(x => x.Id == this.Id);
					data.Data.Name = Data.Name;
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
			// The handler is detached first, so removing the item no longer copies changes to the
			// other branches; the row itself leaves the list when DatasChanged reports the
			// removal.
			this.Data.PropertyChanged -= OnDataPropertyChanged;

			this._settingVm.Setting.RemoveData(this._info);
		}
	}
}
