/*
 * Builds the settings panel for a delay atom: when InitializeSettingItems runs, the atom's input
 * setting is cast to its delay type and its Timeout value is given a single editor row.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility;

using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

public class AtomSettingDelayViewModel : AtomSettingViewModelBase
{
	public AtomSettingDelayViewModel(IAtom atom) : base(atom)
	{
	}

	private AtomDelaySetting? _setting;

	protected override void InitializeSettingItems()
	{
		_setting = this.InputSetting as AtomDelaySetting;
		// The row is built from the atom, the setting and its Timeout, and its MinValue of 1 means
		// a timeout of zero is not accepted.
		AtomRefItemControlViewModel timeVM = new AtomRefItemControlViewModel(this.Atom, _setting, _setting.Timeout)
		{
			Description = "Atom.Delay.Timeout",
			MinValue = 1
		};
		this.Items.Add(timeVM);
	}
}
