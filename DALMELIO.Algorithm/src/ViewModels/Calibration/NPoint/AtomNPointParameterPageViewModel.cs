/*
 * Provides the N-point parameter page as a single text box item that edits the setting's FileName;
 * the item's lambdas read Setting on every call, so they act on whatever Parent.Setting holds at
 * that moment.
 */
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Calibration.NPoint
{
    /// <summary>
    /// 基本设置界面
    /// </summary>
    class AtomNPointParameterPageViewModel : AtomAlgoSettingPageViewModel
    {
        public AtomNPointParameterPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoSetting;
            Items.Add(new StringTextBoxHeaderViewModel("Atom.NPoint.FileName",
                v =>
                {
                    Setting.FileName = v;
                },
                () =>
                {
                    return Setting.FileName;
                }));
        }

        public override string DataTemplateKey => "Atom.Setting.Common.DataTemplate";

        /// <summary>
        /// The direct cast throws InvalidCastException if the parent's setting is not an
        /// AtomNPointSetting.
        /// </summary>
        public AtomNPointSetting Setting => (AtomNPointSetting)Parent.Setting;
    }
}
