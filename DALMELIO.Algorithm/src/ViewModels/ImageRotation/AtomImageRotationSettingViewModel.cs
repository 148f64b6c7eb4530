/*
 * Assembles the settings window for the image-rotation operator. The constructor creates ROI,
 * parameter, result and graphic-display pages, adds the ROI, parameter and result pages to
 * PageVMs, and opens on the ROI page. The parameter page receives the currently referenced input
 * image at construction and again in OnInputImageChanged, so its fill-value fields follow the
 * image type. The ROI card is visible only while the setting references its input image.
 */
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.ImageRotation;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;


namespace DALMELIO.Algorithm.ViewModels.ImageRotation
{
    /// <summary>
    /// ImageRotation算子的【设置】SettingWindow的ViewModel
    /// </summary>
    public class AtomImageRotationSettingViewModel : AtomAlgoSettingViewModelBase
    {


        /// <summary>
        /// 图像旋转子SettingPage的ViewModel窗口大小
        /// </summary>
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Large;
        /// <summary>
        /// 算法的设置
        /// </summary>
        public AtomSettingImageRotation Setting => (AtomSettingImageRotation)base.Setting;

        private AtomAlgoSettingPageViewModel _roiPageVM;//感兴趣区域页
        private AtomImageRotationParamPageViewModel _paremeterPageVM;//参数页
        private AtomAlgoSettingResultPageViewModel _resultPageVM;//结果页
        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;//显示选项页

        /// <summary>
        /// Each page is cleaned before the base cleanup runs.
        /// </summary>
        protected override void OnClean()
        {
            foreach (var pageVM in PageVMs)
            {
                pageVM?.Clean();
            }
            base.OnClean();
        }

        public AtomImageRotationSettingViewModel(AtomAlgoBase atom)
            : base(atom)
        {
            _roiPageVM = new AtomAlgoSettingROIPageViewModel(this);
            PageVMs.Add(_roiPageVM);
            _paremeterPageVM = new AtomImageRotationParamPageViewModel(this);
            // If the reference does not resolve to an IVPImage, null is passed and the page shows
            // no fill fields.
            var iVPImage = Setting.GetReferencedData(InputImageVM.RefItem) as IVPImage;
            _paremeterPageVM.UpdateChannelsVM(iVPImage);
            PageVMs.Add(_paremeterPageVM);
            _resultPageVM = new AtomAlgoSettingResultPageViewModel(this, ResultRecordVM);
            PageVMs.Add(_resultPageVM);
            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
            SelectedPageVM = _roiPageVM;
        }

        /// <summary>
        /// ROI窗口是否显示
        /// </summary>
        /// <returns></returns>
        public bool IsROIVMShow()
        {
            return Setting.ContainsReference(Setting.InputImage);
        }

        /// <summary>
        /// Has no effect until CreateROIVM has assigned ROIVM.
        /// </summary>
        private void UpdateROISetting()
        {
            if (ROIVM != null)
            {
                ROIVM.IsVisible = IsROIVMShow();
            }
        }

        protected override void CreateROIVM()
        {
            // The ROI card offers only the Circle and All regions, and it starts hidden unless the
            // input image is referenced.
            ROIVM = new AlgoROISettingViewModel(Setting, Setting.ROISetting, CurrentRecordVM, new System.Collections.Generic.List<System.Enum> { Models.MatchRegion.Circle, Models.MatchRegion.All }, false) { IsVisible = IsROIVMShow() };
        }

        protected override void OnInputImageChanged()
        {
            // Refreshes the fill-value fields for the new image type, then updates ROI visibility.
            var iVPImage = Setting.GetReferencedData(InputImageVM.RefItem) as IVPImage;
            _paremeterPageVM.UpdateChannelsVM(iVPImage);
            UpdateROISetting();
        }
    }
}
