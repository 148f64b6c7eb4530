/*
 * Presents an affine rectangle reference as six editable items (centre X and Y, width, height,
 * rotation, skew) paired with a drawn affine rectangle. Each item's handler either refreshes
 * whether the shape may be dragged or copies that one value onto the drawing. UpdateToRefGeometry
 * copies the drawing back into every value not bound to a reference. UpdateToGeometry pushes all
 * six item values onto the drawing. Each field has its own reentry flag, and a separate flag
 * guards the write-back; any single referenced value locks dragging for the whole shape.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;

namespace DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry
{
    public class RefRectAffineViewModel : RefGeometryViewModel
    {
        /// <summary>
        /// One flag per field, so while one field is being written to the drawing, changes for the
        /// other fields are still handled.
        /// </summary>
        private bool _isRefChangingX;
        private bool _isRefChangingY;
        private bool _isRefChangingWidth;
        private bool _isRefChangingHeight;
        private bool _isRefChangingRotation;
        private bool _isRefChangingSkew;
        /// <summary>
        /// Used only by UpdateToRefGeometry, so a nested write-back call made while it runs returns
        /// at once.
        /// </summary>
        private bool _isGeometryChanging;

        public RefRectAffineViewModel(IAtom atom, RefRectAffine refRectAffine)
            : base(atom, refRectAffine)
        {
        }

        /// <summary>
        /// Null when the stored geometry is another type; the constructor takes a RefRectAffine, so
        /// the cast normally succeeds.
        /// </summary>
        public RefRectAffine RefRectAffine => RefGeometry as RefRectAffine;

        public VPRectAffineViewModel RectAffineVM => GeometryVM as VPRectAffineViewModel;

        /// <summary>
        /// Each item is created in InitializeSettingItems and is null until then, which OnClean and
        /// UpdateToGeometry rely on having happened.
        /// </summary>
        public RefItemControlViewModel CenterXVM { get; private set; }

        public RefItemControlViewModel CenterYVM { get; private set; }

        public RefItemControlViewModel WidthVM { get; private set; }

        public RefItemControlViewModel HeightVM { get; private set; }

        public RefItemControlViewModel RotationVM { get; private set; }

        public RefItemControlViewModel SkewVM { get; private set; }

        #region 配置项相关方法

        /// <summary>
        /// Items appear in the order CenterX, CenterY, Width, Height, Rotation, Skew, all with
        /// three decimals and a no-drag tip chosen once from each value's reference mode.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            CenterXVM = new AtomRefItemControlViewModel(Atom, Setting, RefRectAffine.CenterX)
            {
                DecimalDigit = 3,
                Description = @"Atom.Algorithm2D.CenterX",
                Tip = RefRectAffine.CenterX.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            CenterXVM.RefItemChanged += CenterXChanged;
            Items.Add(CenterXVM);

            CenterYVM = new AtomRefItemControlViewModel(Atom, Setting, RefRectAffine.CenterY)
            {
                DecimalDigit = 3,
                Description = @"Atom.Algorithm2D.CenterY",
                Tip = RefRectAffine.CenterY.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            CenterYVM.RefItemChanged += CenterYChanged;
            Items.Add(CenterYVM);

            // Width and Height are the only items given a MinValue, 0.0; this code sets no lower
            // bound for position, rotation or skew.
            WidthVM = new AtomRefItemControlViewModel(Atom, Setting, RefRectAffine.Width)
            {
                DecimalDigit = 3,
                MinValue = 0.0,
                Description = @"Atom.Algorithm2D.Width",
                Tip = RefRectAffine.Width.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            WidthVM.RefItemChanged += WidthChanged;
            Items.Add(WidthVM);

            HeightVM = new AtomRefItemControlViewModel(Atom, Setting, RefRectAffine.Height)
            {
                DecimalDigit = 3,
                MinValue = 0.0,
                Description = @"Atom.Algorithm2D.Height",
                Tip = RefRectAffine.Height.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            HeightVM.RefItemChanged += HeightChanged;
            Items.Add(HeightVM);

            RotationVM = new AtomRefItemControlViewModel(Atom, Setting, RefRectAffine.Rotation)
            {
                DecimalDigit = 3,
                Description = @"Atom.Algorithm2D.Rotate",
                Tip = RefRectAffine.Rotation.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            RotationVM.RefItemChanged += RotationChanged;
            Items.Add(RotationVM);

            SkewVM = new AtomRefItemControlViewModel(Atom, Setting, RefRectAffine.Skew)
            {
                DecimalDigit = 3,
                Description = @"Atom.Algorithm2D.Skew",
                Tip = RefRectAffine.Skew.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            SkewVM.RefItemChanged += SkewChanged;
            Items.Add(SkewVM);
        }

        /// <summary>
        /// A Ref change recomputes EnableEditROI from all six values. A Value change copies only
        /// this value, e.g. a CenterX of 120.5 moves the drawn centre X to 120.5 and leaves the
        /// other five untouched.
        /// </summary>
        private void CenterXChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingX)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Ref:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    _isRefChangingX = true;
                    RectAffineVM.CenterX = Convert.ToDouble(CenterXVM.Value);
                    _isRefChangingX = false;
                    break;
            }
        }

        private void CenterYChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingY)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Ref:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    _isRefChangingY = true;
                    RectAffineVM.CenterY = Convert.ToDouble(CenterYVM.Value);
                    _isRefChangingY = false;
                    break;
            }
        }

        private void WidthChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingWidth)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Ref:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    _isRefChangingWidth = true;
                    RectAffineVM.Width = Convert.ToDouble(WidthVM.Value);
                    _isRefChangingWidth = false;
                    break;
            }
        }

        private void HeightChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingHeight)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Ref:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    _isRefChangingHeight = true;
                    RectAffineVM.Height = Convert.ToDouble(HeightVM.Value);
                    _isRefChangingHeight = false;
                    break;
            }
        }

        /// <summary>
        /// Same structure as the other handlers; only RectAffineVM.Rotation is written, under its
        /// own flag.
        /// </summary>
        private void RotationChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingRotation)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Ref:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    _isRefChangingRotation = true;
                    RectAffineVM.Rotation = Convert.ToDouble(RotationVM.Value);
                    _isRefChangingRotation = false;
                    break;
            }
        }

        /// <summary>
        /// Skew follows the same pattern; in Ref mode it can lock dragging of the whole rectangle
        /// even if the other five values are free.
        /// </summary>
        private void SkewChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingSkew)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Ref:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    _isRefChangingSkew = true;
                    RectAffineVM.Skew = Convert.ToDouble(SkewVM.Value);
                    _isRefChangingSkew = false;
                    break;
            }
        }

        #endregion 配置项相关方法

        #region 几何图形相关方法

        /// <summary>
        /// All six subscriptions are removed before base cleanup, matching the six added in
        /// InitializeSettingItems.
        /// </summary>
        protected override void OnClean()
        {
            CenterXVM.RefItemChanged -= CenterXChanged;
            CenterYVM.RefItemChanged -= CenterYChanged;
            WidthVM.RefItemChanged -= WidthChanged;
            HeightVM.RefItemChanged -= HeightChanged;
            RotationVM.RefItemChanged -= RotationChanged;
            SkewVM.RefItemChanged -= SkewChanged;
            base.OnClean();
        }

        /// <summary>
        /// The drawing starts non-editable when any of the six values is already referenced.
        /// </summary>
        protected override VPGeometryViewModel CreateGeometryViewModel()
        {
            return new VPRectAffineViewModel(RefGeometry.ToGeometry() as VPRectAffine)
            {
                EnableEditROI = !HasReference()
            };
        }

        #region 界面数据与图形数据同步

        /// <summary>
        /// The flag is held for the whole write-back, so a nested call returns early instead of
        /// starting a second pass partway through the six assignments.
        /// </summary>
        protected override void UpdateToRefGeometry()
        {
            if (_isGeometryChanging)
            {
                return;
            }

            _isGeometryChanging = true;

            // Each value is checked on its own: with only Rotation referenced, a drag still
            // updates the other five CustomValues and leaves Rotation to its reference.
            if (!Setting.ContainsReference(RefRectAffine.CenterX))
            {
                RefRectAffine.CenterX.CustomValue = RectAffineVM.CenterX;
            }
            if (!Setting.ContainsReference(RefRectAffine.CenterY))
            {
                RefRectAffine.CenterY.CustomValue = RectAffineVM.CenterY;
            }
            if (!Setting.ContainsReference(RefRectAffine.Width))
            {
                RefRectAffine.Width.CustomValue = RectAffineVM.Width;
            }
            if (!Setting.ContainsReference(RefRectAffine.Height))
            {
                RefRectAffine.Height.CustomValue = RectAffineVM.Height;
            }
            if (!Setting.ContainsReference(RefRectAffine.Rotation))
            {
                RefRectAffine.Rotation.CustomValue = RectAffineVM.Rotation;
            }
            if (!Setting.ContainsReference(RefRectAffine.Skew))
            {
                RefRectAffine.Skew.CustomValue = RectAffineVM.Skew;
            }

            // Reset only on the normal path; an exception from one of the assignments above would
            // leave the flag set.
            _isGeometryChanging = false;
        }

        /// <summary>
        /// Pushes all six values in fixed order, without reentry flags; any null item value is
        /// converted to 0.0.
        /// </summary>
        protected override void UpdateToGeometry()
        {
            RectAffineVM.CenterX = Convert.ToDouble(CenterXVM.Value);
            RectAffineVM.CenterY = Convert.ToDouble(CenterYVM.Value);
            RectAffineVM.Width = Convert.ToDouble(WidthVM.Value);
            RectAffineVM.Height = Convert.ToDouble(HeightVM.Value);
            RectAffineVM.Rotation = Convert.ToDouble(RotationVM.Value);
            RectAffineVM.Skew = Convert.ToDouble(SkewVM.Value);
        }

        /// <summary>
        /// True as soon as one of the twelve checks holds; e.g. Skew alone in reference mode is
        /// enough to lock dragging of the whole shape.
        /// </summary>
        protected override bool HasReference()
        {
            return Setting.ContainsReference(RefRectAffine.CenterX) ||
                RefRectAffine.CenterX.IsReferenceMode ||
                Setting.ContainsReference(RefRectAffine.CenterY) ||
                RefRectAffine.CenterY.IsReferenceMode ||
                Setting.ContainsReference(RefRectAffine.Width) ||
                RefRectAffine.Width.IsReferenceMode ||
                Setting.ContainsReference(RefRectAffine.Height) ||
                RefRectAffine.Height.IsReferenceMode ||
                Setting.ContainsReference(RefRectAffine.Rotation) ||
                RefRectAffine.Rotation.IsReferenceMode ||
                Setting.ContainsReference(RefRectAffine.Skew) ||
                RefRectAffine.Skew.IsReferenceMode;
        }

        #endregion 界面数据与图形数据同步

        #endregion 几何图形相关方法
    }
}
