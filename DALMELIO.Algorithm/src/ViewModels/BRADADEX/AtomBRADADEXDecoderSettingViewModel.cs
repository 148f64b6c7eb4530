/*
 * Assembles the decoder's setting dialog from its pages: ROI, parameters, results, graphic display
 * and run result. It selects the first page and fills the display page with checkboxes that write
 * show flags into the setting and redraw the result record. The ROI editor is shown only while the
 * setting references its own input image, and that visibility is rechecked whenever the input
 * image changes.
 */
namespace DALMELIO.Algorithm.ViewModels.BRADADEX
{
    using DALMELIO.Algorithm.Models;
    using DALMELIO.Algorithm.Models.BRADADEX;
    using DALMELIO.Presentation.ViewModels.AtomSetting;
    using DALMELIO.Presentation.ViewModels.Property;
    using System.Linq;
    using DALMELIO.Presentation.ViewModels.Common;
    using System.Collections.Generic;
    using DALMELIO.Services.Zalnovio;

    public class AtomBRADADEXDecoderSettingViewModel : AtomAlgoSettingViewModelBase
    {
        #region private field

        /// <summary>
        /// Recast on every access, so it follows whatever Setting currently holds and is null if
        /// that holds another type.
        /// </summary>
        private AtomBRADADEXDecoderSetting _setting => this.Setting as AtomBRADADEXDecoderSetting;

        #endregion

        /// <summary>
        /// Gets the dialog window size.
        /// </summary>
        public override AtomSettingWindowSize WindowSize
        {
            get { return AtomSettingWindowSize.BigSize; }
        }


        /// <summary>
        /// 初始化 <see cref="AtomBRADADEXDecoderSettingViewModel"/> 类的新实例。
        /// </summary>
        /// <param name="atom">目标视觉算法实例。</param>
        public AtomBRADADEXDecoderSettingViewModel(AtomAlgoBase atom)
            : base(atom)
        {
            // Pages are added in display order. The parameter page reads Setting in its
            // constructor, so the base constructor must already have set it.
            this.PageVMs.Add(new AtomAlgoSettingROIPageViewModel(this));
            
            
            this.PageVMs.Add(new AtomBRADADEXDecoderParamPageViewModel(this));
            this.PageVMs.Add(new AtomBRADADEXDecoderResultPageViewModel(this, this.ResultRecordVM));


            AtomAlgoSettingShowGraphicPageViewModel showpageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
            this.PageVMs.Add(showpageVM);

            this.AddOperatorRunResultPageToPages();

            // First() selects the ROI page added above.
            this.SelectedPageVM = this.PageVMs.First();

            // Each display checkbox stores its flag in the setting and calls UpdateResultRecord,
            // so the graphics redraw immediately.
            showpageVM.ROIItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowFindArea",
                x => 
                {
                    this._setting.ShowSearchRegion = x;
                    this.UpdateResultRecord();
                }, 
                () => this._setting.ShowSearchRegion));

            showpageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowCodeCenter",
                            x =>
                            {
                                this._setting.ShowCodeCenter = x;
                                this.UpdateResultRecord();
                            },
                            () => this._setting.ShowCodeCenter));
            showpageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowCodeContent",
                            x =>
                            {
                                this._setting.ShowCodeContent = x;
                                this.UpdateResultRecord();
                            },
                            () => this._setting.ShowCodeContent));
            showpageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowCodeRect",
                            x =>
                            {
                                this._setting.ShowCodeRect = x;
                                this.UpdateResultRecord();
                            },
                            () => this._setting.ShowCodeRect));

        }

        #region 方法

        /// <summary>
        /// 清除算法设定窗口虚拟机。
        /// </summary>
        protected override void OnClean()
        {
            // Every page gets Clean, which for the parameter page detaches its handlers, before
            // the base cleanup runs.
            foreach (var item in this.PageVMs)
            {
                item?.Clean();
            }
            base.OnClean();
        }

        public bool IsROIVMShow()
        {
            // True when the setting holds a reference to its current input image.
            return this.Setting.ContainsReference(this.Setting.InputImage);
        }

        private void UpdateROISetting()
        {
            // ROIVM may not exist yet, in which case the visibility is set only when CreateROIVM
            // builds it.
            if (ROIVM != null)
            {
                ROIVM.IsVisible = IsROIVMShow();
            }
        }

        protected override void CreateROIVM()
        {
            // The ROI editor is built over the setting's ROISetting and the current record with an
            // empty choice list, and its initial visibility comes from IsROIVMShow.
            var RoiChoiceItems = new List<System.Enum>();

            this.ROIVM = new AlgoROISettingViewModel(_setting,
                this._setting.ROISetting,
                this.CurrentRecordVM,
                RoiChoiceItems,
                false)
            {
                IsVisible = IsROIVMShow()
            };
        }

        /// <summary>
        /// A new input image can change whether the setting references it, so the ROI editor's
        /// visibility is recomputed here.
        /// </summary>
        protected override void OnInputImageChanged()
        {
            this.UpdateROISetting();
        }

        #endregion
    }
}
