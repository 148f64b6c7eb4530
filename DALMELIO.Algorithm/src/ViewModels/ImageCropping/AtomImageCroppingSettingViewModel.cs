/*
 * Settings window for an image cropping atom, with a single ROI page that is selected on open.
 * CreateROIVM builds the region editor with the All and Circle shapes and a translated label. The
 * editor is visible only while the setting references its input image, and OnInputImageChanged
 * re-evaluates this each time the input image changes.
 */
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Algorithm.Models.ImageCropping;
using DALMELIO.Algorithm.Models;
using DALMELIO.Infrastructure.Utilities;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Algorithm.ViewModels.ImageCropping
{
    public class AtomImageCroppingSettingViewModel: AtomAlgoSettingViewModelBase
    { 
        private readonly AtomAlgoSettingPageViewModel _roiPageVM;

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Large_1700_x_900;

        public AtomSettingImageCropping Setting => (AtomSettingImageCropping)base.Setting;

        /// <summary>
        /// Each page is cleaned before the base cleanup runs; a null page is skipped.
        /// </summary>
        protected override void OnClean()
        {
            foreach (var pageVM in PageVMs)
            {
                pageVM?.Clean();
            }

            base.OnClean();
        }

        public AtomImageCroppingSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            _roiPageVM = new AtomAlgoSettingROIPageViewModel(this);
            PageVMs.Add(_roiPageVM);

            SelectedPageVM = _roiPageVM;
        }

        public bool IsROIVMShow()
        {
            // The ROI editor is offered only when the input image is bound by reference.
            return Setting.ContainsReference(Setting.InputImage);
        }

        private void UpdateROISetting()
        {
            // CreateROIVM may not have run yet, so a missing editor is left alone.
            if (ROIVM != null)
            {
                ROIVM.IsVisible = IsROIVMShow();
            }
        }

        protected override void CreateROIVM()
        {
            // The editor works on the setting's ROI and the current record, and lists the All and
            // Circle region shapes; its initial visibility follows the same reference check.
            ROIVM = new AlgoROISettingViewModel(Setting, Setting.ROISetting, CurrentRecordVM, new List<System.Enum> { MatchRegion.All, MatchRegion.Circle }) { IsVisible = IsROIVMShow() };
            ROIVM.MatchRegionVM.Description = TranslateHelper.Translate("AtomImageCropping.CroppingRegion");
        }

        protected override void OnInputImageChanged()
        {
            UpdateROISetting();
        }
    }
}
