/*
 * Builds the base-setting page of the distance algorithm, where the user picks which pair of
 * geometries to measure between. A choice header bound to GeometryDistanceType reads and writes
 * SelectedGeometryDistanceType on the setting shared with the parent. The constructor and every
 * later choice go through InitCreationVM. That method stores the type, cleans the old per-type
 * view model, clears the parent's result graphic items and builds the matching per-type view
 * model. It then refreshes the parent's run-result page items and notifies the view of the swap.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Distance
{
    public class AtomGeometryDistanceSettingPageViewModel : AtomAlgoSettingPageCommonViewModel
    {
        /// <summary>
        /// This is the same object the parent view model holds in its _setting, so a type written
        /// here can also be seen through the parent.
        /// </summary>
        public AtomSettingGeometryDistance setting;
        /// <summary>
        /// This is null if the parent is not an AtomGeometryDistanceSettingViewModel.
        /// InitCreationVM and CreateCreationVM use it without a check, so the page must be built
        /// with that parent type.
        /// </summary>
        public readonly AtomGeometryDistanceSettingViewModel parentVM;

        public override string DataTemplateKey
        {
            get { return "AtomAlgo.Geometry.DistanceSetting.DataTemplate"; }
        }

        public EnumSettableChoiceHeaderViewModel GeometryTypeSelectorVM { get; set; }
        /// <summary>
        /// This property is replaced on every type change. The auto-property raises nothing itself,
        /// so the view sees the new instance only through the RaisePropertyChanged call in
        /// InitCreationVM.
        /// </summary>
        public GeometryDistanceSettingBaseViewModel GemotryDistanceSettingVM { get; set; }

        public AtomGeometryDistanceSettingPageViewModel(AtomAlgoSettingViewModelBase parent, AtomSettingGeometryDistance _setting, AlgoPageViewModelType vmType) :
            base(parent, vmType)
        {
            this.Description = "Atom.Algorithm2D.BaseSetting";
            setting = _setting;
            parentVM = parent as AtomGeometryDistanceSettingViewModel;
            // The first lambda runs when the user picks a type and rebuilds the per-type view
            // model. The second returns the stored type, so the header shows the current choice.
            GeometryTypeSelectorVM = new EnumSettableChoiceHeaderViewModel(
                TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistanceType"), typeof(GeometryDistanceType), x =>
                    {
                        this.InitCreationVM((GeometryDistanceType)x);
                    },
                    () =>
                    {
                        return setting.SelectedGeometryDistanceType;
                    });

            // The parent's ShowGraphicPageVM must already exist here, because CreateCreationVM
            // clears its items. The parent view model creates that page before it creates this
            // one.
            InitCreationVM(setting.SelectedGeometryDistanceType);
        }

        void InitCreationVM(GeometryDistanceType type)
        {
            setting.SelectedGeometryDistanceType = type;
            // This uses a null-conditional call because on the first call, from the constructor,
            // there is no earlier view model to clean.
            this.GemotryDistanceSettingVM?.Clean();
            this.GemotryDistanceSettingVM = CreateCreationVM(type);
            parentVM.UpdateOperatorRunResultPageItems();

            RaisePropertyChanged("GemotryDistanceSettingVM");
        }

        GeometryDistanceSettingBaseViewModel CreateCreationVM(GeometryDistanceType type)
        {
            // This removes the toggles that belong to the previously selected type, so they do not
            // stay listed next to those of the new type.
            this.parentVM.ShowGraphicPageVM.ResultGraphicItems.Clear();
            GeometryDistanceSettingBaseViewModel geocreate = null;
            // Each listed enum value maps to one per-type view model, and all of them get the same
            // parent and the result of GetCurrentGeometrySetting. For example, Point2Circle builds
            // the point-to-circle view model.
            switch (type)
            {
                case GeometryDistanceType.Point2Point:
                    geocreate = new GeometryDistanceSettingViewModel_PointToPoint(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryDistanceType.Point2Segment:
                    geocreate = new GeometryDistanceSettingViewModel_PointToSegment(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryDistanceType.Point2Line:
                    geocreate = new GeometryDistanceSettingViewModel_PointToLine(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryDistanceType.Point2Circle:
                    geocreate = new GeometryDistanceSettingViewModel_PointToCircle(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryDistanceType.Point2Ellipse:
                    geocreate = new GeometryDistanceSettingViewModel_PointToEllipse(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryDistanceType.Segment2Segment:
                    geocreate = new GeometryDistanceSettingViewModel_SegmentToSegment(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryDistanceType.Segment2Line:
                    geocreate = new GeometryDistanceSettingViewModel_SegmentToLine(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryDistanceType.Segment2Circle:
                    geocreate = new GeometryDistanceSettingViewModel_SegmentToCircle(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryDistanceType.Segment2Ellipse:
                    geocreate = new GeometryDistanceSettingViewModel_SegmentToEllipse(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryDistanceType.Line2Circle:
                    geocreate = new GeometryDistanceSettingViewModel_LineToCircle(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryDistanceType.Line2Ellipse:
                    geocreate = new GeometryDistanceSettingViewModel_LineToEllipse(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                case GeometryDistanceType.Circle2Circle:
                    geocreate = new GeometryDistanceSettingViewModel_CircleToCircle(parentVM, setting.GetCurrentGeometrySetting());
                    break;
                default:
                    // This throws for any value without a case, such as an integer cast to the
                    // enum. By then InitCreationVM has already stored that type and cleaned the
                    // previous view model, and the exception stops it before the property is
                    // replaced.
                    throw new ArgumentOutOfRangeException("type", type, "Unsupported GeometryDistanceType");
            }
            return geocreate;
        }
    }
}
