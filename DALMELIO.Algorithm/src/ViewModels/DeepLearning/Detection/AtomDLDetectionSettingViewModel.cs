/*
 * Assembles the settings screen for a detection atom. It creates the parameter and result pages
 * and adds two checkboxes, for showing result regions and labels, to the inherited graphics page.
 * The pages are ordered ROI, parameters, result and graphics, then the operator run result page,
 * with the ROI page selected first.
 */
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.DeepLearning;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.DeepLearning.Detection
{
    // 参数
    internal class AtomDLDetectionSettingViewModel : AtomDLSettingViewModelBase
    {
        //是否显示检测区域
        public CheckBoxHeaderViewModel IsShowResultRegion { get; set; }

        //是否显示标签
        public CheckBoxHeaderViewModel IsShowResultLable { get; set; }

        public AtomDLDetectionSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            AtomDLDetectionSetting setting = atom.Setting as AtomDLDetectionSetting;

            _paremeterPageVM = new AtomDLDetectionParamPageViewModel(this, setting);
            _resultPageVM = new AtomDLDetectionResultPageViewModel(this, ResultRecordVM);
            IsShowResultRegion = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowDetectionResultRegion"
               , (x) => { setting.ShowResultRegion = x; UpdateResultRecord(); }
               , () => setting.ShowResultRegion);
            IsShowResultLable = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowDetectionResultLable"
               , (x) => { setting.ShowResultLable = x; UpdateResultRecord(); }
               , () => setting.ShowResultLable);

            // The region checkbox comes before the label checkbox in the graphics page's list.
            _showGraphicPageVM.ResultGraphicItems.Add(IsShowResultRegion);
            _showGraphicPageVM.ResultGraphicItems.Add(IsShowResultLable);

            PageVMs.Add(_roiPageVM);
            PageVMs.Add(_paremeterPageVM);
            PageVMs.Add(_resultPageVM);
            PageVMs.Add(_showGraphicPageVM);
            AddOperatorRunResultPageToPages();

            SelectedPageVM = _roiPageVM;
        }
    }
}
