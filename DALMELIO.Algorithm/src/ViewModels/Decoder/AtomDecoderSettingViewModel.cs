/*
 * Builds the settings view model for a code-decoding atom: ROI, parameter, result and
 * graphic-display pages. It adds checkboxes that turn the drawn search region, code centre, code
 * content and code rectangle on or off. Each checkbox writes its flag on the AtomSettingDecoder
 * and calls UpdateResultRecord so the result graphics are redrawn. The ROI editor accepts circles
 * only and is visible only while the setting references its input image. OnInputImageChanged
 * re-evaluates that visibility.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Decoder;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Decoder
{
    public class AtomDecoderSettingViewModel : AtomAlgoSettingViewModelBase
    {
        #region 属性
        public AtomAlgoSettingPageViewModel _roiPageVM;
        public AtomAlgoSettingPageViewModel _paremeterPageVM;
        public AtomAlgoSettingResultPageViewModel _resultPageVM;
        public AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Large3;
        public CheckBoxHeaderViewModel IsShowSearchRegion { get; set; }
        public CheckBoxHeaderViewModel IsShowCodeCenter { get; set; }
        public CheckBoxHeaderViewModel IsShowCodeContent { get; set; }
        public CheckBoxHeaderViewModel IsShowCodeRect { get; set; }
        /// <summary>
        /// Null when the base setting is not an AtomSettingDecoder. The constructor's page builders
        /// and the checkbox delegates read it.
        /// </summary>
        public AtomSettingDecoder Setting => base.Setting as AtomSettingDecoder;
        protected override void OnClean()
        {
            // Pages are cleaned before the base cleanup, and null entries in PageVMs are skipped.
            foreach (var column in PageVMs)
            {
                column?.Clean();
            }
            base.OnClean();
        }
        #endregion

        #region 构造
        public AtomDecoderSettingViewModel(AtomAlgoBase atom) : base(atom)
        {

            //搜索区域
            _roiPageVM = new AtomAlgoSettingROIPageViewModel(this);
            //是否显示搜索区域
            IsShowSearchRegion = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowFindArea",
                new Action<bool>(x =>
                {
                    Setting.ShowSearchRegion = x;
                    //update result graphic properity
                    UpdateResultRecord();
                }),
                new Func<bool>(() => this.Setting.ShowSearchRegion));

            // The search-region checkbox goes into the ROI group of the graphic page. The other
            // three go into its result-graphic group.
            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
            _showGraphicPageVM.ROIItems.Add(IsShowSearchRegion);

            _paremeterPageVM = new AtomDecoderParamPageViewModel(this, this.Setting);
            // The result page is given this view model's ResultRecordVM, whose graphics it selects
            // when a decoded code is chosen.
            _resultPageVM = new AtomDecoderResultPageViewModel(this, this.ResultRecordVM);

            //是否显示识别中心
            IsShowCodeCenter = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowCodeCenter", new Action<bool>((x) =>
            {
                Setting.ShowCodeCenter = x;
                //update result graphic properity
                UpdateResultRecord();
            }), new Func<bool>(() => Setting.ShowCodeCenter));
            //是否显示识别内容
            IsShowCodeContent = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowCodeContent", new Action<bool>((x) =>
            {
                Setting.ShowCodeContent = x;
                //update result graphic properity
                UpdateResultRecord();
            }), new Func<bool>(() => Setting.ShowCodeContent));
            //是否显示识别框
            IsShowCodeRect = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowCodeRect", new Action<bool>((x) =>
            {
                Setting.ShowCodeRect = x;
                //update result graphic properity
                UpdateResultRecord();
            }), new Func<bool>(() => Setting.ShowCodeRect));

            // Added in the order rectangle, centre, content, which is their order in
            // ResultGraphicItems.
            _showGraphicPageVM.ResultGraphicItems.Add(IsShowCodeRect);
           _showGraphicPageVM.ResultGraphicItems.Add(IsShowCodeCenter);
            _showGraphicPageVM.ResultGraphicItems.Add(IsShowCodeContent);

            // PageVMs order is ROI, parameters, result, graphic display.
            // AddOperatorRunResultPageToPages runs after these four are added, and the ROI page is
            // selected first.
            PageVMs.Add(_roiPageVM);
            PageVMs.Add(_paremeterPageVM);
            PageVMs.Add(_resultPageVM);
            PageVMs.Add(_showGraphicPageVM);

            AddOperatorRunResultPageToPages();
            this.SelectedPageVM = _roiPageVM;
        }
        #endregion

        #region 方法
        public Boolean IsROIVMShow()
        {
            // True only when the setting references its InputImage. It decides whether the ROI
            // editor is visible.
            return Setting.ContainsReference(Setting.InputImage);
        }
        void UpdateROISetting()
        {
            // Does nothing while ROIVM is null.
            if (ROIVM != null)
            {
                ROIVM.IsVisible = IsROIVMShow();
            }
        }
        #endregion

        #region 事件函数
       
        protected override void CreateROIVM()
        {
            // The ROI editor is bound to Setting.ROISetting and CurrentRecordVM and allows only
            // MatchRegion.Circle.
            AlgoROISettingViewModel settingViewModel = new AlgoROISettingViewModel(this.Setting, this.Setting.ROISetting, CurrentRecordVM,
                new List<Enum>() {  MatchRegion.Circle }, false)
            {
                IsVisible = IsROIVMShow()
            };
            ROIVM = settingViewModel;
        }
        protected override void OnInputImageChanged()
        {
            UpdateROISetting();
        }
        #endregion
    }
}
