/*
 * Exposes the circle-location result of the parent's atom to the result page. UpdateResult
 * re-reads the result and raises change notifications for points, circle, center and arc, which
 * all give null until a result exists. SelectedPoint links the point list with the record's result
 * graphics by shared ID in both directions. OnSelectedPointChanged maps a picked graphic to its
 * point, and setting SelectedPoint marks the matching graphic as selected.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.CircleLocation;
using DALMELIO.Core.Geometry;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.FindFit.FindCircle
{
    public class AtomFindCircleResultPageViewModel : AtomAlgoSettingResultPageViewModel
    {
        private ResultPoint _selectedPoint;
        public AtomFindCircleResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM) : base(parent, resultRecordVM)
        {
            Description = "Atom.Algorithm2D.ResultData";

            VMType = AlgoPageViewModelType.ResultData;
        }
        public override string DataTemplateKey => "AtomAlgo.FindCircle.ResultPage.DataTemplate";


        public CircleLocationResult Result { get; private set; }

        public List<ResultPoint> Points => Result?.Points;
        public VPCircle Circle => Result?.Circle;
        public VPPoint Center => Result?.Center;
        public VPCircularArc Arc => Result?.Arc;

        public ResultPoint SelectedPoint
        {
            get => _selectedPoint;
            // For a point with ID 3, the graphic with ID 3 is selected and every other graphic is
            // cleared. A null value leaves every graphic's selection unchanged.
            set
            {
                _selectedPoint = value;
                foreach (var vm in RecordVM.ResultGraphicsVMs)
                {
                    if (_selectedPoint != null && _selectedPoint.ID == vm.ID)
                    {
                        vm.IsSelected = true;
                    }
                    else if (_selectedPoint != null)
                    {
                        vm.IsSelected = false;
                    }
                }
                RaisePropertyChanged("SelectedPoint");
            }
        }
        protected override void UpdateResult()
        {
            // The atom must derive from AtomAlgoBase. A result of any other type sets Result to
            // null, and every exposed property then gives null.
            Result = (Parent.Atom as AtomAlgoBase).Result as CircleLocationResult;
            RaisePropertyChanged("Points");
            RaisePropertyChanged("Circle");
            RaisePropertyChanged("Center");
            RaisePropertyChanged("Arc");

        }

        protected override void OnSelectedPointChanged(VPGeometryViewModel vm)
        {
            // Gives null when no result is loaded or no point shares the graphic's ID. In either
            // case the setter leaves the graphics' selection as it was.
            SelectedPoint = Points?.FirstOrDefault(x => x.ID == vm.ID);
        }
    }

}
