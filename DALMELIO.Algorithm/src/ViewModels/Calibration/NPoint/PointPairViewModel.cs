/*
 * Presents one plain source and destination point pair as a bindable row. SrcX, SrcY, DstX and
 * DstY read and write the wrapped points directly, so edits land in the points the owning page
 * also placed in the setting lists, with no separate copy step. Index is only a display position
 * that the owner sets and renumbers after a removal.
 */
using System;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.Algorithm.ViewModels.Calibration.NPoint
{
    public class PointPairViewModel : ViewModel
    {
        /// <summary>
        /// Position of the row in its owner's list; nothing here recomputes it when other rows are
        /// removed.
        /// </summary>
        private int _index;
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
            get => _index;
            set
            {
                _index = value;
                RaisePropertyChanged(nameof(Index));
            }
        }

        public VPPoint SrcPoint => _srcPoint;

        public VPPoint DstPoint => _dstPoint;

        public double SrcX
        {
            get => _srcPoint.X;
            set
            {
                // The point is written before the notification so a bound view reads the new
                // value.
                _srcPoint.X = value;
                RaisePropertyChanged(nameof(SrcX));
            }
        }

        public double SrcY
        {
            get => _srcPoint.Y;
            set
            {
                _srcPoint.Y = value;
                RaisePropertyChanged(nameof(SrcY));
            }
        }

        public double DstX
        {
            get => _dstPoint.X;
            set
            {
                _dstPoint.X = value;
                RaisePropertyChanged(nameof(DstX));
            }
        }

        public double DstY
        {
            get => _dstPoint.Y;
            set
            {
                _dstPoint.Y = value;
                RaisePropertyChanged(nameof(DstY));
            }
        }
    }
}
