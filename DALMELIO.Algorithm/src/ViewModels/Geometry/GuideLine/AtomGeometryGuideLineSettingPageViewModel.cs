/*
 * Base-settings page of the guide-line algorithm. A choice header lists the guide-line types;
 * picking one stores it in the shared setting and swaps in the sub view model for that type. Each
 * swap cleans the old sub view model, clears the parent's display checkbox list and builds the new
 * sub view model, which fills that list again. A property-changed notice then lets the bound view
 * show the new sub view model.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.GuideLine
{
    public class AtomGeometryGuideLineSettingPageViewModel : AtomAlgoSettingPageCommonViewModel
    {

        /// <summary>
        /// Shared with the parent view model; the selected type and the current geometry setting
        /// are read from here and written back here.
        /// </summary>
        public AtomSettingGeometryGuideLine setting;

        public override string DataTemplateKey => "AtomAlgo.Geometry.GuideLineSetting.DataTemplate";



        //几何线类型
        public EnumSettableChoiceHeaderViewModel GeometryTypeSelectorVM { get; set; }


        public GeometryGuideLineSettingBaseViewModel GemotryGuideLineSettingVM { get; set; }


        public AtomGeometryGuideLineSettingPageViewModel(AtomAlgoSettingViewModelBase parent, AtomSettingGeometryGuideLine _setting, AlgoPageViewModelType vmType) : base(parent, vmType)
        {
            Description = "Atom.Algorithm2D.BaseSetting";
            setting = _setting;
            //几何线选项
            GeometryTypeSelectorVM = new EnumSettableChoiceHeaderViewModel(TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLineType"), typeof(GeometryGuideLineType), v => {
                InitCreationVM((GeometryGuideLineType)v);
            }, () => setting.SelectedGeometryGuideLineType);

            // Builds the sub view model for the type already stored in the setting, so the page
            // has one before any choice is made.
            InitCreationVM(setting.SelectedGeometryGuideLineType);

        }

        private void InitCreationVM(GeometryGuideLineType type)
        {
            setting.SelectedGeometryGuideLineType = type;
            // Null on the first call; the old view model is cleaned before its replacement is
            // built.
            GemotryGuideLineSettingVM?.Clean();
            GemotryGuideLineSettingVM = CreateCreationVM(type);
            RaisePropertyChanged("GemotryGuideLineSettingVM");
        }

        private GeometryGuideLineSettingBaseViewModel CreateCreationVM(GeometryGuideLineType type)
        {
            // The cast relies on Parent being the guide-line setting view model, whose graphic
            // page receives the new view model's checkboxes.
            AtomGeometryGuideLineSettingViewModel vm = Parent as AtomGeometryGuideLineSettingViewModel;
            //初始化时清空已添加的ROI
            vm.ShowGraphicPageVM.ResultGraphicItems.Clear();

            GeometryGuideLineSettingBaseViewModel createVM = null;
            // Each listed type gets its own view model over the same
            // setting.GetCurrentGeometrySetting() object; any type not listed here throws
            // ArgumentOutOfRangeException instead of leaving the page empty.
            switch (type)
            {
                case GeometryGuideLineType.LineLineAngleAvgLine:
                    createVM =  new GeometryGuideLineSettingViewModel_LineLineAngleAvgLine(vm, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryGuideLineType.PointParalleLine:
                    createVM = new GeometryGuideLineSettingViewModel_PointParalleLine(vm, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryGuideLineType.PointPerpendicularLine:
                    createVM = new GeometryGuideLineSettingViewModel_PointPerpendicularLine(vm, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryGuideLineType.SegmentPerpendicularBisector:
                    createVM = new GeometryGuideLineSettingViewModel_SegmentVerticalBisectorLine(vm, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryGuideLineType.SegmentsCenterLine:
                    createVM = new GeometryGuideLineSettingViewModel_SegmentsCenterLine(vm, setting.GetCurrentGeometrySetting());
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, "Unsupported GeometryGuideLineType");
            }
            return createVM;
        }

      
       

    }
}
