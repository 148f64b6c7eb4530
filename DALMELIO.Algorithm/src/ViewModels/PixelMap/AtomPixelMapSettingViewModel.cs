/*
 * Builds the pixel-map atom's settings window from an ROI page, a parameter page and a result
 * page, and opens on the ROI page. A 16-bit range checkbox on the ROI page writes
 * Setting.Enable16RangeMode and makes the parameter page rebuild its points for the new X range.
 * When the input image changes, the ROI editor's visibility and the histogram are refreshed and
 * the checkbox is set from the image's type.
 */
using System;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.PixelMap;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.PixelMap
{
    class AtomPixelMapSettingViewModel : AtomAlgoSettingViewModelBase
    {
        AtomAlgoSettingPageViewModel _roiPageVM;

        /// <summary>
        /// 参数
        /// </summary>
        AtomPixelMapParamPageViewModel _paremeterPageVM;

        /// <summary>
        /// 结果
        /// </summary>
        AtomAlgoSettingResultPageViewModel _resultPageVM;

        AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;

        public override AtomSettingWindowSize WindowSize { get; } = AtomSettingWindowSize.Large;

        /// <summary>
        /// Hides the base Setting with the pixel-map type; the cast throws if the atom carries any
        /// other setting type.
        /// </summary>
        public AtomSettingPixelMap Setting => (AtomSettingPixelMap)base.Setting; 

        public CheckBoxHeaderViewModel Enable16RangeModeViewModel { get; set; }
        protected override void OnClean()
        {
            foreach (var pageVM in PageVMs)
            {
                pageVM?.Clean();
            }
            base.OnClean();
        }

        public AtomPixelMapSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            _roiPageVM = new AtomAlgoSettingROIPageViewModel(this);
            PageVMs.Add(_roiPageVM);

            // The parameter page reads the atom and setting in its own constructor to load its
            // benchmarks and histogram.
            _paremeterPageVM = new AtomPixelMapParamPageViewModel(this, (AtomPixelMap)atom,Setting);
            PageVMs.Add(_paremeterPageVM);

            _resultPageVM = new AtomAlgoSettingResultPageViewModel(this, ResultRecordVM);
            PageVMs.Add(_resultPageVM);

            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);

            //一个方法 16位
            Enable16RangeModeViewModel = new CheckBoxHeaderViewModel("Enable16Range", (x) =>
            {
                Setting.Enable16RangeMode = x;
                _paremeterPageVM.InitBenchmarkDatas();
            }, () =>
            {
                return Setting.Enable16RangeMode;
            });
            _roiPageVM.Items.Add(Enable16RangeModeViewModel);

            SelectedPageVM = _roiPageVM;
        }


        public bool IsROIVMShow() => Setting.ContainsReference(Setting.InputImage);

        private void UpdateROISetting()
        {
            if (ROIVM != null)
                ROIVM.IsVisible = IsROIVMShow();
        }

        /// <summary>
        /// Only a circular search region is offered for this atom.
        /// </summary>
        protected override void CreateROIVM()
        {
            var foundSettings = new System.Collections.Generic.List<Enum>()
            {
                MatchRegion.Circle
            };
            var roiVM = new AlgoROISettingViewModel(Setting, Setting.ROISetting, CurrentRecordVM, foundSettings,false);
            roiVM.IsVisible = IsROIVMShow();
            ROIVM = roiVM;
        }

        protected override void OnInputImageChanged()
        {
            UpdateROISetting();
            _paremeterPageVM.UpdateHistograms();
          
            // The check uses the exact runtime type, so only a VPImage16Range itself turns 16-bit
            // mode on. When no image data is available, the declared referenced type is compared
            // instead.
            IVPImage inImage = Setting.GetReferencedData<IVPImage>(Setting.InputImage);
            if (inImage != null)
            {
                if (inImage.GetType() == typeof(VPImage16Range))
                    this.Enable16RangeModeViewModel.Value = true;
                else
                    this.Enable16RangeModeViewModel.Value = false;
            }
            else
            {
                var type = Setting.GetReferencedType(Setting.InputImage);
                if (type == typeof(VPImage16Range))
                    this.Enable16RangeModeViewModel.Value = true;
                else
                    this.Enable16RangeModeViewModel.Value = false;
            }
        }
    }
}
