/*
 * Edits the setting of a summary atom: a flat list of SummaryDataInfoViewModel rows mirrors the
 * setting's data items through its DatasChanged event, while Add and the multi-input command call
 * the setting directly. A checkbox edits EnableResetStatus, and a reference picker chooses the
 * reset-status trigger. Changing either one makes the AtomSummary rebuild its trigger data
 * registration. UpdateControlStatus disables the commands and rows while IsRuntime is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Flow
{
	public class AtomSettingSummaryViewModel : AtomSettingViewModelBase
	{
		private AtomSummarySetting _setting;
		private ObservableCollection<SummaryDataInfoViewModel> _items;

		public ButtonCommand AddCommand { get; private set; }
		public ButtonCommand AddMultiOutputExCommand { get; set; }

		public AtomSummarySetting Setting
		{
			get { return _setting; }
		}

		public override AtomSettingWindowSize WindowSize
		{
			get { return AtomSettingWindowSize.MediumLarge; }
		}

		public ReadOnlyObservableCollection<SummaryDataInfoViewModel> Items { get; private set; }

		/// <summary>
		/// Checkbox bound to EnableResetStatus through the getter and setter delegates passed to
		/// it.
		/// </summary>
		public CheckBoxHeaderViewModel EnableResetStatusVM { get; set; }

		/// <summary>
		/// Stays null when InputSetting is not an AtomSummarySetting.
		/// </summary>
		public RefItemControlViewModel ResetStatusTriggerVM { get; set; }


		public IEnumerable<IAtom> ContainerAtoms => GetAvailableAtoms();

		public IEnumerable<Type> FilterTypes => GetFilterTypes();

		#region Property

		/// <summary>
		/// Reads and writes the setting directly, so it needs _setting to be non-null.
		/// </summary>
		public bool EnableResetStatus
		{
			get { return Setting.EnableResetStatus; }
			set
			{
				Setting.EnableResetStatus = value;
				RaisePropertyChanged("EnableResetStatus");
			}
		}

		#endregion

		#region Constructor, Destructor

		public AtomSettingSummaryViewModel(IAtom atom)
			: base(atom)
		{
			// Both commands are created before InitializeMyItems, so its UpdateControlStatus call
			// finds them and sets their state.
			this.AddCommand = new ButtonCommand("Add", OnAddExecuted);
			this.AddMultiOutputExCommand = new ButtonCommand("AlgoCntr.AddMulitInput", OnAddMultiOutputEx);

			this.InitializeMyItems();
		}

		private void OnAddExecuted(object obj)
		{
			_setting.AddData();
		}

		/// <summary>
		/// Each picked source adds a data item of the source's type, and the item's reference is
		/// then set to the source's Id; other arguments are ignored.
		/// </summary>
		private void OnAddMultiOutputEx(object obj)
		{
			var srcs = obj as IList<SelectableReferenceTreeData>;
			if (srcs != null)
			{
				foreach (var src in srcs)
				{
					var item = _setting.AddData(src.Type);
					_setting.SetReference(item.Item, src.Id);
				}
			}
		}

		protected void InitializeMyItems()
		{
			if (_items == null)
			{
				_items = new ObservableCollection<SummaryDataInfoViewModel>();
				this.Items = _items.AsReadOnly();
			}

			_items.Clear();
			this._setting = this.InputSetting as AtomSummarySetting;
			if (_setting != null)
			{
				// Detach-then-attach keeps a repeated initialization from adding every new row
				// twice.
				this._setting.DatasChanged -= OnDatasChanged;
				this._setting.DatasChanged += OnDatasChanged;

				foreach (var data in this._setting.Datas)
					_items.Add(new SummaryDataInfoViewModel(this, this.Atom, data));
			}

			// This runs even when the setting is not a summary setting; the trigger reference
			// below is read only when it is one.
			EnableResetStatusVM = new CheckBoxHeaderViewModel(
				"Atom.Summary.EnableResetStatus",
				SetEnableResetStatus, GetEnableResetStatus);
			if (_setting != null)
			{
				ResetStatusTriggerVM = new AtomRefItemControlViewModel(Atom, InputSetting,
					_setting.ResetStatusTrigger, null)
				{
					Description = "Atom.Summary.ResetStatusTrigger"
				};
				ResetStatusTriggerVM.RefItemChanged += ResetStatusTriggerVMOnRefItemChanged;
			}

			UpdateControlStatus();
		}

		/// <summary>
		/// Runs on every kind of reference change, not only value changes, and needs the atom to be
		/// an AtomSummary.
		/// </summary>
		private void ResetStatusTriggerVMOnRefItemChanged(object sender, RefChangeMode mode,
			ExtendedValueChangedEventArgs<object> e)
		{
			(Atom as AtomSummary).UpdateTriggerDataRegister();
		}

		private bool GetEnableResetStatus()
		{
			return EnableResetStatus;
		}

		/// <summary>
		/// The flag is stored before the registration is rebuilt, so the rebuild sees the new
		/// value.
		/// </summary>
		private void SetEnableResetStatus(bool obj)
		{
			EnableResetStatus = obj;
			(Atom as AtomSummary).UpdateTriggerDataRegister();
		}

		protected override void OnClean()
		{
			base.OnClean();

			// Both detachments are guarded because the setting and the trigger picker stay null
			// for a non-summary setting.
			if (this._setting != null)
				this._setting.DatasChanged -= OnDatasChanged;

			if (ResetStatusTriggerVM != null)
				ResetStatusTriggerVM.RefItemChanged -= ResetStatusTriggerVMOnRefItemChanged;

			foreach (var item in _items)
				item.Clean();
		}

		/// <summary>
		/// Removed rows are matched by Id, dropped and cleaned.
		/// </summary>
		private void OnDatasChanged(object sender, CollectionChangedArgs<DataItemInfo> e)
		{
			foreach (var data in e.AddedItems)
				_items.Add(new SummaryDataInfoViewModel(this, this.Atom, data));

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
		/// The Add commands, every row and every row's delete command are enabled exactly when not
		/// in runtime.
		/// </summary>
		protected override void UpdateControlStatus()
		{
			base.UpdateControlStatus();

			if (this.AddCommand != null)
				this.AddCommand.IsEnabled = !this.IsRuntime;
			if (this.AddMultiOutputExCommand != null)
				this.AddMultiOutputExCommand.IsEnabled = !this.IsRuntime;

			if (this._items != null)
			{
				foreach (var item in this._items)
				{
					item.IsEnabled = !this.IsRuntime;
					item.DeleteCommand.IsEnabled = !this.IsRuntime;
				}
			}
		}

		/// <summary>
		/// Recomputed on every read of ContainerAtoms from the flow page that owns the atom.
		/// </summary>
		private IEnumerable<IAtom> GetAvailableAtoms()
		{
			var flowPageSet = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet;
			var owner = flowPageSet.GetOwnerPage(this.Atom);
			return FlowPage.GetAvailableAtoms(owner, this.Atom, false);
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
	/// ViewModel for each data information within Setting for User Interface.
	/// </summary>
	public class SummaryDataInfoViewModel : DALMELIO.Infrastructure.ViewModels.ViewModel
	{
		private AtomSettingSummaryViewModel _settingVm;
		private DataItemInfo _info;

		public int Id { get { return this._info.Id; } }
		public RefInputItemControlViewModel Data { get; set; }

		public ButtonCommand DeleteCommand { get; private set; }

		/// <summary>
		/// Unlike the branch-end rows, changes to Data are not copied to other rows.
		/// </summary>
		public SummaryDataInfoViewModel(AtomSettingSummaryViewModel settingVm, IAtom atom, DataItemInfo info)
		{
			this._settingVm = settingVm;
			this._info = info;
			this.Data = new AtomRefInputItemControlViewModel(atom, info.Data, null);
			this.DeleteCommand = new ButtonCommand("Delete", OnDeleteExecuted);
		}

		/// <summary>
		/// The row is removed and cleaned when the setting's DatasChanged reports the deletion.
		/// </summary>
		private void OnDeleteExecuted(object obj)
		{
			this._settingVm.Setting.RemoveData(this._info);
		}
	}
}
