/*
 * Binds a vector's X and Y to the VPVector held by the base geometry view model. A changed value
 * is written to the geometry, raised through PropertyChanged and reported with Notify as a Pose
 * change, while equal values are ignored. FitToRect delegates to the vector and only re-raises X
 * and Y.
 */
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    public class VPVectorViewModel : VPGeometryViewModel
    {
        public VPVectorViewModel(VPVector vector)
            : base(vector)
        {
        }

        #region Geometry
        /// <summary>
        /// Null when Geometry is not a VPVector, in which case X and Y throw.
        /// </summary>
        public VPVector Vector => Geometry as VPVector;

        /// <summary>    
        /// 得到或设置X    
        /// </summary>    
        public double X
        {
            get { return Vector.X; }
            set
            {
                if (Vector.X == value)
                    return;
                Vector.X = value;
                RaisePropertyChanged("X");
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>    
        /// 得到或设置Y    
        /// </summary>    
        public double Y
        {
            get { return Vector.Y; }
            set
            {
                if (Vector.Y == value)
                    return;
                Vector.Y = value;
                RaisePropertyChanged("Y");
                Notify(VPGemoetryChangeMode.Pose);
            }
        }


        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            Vector.FitToRect(rect, transformFormPixel);
            RaisePropertyChanged("X");
            RaisePropertyChanged("Y");
        }
        #endregion
    }
}
