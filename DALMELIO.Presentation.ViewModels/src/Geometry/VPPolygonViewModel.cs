/*
 * Provides bindable per-vertex editing for a VPPolygon. PolygonPointViewModel holds its own copy
 * of one point's X and Y plus its index, and writes both back to the polygon model whenever either
 * changes. VPPolygonViewModel keeps two collections of these, one for the vertices and one for the
 * resample points. The collections are built when the view model is created as an ROI and rebuilt
 * after an insert or remove. SetPoint and SetResamplePoint go through a matching wrapper when one
 * exists and write the model directly otherwise. None of these point paths call Notify.
 */
using System;
using System.Collections.ObjectModel;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    /// <summary>
    /// 一个PolygonPoint的包装类
    /// </summary>
    public class PolygonPointViewModel : ViewModel
    {
        /// <summary>
        /// These are local copies, not reads of the model. They change only through the setters
        /// below, so an edit made directly on the polygon model is not reflected here until the
        /// collection is rebuilt.
        /// </summary>
        private double _x;
        private double _y;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="vm">关联的VPPolygon</param>
        /// <param name="index">点的下标</param>
        /// <param name="x">点的X坐标</param>
        /// <param name="y">点的Y坐标</param>
        /// <param name="isResamplePoint">是否是重采样的点</param>
        public PolygonPointViewModel(VPPolygonViewModel vm, int index, double x, double y, bool isResamplePoint)
        {
            _x = x;
            _y = y;

            VM = vm;
            // Fixed at construction. It stays valid only until a vertex is inserted or removed,
            // which is why those operations rebuild the whole collection.
            Index = index;
            IsResamplePoint = isResamplePoint;
        }

        /// <summary>
        /// 关联的VPPolygon
        /// </summary>
        public VPPolygonViewModel VM { get; }

        /// <summary>
        /// 点的下标
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// 是否是重采样的点
        /// </summary>
        public bool IsResamplePoint { get; }

        /// <summary>
        /// 点的X坐标
        /// </summary>
        public double X
        {
            get => _x;
            set
            {
                if (_x == value)
                    return;

                _x = value;
                RaisePropertyChanged(nameof(X));

                // Both coordinates are written together, so the model receives the new X paired
                // with the Y this wrapper currently holds. VM.Polygon is the model itself, so this
                // does not re-enter VPPolygonViewModel.SetPoint.
                if (IsResamplePoint)
                    VM.Polygon.SetResamplePoint(Index, _x, _y);
                else
                    VM.Polygon.SetPoint(Index, _x, _y);
            }
        }

        /// <summary>
        /// 点的Y坐标
        /// </summary>
        public double Y
        {
            get => _y;
            set
            {
                if (_y == value)
                    return;

                _y = value;
                RaisePropertyChanged(nameof(Y));

                if (IsResamplePoint)
                    VM.Polygon.SetResamplePoint(Index, _x, _y);
                else
                    VM.Polygon.SetPoint(Index, _x, _y);
            }
        }
    }
    /// <summary>
    /// VPPolygon 的视图模型
    /// </summary>
    public class VPPolygonViewModel : VPGeometryViewModel
    {
        /// <summary>
        /// 构造 VPPolygon 的视图模型
        /// </summary>
        /// <param name="polygon">视图模型关联的环</param>
        /// <param name="isROI">是否是ROI</param>
        public VPPolygonViewModel(VPPolygon polygon, bool isROI = false) : base(polygon)
        {
            IsROI = isROI;

            // Non-ROI view models start with empty collections, and SetPoint then falls through to
            // writing the model directly.
            if (isROI)
            {
                UpdatePoints();
                UpdateResamplePoints();
            }
        }

        /// <summary>
        /// 关联的环
        /// </summary>
        public VPPolygon Polygon => Geometry as VPPolygon;

        /// <summary>
        /// 是否是ROI
        /// </summary>
        public bool IsROI { get; }

        /// <summary>
        /// 获取和设置点的集合
        /// </summary>
        public ObservableCollection<PolygonPointViewModel> PointVMs
        {
            get => _pointVMs;
            set
            {
                if (_pointVMs == value)
                    return;

                _pointVMs = value;
                RaisePropertyChanged(nameof(PointVMs));
            }
        }
        private ObservableCollection<PolygonPointViewModel> _pointVMs = new ObservableCollection<PolygonPointViewModel>();

        /// <summary>
        /// 获取和设置重采样点的集合
        /// </summary>
        public ObservableCollection<PolygonPointViewModel> ResamplePointVMs
        {
            get => _resamplePointVMs;
            set
            {
                if (_resamplePointVMs == value)
                    return;

                _resamplePointVMs = value;
                RaisePropertyChanged(nameof(ResamplePointVMs));
            }
        }
        private ObservableCollection<PolygonPointViewModel> _resamplePointVMs = new ObservableCollection<PolygonPointViewModel>();

        /// <inheritdoc/>
        public override void FitToRect(VPRect rect, VPTransform transformFormPixel) { }

        /// <summary>
        /// 设置指定下标的点
        /// </summary>
        /// <param name="index">指定点的下标</param>
        /// <param name="x">点的X坐标</param>
        /// <param name="y">点的Y坐标</param>
        public void SetPoint(int index, double x, double y)
        {
            // Out-of-range indexes are ignored silently rather than throwing.
            if (index < 0 || index >= Polygon.Points.Length)
                return;

            // A write of the point's current coordinates returns before touching the model or any
            // wrapper.
            if (Polygon.Points[index].X == x && Polygon.Points[index].Y == y)
                return;

            // Without a matching point view model the polygon is written directly.
            if (index >= _pointVMs.Count)
            {
                Polygon.SetPoint(index, x, y);
                return;
            }

            //更改ViewModel后会自动通知底层Geometry
            _pointVMs[index].X = x;
            // Each wrapper setter writes both coordinates, so moving (1, 1) to (3, 4) makes two
            // model writes: first (3, 1), then (3, 4). If only X differs, the Y setter returns
            // early and just one write is made.
            _pointVMs[index].Y = y;
        }

        /// <summary>
        /// 设置指定下标的点
        /// </summary>
        /// <param name="index">指定点的下标</param>
        /// <param name="x">点的 X坐标</param>
        /// <param name="y">点的 Y坐标</param>
        public void SetResamplePoint(int index, double x, double y)
        {
            // Resample points may be absent; in that case the call does nothing.
            if (Polygon.ResamplePoints == null)
                return;

            if (index < 0 || index >= Polygon.ResamplePoints.Length)
                return;

            if (Polygon.ResamplePoints[index].X == x && Polygon.ResamplePoints[index].Y == y)
                return;

            // Without a matching resample point view model the polygon is written directly.
            if (index >= _resamplePointVMs.Count)
            {
                Polygon.SetResamplePoint(index, x, y);
                return;
            }

            //更改ViewModel后会自动通知底层Geometry
            _resamplePointVMs[index].X = x;
            _resamplePointVMs[index].Y = y;
        }

        /// <summary>
        /// 在指定位置插入一个新点
        /// </summary>
        /// <param name="index">指定点的下标</param>
        /// <param name="x">点的X坐标</param>
        /// <param name="y">点的Y坐标</param>
        public void InsertPoint(int index, double x, double y)
        {
            // The model inserts first, then the wrappers are rebuilt so every index matches its
            // new position. This runs whether or not IsROI is set, so a non-ROI view model gains
            // vertex wrappers after its first insert or remove.
            Polygon.InsertPoint(index, x, y);
            UpdatePoints();
        }

        /// <summary>
        /// 移除给定下标的点
        /// </summary>
        /// <param name="index">指定点的下标</param>
        public void RemovePoint(int index)
        {
            Polygon.RemovePoint(index);
            UpdatePoints();
        }

        private void UpdatePoints()
        {
            // A new collection is built and then assigned in one step. Bindings see a single
            // PointVMs change, and the old wrappers are dropped.
            ObservableCollection<PolygonPointViewModel> pointVMs = new ObservableCollection<PolygonPointViewModel>();

            for (int i = 0; i < Polygon.Points.Length; i++)
            {
                var po = Polygon.Points[i];
                pointVMs.Add(new PolygonPointViewModel(this, i, po.X, po.Y, false));
            }

            PointVMs = pointVMs;
        }
        private void UpdateResamplePoints()
        {
            ObservableCollection<PolygonPointViewModel> pointVMs = new ObservableCollection<PolygonPointViewModel>();

            if (Polygon.ResamplePoints == null)
            {
                // An empty collection rather than null keeps bindings to ResamplePointVMs working
                // when the model has no resample points.
                ResamplePointVMs = pointVMs;
                return;
            }

            for (int i = 0; i < Polygon.ResamplePoints.Length; i++)
            {
                var po = Polygon.ResamplePoints[i];
                pointVMs.Add(new PolygonPointViewModel(this, i, po.X, po.Y, true));
            }

            ResamplePointVMs = pointVMs;
        }
    }
}
