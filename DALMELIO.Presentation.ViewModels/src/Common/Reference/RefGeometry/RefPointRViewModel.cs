/*
 * Extends the point reference view model with a rotation value. A rotation item is added after the
 * X and Y items and kept in step with the drawn point's rotation in both directions. Rotation also
 * counts among the values that lock ROI dragging. Boolean flags are raised around each write, so a
 * nested call into the same path returns early.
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
    public class RefPointRViewModel : RefPointViewModel
    {
        /// <summary>
        /// True only while RotationChanged copies the item value to the drawing; a change raised
        /// during that copy is ignored.
        /// </summary>
        private bool _isRefChangingRotation;
        private bool _isGeometryChanging;

        public RefPointRViewModel(IAtom atom, DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefPointR refPoint)
            : base(atom, refPoint)
        {
        }

        /// <summary>
        /// Null if the stored geometry is not a RefPointR; the constructor accepts only a
        /// RefPointR, so the cast normally succeeds.
        /// </summary>
        public DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefPointR RefPointR => RefGeometry as DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefPointR;

        public VPPointRViewModel PointRVM => GeometryVM as VPPointRViewModel;

        public RefItemControlViewModel RotationVM { get; private set; }

        #region 配置项相关方法

        /// <summary>
        /// The base call adds X and Y first, so the item order is X, Y, Rotation.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            // The no-drag tip is chosen once, from the rotation's reference mode at creation; this
            // code does not refresh it later.
            RotationVM = new AtomRefItemControlViewModel(Atom, Setting, RefPointR.Rotation)
            {
                DecimalDigit = 3,
                Description = @"Atom.Algorithm2D.Rotation",
                Tip = RefPointR.Rotation.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            RotationVM.RefItemChanged += RotationChanged;
            Items.Add(RotationVM);
        }

        /// <summary>
        /// Handles the rotation item's change events, mirroring the X and Y handlers of the base
        /// class.
        /// </summary>
        private void RotationChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingRotation)
            {
                return;
            }

            // A Ref change re-evaluates whether the ROI may be edited. A Value change copies the
            // number to the drawing, e.g. an item value of 45 sets PointRVM.Rotation to 45.0.
            switch (mode)
            {
                case RefChangeMode.Ref:
                    GeometryVM.EnableEditROI = !HasReference();
                    break;
                case RefChangeMode.Value:
                    _isRefChangingRotation = true;
                    PointRVM.Rotation = Convert.ToDouble(RotationVM.Value);
                    _isRefChangingRotation = false;
                    break;
            }
        }

        #endregion 配置项相关方法

        #region 几何图形相关方法

        protected override void OnClean()
        {
            RotationVM.RefItemChanged -= RotationChanged;
            base.OnClean();
        }

        /// <summary>
        /// The drawn point starts editable only when none of X, Y or Rotation is referenced.
        /// </summary>
        protected override VPGeometryViewModel CreateGeometryViewModel()
        {
            return new VPPointRViewModel(RefGeometry.ToGeometry() as VPPointR)
            {
                EnableEditROI = !HasReference()
            };
        }

        #region 界面数据与图形数据同步

        /// <summary>
        /// After the base copies X and Y, rotation is written back only when the setting holds no
        /// reference for it, so a dragged rotation never overwrites a referenced one.
        /// </summary>
        protected override void UpdateToRefGeometry()
        {
            base.UpdateToRefGeometry();
            if (!Setting.ContainsReference(RefPointR.Rotation))
            {
                RefPointR.Rotation.CustomValue = PointRVM.Rotation;
            }
        }

        /// <summary>
        /// The base copies X and Y first; the flag guards only the rotation copy, which turns a
        /// null item value into 0.0.
        /// </summary>
        protected override void UpdateToGeometry()
        {
            base.UpdateToGeometry();
            if (_isGeometryChanging)
            {
                return;
            }

            _isGeometryChanging = true;
            PointRVM.Rotation = Convert.ToDouble(RotationVM.Value);
            _isGeometryChanging = false;
        }

        /// <summary>
        /// Any one of the three values being referenced in the setting or in reference mode is
        /// enough to disable ROI editing.
        /// </summary>
        protected override bool HasReference()
        {
            return Setting.ContainsReference(RefPointR.X) ||
                RefPointR.X.IsReferenceMode ||
                Setting.ContainsReference(RefPointR.Y) ||
                RefPointR.Y.IsReferenceMode ||
                Setting.ContainsReference(RefPointR.Rotation) ||
                RefPointR.Rotation.IsReferenceMode;
        }

        #endregion 界面数据与图形数据同步

        #endregion 几何图形相关方法
    }
}
