/*
 * Shows a line-fit result on the right-hand result page. UpdateResult reads the result from the
 * parent's AtomPowerLine and copies its references into a new PowerLineResult. It then raises
 * change notifications for every property derived from it. Until that first update, Result is
 * null, so the getters return null and the length returns 0. SelectedPoint matches the chosen
 * point to the record's result graphics by ID.
 */
using System.Collections.Generic;
using DALMELIO.Algorithm;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.PowerLine.Models;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.PowerLine.ViewModels
{
    /// <summary>
    /// 直线提取右侧结果页面ViewModel
    /// </summary>
    public class AtomPowerLineResultPageViewModel : AtomAlgoSettingResultPageViewModel
    {
        /// <summary>
        /// The base keeps the parent and the record view model; this page only sets its description
        /// key and marks itself as a Result page.
        /// </summary>
        public AtomPowerLineResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM)
            : base(parent, resultRecordVM)
        {
            Description = "Atom.Algorithm2D.ResultData";
            VMType =AlgoPageViewModelType.Result;
        }

        /// <summary>
        /// Backing field, written only by the SelectedPoint setter.
        /// </summary>
        private ResultPoint _selectedPoint;

        #region 参数
        /// <summary>
        /// Assigned only in UpdateResult, which creates a new instance each time it finds a valid
        /// atom result.
        /// </summary>
        public PowerLineResult Result { get; private set; }

        /// <summary>
        /// Returns the same list held by the atom's result, because UpdateResult assigns the
        /// reference without copying it.
        /// </summary>
        public List<ResultPoint> Points { get { return Result?.Points; } }
        public VPLine Line
        {
            get { return Result?.Line; }
        }
        public VPLineSegment LineSegment
        {
            get { return Result?.Segment; }
        }

        public VPPoint CenterPoint
        {
            get { return Result?.CenterPoint; }
        }
        public VPPoint StartPoint
        {
            get { return Result?.StartPoint; }
        }
        public VPPoint EndPoint
        {
            get { return Result?.EndPoint; }
        }
        public double LineSegmentLength
        {
            get
            {
                if (Result == null) return 0;
                // Segment cannot be null here because the PowerLineResult setter chain never
                // stores a null segment from ConfigResult; the length comes straight from that
                // segment.
                return Result.Segment.GetLength();
            }
        }
        /// <summary>
        /// A new VPPoint is built on every read from the segment's MidX and MidY, so each
        /// notification yields a fresh object.
        /// </summary>
        public VPPoint MidPoint
        {
            get
            {
                if (Result != null) return new VPPoint(Result.Segment.MidX, Result.Segment.MidY);
                else return null;
            }
        }
       

     
        /// <summary>
        /// Example: selecting a point with ID 3 among graphics with IDs 1, 2 and 3 leaves only
        /// graphic 3 selected.
        /// </summary>
        public ResultPoint SelectedPoint
        {
            get { return _selectedPoint; }
            set
            {
                _selectedPoint = value;
                // A null selection leaves every graphic's selection state unchanged rather than
                // clearing it.
                foreach (var gvm in RecordVM.ResultGraphicsVMs)
                {
                    if (_selectedPoint != null && _selectedPoint.ID == gvm.ID)
                    {
                        gvm.IsSelected = true;
                    }
                    else if(_selectedPoint != null)
                    {
                        gvm.IsSelected = false;
                    }
                   
                }
                // Raised on every set, even when the same point is assigned again.
                RaisePropertyChanged("SelectedPoint");
            }
        }
        #endregion
        #region 方法
        /// <summary>
        /// 更新结果数据
        /// </summary>
        protected override void UpdateResult()
        {
            // A snapshot wrapper is built, but the geometry objects are shared with the atom's
            // result; only the Points list is copied, not its items.
            var r = ((this.Parent.Atom as AtomPowerLine).Result as PowerLineResult);
            // If the atom's result is missing or is not a PowerLineResult, the previous Result and
            // its bindings stay as they were.
            if (r == null) return;
            Result = new PowerLineResult();
            Result.Line = r.Line;
            Result.Points= r.Points;
            Result.Segment= r.Segment;
            Result.CenterPoint = r.CenterPoint;
            Result.StartPoint = r.StartPoint;
            Result.EndPoint = r.EndPoint;
            // Points is raised so bindings to Points show the new list.
            RaisePropertyChanged("Points");
            // MidPoint and LineSegmentLength have no setters and are derived from Segment, so they
            // must be raised explicitly to refresh.
            RaisePropertyChanged("Line");
            RaisePropertyChanged("LineSegment");
            RaisePropertyChanged("MidPoint");
            RaisePropertyChanged("LineSegmentLength");
            RaisePropertyChanged("CenterPoint");
            RaisePropertyChanged("StartPoint");
            RaisePropertyChanged("EndPoint");
        }
        #endregion
        #region 重写

        /// <summary>
        /// 页面的数据绑定Key
        /// </summary>
        public override string DataTemplateKey => "AtomAlgo.PowerLine.ResultPage.DataTemplate";
        #endregion
    }
}
