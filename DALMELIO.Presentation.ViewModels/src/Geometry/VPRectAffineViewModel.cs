/*
 * Exposes an affine rectangle's center, size, rotation, skew and arrow flag as bindable properties
 * over the geometry held by the base view model. Each setter writes straight into the
 * VPRectAffine, raises PropertyChanged and then calls Notify with the Pose change mode, in that
 * order. FitToRect lets the geometry fit itself to a rectangle and then raises PropertyChanged for
 * the six shape properties so bindings read them again.
 */
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    public class VPRectAffineViewModel : VPGeometryViewModel
	{
        public VPRectAffineViewModel(VPRectAffine rectAffine)
            : base(rectAffine)
        {
        }

        #region Geometry

        /// <summary>
        /// Casts the base Geometry with as, so it is null when the base holds another geometry
        /// type, and every property below would then throw NullReferenceException.
        /// </summary>
        public VPRectAffine RectAffine => Geometry as VPRectAffine;

        /// <summary>    
        /// 得到或设置中心点X    
        /// </summary>    
        public double CenterX
        {
            get { return RectAffine.CenterX; }
            set
            {
                // Exact equality check: writing back an unchanged value, for example from a
                // binding, raises no PropertyChanged and sends no Pose notification.
                if (RectAffine.CenterX == value)
                    return;
                RectAffine.CenterX = value;
                RaisePropertyChanged("CenterX");
                // Notify runs after PropertyChanged, so bound text already shows the new value
                // when listeners for the Pose change react.
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>    
        /// 获取或设置中心点Y    
        /// </summary>    
        public double CenterY
        {
            get { return RectAffine.CenterY; }
            set
            {
                if (RectAffine.CenterY == value)
                    return;
                RectAffine.CenterY = value;
                RaisePropertyChanged("CenterY");
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>    
        /// 得到或设置Width    
        /// </summary>    
        public double Width
        {
            get { return RectAffine.Width; }
            set
            {
                if (RectAffine.Width == value)
                    return;
                RectAffine.Width = value;
                RaisePropertyChanged("Width");
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>    
        /// 得到或设置Height    
        /// </summary>    
        public double Height
        {
            get { return RectAffine.Height; }
            set
            {
                if (RectAffine.Height == value)
                    return;
                RectAffine.Height = value;
                RaisePropertyChanged("Height");
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>    
        /// 获取或设置旋转    
        /// </summary>    
        public double Rotation
        {
            get { return RectAffine.Rotation; }
            set
            {
                if (RectAffine.Rotation == value)
                    return;
                RectAffine.Rotation = value;
                RaisePropertyChanged("Rotation");
                // Rotation and skew are reported with the same Pose mode as position and size, so
                // listeners cannot tell which property changed from the mode alone.
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>    
        /// 获取或设置倾斜    
        /// </summary>    
        public double Skew
        {
            get { return RectAffine.Skew; }
            set
            {
                if (RectAffine.Skew == value)
                    return;
                RectAffine.Skew = value;
                RaisePropertyChanged("Skew");
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>    
        /// 获取或设置是否显示箭头    
        /// </summary>    
        public bool IsShowArrow
        {
            get { return RectAffine.IsShowArrow; }
            set
            {
                if (RectAffine.IsShowArrow == value)
                    return;
                // The arrow flag is reported with the Pose change mode too, like the shape values.
                RectAffine.IsShowArrow = value;
                RaisePropertyChanged("IsShowArrow");
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// Only PropertyChanged is raised after fitting; Notify is not called, and IsShowArrow is
        /// not among the re-raised properties.
        /// </summary>
        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            RectAffine.FitToRect(rect, transformFormPixel);
            RaisePropertyChanged("CenterX");
            RaisePropertyChanged("CenterY");
            RaisePropertyChanged("Width");
            RaisePropertyChanged("Height");
            RaisePropertyChanged("Rotation");
            RaisePropertyChanged("Skew");
        }
        #endregion
    }
}
