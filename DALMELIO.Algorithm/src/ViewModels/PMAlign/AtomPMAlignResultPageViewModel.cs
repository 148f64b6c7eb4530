/*
 * Shows the PMAlign run result as a list of matches and keeps the list selection in step with the
 * graphics on the result record. The UpdateResult override reads the atom's Result as an
 * EdgePatternResult and notifies ResultItems. When a graphic is picked on the record,
 * OnSelectedPointChanged finds the item with the same ID and assigns SelectedResult, whose setter
 * marks the matching graphic selected and the others unselected. Item IDs are the only link
 * between list entries and record graphics.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.PMAlign;
using DALMELIO.Algorithm.Wrapper.Tool.EdgePattern;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.PMAlign
{
    public class AtomPMAlignResultPageViewModel : AtomAlgoSettingResultPageViewModel
    {
        /// <summary>
        /// Holds the selected match, despite the field name.
        /// </summary>
        private EdgePatternSingleResult _selectedPoint;

        public AtomPMAlignResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM) : base(parent, resultRecordVM)
        {
            Description = "Atom.Algorithm2D.ResultData";
            VMType = AlgoPageViewModelType.ResultData;
        }
        public override string DataTemplateKey => "AtomAlgo.PMAlign.ResultPage.DataTemplate";

        /// <summary>
        /// Null until UpdateResult runs, and also when the atom's result is not an
        /// EdgePatternResult.
        /// </summary>
        public EdgePatternResult Result { get; private set; }

        /// <summary>
        /// Null, not an empty list, when there is no result.
        /// </summary>
        public List<EdgePatternSingleResult> ResultItems => Result?.Items;

        /// <summary>
        /// Returns 0 when either the result or its item list is null.
        /// </summary>
        public int Count
        {
            get
            {
                return Result != null && Result.Items != null ? Result.Items.Count : 0;
            }
        }

        public EdgePatternSingleResult SelectedResult
        {
            get
            {
                return _selectedPoint;
            }
            set
            {
                _selectedPoint = value;
                // Flags change only for a non-null selection; with graphics 1, 2 and 3, selecting
                // ID 2 sets 2 true and 1 and 3 false, while null leaves all flags as they were.
                foreach (var rgVM in RecordVM.ResultGraphicsVMs)
                {
                    if(_selectedPoint != null && _selectedPoint.ID == rgVM.ID)
                    {
                        rgVM.IsSelected = true;
                    }
                    else if(_selectedPoint != null)
                    {
                        rgVM.IsSelected = false;
                    }
                }
                RaisePropertyChanged(nameof(SelectedResult));
            }
        }

        protected override void UpdateResult()
        {
            // Both steps are as-casts, so a non-algorithm atom or another result type leaves
            // Result null.
            Result = ((Parent.Atom as AtomAlgoBase).Result as EdgePatternResult);

            RaisePropertyChanged(nameof(ResultItems));
        }

        protected override void OnSelectedPointChanged(VPGeometryViewModel vm)
        {
            // If no item has the graphic's ID, SelectedResult becomes null, which leaves the
            // graphics' selection flags unchanged.
            SelectedResult = ResultItems?.FirstOrDefault(x => x.ID == vm.ID);
        }
    }
}
