/*
 * Settings window for an image filter atom, with an ROI page and a parameter page, in that order;
 * the ROI page is selected on open. CreateROIVM builds the region editor with Circle as its only
 * shape. The editor is visible only while the setting references its input image, and
 * OnInputImageChanged re-evaluates this each time the input image changes.
 */
using System.Collections.Generic;
using DALMELIO.Algorithm.Models.ImageFilter;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Algorithm.Models;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Algorithm.ViewModels.ImageFilter
{
    public class AtomImageFilterSettingViewModel : AtomAlgoSettingViewModelBase
    {
        private AtomAlgoSettingPageViewModel _roiPageVM;
        private AtomAlgoSettingPageViewModel _paremeterPageVM;

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Large_1700_x_900;

        public AtomSettingImageFilter Setting => (AtomSettingImageFilter)base.Setting;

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

        public AtomImageFilterSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            _roiPageVM = new AtomAlgoSettingROIPageViewModel(this);
            PageVMs.Add(_roiPageVM);

            _paremeterPageVM = new AtomImageFilterParamPageViewModel(this);
            PageVMs.Add(_paremeterPageVM);

            // The ROI page is selected first even though the parameter page is added after it.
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
            // Unlike image cropping, only the Circle region shape is offered, and the editor keeps
            // its default label.
            ROIVM = new AlgoROISettingViewModel(Setting, Setting.ROISetting, CurrentRecordVM, new List<System.Enum> { MatchRegion.Circle }) { IsVisible = IsROIVMShow() };
        }

        protected override void OnInputImageChanged()
        {
            UpdateROISetting();
        }
    }
}
