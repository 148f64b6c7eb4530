/*
 * Presents one reference point pair as a bindable row by wrapping each RefItem<VPPoint> in an
 * AtomRefItemControlViewModel built from the atom and its setting. The owning page reaches the
 * items through SrcPoint.RefItem and DstPoint.RefItem, and cleaning the row cleans both controls
 * and sets those properties to null.
 */
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.Algorithm.ViewModels.Calibration.NPoint
{
    public class RefPointPairViewModel : ViewModel
    {
        private int _index;
        private AtomRefItemControlViewModel _srcPoint;
        private AtomRefItemControlViewModel _dstPont;

        public RefPointPairViewModel(DALMELIO.Models.Base.Specific.Procedure.IAtom atom, int index, RefItem<VPPoint> srcPoint, RefItem<VPPoint> dstPoint)
        {
            _index = index;
            // Both controls are bound to atom.Setting, the setting of the atom passed in.
            _srcPoint = new AtomRefItemControlViewModel(atom, atom.Setting, srcPoint);
            _dstPont = new AtomRefItemControlViewModel(atom, atom.Setting, dstPoint);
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

        public AtomRefItemControlViewModel SrcPoint
        {
            get => _srcPoint;
            set
            {
                _srcPoint = value;
                RaisePropertyChanged(nameof(SrcPoint));
            }
        }

        public AtomRefItemControlViewModel DstPoint
        {
            get => _dstPont;
            set
            {
                _dstPont = value;
                RaisePropertyChanged(nameof(DstPoint));
            }
        }

        /// <summary>
        /// Once this runs, SrcPoint and DstPoint are null, so callers must read any RefItem before
        /// cleaning; the null checks make a repeated clean skip the controls, and clearing each
        /// property also raises PropertyChanged.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            if (SrcPoint != null)
            {
                SrcPoint.Clean();
                SrcPoint = null;
            }
            if (DstPoint != null)
            {
                DstPoint.Clean();
                DstPoint = null;
            }
        }


    }
}
