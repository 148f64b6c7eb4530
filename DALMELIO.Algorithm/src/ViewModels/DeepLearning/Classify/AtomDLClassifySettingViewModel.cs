/*
 * Assembles the settings screen for a classification atom. It creates the parameter and result
 * pages and adds a show-result checkbox to the inherited graphics page. The pages are listed as
 * ROI, parameters, result and graphics, followed by the operator run result page, and the screen
 * opens on the ROI page.
 */
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.DeepLearning;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.DeepLearning.Classify
{
    public class AtomDLClassifySettingViewModel : AtomDLSettingViewModelBase
    {
        //是否在图像上显示分类结果
        public CheckBoxHeaderViewModel IsShowClassifyResult { get; set; }

        public AtomDLClassifySettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            AtomDLClassifySetting setting = atom.Setting as AtomDLClassifySetting;

            _paremeterPageVM = new AtomDLClassifyParamPageViewModel(this, setting);
            _resultPageVM = new AtomDLClassifyResultPageViewModel(this, ResultRecordVM);

            IsShowClassifyResult = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowDetectionResultLable"
               , (x) => { setting.ShowClassifyResult = x; UpdateResultRecord(); }
               , () => setting.ShowClassifyResult);

            _showGraphicPageVM.ResultGraphicItems.Add(IsShowClassifyResult);

            PageVMs.Add(_roiPageVM);
            PageVMs.Add(_paremeterPageVM);
            PageVMs.Add(_resultPageVM);
            PageVMs.Add(_showGraphicPageVM);
            AddOperatorRunResultPageToPages();

            SelectedPageVM = _roiPageVM;
        }
    }
}
