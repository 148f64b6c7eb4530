/*
 * Builds the ELClassify atom's settings dialog. Four pages are added in fixed order (ROI basic,
 * parameter, result, graphic), followed by the operator run result page, and the dialog starts on
 * the basic page. The graphic page gets two checkboxes bound to Setting flags, and each change
 * calls UpdateResultRecord at once. The ROI editor leaves out the Rect and All region shapes, and
 * it is visible only while the setting references its input image. OnClean clears the page list
 * and then cleans each page.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.ELClassify;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Algorithm.ViewModels;

namespace DALMELIO.Algorithm.ViewModels.ELClassify
{
    public class AtomELClassifySettingViewModel : AtomAlgoSettingViewModelBase
    {
        private AtomAlgoSettingROIPageViewModel _basicPageVM = null; //基础页面
        private AtomELClassifyParameterPageViewModel _parameterPageVM = null; //标定页面
        private AtomELClassifyResultPageViewModel _resultPageVM = null; //结果页面
        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM = null; //结果图形页面

        public AtomELClassifySettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            // Each page is passed this view model; the parameter page reads Atom and Atom.Setting
            // from it.
            _basicPageVM = new AtomAlgoSettingROIPageViewModel(this);
            _parameterPageVM = new AtomELClassifyParameterPageViewModel(this);
            _resultPageVM = new AtomELClassifyResultPageViewModel(this);
            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);

            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.ELClassify.ShowSearchROI",
               (v) =>
               {
                   Setting.ShowSearchRegion = v;
                   //更改后立即更新结果视图
                   UpdateResultRecord();
               },
               () =>
               {
                   return Setting.ShowSearchRegion;
               }
           ));
            _showGraphicPageVM.ResultGraphicItems.Add(new CheckBoxHeaderViewModel("Atom.ELClassify.ShowResultMark",
               (v) =>
               {
                   Setting.ShowResultMark = v;
                   //更改后立即更新结果视图
                   UpdateResultRecord();
               },
               () =>
               {
                   return Setting.ShowResultMark;
               }
           ));
            PageVMs.Add(_basicPageVM);
            PageVMs.Add(_parameterPageVM);
            PageVMs.Add(_resultPageVM);
            PageVMs.Add(_showGraphicPageVM);

            AddOperatorRunResultPageToPages();
            SelectedPageVM = _basicPageVM;
        }

        /// <summary>
        /// Hides the base Setting with a typed view. It is null if the atom's setting is not an
        /// AtomELClassifySetting.
        /// </summary>
        public AtomELClassifySetting Setting => base.Setting as AtomELClassifySetting;

        protected override void CreateROIVM()
        {
            // Keeps every MatchRegion value except Rect and All, boxed as System.Enum for the ROI
            // view model. If the enum held only Rect and All, the list would be empty.
            List<System.Enum> modes = System.Enum.GetValues(typeof(MatchRegion)).Cast<MatchRegion>().Where((e) =>
            {
                return e != MatchRegion.Rect && e != MatchRegion.All;
            }).Select(e => (System.Enum)e).ToList();
            ROIVM = new AlgoROISettingViewModel(Setting, Setting.ROISetting, this.CurrentRecordVM, modes)
            {
                IsVisible = Setting.ContainsReference(Setting.InputImage),
                AllowSelectSpaceName = true, //允许选择空间名称
            };
        }

        /// <summary>
        /// Reapplies the visibility rule from CreateROIVM whenever the input image changes.
        /// </summary>
        protected override void OnInputImageChanged()
        {
            ROIVM.IsVisible = Setting.ContainsReference(Setting.InputImage);
        }

        protected override void OnClean()
        {
            base.OnClean();
            // The list is cleared before the pages are cleaned, so nothing still holds pages that
            // are being cleaned.
            PageVMs.Clear();

            _basicPageVM.Clean();
            _parameterPageVM.Clean();
            _resultPageVM.Clean();
            _showGraphicPageVM.Clean();
        }
    }
}
