/*
 * Manages the reference points of a plane-estimator atom: one ReferencePointItemViewModel per
 * reference point in the setting, each given the setting's point mode and region width, with the
 * region graphics drawn on the record view. Adding or deleting goes through the setting first and
 * the list second. After each change UpdateRecordDisplay removes all result graphics from the
 * record view and, if IsPointsVisible is set, adds every point's region graphics again. Point
 * change events trigger the same redraw, and handlers are detached on delete and on clean.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Models.Tools3D.PlaneEstimator;
using DALMELIO.Algorithm.Wrapper.Tool.PlaneEstimator;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Geometry;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Algorithm.ViewModels.Tools3D.PlaneEstimator
{
    public class ReferencePointCollectionViewModel : PointsCollectionViewModelBase
    {
        /// <summary>
        /// Defaults to false; set by SetItemGeometryVisiblity and read by UpdateRecordDisplay to
        /// decide whether regions are redrawn.
        /// </summary>
        public bool IsPointsVisible { get; set; }

        #region ctor
        public override string DataTemplateKey
        {
            get { return "AtomAlgo.PlaneEstimator.RefPointsMode.Reference.DataTemplate"; }
        }
        public ReferencePointCollectionViewModel(IAtom atom,VPRecordViewModel recordVM) : base(atom,recordVM)
        {
            InitPointViewModes();

        }
        protected override void OnClean()
        {
            base.OnClean();
            DisposePointViewModels();

        }
        /// <summary>
        /// Always clearing before showing keeps repeated redraws from adding the same graphics
        /// twice.
        /// </summary>
        private void UpdateRecordDisplay()
        {
            HideReferencePointItems();
            if (IsPointsVisible)
            {
                ShowReferencePointItems();
            }
        }
        #endregion

        #region AddPoint
        public override void DoDAddPoint()
        {
            // The setting creates the reference point first; the returned item is then wrapped in
            // a view model and drawn.
            var refItem=MySetting.AddReferencePoint();
            AddPointROIVM(refItem);
        }
        #endregion

        #region SetItemGeometryVisiblity
        public override void SetItemGeometryVisiblity(bool isVisible)
        {
            IsPointsVisible = isVisible;
            if (!IsPointsVisible)
            {
                HideReferencePointItems();
            }
            else
            {
                ShowReferencePointItems();
            }
        }
        #endregion

        #region Change
        public override void ChangePintMode(EstimatorFromPointParam mode)
        {
            // Every point takes the new mode, then the graphics are rebuilt so the display matches
            // it.
            Points.Foreach(x => x.SetPointMode(mode));
            UpdateRecordDisplay();
        }
        public override void ChangePointRegionVmWidth(double width)
        {
            Points.Foreach(x => x.SetRegionWidth(width));
            UpdateRecordDisplay();

        }
        #endregion

        #region Delete
        public override void DoDeletePoint()
        {
            // Only a selected ReferencePointItemViewModel is deleted; the handler is detached
            // before Clean so the cleaned point no longer triggers redraws, and the setting drops
            // the point before the list does.
            if (SelectedPoint != null)
            {
                var refPointVm = SelectedPoint as ReferencePointItemViewModel;
                if (refPointVm != null)
                {
                    refPointVm.PointItemChanged -= RefPointVM_PointItemChanged;
                    MySetting.DeleteReferencePoint(refPointVm.PointRefVM.RefItem);
                    Points.Remove(refPointVm);
                    refPointVm.Clean();
                    UpdateRecordDisplay();
                }
            }
        }

        #endregion

        #region DisplayItems
        protected override void RefPointVM_PointItemChanged(object sender, PointItemViewModelBase e)
        {
            if (e is ReferencePointItemViewModel)
            {
                UpdateRecordDisplay();
            }
        }
       
        private void ShowReferencePointItems()
        {
            Points.Foreach(x =>
            {
                ((ReferencePointItemViewModel)x).PointRegionsVM.Foreach(a => _recordVM.AddRecultGraphicVM(a));
            });
        }

        private void HideReferencePointItems()
        {
            ClearRecultGraphicVM();
        }
        /// <summary>
        /// Removes every result graphic on the record view, not only this collection's. It iterates
        /// over a copy because removing from the live collection inside foreach would throw, and
        /// also removes each geometry from the record when one is loaded.
        /// </summary>
        public void ClearRecultGraphicVM()
        {

            foreach (var item in _recordVM.ResultGraphicsVMs.Select(x => x).ToList())
            {
                _recordVM.ResultGraphicsVMs.Remove(item);
                if (_recordVM.Record != null)
                    _recordVM.Record.RemoveResultGraphic(new List<VPGeometry> { item.Geometry});
            }
        
        }
       
        #endregion

        #region MemberFunc
        private void DisposePointViewModels()
        {
            // Handlers are detached before each point is cleaned, then the list is emptied.
            foreach (var item in Points)
            {
                item.PointItemChanged -= RefPointVM_PointItemChanged;
                item.Clean();
            }
            Points.Clear();
        }
        private void InitPointViewModes()
        {
            foreach (var item in MySetting.ReferencePoints)
            {
                GenerateRefPointVM(item);
            }
            // One redraw after all points are created instead of one per point.
            UpdateRecordDisplay();
        }
        private void AddPointROIVM(RefItemBase refItem)
        {
            GenerateRefPointVM(refItem);
            UpdateRecordDisplay();

        }
        /// <summary>
        /// New points take the mode and the region width from the setting so they match the
        /// existing points.
        /// </summary>
        private void GenerateRefPointVM(RefItemBase refItem)
        {
            var refPointVM = new ReferencePointItemViewModel(refItem, MyAtom);
            refPointVM.PointItemChanged += RefPointVM_PointItemChanged;
            refPointVM.SetPointMode(MySetting.FromPointParam);
            refPointVM.SetRegionWidth(MySetting.PixelRadius);
            Points.Add(refPointVM);
        }


        #endregion

        /// <summary>
        /// Left empty: an image change does not alter the reference points.
        /// </summary>
        public override void OnImageChanged(IVPImage oldimg, IVPImage newimg)
        {
        }

    }
}
