/*
 * Edits the reference-points input of a plane estimator. Three setting editors write the point
 * input mode, the surface position mode and the point radius into MySetting, and each write is
 * passed on to two point collections. Both collections are built from the same atom and record
 * view model. Only one of them, picked by the input mode, is exposed as
 * SelectedPointsCollectionVM, and only its geometry is shown. OnClean releases the editors and
 * both collections, then drops the selection.
 */
using System;
using DALMELIO.Algorithm.Wrapper.Tool.PlaneEstimator;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Tools3D.PlaneEstimator
{
    /// <summary>
    /// Atom拟合平面RoiMode:参考点ViewModel
    /// </summary>
    public class AtomPlaneEstimator_RefPointsModeViewModel : AtomPlaneEstimatorInputModeViewModelBase
    {
        public override string DataTemplateKey => "AtomAlgo.PlaneEstimator.RoiMode.RefPoints.DataTemplate";
        public AtomAlgoSettingViewModelBase SettingVM { get; private set; }

        #region Property

        /// <summary>
        /// 输入点方式
        /// </summary>
        public EnumSettableChoiceHeaderViewModel PointsInputModeVM { get; set; }

        /// <summary>
        /// 表面点位置方式
        /// </summary>
        public EnumSettableChoiceHeaderViewModel EstimatorFromPointParamVM { get; set; }

        /// <summary>
        /// 点半径
        /// </summary>
        public NumbericInputTextBoxHeaderViewModel<double> PixelRadiusVM { get; set; }

        private PointsCollectionViewModelBase _selectedPointsCollectionVM;
        public PointsCollectionViewModelBase SelectedPointsCollectionVM
        {
            get => _selectedPointsCollectionVM;
            set
            {
                _selectedPointsCollectionVM = value;
                RaisePropertyChanged(nameof(SelectedPointsCollectionVM));
            }
        }

        /// <summary>
        /// 输入点集合集合
        /// </summary>
        public InputPointsCollectionViewModel InputPointsCollectionVM { get; set; }

        /// <summary>
        /// 参考点集合
        /// </summary>
        public ReferencePointCollectionViewModel ReferencePointCollectionVM { get; set; }

        #endregion

        public AtomPlaneEstimator_RefPointsModeViewModel(IAtom atom, AtomAlgoSettingViewModelBase settingVM, VPRecordViewModel recordVM) : base(atom, recordVM)
        {
            SettingVM = settingVM;

            // The setter stores the chosen mode and then picks the matching collection again. The
            // getter reads the stored mode back, so the editor shows the current setting.
            PointsInputModeVM = new EnumSettableChoiceHeaderViewModel("Atom.Tools3D.PlaneEstimator.RefPointsModeViewModel.PointsInputModeVM",
                typeof(PointsInputMode),
                x =>
                {
                    MySetting.InputMode = (PointsInputMode)x;

                    UpdateSelectedPointsCollectionVM();
                },
                () => (MySetting.InputMode));

            EstimatorFromPointParamVM = new EnumSettableChoiceHeaderViewModel("Atom.Tools3D.PlaneEstimator.RefPointsModeViewModel.EstimatorFromPointParamVM",
                typeof(EstimatorFromPointParam),
                x =>
                {
                    MySetting.FromPointParam = (EstimatorFromPointParam)x;

                    // The mode goes to both collections, not only the selected one, so the hidden
                    // collection is already in step when the input mode switches to it.
                    InputPointsCollectionVM.ChangePintMode(MySetting.FromPointParam);

                    ReferencePointCollectionVM.ChangePintMode(MySetting.FromPointParam);
                },
                () => MySetting.FromPointParam);

            // The value can be zero or more, with a step of 0.5 and two decimals, so 1.5 steps to
            // 2.00. Each change resizes the point regions of both collections.
            PixelRadiusVM = new NumbericInputTextBoxHeaderViewModel<double>(
                "Atom.Tools3D.PlaneEstimator.RefPointsModeViewModel.PixelRadiusVM",
                x => 
                { 
                    MySetting.PixelRadius = x;

                    SetPointRegionsWidth();
                },
                () => MySetting.PixelRadius
                )
            { MaxValue = Double.MaxValue, MinValue = 0, Increasement = 0.5, NumberOfDigits = 2 };

            // UpdateSelectedPointsCollectionVM must run after both collections exist, because it
            // reads both of them.
            InputPointsCollectionVM = new InputPointsCollectionViewModel(atom, recordVM);
            ReferencePointCollectionVM = new ReferencePointCollectionViewModel(atom, recordVM);

            UpdateSelectedPointsCollectionVM();
        }

        protected override void OnClean()
        {
            base.OnClean();

            PointsInputModeVM.Clean();
            EstimatorFromPointParamVM.Clean();
            PixelRadiusVM.Clean();

            InputPointsCollectionVM.Clean();
            ReferencePointCollectionVM.Clean();

            // Setting the property to null raises PropertyChanged, so bound views drop the
            // collection.
            SelectedPointsCollectionVM = null;
        }

        /// <summary>
        /// 更新选中点集合
        /// </summary>
        private void UpdateSelectedPointsCollectionVM()
        {
            // Only InputXY and ReferencePoint are mapped. Any other value leaves the previous
            // selection in place.
            switch (MySetting.InputMode)
            {
                case PointsInputMode.InputXY:
                    SelectedPointsCollectionVM = InputPointsCollectionVM;
                    break;
                case PointsInputMode.ReferencePoint:
                    SelectedPointsCollectionVM = ReferencePointCollectionVM;
                    break;
            }

            // Passing true hides every point of both collections and then shows the newly selected
            // one. The surface mode is then applied again to both collections.
            SetGeometryVisibility(true);
            InputPointsCollectionVM.ChangePintMode(MySetting.FromPointParam);
            ReferencePointCollectionVM.ChangePintMode(MySetting.FromPointParam);

        }

        private void SetPointRegionsWidth()
        {
            InputPointsCollectionVM.ChangePointRegionVmWidth(MySetting.PixelRadius);
            ReferencePointCollectionVM.ChangePointRegionVmWidth(MySetting.PixelRadius);
        }

        /// <summary>
        /// Every item geometry is hidden first, so a false argument leaves nothing drawn. A true
        /// argument then shows only the selected collection, which must not be null at that point.
        /// </summary>
        public override void SetGeometryVisibility(bool isVisible)
        {
            InputPointsCollectionVM.SetItemGeometryVisiblity(false);
            ReferencePointCollectionVM.SetItemGeometryVisiblity(false);

            if (isVisible)
            {
                SelectedPointsCollectionVM.SetItemGeometryVisiblity(isVisible);
            }

        }

    }
}
