/*
 * Exposes the latest line-location result of the owning atom to a result page. UpdateResult pulls
 * the result from Parent.Atom and raises change notifications for each derived property, and these
 * read through Result and give null or zero before a result exists. Point selection is kept in
 * step with the record's result graphics by matching IDs, both through SelectedPoint and through
 * OnSelectedPointChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.LineLocation;
using DALMELIO.Core.Geometry;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.FindFit.FindLine
{
    public class AtomFindLineResultPageViewModel : AtomAlgoSettingResultPageViewModel
    {
        private ResultPoint _selectedPoint;
        public AtomFindLineResultPageViewModel(AtomAlgoSettingViewModelBase parent,VPRecordViewModel resultRecordVM)
            : base(parent,resultRecordVM)
        {
            Description = "Atom.Algorithm2D.ResultData";
            VMType = AlgoPageViewModelType.ResultData;
        }
        public override string DataTemplateKey => "AtomAlgo.FindLine.ResultPage.DataTemplate";

        public LineLocationResult Result { get; private set; }
        public List<ResultPoint> Points => Result?.Points;

        public VPLine Line => Result?.Line;
        public VPLineSegment LineSegment => Result?.LineSegment;
        /// <summary>
        /// Euclidean length computed from the segment's start and end coordinates. For example,
        /// (0,0) to (3,4) gives sqrt(9+16) = 5. Returns 0 when no result has been loaded.
        /// </summary>
        public double LineSegmentLength
        {
            get
            {
                if (Result == null)
                {
                    return 0;
                }
                return Math.Pow((Math.Pow(Result.LineSegment.EndX - Result.LineSegment.StartX, 2) + Math.Pow(Result.LineSegment.EndY - Result.LineSegment.StartY, 2)), 0.5);
            }
        }
        public VPPoint MidPoint => Result?.MidPoint;
        public ResultPoint SelectedPoint
        {
            get => _selectedPoint;
            set
            {
                _selectedPoint = value;
                // Marks only the graphic whose ID equals the selected point's ID. When the new
                // value is null, every graphic keeps its current IsSelected state.
                foreach (var item in RecordVM.ResultGraphicsVMs)
                {
                    if (_selectedPoint != null && _selectedPoint.ID == item.ID)
                        item.IsSelected = true;
                    else if (_selectedPoint != null)
                        item.IsSelected = false;
                }
                RaisePropertyChanged("SelectedPoint");
            }
        }
        protected override void UpdateResult()
        {
            // The second cast makes Result null when the atom's result is not a
            // LineLocationResult, so the dependent properties then report null or zero.
            Result = (Parent.Atom as AtomAlgoBase).Result as LineLocationResult;
            RaisePropertyChanged("Points");
            RaisePropertyChanged("Line");
            RaisePropertyChanged("LineSegment");
            RaisePropertyChanged("MidPoint");
            RaisePropertyChanged("LineSegmentLength");
        }

        /// <summary>
        /// Maps a graphic picked in the view back to the point with the same ID. With no match, or
        /// no points, the result is null, and the setter then leaves graphic selection unchanged.
        /// </summary>
        protected override void OnSelectedPointChanged(VPGeometryViewModel vm)
        {
            SelectedPoint = Points?.FirstOrDefault(x => x.ID == vm.ID);
        }
    }
}
