/*
 * Settings page that takes its page type at construction and renders with the common settings data
 * template.
 */
using DALMELIO.Algorithm;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Presentation.ViewModels.AtomSetting;


namespace DALMELIO.Algorithm.ViewModels
{
    public class AtomAlgoSettingPageCommonViewModel : AtomAlgoSettingPageViewModel
    {
        public AtomAlgoSettingPageCommonViewModel(AtomAlgoSettingViewModelBase parent, AlgoPageViewModelType vmType) : base(parent)
        {
            Parent = parent;
            // `VMType` is set here because the base constructor only assigns `Parent`.
            VMType = vmType;
        }

        public override string DataTemplateKey => "Atom.Setting.Common.DataTemplate";
    }

}
