/*
 * Builds the settings panel for a dialog atom that opens either a file or a folder. The
 * constructor creates three rows: a start-path picker in folder-selection mode, a filter choice
 * that reads and writes through Getter and Setter, and a radio group for the select mode. It then
 * fills Items according to the current mode. Picking another mode writes it to the setting and
 * rebuilds Items, and OnClean detaches that handler.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility;

using System;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

public class AtomSettingDialogOpenViewModel : AtomSettingViewModelBase
{
	private AtomSettingDialogOpen? _setting;

	public AtomSettingDialogOpenViewModel(IAtom atom) : base(atom)
	{
		this._setting = this.InputSetting as AtomSettingDialogOpen;

		this.StartPathVM = new AtomRefItemControlViewModel(this.Atom, _setting,
			 _setting.StartPath)
		{
			DirectoryMode = DirectoryMode.SelectFolder,
			Description = "Atom.DialogOpen.StartPath"
		};

		this.FilterVM = new StringSettableChoiceHeaderViewModel("Atom.DialogOpen.Filter",
			  AtomSettingDialogOpen.Filters,Setter, Getter);

		this.SelectModeVM = new EnumRadiosHeaderViewModel("Atom.DialogOpen.SelectMode",
			 typeof(AtomDiglogOpenMode),
			 _setting.SelectMode
			 )
		{
			 Description=  "Atom.DialogOpen.SelectMode"
		};


		this.UpdateConfigItem();


		this.SelectModeVM.SelectItemChanged += IconVM_SelectItemChanged;
	}

	private void Setter(string obj)
	{
		 this._setting.FilterSelected=obj;
	}

	private string Getter()
	{
		 return this._setting.FilterSelected;
	}

	protected override void OnClean()
	{
		SelectModeVM.SelectItemChanged -= IconVM_SelectItemChanged;
		base.OnClean();
	}
	private void IconVM_SelectItemChanged(object? sender, EventArgs e)
	{
		// The cast relies on the radio group having been built from the AtomDiglogOpenMode type,
		// so the selected value is one of that enum's values.
		this._setting.SelectMode = (AtomDiglogOpenMode)this.SelectModeVM.SelectedItem.Value;
		this.UpdateConfigItem();
	}

	EnumRadiosHeaderViewModel SelectModeVM;

	RefItemControlViewModel StartPathVM;

	StringSettableChoiceHeaderViewModel FilterVM;
	/// <summary>
	/// Clears Items and rebuilds them: File mode shows the mode, start path and filter rows,
	/// Directory mode leaves out the filter, and any other mode leaves Items empty.
	/// </summary>
	private void UpdateConfigItem()
	{
		var type = this._setting.SelectMode;
		this.Items.Clear();
		if (type == AtomDiglogOpenMode.File)
		{
			this.Items.Add(this.SelectModeVM);
			this.Items.Add(this.StartPathVM);
			this.Items.Add(this.FilterVM);
		}
		if (type == AtomDiglogOpenMode.Directory)
		{
			this.Items.Add(this.SelectModeVM);
			this.Items.Add(this.StartPathVM);
		}
	}
}
