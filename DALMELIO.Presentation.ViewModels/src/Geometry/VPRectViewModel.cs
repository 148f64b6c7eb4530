/*
 * Binds a rectangle's X, Y, Width and Height to the VPRect held by the base geometry view model.
 * Setters skip unchanged values; otherwise they write to the geometry, raise PropertyChanged and
 * report a Pose change through Notify. FitToRect delegates to the geometry and re-raises the four
 * properties without calling Notify.
 */
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    public class VPRectViewModel : VPGeometryViewModel
    {
        public VPRectViewModel(VPRect rect)
            : base(rect)
        {
        }

        #region Geometry
        /// <summary>
        /// Null when Geometry is not a VPRect, which makes every property below throw.
        /// </summary>
        public VPRect Rect => Geometry as VPRect;

        /// <summary>    
        /// 得到或设置X    
        /// </summary>    
        public double X
        {
            get { return Rect.X; }
            set
            {
                // Equal values return before any notification, so a binding writing back the same
                // number triggers nothing.
                if (Rect.X == value)
                    return;
                Rect.X = value;
                RaisePropertyChanged("X");
                // PropertyChanged is raised before Notify, so bound controls update before Pose
                // listeners run.
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>    
        /// 得到或设置Y    
        /// </summary>    
        public double Y
        {
            get { return Rect.Y; }
            set
            {
                if (Rect.Y == value)
                    return;
                Rect.Y = value;
                RaisePropertyChanged("Y");
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>    
        /// 得到或设置Width    
        /// </summary>    
        public double Width
        {
            get { return Rect.Width; }
            set
            {
                if (Rect.Width == value)
                    return;
                Rect.Width = value;
                RaisePropertyChanged("Width");
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>    
        /// 得到或设置Height    
        /// </summary>    
        public double Height
        {
            get { return Rect.Height; }
            set
            {
                if (Rect.Height == value)
                    return;
                Rect.Height = value;
                RaisePropertyChanged("Height");
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// Bound controls refresh through PropertyChanged only; no Pose notification is sent from
        /// here.
        /// </summary>
        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            Rect.FitToRect(rect, transformFormPixel);
            RaisePropertyChanged("X");
            RaisePropertyChanged("Y");
            RaisePropertyChanged("Width");
            RaisePropertyChanged("Height");
        }
        #endregion
    }
}
