/*
 * Presents the editable options of a confirm-dialog atom. The constructor casts the atom's input
 * setting once and builds reference editor rows for the title, info, OK text and cancel text from
 * the atom and that setting. A checkbox switches the cancel button on or off and keeps the
 * cancel-text row's enabled state in step with it. The icon choice goes through
 * SelectedAtomDiglogConfirmIcon, which stores the pick and copies it into the setting.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility;

using System;
using System.Collections.Generic;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

public class AtomSettingDialogConfirmViewModel : AtomSettingViewModelBase
{
	private AtomSettingDialogConfirm? _setting;

	public override AtomSettingWindowSize WindowSize { get; } = AtomSettingWindowSize.Medium;

	public AtomSettingDialogConfirmViewModel(IAtom atom) : base(atom)
	{
		this._setting = this.InputSetting as AtomSettingDialogConfirm;

		this.TitleVM = new AtomRefItemControlViewModel(this.Atom, _setting, _setting.Title)
		{
			Description = "Atom.DialogConfirm.Title"
		};

		this.InfoVM = new AtomRefItemControlViewModel(this.Atom, _setting, _setting.Info)
		{
			Description = "Atom.DialogConfirm.Info"
		};


		// Seeds the backing field directly rather than through the property, so opening the panel
		// raises no change notification and does not rewrite the setting's icon.
		this.selectedAtomDiglogConfirmIcon = _setting.Icon;

		this.OKTextVM = new AtomRefItemControlViewModel(this.Atom, _setting, _setting.OKText)
		{
			Description = "Atom.DialogConfirm.OKText"
		};

		// IsEnabled starts from the stored flag so the cancel-text row matches the checkbox when
		// the panel opens.
		this.CancelTextVM = new AtomRefItemControlViewModel(this.Atom, _setting, _setting.CancelText)
		{
			Description = "Atom.DialogConfirm.CancelText",
			IsEnabled = _setting.CancleButtonEnabled
		};

		// The setter writes the flag and enables or disables CancelTextVM, which must already
		// exist when the checkbox is toggled; the getter reads the flag back from the setting.
		this.ChecekboxVM = new CheckBoxHeaderViewModel("Atom.DialogConfirm.CancelButtonEnable", val =>
				{
						this._setting.CancleButtonEnabled = val;
						this.CancelTextVM.IsEnabled = val;
				}, () => this._setting.CancleButtonEnabled
 );
	}
	public AtomRefItemControlViewModel TitleVM { get; set; }
	public AtomRefItemControlViewModel InfoVM { get; set; }
	public AtomRefItemControlViewModel OKTextVM { get; set; }
	public AtomRefItemControlViewModel CancelTextVM { get; set; }

	public CheckBoxHeaderViewModel ChecekboxVM { get; set; }

	/// <summary>
	/// Dispatches on the runtime enum type: a MessageBoxButtonEnum sets the button type, an
	/// AtomDiglogConfirmIcon sets the icon, and any other enum changes nothing.
	/// </summary>
	private void SetAction(Enum @enum)
	{
		if (@enum is MessageBoxButtonEnum buttonType)
		{
			this._setting.ButtonType = buttonType;
		}
		else if (@enum is AtomDiglogConfirmIcon icon)
		{
			this._setting.Icon = icon;
		}
	}

	/// <summary>
	/// The five icon values offered for selection.
	/// </summary>
	public  List<AtomDiglogConfirmIcon> AtomDiglogConfirmIconList { get; set; } = new List<AtomDiglogConfirmIcon>()
		  {
				AtomDiglogConfirmIcon.Warning,
				AtomDiglogConfirmIcon.Question,
				AtomDiglogConfirmIcon.Info,
				AtomDiglogConfirmIcon.Error,
				AtomDiglogConfirmIcon.Success
		  };
	private Enum GetButtonTypeAction()
	{
		return this._setting.ButtonType;
	}

	public Dictionary<string, string> IconsDict = new();

	/// <summary>
	/// Builds a translation key from the current icon name, for example
	/// "Atom.DialogConfirm.Warning" for Warning.
	/// </summary>
	private string GetIconAction()
	{
		return TranslateHelper.Translate($"Atom.DialogConfirm.{_setting.Icon.ToString()}", true, false);
	}
	/// <summary>
	/// The indexer throws if select is not a key of IconsDict; a mapped value that does not parse
	/// as an icon name leaves Icon unchanged.
	/// </summary>
	private void SetIconAction(string select)
	{
		if (Enum.TryParse<AtomDiglogConfirmIcon>(this.IconsDict[select], out AtomDiglogConfirmIcon val))
		{
			this._setting.Icon = val;
		}
	}


	private AtomDiglogConfirmIcon selectedAtomDiglogConfirmIcon;


	/// <summary>
	/// 图标
	/// </summary>
	public AtomDiglogConfirmIcon SelectedAtomDiglogConfirmIcon
	{
		get { return this.selectedAtomDiglogConfirmIcon; }
		set
		{
			this.selectedAtomDiglogConfirmIcon = value;
			this.RaisePropertyChanged(nameof(SelectedAtomDiglogConfirmIcon));
			// The setting is written on every assignment, even when the value is unchanged.
			this._setting.Icon = value;
		}
	}

}
