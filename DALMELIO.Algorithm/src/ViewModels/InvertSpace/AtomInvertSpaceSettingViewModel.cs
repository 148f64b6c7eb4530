/*
 * Settings window for the invert-space operator. The constructor builds ROI, parameter, result and
 * graphic-display pages, adds all four to PageVMs and selects the ROI page. The graphic page gets
 * checkboxes for showing the unfixtured and fixtured axes; each one writes to the setting and
 * calls UpdateResultRecord so the shown result reflects the change at once. The setting-item,
 * ROI-card and input-image overrides have empty bodies, and OnClean cleans every page before the
 * base cleanup.
 */
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.InvertSpace;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Windows.Infrastructure;

namespace DALMELIO.Algorithm.ViewModels.InvertSpace
{
    /// <summary>
    /// InvertSpace算子的设置的ViewModel
    /// </summary>
    class AtomInvertSpaceSettingViewModel : AtomAlgoSettingViewModelBase
    {
        /// <summary>
        /// 创建一个AtomInvertSpaceSettingViewModel对象
        /// </summary>
        /// <param name="atom"> AtomInvertSpaceSettingViewModel算子模型</param>
        public AtomInvertSpaceSettingViewModel(AtomInvertSpace atom) : base(atom)
        {
            _roiPageVM = new AtomAlgoSettingROIPageViewModel(this);
            PageVMs.Add(_roiPageVM);
            // Passes the typed Setting, which casts base.Setting and so requires the operator's
            // setting to be an AtomInvertSpaceSetting.
            _paremeterPageVM = new AtomInvertSpaceParameterPageViewModel(this, Setting);
            PageVMs.Add(_paremeterPageVM);
            _resultPageVM = new AtomAlgoSettingResultPageViewModel(this, ResultRecordVM);
            PageVMs.Add(_resultPageVM);
            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
            // Each checkbox reads its state from the setting through the getter delegate and
            // writes it back through the setter.
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowUnfixturedAxis", v =>
            {
                Setting.ShowUnfixturedAxis = v;
                UpdateResultRecord();
            }, () => Setting.ShowUnfixturedAxis));

            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowFixturedAxis", v =>
            {
                Setting.ShowFixturedAxis = v;
                UpdateResultRecord();
            }, () => Setting.ShowFixturedAxis));
            // The graphic page is added only after both checkboxes are attached.
            PageVMs.Add(_showGraphicPageVM);
            SelectedPageVM = _roiPageVM;
        }

        /// <summary>
        /// 算子的设置
        /// </summary>
        public AtomInvertSpaceSetting Setting => (AtomInvertSpaceSetting)base.Setting;
        /// <summary>
        /// InvertSpace算子设置的ViewModel的窗口大小
        /// </summary>
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Large;
        /// <summary>
        /// 初始化所有SettingItem的ViewModel。
        /// </summary>
        protected override void InitializeSettingItems()
        {
        }
        /// <summary>
        /// 创建感兴趣区域卡控件的VM
        /// </summary>
        protected override void CreateROIVM()
        {
        }

        /// <summary>
        /// 当输入图像改变时调用
        /// </summary>
        protected override void OnInputImageChanged()
        {
        }

        /// <summary>
        /// Page references kept alongside PageVMs; the parameter page is held through its base
        /// type.
        /// </summary>
        private AtomAlgoSettingPageViewModel _roiPageVM;
        private AtomAlgoSettingPageViewModel _paremeterPageVM;
        private AtomAlgoSettingResultPageViewModel _resultPageVM;
        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;
        protected override void OnClean()
        {
            // The null-conditional call skips any null entries in PageVMs.
            foreach (var page in PageVMs)
            {
                page?.Clean();
            }

            base.OnClean();
        }
    }
}
