/*
 * Presents a reference point as two editable items, X and Y, paired with a drawn point. A
 * reference change on either item recomputes whether the point may be dragged, and a value change
 * copies the number onto the drawing. UpdateToRefGeometry copies the drawn coordinates back into
 * unreferenced values, and UpdateToGeometry copies both item values onto the drawing. Per-axis
 * flags make a nested change on the same axis return early.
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
    public class RefPointViewModel : RefGeometryViewModel
    {
        /// <summary>
        /// Each flag is true only while its handler writes to PointVM, so a change on the same axis
        /// raised during that write is ignored; the other axis is unaffected.
        /// </summary>
        private bool _isRefChangingX;
        private bool _isRefChangingY;

        public RefPointViewModel(IAtom atom, DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefPoint refPoint)
            : base(atom, refPoint)
        {
        }

        public DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefPoint RefPoint => RefGeometry as DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefPoint;

        public VPPointViewModel PointVM => GeometryVM as VPPointViewModel;

        public RefItemControlViewModel XVM { get; private set; }

        public RefItemControlViewModel YVM { get; private set; }

        #region 配置项相关方法

        /// <summary>
        /// Items are added in the order X then Y, each shown with three decimals and a no-drag tip
        /// only if already in reference mode.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            XVM = new AtomRefItemControlViewModel(Atom, Setting, RefPoint.X)
            {
                DecimalDigit = 3,
                Description = @"Atom.Algorithm2D.X",
                Tip = RefPoint.X.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            XVM.RefItemChanged += XChanged;
            Items.Add(XVM);

            YVM = new AtomRefItemControlViewModel(Atom, Setting, RefPoint.Y)
            {
                DecimalDigit = 3,
                Description = @"Atom.Algorithm2D.Y",
                Tip = RefPoint.Y.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            YVM.RefItemChanged += YChanged;
            Items.Add(YVM);
        }

        private void XChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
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
                    PointVM.X = Convert.ToDouble(XVM.Value);
                    _isRefChangingX = false;
                    break;
            }
        }

        /// <summary>
        /// Same pattern as XChanged, writing only PointVM.Y under its own flag.
        /// </summary>
        private void YChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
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
                    PointVM.Y = Convert.ToDouble(YVM.Value);
                    _isRefChangingY = false;
                    break;
            }
        }

        #endregion 配置项相关方法

        #region 几何图形相关方法

        protected override void OnClean()
        {
            XVM.RefItemChanged -= XChanged;
            YVM.RefItemChanged -= YChanged;
            base.OnClean();
        }

        /// <summary>
        /// The point is drawn in circle mode and is editable only when neither coordinate is
        /// referenced.
        /// </summary>
        protected override VPGeometryViewModel CreateGeometryViewModel()
        {
            // Requires ToGeometry to return a VPPoint; for any other type the as-cast yields null.
            VPPoint geometry = RefGeometry.ToGeometry() as VPPoint;
            geometry.Mode = PointMode.Circle;

            return new VPPointViewModel(geometry)
            {
                EnableEditROI = !HasReference()
            };
        }

        #region 界面数据与图形数据同步

        /// <summary>
        /// Each coordinate is written back on its own: with X referenced and Y not, a drag updates
        /// only Y's CustomValue.
        /// </summary>
        protected override void UpdateToRefGeometry()
        {
            if (!Setting.ContainsReference(RefPoint.X))
            {
                RefPoint.X.CustomValue = PointVM.X;
            }
            if (!Setting.ContainsReference(RefPoint.Y))
            {
                RefPoint.Y.CustomValue = PointVM.Y;
            }
        }

        /// <summary>
        /// Copies both item values onto the drawing directly, without the reentry flags; null
        /// values become 0.0.
        /// </summary>
        protected override void UpdateToGeometry()
        {
            PointVM.X = Convert.ToDouble(XVM.Value);
            PointVM.Y = Convert.ToDouble(YVM.Value);
        }

        /// <summary>
        /// Combines the setting's reference lookup with each value's own reference mode; either one
        /// on either axis returns true.
        /// </summary>
        protected override bool HasReference()
        {
            return Setting.ContainsReference(RefPoint.X) ||
                RefPoint.X.IsReferenceMode ||
                Setting.ContainsReference(RefPoint.Y) ||
                RefPoint.Y.IsReferenceMode;
        }

        #endregion 界面数据与图形数据同步

        #endregion 几何图形相关方法
    }
}
