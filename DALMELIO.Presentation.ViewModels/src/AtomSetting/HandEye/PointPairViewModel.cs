/*
 * Wraps one numbered pair of a source point and a destination point for data binding. Each
 * coordinate is its own property that writes straight into the stored VPPoint. Every setter raises
 * a change notification, even when the value is unchanged.
 */
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class PointPairViewModel : ViewModel
    {
        private int _index;
        /// <summary>
        /// Whether edits here also reach the caller's points depends on VPPoint being a class
        /// rather than a struct.
        /// </summary>
        private VPPoint _srcPoint;
        private VPPoint _dstPoint;

        public PointPairViewModel(int index, VPPoint srcPoint, VPPoint dstPoint)
        {
            _index = index;
            _srcPoint = srcPoint;
            _dstPoint = dstPoint;
        }

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                // No equality check is made, so assigning the same index still notifies.
                _index = value;
                RaisePropertyChanged(nameof(Index));
            }
        }

        public double SrcX
        {
            get
            {
                return _srcPoint.X;
            }
            set
            {
                // Only X changes; Y and the destination point are untouched, and only SrcX is
                // notified.
                _srcPoint.X = value;
                RaisePropertyChanged(nameof(SrcX));
            }
        }

        public double SrcY
        {
            get
            {
                return _srcPoint.Y;
            }
            set
            {
                _srcPoint.Y = value;
                RaisePropertyChanged(nameof(SrcY));
            }
        }

        public double DstX
        {
            get
            {
                return _dstPoint.X;
            }
            set
            {
                // The destination setters work like the source ones but on _dstPoint.
                _dstPoint.X = value;
                RaisePropertyChanged(nameof(DstX));
            }
        }

        public double DstY
        {
            get
            {
                return _dstPoint.Y;
            }
            set
            {
                _dstPoint.Y = value;
                RaisePropertyChanged(nameof(DstY));
            }
        }
    }
}
