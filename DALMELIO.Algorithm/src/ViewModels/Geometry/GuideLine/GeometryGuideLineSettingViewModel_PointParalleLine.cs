/*
 * Options for a guide line through a point, parallel to a line. When the given setting is a
 * point-parallel setting, it builds checkboxes for the result line, the input point and the input
 * line, and adds them to the parent's graphic page list. It also builds reference editors for the
 * point and the line. Each checkbox writes its flag to the setting and then refreshes the parent's
 * result record.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.GuideLine
{
    public class GeometryGuideLineSettingViewModel_PointParalleLine : GeometryGuideLineSettingBaseViewModel
    {
        public GeometryPointParalleLineSetting Setting_PointParalleLine { get; set; }

        
        /// <summary>
        /// 参考数据 点
        /// </summary>
        public GeometryRefInputControlViewModel RefPointViewModel { get; set; }


        /// <summary>
        /// 输入数据 线
        /// </summary>
        public GeometryRefInputControlViewModel RefLineViewModel { get; set; }



        public CheckBoxHeaderViewModel ShowInputPointVM { get; set; }


        public CheckBoxHeaderViewModel ShowInputLineVM { get; set; }

         

        /// <summary>
        /// InitRefItems has already run from the base constructor by the time this empty body
        /// executes.
        /// </summary>
        public GeometryGuideLineSettingViewModel_PointParalleLine(AtomGeometryGuideLineSettingViewModel viewModelInput, GeometryGuideLineSettingBase GuideLineSettingInput) : base(viewModelInput, GuideLineSettingInput)
        {
        }

        /// <summary>
        /// Releases the two reference editors and the two checkboxes declared here before the base
        /// releases the result-line checkbox.
        /// </summary>
        protected override void OnClean()
        {

            RefPointViewModel.Clean();
            RefLineViewModel.Clean();

            ShowInputPointVM.Clean();
            ShowInputLineVM.Clean();
            base.OnClean();
        }

        public override void InitRefItems()
        {
            // Only a point-parallel setting is handled; any other type leaves the properties built
            // below null.
            if (_GuideLineSettingInput is GeometryPointParalleLineSetting setting_PointParalleLine)
            {
                Setting_PointParalleLine = setting_PointParalleLine;
                
                //是否显示结果线
                ShownGuideLineVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryGuideLine.ShowResultLine",
                v =>
                {
                    setting_PointParalleLine.ShowResultLine = v;
                    ViewModelInput.UpdateResultRecord();
                },
                 () => setting_PointParalleLine.ShowResultLine);


                //显示输入点
                ShowInputPointVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryGuideLine.ShowInputPoint",
                    v =>
                    {
                        // Same pattern as the other checkboxes: store the flag, then refresh so
                        // the record uses it.
                        setting_PointParalleLine.ShowInputPoint = v;
                        ViewModelInput.UpdateResultRecord();
                    },
                     () => setting_PointParalleLine.ShowInputPoint);


                //显示输入线
                ShowInputLineVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryGuideLine.ShowInputLine",
                    v =>
                    {
                        setting_PointParalleLine.ShowInputLine = v;
                        ViewModelInput.UpdateResultRecord();
                    },
                     () => setting_PointParalleLine.ShowInputLine);


                //添加到显示的元素中
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShownGuideLineVM);
                // Added after the result line, so the list reads result line, point, line.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputPointVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputLineVM);

                // The point and line editors use the same algorithm and algorithm setting; they
                // are told apart by RefPoint versus RefLine and by their translated titles.
                RefPointViewModel = new GeometryRefInputControlViewModel(
                    setting_PointParalleLine._atomAlgo,
                    setting_PointParalleLine._atomAlgoSetting,
                    setting_PointParalleLine.RefPoint)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Point")
                };
                RefLineViewModel = new GeometryRefInputControlViewModel(
                    setting_PointParalleLine._atomAlgo,
                     setting_PointParalleLine._atomAlgoSetting,
                     setting_PointParalleLine.RefLine)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Line")
                };
            }
        }
    }
}
