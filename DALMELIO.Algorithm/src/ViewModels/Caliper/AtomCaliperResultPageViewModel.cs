/*
 * Shows caliper results. UpdateResult pulls the current result from the parent's atom and
 * announces the derived list and count. Selection is kept in step both ways with the result
 * graphics by matching IDs.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Wrapper.Tool.Caliper;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;


namespace DALMELIO.Algorithm.ViewModels.Caliper
{
    public class AtomCaliperResultPageViewModel : AtomAlgoSettingResultPageViewModel
    {

        private CaliperSingleResult _selectedResult;

        public AtomCaliperResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM) : base(parent, resultRecordVM)
        {
            Description = "Atom.Algorithm2D.ResultData";
            VMType = AlgoPageViewModelType.ResultData;
            
        }
        public override string DataTemplateKey => "AtomAlgo.Caliper.ResultPage.DataTemplate";
        public CaliperResult Result { get; private set; }

        public List<CaliperSingleResult> ResultItems => Result?.Items;
        public int Count => Result?.Items?.Count ?? 0;

        /// <summary>
        /// Setting a result marks the graphic with the same ID as selected and clears all the
        /// others; setting null leaves every graphic's flag as it was.
        /// </summary>
        public CaliperSingleResult SelectedResult {
            get { return _selectedResult; }
            set
            {
                _selectedResult = value;
                foreach (var item in RecordVM.ResultGraphicsVMs)
                {
                    if (_selectedResult!= null && _selectedResult.ID ==item.ID)
                    {
                        item.IsSelected = true;
                    }
                    else
                    {
                        if (_selectedResult != null)
                            item.IsSelected = false;
                    }
                }
                RaisePropertyChanged(nameof(SelectedResult));
            }
        }

        protected override void UpdateResult()
        {
            // The as casts give null when the atom's result is not a CaliperResult; ResultItems
            // and Count then fall back to null and 0.
            Result = (Parent.Atom as AtomAlgoBase).Result as CaliperResult;
            RaisePropertyChanged(nameof(ResultItems));
            RaisePropertyChanged(nameof(Count));
        }

        protected override void OnSelectedPointChanged(VPGeometryViewModel vm)
        {
            // Clicking a graphic selects the first result with its ID, or null when nothing
            // matches or there is no result.
            SelectedResult = ResultItems ?.FirstOrDefault(x=>x.ID == vm.ID);
        }



    }
}
