/*
 * Base class for deep-learning atom setting windows. The constructor builds the ROI page and a
 * graphics page holding a search-region checkbox, and subscribes to the ROI setting's match-region
 * changes. Any change of match region or of the referenced geometry sets the atom's ParamsChanged.
 * ROI visibility follows the input image reference. OnClean cleans every page and detaches both
 * handlers before the base cleanup.
 */
using System.Collections.Generic;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.DeepLearning;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.DeepLearning
{
    /// <summary>
    /// 深度学习设置界面ViewModel基类
    /// Deeping learning setting's ViewModelBase
    /// </summary>
    public abstract class AtomDLSettingViewModelBase : AtomAlgoSettingViewModelBase
    {
        public AtomAlgoSettingPageViewModel _roiPageVM;
        public AtomAlgoSettingPageViewModel _paremeterPageVM;
        public AtomAlgoSettingResultPageViewModel _resultPageVM;
        public AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.FourParamsPage;

        /// <summary>深度学习模块设置 </summary>
        public AtomDLSettingBase Setting => (AtomDLSettingBase)base.Setting;

        public AtomDLBase Atom => (AtomDLBase)base.Atom;

        #region 属性
        /// <summary> ROI 是否可见</summary>
        public CheckBoxHeaderViewModel IsShowSearchRegion { get; set; }

        #endregion

        protected override void OnClean()
        {
            foreach (var page in PageVMs)
            {
                page?.Clean();
            }
            // Handlers are removed before base.OnClean, while Setting and ROIVM are still
            // reachable.
            Setting.ROISetting.MatchRegionChanged -= ROISetting_MatchRegionChanged;
            if (ROIVM.RefGeometryVM != null)
            {
                ROIVM.RefGeometryVM.RefGeometryViewModelChanged -= RefGeometryVM_RefGeometryViewModelChanged;
            }
            base.OnClean();
        }

        /// <summary>初始化 </summary>
        public AtomDLSettingViewModelBase(AtomAlgoBase atom) : base(atom)
        {  
            _roiPageVM = new AtomAlgoSettingROIPageViewModel(this);
            // Toggling the checkbox writes ShowSearchRegion and calls UpdateResultRecord at once,
            // so the shown result follows the setting.
            IsShowSearchRegion = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowFindArea",
                (x) => { Setting.ShowSearchRegion = x; UpdateResultRecord(); },
                () => Setting.ShowSearchRegion);
            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
            _showGraphicPageVM.ROIItems.Add(IsShowSearchRegion);
            Setting.ROISetting.MatchRegionChanged += ROISetting_MatchRegionChanged;
        }

 
        /// <summary>
        /// Rehooks whichever RefGeometryVM the ROI view model holds now. Removing first keeps the
        /// handler attached only once: C# ignores removing a handler that is not attached, and a
        /// second += on the same instance would make one change fire twice.
        /// </summary>
        private void ROISetting_MatchRegionChanged(AlgoROISetting setting, MatchRegion oldValue, MatchRegion newValue)
        {
            if (ROIVM.RefGeometryVM != null)
            {
                ROIVM.RefGeometryVM.RefGeometryViewModelChanged -= RefGeometryVM_RefGeometryViewModelChanged;
                ROIVM.RefGeometryVM.RefGeometryViewModelChanged += RefGeometryVM_RefGeometryViewModelChanged;
            }
            Atom.ParamsChanged = true;
        }

        #region ROI 绘制更新

        /// <summary> 其他输入使用对应图像引用时，隐藏区域绘制 </summary>
        public bool IsROIVMShow()
        {
            // ROI drawing is visible exactly when the setting reports a reference to its input
            // image; UpdateROISetting and CreateROIVM both use this value.
            return Setting.ContainsReference(Setting.InputImage);
        }

        private void UpdateROISetting()
        {
            if (ROIVM != null)
            {
                ROIVM.IsVisible = IsROIVMShow();
            }
        }

        protected override void CreateROIVM()
        {
            // The ROI view model is bound to the current record view model and receives a list
            // holding only MatchRegion.Circle.
            ROIVM = new AlgoROISettingViewModel(Setting, Setting.ROISetting, CurrentRecordVM, new List<System.Enum>() { MatchRegion.Circle }, false)
            {
                IsVisible = IsROIVMShow()
            };
            if (ROIVM.RefGeometryVM != null)
            {
                ROIVM.RefGeometryVM.RefGeometryViewModelChanged -= RefGeometryVM_RefGeometryViewModelChanged;
                ROIVM.RefGeometryVM.RefGeometryViewModelChanged += RefGeometryVM_RefGeometryViewModelChanged;
            }
        }

        private void RefGeometryVM_RefGeometryViewModelChanged(
            RefGeometryViewModel sender, VPGemoetryChangeMode mode)
        {
            Atom.ParamsChanged = true;
        }
        #endregion


        /// <summary>
        /// A new input image can change the reference check, so ROI visibility is recomputed.
        /// </summary>
        protected override void OnInputImageChanged()
        {
            UpdateROISetting();
        }

    }
}
