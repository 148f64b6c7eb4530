/*
 * Parameter page for the invert-space operator. FromSpaceName, ToSpaceName and KeepScaling are
 * pass-through properties over AtomInvertSpaceSetting, and a reference-control view model handles
 * InversedSpaceName. Each property writes straight into the setting and raises PropertyChanged
 * only when the value actually changes, so the UI and the model share one stored value with no
 * copy to keep in sync.
 */
using DALMELIO.Algorithm.Models.InvertSpace;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.InvertSpace
{
    /// <summary>
    /// 算子的参数设置页
    /// </summary>
    public class AtomInvertSpaceParameterPageViewModel : AtomAlgoSettingPageViewModel
    {
        /// <summary>
        /// 创建一个AtomInvertSpaceParameterPageViewModel
        /// </summary>
        /// <param name="parent">这个页面所属的AtomSettingWindowViewModel</param>
        /// <param name="setting">算子的设置</param>
        public AtomInvertSpaceParameterPageViewModel(AtomAlgoSettingViewModelBase parent, AtomInvertSpaceSetting setting)
            :base(parent)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoSetting;
            Setting = setting;

            // DataSource.Manual restricts the InversedSpaceName reference control to manually
            // entered values.
            var inversedSpaceNameVM = new AtomRefItemControlViewModel(parent.Atom, setting, setting.InversedSpaceName)
            {
                Description= "Atom.InvertSpace.InversedSpaceName",
                DataSourceFilter= DataSource.Manual,
            };
            InversedSpaceNameVM = inversedSpaceNameVM;
        }
        public override string DataTemplateKey => "AtomAlgo.InvertSpace.ParameterPage.DataTemplate";
        /// <summary>
        /// 算子设置
        /// </summary>
        public AtomInvertSpaceSetting Setting { get; private set; }
   
        public string FromSpaceName
        {
            get => Setting.FromSpaceName;
            set
            {
                // Setting an equal value returns early, so no change notification is raised for
                // it.
                if (Setting.FromSpaceName == value)
                {
                    return;
                }
                Setting.FromSpaceName = value;
                RaisePropertyChanged(nameof(FromSpaceName));
            }
        }

        public string ToSpaceName
        {
            get => Setting.ToSpaceName;
            set
            {
                if (Setting.ToSpaceName == value)
                {
                    return;
                }
                Setting.ToSpaceName = value;
                RaisePropertyChanged(nameof(ToSpaceName));
            }
        }

        public bool KeepScaling
        {
            get => Setting.KeepScaling;
            set
            {
                if (Setting.KeepScaling == value)
                {
                    return;
                }
                Setting.KeepScaling = value;
                RaisePropertyChanged(nameof(KeepScaling));
            }
        }

        public AtomRefItemControlViewModel InversedSpaceNameVM { get; set; }
      
        /// <summary>
        /// Base cleanup runs first, then the reference control is cleaned if it exists.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            InversedSpaceNameVM?.Clean();
        }
    }
}
