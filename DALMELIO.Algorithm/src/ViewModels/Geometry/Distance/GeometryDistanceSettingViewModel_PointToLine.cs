/*
 * Connects a point-to-line distance setting to its editor. InitRefItems narrows the shared setting
 * to GeometryDistancePointToLine. It creates four checkboxes that write their flag into that
 * setting and ask the parent view model to refresh its result record. These checkboxes are
 * published in the graphic page's result items, and InitRefItems then builds input controls for
 * the reference point and line. OnClean cleans those children before the base cleanup and depends
 * on InitRefItems having created them.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Distance
{
    public class GeometryDistanceSettingViewModel_PointToLine : GeometryDistanceSettingBaseViewModel
    {
        /// <summary>
        /// Set alongside the checkboxes from the same matched object. It remains null when
        /// DistanceSettingInput is not a point-to-line setting.
        /// </summary>
        public GeometryDistancePointToLine Setting_PointToLine
        {
            get;
            set;
        }

        public GeometryRefInputControlViewModel RefPointViewModel
        {
            get;
            set;
        }

        public GeometryRefInputControlViewModel RefLineViewModel
        {
            get;
            set;
        }

        public CheckBoxHeaderViewModel ShowPedalPointVM
        {
            get;
            set;
        }

        public CheckBoxHeaderViewModel ShowInputPointVM
        {
            get;
            set;
        }

        public CheckBoxHeaderViewModel ShowInputLineVM
        {
            get;
            set;
        }

        public GeometryDistanceSettingViewModel_PointToLine(AtomGeometryDistanceSettingViewModel viewModelInput,
            GeometryDistanceSettingBase distanceSettingInput) : base(viewModelInput, distanceSettingInput)
        {
        }

        /// <summary>
        /// All five properties dereferenced here come from InitRefItems, and base.OnClean runs only
        /// after they are released.
        /// </summary>
        protected override void OnClean()
        {
            RefPointViewModel.Clean();
            RefLineViewModel.Clean();
            ShowPedalPointVM.Clean();
            ShowInputPointVM.Clean();
            ShowInputLineVM.Clean();
            base.OnClean();
        }

        public override void InitRefItems()
        {
            // For any other setting type the block is skipped and the method returns with nothing
            // created.
            if (DistanceSettingInput is GeometryDistancePointToLine setting_PointToLine)
            {
                Setting_PointToLine = setting_PointToLine;
                // Each setter lambda writes to the captured local object, then calls
                // UpdateResultRecord. The getter reads from the same object, so checkbox state and
                // model stay in step without extra syncing.
                ShownDistanceVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowDistance",
                    v =>
                    {
                        setting_PointToLine.ShowDistance = v;
                        ViewModelInput.UpdateResultRecord();
                    }, () => setting_PointToLine.ShowDistance);

                // The same two-step callback repeats for the pedal-point, input-point and
                // input-line flags, each bound to its own property on the setting.
                ShowPedalPointVM =
                    new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowPedalPoint", v =>
                    {
                        setting_PointToLine.ShowPedalPoint = v;
                        ViewModelInput.UpdateResultRecord();
                    }, () => setting_PointToLine.ShowPedalPoint);

                ShowInputPointVM =
                    new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowInputPoint", v =>
                    {
                        setting_PointToLine.ShowInputPoint = v;
                        ViewModelInput.UpdateResultRecord();
                    }, () => setting_PointToLine.ShowInputPoint);

                ShowInputLineVM =
                    new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryDistance.ShowInputLine", v =>
                    {
                        setting_PointToLine.ShowInputLine = v;
                        ViewModelInput.UpdateResultRecord();
                    }, () => setting_PointToLine.ShowInputLine);

                // These four are appended in this order. Calling InitRefItems a second time adds
                // another four to the same collection.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShownDistanceVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowPedalPointVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputPointVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputLineVM);

                // The control edits setting_PointToLine.RefPoint and is labelled with the
                // translated point type.
                RefPointViewModel = new GeometryRefInputControlViewModel(setting_PointToLine._atomAlgo,
                    setting_PointToLine._atomAlgoSetting,
                    setting_PointToLine.RefPoint)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Point", true, false)
                };

                // The control is built from the same algorithm and settings pair as the point
                // control but edits RefLine.
                RefLineViewModel = new GeometryRefInputControlViewModel(setting_PointToLine._atomAlgo,
                    setting_PointToLine._atomAlgoSetting,
                    setting_PointToLine.RefLine)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Line", true, false)
                };
            }
        }
    }
}
