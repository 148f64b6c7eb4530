/*
 * Edits the setting of a branch-start atom: a reference picker chooses the value that is branched
 * on, and a list of ConditionInfoViewModel rows mirrors the setting's conditions.
 * InitializeSettingItems builds both from InputSetting, and the ConditionsChanged event keeps the
 * list in step with the setting. When the picked reference changes to a value of another type, the
 * matching branch end's nodes are cleared and the setting's conditions are updated. Whether Add is
 * enabled depends on the referenced type, the conditions' enabled state and IsRuntime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Flow
{
	public class AtomSettingBranchStartViewModel : AtomSettingViewModelBase
	{
		private AtomBranchStartSetting _setting;
		private ObservableCollection<ConditionInfoViewModel> _items;
		/// <summary>
		/// Set to true only when the referenced type is known and is not bool; if the type lookup
		/// returns null, the flag is left unchanged.
		/// </summary>
		private bool _canAddCondition;

		public RefItemControlViewModel Data { get; set; }

		public ButtonCommand AddCommand { get; private set; }

		public string Name { get; private set; }

		public ReadOnlyObservableCollection<ConditionInfoViewModel> Items { get; private set; }

		public AtomSettingBranchStartViewModel(IAtom atom) : base(atom)
		{
			this.AddCommand = new ButtonCommand("Add", OnAddCommandExecute)
			{
				IsEnabled = this.IsRuntime
			};
			// Replaces the value set in the initializer: Add is enabled only when conditions can
			// be added and the atom is not in runtime.
			this.AddCommand.IsEnabled = _canAddCondition && !this.IsRuntime;
		}

		private void OnAddCommandExecute(object obj)
		{
			_setting.AddCondition();
		}

		/// <summary>
		/// Override of the base initialization hook; it reads the branch-start setting, wires the
		/// picker and the conditions event, and fills the list.
		/// </summary>
		protected override void InitializeSettingItems()
		{
			if (_items == null)
			{
				_items = new ObservableCollection<ConditionInfoViewModel>();
				this.Items = _items.AsReadOnly();
			}

			this._setting = this.InputSetting as AtomBranchStartSetting;
			if (_setting != null)
			{
				// The picker accepts only string, bool and the six integer types listed here as
				// the branch value.
				this.Data = new AtomRefItemControlViewModel(this.Atom, this.Atom.Setting, _setting.Data, null)
				{
					CompatibleTypes = new List<Type> { typeof(string), typeof(bool),
							typeof(int), typeof(uint), typeof(short), typeof(ushort),
							typeof(long), typeof(ulong) }
				};
				this.Data.RefItemChanged += Data_RefItemChanged;

				this._setting.ConditionsChanged += OnConditionsChanged;

				foreach (var data in this._setting.Conditions)
					_items.Add(new ConditionInfoViewModel(data, _setting));

				// For example, a reference to a bool leaves _canAddCondition false, while one to
				// an int sets it true.
				var type = _setting.GetReferencedType(Data.RefItem);
				if(type != null)
                {
					_canAddCondition = type != typeof(bool);
				}
            }
		}

		/// <summary>
		/// Reacts only to Value changes. The old and new values are read as reference strings, and
		/// their types are compared. A switch from an int to a string reference clears the branch
		/// end's nodes. The setting's conditions are updated on every Value change, whether or not
		/// the type changed.
		/// </summary>
		private void Data_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
		{
			if (mode == RefChangeMode.Value)
			{
				var oOldType = _setting.GetReferencedType(e.OldValue as string);
				var oNewType = _setting.GetReferencedType(e.NewValue as string);
				if (oOldType != oNewType)
				{
					// Requires the atom to be an AtomBranchStart; the branch end is cleared only
					// when its End is an AtomBranchEnd.
					var branchEnd = ((Atom as AtomBranchStart).End) as AtomBranchEnd;
					if (branchEnd != null)
						branchEnd.ClearNodes();
				}

				_setting.UpdateCondition();
			}
		}

		private void OnConditionsChanged(object sender, CollectionChangedArgs<ConditionInfo> e)
		{
			foreach (var data in e.AddedItems)
			{
				_items.Add(new ConditionInfoViewModel(data, _setting));
				// With several additions in one event, Add ends up enabled according to the last
				// added condition.
				AddCommand.IsEnabled = data.IsEnabled;
			}

			foreach (var item in e.RemovedItems)
			{
				var viewModel = _items.FirstOrDefault(x => x.Id == item.Id);
				if (viewModel != null)
					_items.Remove(viewModel);
			}
		}

		protected override void OnClean()
		{
			base.OnClean();

			this.Data.RefItemChanged -= Data_RefItemChanged;
			this.Data.Clean();

			this._setting.ConditionsChanged -= OnConditionsChanged;
		}

		/// <summary>
		/// Only enabled conditions follow the runtime state; disabled ones keep their state. Add
		/// then mirrors the first row's enabled state, or simply !IsRuntime when the list has not
		/// been created yet.
		/// </summary>
		protected override void UpdateControlStatus()
		{
			base.UpdateControlStatus();

			if (this._items != null)
			{
				foreach (var item in this._items)
				{
					if (item.Info.IsEnabled)
					{
						item.DeleteCommand.IsEnabled = !this.IsRuntime;
						item.IsEnabled = !this.IsRuntime;
					}
				}
				if (this.AddCommand != null && this._items.Count > 0)
					this.AddCommand.IsEnabled = this._items[0].IsEnabled;
			}
			else if (this.AddCommand != null)
				this.AddCommand.IsEnabled = !this.IsRuntime;
		}
	}

	public class ConditionInfoViewModel : DALMELIO.Infrastructure.ViewModels.ViewModel
	{
		private AtomBranchStartSetting _setting;
		private ConditionInfo _info;
		private string _name;
		private string _case;

		public Command DeleteCommand { get; private set; }

		public ConditionInfo Info { get { return this._info; } }

		public int Id { get { return this._info.Id; } }

		public string Name
		{
			get { return this._name; }
			set
			{
				if (this._name != value)
				{
					this._name = value;
					RaisePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// A value is accepted only if it differs and the setting validates it for this condition's
		/// Id; rejected values leave both the row and the condition info unchanged.
		/// </summary>
		public string Case
		{
			get { return this._case; }
			set
			{
				if (this._case != value && _setting.IsConditionCaseValid(Id, value))
				{
					this._case = value;
					this._info.Case = this._case;
					RaisePropertyChanged("Case");
				}
			}
		}

		/// <summary>
		/// _info and _setting are assigned before Case, because the Case setter reads both. The
		/// initial case therefore passes validation too; a rejected one leaves the row's Case null.
		/// </summary>
		public ConditionInfoViewModel(ConditionInfo info, AtomBranchStartSetting setting)
		{
			this._info = info;
			this._setting = setting;

			this.Name = info.Name;
			this.IsEnabled = info.IsEnabled;
			this.Case = info.Case;
			this.DeleteCommand = new Command("Delete", OnDeleteCommandExecuted);
		}

		/// <summary>
		/// The row leaves the list when ConditionsChanged reports the removal.
		/// </summary>
		private void OnDeleteCommandExecuted(object obj)
		{
			this._setting.RemoveCondition(_info);
		}
	}
}
