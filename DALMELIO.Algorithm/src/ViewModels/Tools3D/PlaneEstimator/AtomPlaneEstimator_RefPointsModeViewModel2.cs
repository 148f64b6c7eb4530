/*
 * View models for the points a plane estimator fits to. Points come in two kinds: XY regions kept
 * in the setting's InputPoints, and points derived from referenced data kept in ReferencePoints.
 * Each point item applies visibility, surface position mode, square region size and a selection
 * highlight to its geometry view models. A collection base class holds the items, the add and
 * delete commands and the selected item, and forwards mode, width and visibility calls to every
 * item. The input collection keeps the record view's ROI list and InputPoints in step when points
 * are added or deleted, or when the image changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Algorithm.Models.Tools3D.PlaneEstimator;
using DALMELIO.Algorithm.Wrapper.Tool.PlaneEstimator;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Tools3D.PlaneEstimator
{
    /// <summary>
    /// Shared base for point items. It holds the atom, the item's width and height, and an event
    /// that subclasses raise when the item's geometry has been rebuilt.
    /// </summary>
    public abstract class PointItemViewModelBase : ViewModel
    {
        /// <summary>
        /// 算法对象
        /// </summary>
        public readonly AtomPlaneEstimator MyAtom;

        public event EventHandler<PointItemViewModelBase> PointItemChanged;

        public double Width { get; set; }

        public double Height { get; set; }

        public PointItemViewModelBase(IAtom atom)
        {
            // The `as` cast gives null for any atom that is not an AtomPlaneEstimator.
            MyAtom = atom as AtomPlaneEstimator;
        }

        protected override void OnClean()
        {
            base.OnClean();
        }

        protected void RaisePointItemChanged()
        {
            // The item passes itself as both the sender and the event argument.
            PointItemChanged?.Invoke(this, this);
        }

        public abstract void SetVisibility(bool isVisible);

        public abstract void SetPointMode(EstimatorFromPointParam mode);

        public abstract void SetRegionWidth(double width);

        public abstract void SelectedGeometry(bool isSelected);

    }

    public class InputPointItemViewModel : PointItemViewModelBase
    {
        public RefPointRegion RPoint { get; private set; }
        public RefPointRegionViewModel RPointVM { get; private set; }

        /// <summary>
        /// This is null when GeometryVM is not a VPPointRegionViewModel, a case SelectedGeometry
        /// checks for.
        /// </summary>
        public VPPointRegionViewModel PointVM => RPointVM.GeometryVM as VPPointRegionViewModel;

        public InputPointItemViewModel(RefPointRegion point, IAtom atom) : base(atom)
        {
            RPoint = point;
            RPointVM = new RefPointRegionViewModel(MyAtom, point);

            // Position and size are set to take Manual data, and the width and height start from
            // the custom values already stored in the point.
            RPointVM.WidthVM.DataSourceFilter = DataSource.Manual;
            RPointVM.HeightVM.DataSourceFilter = DataSource.Manual;

            RPointVM.WidthVM.CustomValue = point.Width.CustomValue;
            RPointVM.HeightVM.CustomValue = point.Height.CustomValue;

            RPointVM.XVM.DataSourceFilter = DataSource.Manual;
            RPointVM.YVM.DataSourceFilter = DataSource.Manual;
        }


        protected override void OnClean()
        {
            base.OnClean();
            RPointVM.Clean();
        }

        public override void SetVisibility(bool isVisible)
        {
            PointVM.IsShow = isVisible;
        }

        /// <summary>
        /// OutsideSurface maps to OutSide, CenterPoint to Center and InsideSurface to InSide. Any
        /// other value leaves the region mode unchanged.
        /// </summary>
        public override void SetPointMode(EstimatorFromPointParam mode)
        {
            switch (mode)
            {
                case EstimatorFromPointParam.OutsideSurface:
                    RPointVM.Mode = PointRegionMode.OutSide;
                    break;
                case EstimatorFromPointParam.CenterPoint:
                    RPointVM.Mode = PointRegionMode.Center;
                    break;
                case EstimatorFromPointParam.InsideSurface:
                    RPointVM.Mode = PointRegionMode.InSide;
                    break;
            }
        }

        /// <summary>
        /// The region is square. One value sets the width and height of both the geometry and the
        /// item, so 3 gives a 3 by 3 region.
        /// </summary>
        public override void SetRegionWidth(double width)
        {
            PointVM.Width = width;
            PointVM.Height = width;
            Width = width;
            Height = width;
        }

        public override void SelectedGeometry(bool isSelected)
        {
            if (PointVM != null)
                PointVM.IsSelected = isSelected;
        }

    }

    /// <summary>
    /// One reference item can yield several point regions through the atom's GetItemVpPoints. These
    /// regions are rebuilt whenever the reference's source, upstream parameter or geometry space
    /// changes.
    /// </summary>
    public class ReferencePointItemViewModel : PointItemViewModelBase
    {
        public RefItemControlViewModel PointRefVM { get; set; }

        public RefItemBase PointRef { get; private set; }
        public List<VPPointRegionViewModel> PointRegionsVM { get; private set; } = new List<VPPointRegionViewModel>();

        public ReferencePointItemViewModel(RefItemBase point, IAtom atom) : base(atom)
        {
            PointRef = point;
            PointRefVM = new AtomRefItemControlViewModel(atom, atom.Setting, point);
            PointRefVM.RefItemChanged += PointRefVM_RefItemChanged;
            AtomSettingPlaneEstimator atomSetting = atom.Setting as AtomSettingPlaneEstimator;
            // The size is taken from PixelRadius before InitPointRegionsVM runs, because that
            // method copies Width and Height onto each region it creates.
            Width = atomSetting.PixelRadius;
            Height = atomSetting.PixelRadius;
            InitPointRegionsVM();
        }


        /// <summary>
        /// The old regions are cleaned before the list is rebuilt. Points are then requested for
        /// PointRef at its index in ReferencePoints, which is -1 if it is not listed. The message
        /// is ignored, and an empty result leaves no regions.
        /// </summary>
        private void InitPointRegionsVM()
        {
            AtomSettingPlaneEstimator mySetting = MyAtom.Setting as AtomSettingPlaneEstimator;
            PointRegionsVM.ForEach(x => x.Clean());
            PointRegionsVM.Clear();
            // This replaces the list object, so any reference to the previous list sees it
            // emptied, not refilled.
            PointRegionsVM = new List<VPPointRegionViewModel>();

            var ret = MyAtom.GetItemVpPoints(PointRef, mySetting.ReferencePoints.IndexOf(PointRef), out string msg);
            if (ret.Count > 0)
            {
                // Only the size is set on the new regions. Mode, visibility and selection are not
                // applied here.
                PointRegionsVM.AddRange(ret.Select(p => new VPPointRegionViewModel(p)
                {
                    Width = this.Width,
                    Height = this.Height
                }));
            }
        }

        /// <summary>
        /// Only the three listed change kinds rebuild the regions and raise PointItemChanged. Other
        /// kinds are ignored.
        /// </summary>
        private void PointRefVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            switch (mode)
            {
                case RefChangeMode.RefSource:
                case RefChangeMode.UpStreamParam:
                case RefChangeMode.GeometrySpace:
                    InitPointRegionsVM();
                    RaisePointItemChanged();
                    break;
            }
        }

        public void AddPointToRecordVM()
        {
        }


        protected override void OnClean()
        {
            base.OnClean();
            PointRegionsVM.ForEach(p => p.Clean());
            PointRefVM.Clean();
        }

        public override void SetVisibility(bool isVisible)
        {
            PointRegionsVM.ForEach(x => x.IsShow = isVisible);
        }

        /// <summary>
        /// This uses the same enum mapping as the input item, applied to every derived region.
        /// </summary>
        public override void SetPointMode(EstimatorFromPointParam mode)
        {
            switch (mode)
            {
                case EstimatorFromPointParam.OutsideSurface:
                    PointRegionsVM.ForEach(x => x.Mode = PointRegionMode.OutSide);
                    break;
                case EstimatorFromPointParam.CenterPoint:
                    PointRegionsVM.ForEach(x => x.Mode = PointRegionMode.Center);
                    break;
                case EstimatorFromPointParam.InsideSurface:
                    PointRegionsVM.ForEach(x => x.Mode = PointRegionMode.InSide);
                    break;
            }
        }

        /// <summary>
        /// Every region becomes a width by width square, and the item stores the size so later
        /// rebuilds reuse it.
        /// </summary>
        public override void SetRegionWidth(double width)
        {
            PointRegionsVM.ForEach(x =>
            {
                x.Width = width;
                x.Height = width;
            });
            Width = width;
            Height = width;
        }

        public override void SelectedGeometry(bool isSelected)
        {
            if (PointRegionsVM != null)
                PointRegionsVM.ForEach(x => x.IsSelected = isSelected);
        }

    }

    /// <summary>
    /// Base for a list of point items, with add and delete commands and the selected item. Mode,
    /// width and visibility calls go to every item, and subclasses supply the add, delete and
    /// image-change behaviour.
    /// </summary>
    public abstract class PointsCollectionViewModelBase : ViewModel
    {
        private PointItemViewModelBase selectedPoint;

        public abstract string DataTemplateKey { get; }

        public ButtonCommand AddPointCommand { get; set; }

        public ButtonCommand DeletePointCommand { get; set; }

        public ObservableCollection<PointItemViewModelBase> Points { get; set; }

        /// <summary>
        /// The previous item is unhighlighted before the new one is highlighted. Assigning null
        /// only clears the highlight.
        /// </summary>
        public PointItemViewModelBase SelectedPoint
        {
            get => selectedPoint;
            set
            {
                if (selectedPoint != null)
                {
                    selectedPoint.SelectedGeometry(false);
                }

                selectedPoint = value;
                if (selectedPoint != null)
                {
                    selectedPoint.SelectedGeometry(true);
                }
            }
        }

        /// <summary>
        /// 算法对象
        /// </summary>
        public AtomPlaneEstimator MyAtom { get; private set; }
        /// <summary>
        /// 算法设置
        /// </summary>
        public AtomSettingPlaneEstimator MySetting { get; private set; }

        /// <summary>
        /// The record view model where the point geometries are registered as ROIs.
        /// </summary>
        protected VPRecordViewModel _recordVM { get; private set; }

        public PointsCollectionViewModelBase(IAtom atom, VPRecordViewModel recordVM)
        {
            _recordVM = recordVM;
            AddPointCommand = new ButtonCommand("Atom.Tools3D.PlaneEstimator.PointsCollectionViewModelBase.AddPointCommand",
                    AddPoint)
            { Icon = IconEnum.icon_add_common };

            DeletePointCommand = new ButtonCommand("Atom.Tools3D.PlaneEstimator.PointsCollectionViewModelBase.DeletePointCommand",
                DeletePoint)
            { Icon = IconEnum.icon_delete };

            Points = new ObservableCollection<PointItemViewModelBase>();

            // The atom must be an AtomPlaneEstimator. Otherwise MyAtom is null and the next line
            // throws.
            MyAtom = atom as AtomPlaneEstimator;
            MySetting = MyAtom.Setting as AtomSettingPlaneEstimator;
        }

        protected override void OnClean()
        {
            base.OnClean();
        }

        private void DeletePoint(object obj)
        {
            DoDeletePoint();
        }

        private void AddPoint(object obj)
        {
            DoDAddPoint();
        }

        public virtual void SetItemGeometryVisiblity(bool isVisible)
        {
            Points.Foreach(x => x.SetVisibility(isVisible));
        }

        public virtual void ChangePintMode(EstimatorFromPointParam mode)
        {
            Points.Foreach(x => x.SetPointMode(mode));
        }

        public virtual void ChangePointRegionVmWidth(double width)
        {
            Points.Foreach(x => x.SetRegionWidth(width));
        }

        /// <summary>
        /// Subclasses attach this handler to each item's PointItemChanged.
        /// </summary>
        protected abstract void RefPointVM_PointItemChanged(object sender, PointItemViewModelBase e);

        public abstract void DoDeletePoint();

        public abstract void DoDAddPoint();

        public abstract void OnImageChanged(IVPImage oldimg, IVPImage newimg);

    }

    /// <summary>
    /// 输入点集合VM
    /// </summary>
    public class InputPointsCollectionViewModel : PointsCollectionViewModelBase
    {
        public override string DataTemplateKey => "AtomAlgo.PlaneEstimator.RefPointsMode.Input.DataTemplate";

        /// <summary>
        /// One item is built for each stored input point, in list order.
        /// </summary>
        public InputPointsCollectionViewModel(IAtom atom, VPRecordViewModel recordVM) : base(atom, recordVM)
        {
            foreach (RefPointRegion point in MySetting.InputPoints)
            {
                AddPointROIVM(point);
            }
        }

        /// <summary>
        /// The handler is wired and the current mode applied before the geometry is registered with
        /// the record and the item is added to Points. The region size is set from PixelRadius
        /// last.
        /// </summary>
        private void AddPointROIVM(RefPointRegion refPoint)
        {
            InputPointItemViewModel pointVM = new InputPointItemViewModel(refPoint, MyAtom);
            pointVM.PointItemChanged += RefPointVM_PointItemChanged;

            pointVM.SetPointMode(MySetting.FromPointParam);

            _recordVM.AddROIVM(pointVM.RPointVM);
            Points.Add(pointVM);
            pointVM.SetRegionWidth(MySetting.PixelRadius);
        }

        protected override void OnClean()
        {
            base.OnClean();

            foreach (PointItemViewModelBase pointItemVM in Points)
            {
                pointItemVM.PointItemChanged -= RefPointVM_PointItemChanged;
                pointItemVM.Clean();
            }
            Points.Clear();
        }

        /// <summary>
        /// Adding a point needs the referenced input image as a VPImage. Without one, a message is
        /// shown and nothing is added.
        /// </summary>
        public override void DoDAddPoint()
        {
            VPImage image = MySetting.GetReferencedData<IVPImage>(MySetting.InputImage) as VPImage;
            if (image != null)
            {
                RefPointRegion point = MySetting.AddInputPoint(image);
                AddPointROIVM(point);
            }
            else
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Info", "Please Input Image First", MessageBoxButtonEnum.OK);
            }
        }

        /// <summary>
        /// Only an InputPointItemViewModel selection is deleted. Its ROI, its setting entry and its
        /// item are all removed.
        /// </summary>
        public override void DoDeletePoint()
        {
            if (SelectedPoint != null)
            {
                InputPointItemViewModel point = SelectedPoint as InputPointItemViewModel;
                if (point != null)
                {
                    DeletePointVm(point);
                    Points.Remove(point);
                }

            }

        }

        /// <summary>
        /// The ROI is removed from the record by the point's ID, when the record has one. The point
        /// is then deleted from InputPoints before the item is cleaned.
        /// </summary>
        private void DeletePointVm(InputPointItemViewModel pointVM)
        {
            RefGeometryViewModel refVM = _recordVM.GetROIVM(pointVM.RPoint.ID);
            if (refVM != null)
            {
                _recordVM.RemoveROIVM(refVM);
            }
            MySetting.DeleteInputPoint(pointVM.RPoint);
            pointVM.Clean();
        }

        /// <summary>
        /// Every item is removed from the record and the setting, and the list is cleared
        /// afterwards. The cast holds because AddPointROIVM only adds InputPointItemViewModel
        /// items.
        /// </summary>
        public void ClearAllPoints()
        {
            Points.Foreach(x => DeletePointVm((InputPointItemViewModel)x));
            Points.Clear();
        }

        protected override void RefPointVM_PointItemChanged(object sender, PointItemViewModelBase e)
        {
        }

        /// <summary>
        /// The input points are re-expressed for a new image. Their ROIs are removed and the items
        /// dropped. Each stored point is then mapped from its own space to Pixel with the old
        /// image's transform, and from Pixel to Current with the new image's transform. The mapped
        /// values are written back, and an item is built again for each point.
        /// </summary>
        public override void OnImageChanged(IVPImage oldimg, IVPImage newimg)
        {
            foreach (InputPointItemViewModel item in Points)
            {
                RefGeometryViewModel refVM = _recordVM.GetROIVM(item.RPoint.ID);
                if (refVM != null)
                {
                    _recordVM.RemoveROIVM(refVM);
                }
            }

            // The loop below creates fresh items from the setting.
            Points.Clear();

            foreach (RefPointRegion point in MySetting.InputPoints)
            {
                var fromTransform = oldimg.GetTransform(point.SpaceName, "Pixel");
                var toTransform = newimg.GetTransform("Pixel", "Current");
                VPPointRegion geoInCurrent = point.ToGeometry().TransformAffine(fromTransform).TransformAffine(toTransform) as VPPointRegion;
                // The results are written into the stored point itself, so the setting holds the
                // Current coordinates and the new item starts from them.
                point.Width.CustomValue = geoInCurrent.Width;
                point.Height.CustomValue = geoInCurrent.Height;
                point.X.CustomValue = geoInCurrent.X;
                point.Y.CustomValue = geoInCurrent.Y;
                AddPointROIVM(point);
            }
        }
    }

}
