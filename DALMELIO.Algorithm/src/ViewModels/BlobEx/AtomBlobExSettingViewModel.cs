/*
 * Reuses the whole blob settings view model and changes only the ROI page, swapping in the BlobEx
 * page with its mask editing command.
 */
using DALMELIO.Algorithm.Models.Blob;
using DALMELIO.Algorithm.ViewModels.Blob;
using DALMELIO.Presentation.ViewModels.AtomSetting;

namespace DALMELIO.Algorithm.ViewModels.BlobEx;

internal class AtomBlobExSettingViewModel : AtomBlobSettingViewModel
{
    public AtomBlobExSettingViewModel(AtomBlob atom) : base(atom)
    {
    }

    protected override AtomAlgoSettingPageViewModel CreateROIPage()
    {
        return new AtomBlobExROIPageViewModel(this);
    }
}
