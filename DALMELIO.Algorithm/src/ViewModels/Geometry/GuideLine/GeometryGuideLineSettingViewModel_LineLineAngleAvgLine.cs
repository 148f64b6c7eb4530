/*
 * Options for the guide line built from the angle between two lines. When the setting given to the
 * base constructor is a line-line angle setting, it builds four display checkboxes and two
 * reference-input editors for line A and line B. Each checkbox reads its flag from the setting;
 * when changed, it writes the flag back and asks the parent editor to refresh its result record.
 * The checkboxes are also added to the parent's graphic page list, which the setting page clears
 * before this view model is made.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.GuideLine
{
    public class GeometryGuideLineSettingViewModel_LineLineAngleAvgLine : GeometryGuideLineSettingBaseViewModel
    {
        /// <summary>
        /// 参考数据集
        /// </summary>
        public GeometryLineLineAngleAvgLineSetting Setting_LineLineAngleAvgLine { get; set; }

        /// <summary>
        /// 参考数据 线1
        /// </summary>
        public GeometryRefInputControlViewModel RefLineAViewModel { get; set; }


        /// <summary>
        /// 输入数据 线2
        /// </summary>
        public GeometryRefInputControlViewModel RefLineBViewModel { get; set; }



        public CheckBoxHeaderViewModel ShowInputLineVM { get; set; }


        public CheckBoxHeaderViewModel ShowInputLineBVM { get; set; }

        public CheckBoxHeaderViewModel ShowIntersectionVM { get; set; }


        /// <summary>
        /// The body is empty because the base constructor has already run InitRefItems.
        /// </summary>
        public GeometryGuideLineSettingViewModel_LineLineAngleAvgLine(AtomGeometryGuideLineSettingViewModel viewModelInput, GeometryGuideLineSettingBase GuideLineSettingInput) : base(viewModelInput, GuideLineSettingInput)
        {
        }

        /// <summary>
        /// Cleans the reference editors and the three checkboxes declared here; the base then
        /// cleans the result-line checkbox.
        /// </summary>
        protected override void OnClean()
        {

            RefLineAViewModel.Clean();
            RefLineBViewModel.Clean();

            ShowInputLineVM.Clean();
            ShowInputLineBVM.Clean();
            ShowIntersectionVM.Clean();
            base.OnClean();
        }

        public override void InitRefItems()
        {
            // With any other setting type nothing is built and these properties stay null.
            if (_GuideLineSettingInput is GeometryLineLineAngleAvgLineSetting setting_LineLineAngleAvgLine)
            {
                // Kept typed here; _GuideLineSettingInput holds the same object under the base
                // type.
                Setting_LineLineAngleAvgLine = setting_LineLineAngleAvgLine;


                //是否显示结果线
                ShownGuideLineVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryGuideLine.ShowResultLine",
                v =>
                {
                    // Each setter writes the flag first and then refreshes the record, so the
                    // refresh sees the new value.
                    setting_LineLineAngleAvgLine.ShowResultLine = v;
                    ViewModelInput.UpdateResultRecord();
                },
                 () => setting_LineLineAngleAvgLine.ShowResultLine);

                //显示输入线A
                ShowInputLineVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryGuideLine.ShowInputLineA",
                    v =>
                    {
                        setting_LineLineAngleAvgLine.ShowInputLine = v;
                        ViewModelInput.UpdateResultRecord();
                    },
                     () => setting_LineLineAngleAvgLine.ShowInputLine);


                //显示输入线B
                ShowInputLineBVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryGuideLine.ShowInputLineB",
                    v =>
                    {
                        setting_LineLineAngleAvgLine.ShowInputLineB = v;
                        ViewModelInput.UpdateResultRecord();
                    },
                     () => setting_LineLineAngleAvgLine.ShowInputLineB);

                //显示交点
                ShowIntersectionVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowIntersection",
                      v =>
                      {
                          setting_LineLineAngleAvgLine.ShowIntersection = v;
                          ViewModelInput.UpdateResultRecord();
                      },
                      () => setting_LineLineAngleAvgLine.ShowIntersection);


                //添加到显示的元素中
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShownGuideLineVM);
                // The list order follows the Add calls: result line, line A, line B, intersection.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputLineVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputLineBVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowIntersectionVM);

                // Both editors share the setting's algorithm and algorithm setting; they differ
                // only in which reference they edit, RefLineA or RefLineB, and in their translated
                // titles.
                RefLineAViewModel = new GeometryRefInputControlViewModel(
                    setting_LineLineAngleAvgLine._atomAlgo, 
                    setting_LineLineAngleAvgLine._atomAlgoSetting, 
                    setting_LineLineAngleAvgLine.RefLineA)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.LineLine.Line1")//线1
                };
                RefLineBViewModel = new GeometryRefInputControlViewModel(
                    setting_LineLineAngleAvgLine._atomAlgo,
                     setting_LineLineAngleAvgLine._atomAlgoSetting, 
                     setting_LineLineAngleAvgLine.RefLineB)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.LineLine.Line2")//线2
                };
            }
        }
    }
}
