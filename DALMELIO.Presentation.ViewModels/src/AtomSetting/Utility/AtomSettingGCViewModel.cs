/*
 * Builds the settings panel for a GC atom: when InitializeSettingItems runs, the input setting is
 * cast to its GC type and its Frequency value is given a single editor row.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility;

using System;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

public class AtomSettingGCViewModel : AtomSettingViewModelBase
{
    public AtomSettingGCViewModel(IAtom atom) : base(atom)
    {
    }

    private AtomGCSetting? _setting;

    protected override void InitializeSettingItems()
    {
        this._setting = this.InputSetting as AtomGCSetting;
        // Unlike the delay timeout's minimum of 1, MinValue here is 0, so zero is an accepted
        // frequency.
        AtomRefItemControlViewModel frequencyVM = new AtomRefItemControlViewModel(this.Atom, _setting, _setting.Frequency)
        {
            Description = "Atom.GC.Frequency",
            MinValue = 0
        };
        this.Items.Add(frequencyVM);
    }
}
