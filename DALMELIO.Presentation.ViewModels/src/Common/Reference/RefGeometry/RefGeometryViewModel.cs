/*
 * Shared base that ties a reference geometry model to a drawable shape view model and to a list of
 * per-field item view models. The constructor has the subclass build its items and then its shape,
 * and then listens for pose changes. It turns each pose change into an UpdateToRefGeometry call
 * and a RefGeometryViewModelChanged event. AllowReference switches every item between manual entry
 * and referenced sources, stashing removed references so they can be restored later. A factory
 * picks the subclass that matches a model's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;

namespace DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry
{
    public abstract class RefGeometryViewModel : ViewModel
    {
        /// <summary>
        /// Backing field for AllowReference; false until first assigned.
        /// </summary>
        private bool _allowReference;

        /// <summary>
        /// Filled by the subclass in InitializeSettingItems, walked by UpdateAllowReference and
        /// emptied in OnClean.
        /// </summary>
        public ObservableCollection<RefItemControlViewModel> Items { get; } = new ObservableCollection<RefItemControlViewModel>();
        /// <summary>
        /// Reference strings removed while AllowReference is false, keyed by the ref item's Id, so
        /// that allowing references again can restore them.
        /// </summary>
        Dictionary<string, string> _tempReference = new Dictionary<string, string>();
        /// <summary>
        /// The order matters: items are built while GeometryVM is still null, the shape is created
        /// after them, and the shape's ID is copied from the model before the pose listener is
        /// attached.
        /// </summary>
        public RefGeometryViewModel(IAtom atom, RefGeometryBase refGeometry)
        {
            Atom = atom;
            RefGeometry = refGeometry;
            InitializeSettingItems();
            GeometryVM = CreateGeometryViewModel();
            GeometryVM.ID = refGeometry.ID;
            GeometryVM.GeometryViewModelChanged += GeometryVM_GeometryViewModelChanged;
        }

        public IAtom Atom { get; }
        public IInputSetting Setting => Atom.Setting;
        public RefGeometryBase RefGeometry { get; }
        public VPGeometryViewModel GeometryVM { get; private set; }
        /// <summary>
        /// Writes through to both the model and the shape, and raises a change only when the value
        /// differs from the model's.
        /// </summary>
        public string SpaceName
        {
            get => RefGeometry.SpaceName;
            set
            {
                if (RefGeometry.SpaceName == value)
                {
                    return;
                }
                RefGeometry.SpaceName = value; 
                GeometryVM.SpaceName = value;
                this.RaisePropertyChanged(nameof(SpaceName));
            }
        }
        /// <summary>
        /// Same write-through as SpaceName, keeping the shape's ID equal to the model's.
        /// </summary>
        public Guid ID
        {
            get => RefGeometry.ID;
            set
            {
                if (RefGeometry.ID == value) return;

                RefGeometry.ID = value;
                GeometryVM.ID = value;
                this.RaisePropertyChanged(nameof(ID));
            }
        }
        /// <summary>
        /// There is no equality check, so every assignment re-runs UpdateAllowReference over all
        /// items.
        /// </summary>
        public bool AllowReference
        {
            get => _allowReference;
            set
            {
                _allowReference = value;
                UpdateAllowReference();
            }
        }

        protected virtual void InitializeSettingItems()
        { }

        /// <summary>
        /// GeometryVM is set to null after cleaning, and the null check lets a later call skip it;
        /// item cleanup and clearing run on every call.
        /// </summary>
        protected override void OnClean()
        {
            if (GeometryVM != null)
            {
                this.GeometryVM.GeometryViewModelChanged -= GeometryVM_GeometryViewModelChanged;
                this.GeometryVM.Clean(); this.GeometryVM = null;
            }
            foreach (RefItemControlViewModel itemVM in this.Items)
            { itemVM.Clean(); };
            this.Items.Clear();
            base.OnClean();
        }

        /// <summary>
        /// Called once, from the constructor, after InitializeSettingItems.
        /// </summary>
        protected abstract VPGeometryViewModel CreateGeometryViewModel();

        /// <summary>
        /// Shape to model: called on every pose change and after FitToRect. UpdateToGeometry goes
        /// the other way, from item values to the shape.
        /// </summary>
        protected abstract void UpdateToRefGeometry();
        protected abstract void UpdateToGeometry();
        protected abstract bool HasReference();

        #region Private method
        /// <summary>
        /// With references off, each item is limited to manual entry, and an item holding a
        /// reference has its reference string saved under RefItem.Id before the reference is
        /// removed. With references on, the filter is widened and saved strings are put back.
        /// Example: an item referenced to string S, with AllowReference set to false and then to
        /// true, ends with SetReference(S).
        /// </summary>
        private void UpdateAllowReference()
        {
            foreach (RefItemControlViewModel itemVM in Items)
            {
                itemVM.DataSourceFilter = AllowReference ? 
                    RefItemControlViewModel.GetDataSourceFilterExcept() : DataSource.Manual;

                if (!AllowReference)
                {
                    if (itemVM.Setting.ContainsReference(itemVM.RefItem))
                    {
                        string referenceStr = itemVM.Setting.GetReference(itemVM.RefItem);
                        _tempReference[itemVM.RefItem.Id] = referenceStr;
                        itemVM.IsReferenceMode = false;
                        itemVM.RemoveReference();
                    }

                    // Reference mode is cleared for every item, including those that had no
                    // reference to stash.
                    itemVM.IsReferenceMode = false;
                }
                else
                {
                    string refValue;
                    if (_tempReference.TryGetValue(itemVM.RefItem.Id, out refValue))
                    {
                        itemVM.SetReference(refValue);
                    }
                }
            }
            // The stash is emptied only after references are allowed again and every item has had
            // its chance to restore.
            if (AllowReference)
            {
                _tempReference.Clear();
            }
        }
        #endregion Private method

        /// <summary>
        /// Does nothing when any field has a reference; otherwise fits the shape to the rectangle
        /// with the given transform and writes the new pose back to the model.
        /// </summary>
        public void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            if (HasReference()) return;
            GeometryVM.FitToRect(rect, transformFormPixel);
            UpdateToRefGeometry(); 
        }

        /// <summary>
        /// Only Pose changes are forwarded; the model is updated first, so listeners of
        /// RefGeometryViewModelChanged see the new values.
        /// </summary>
        private void GeometryVM_GeometryViewModelChanged(VPGeometryViewModel sender, VPGemoetryChangeMode mode)
        {
            if (mode == VPGemoetryChangeMode.Pose)
            {
                UpdateToRefGeometry();
                this.RefGeometryViewModelChanged?.Invoke(this, mode);
            }
        }
        /// <summary>
        /// Lets subclasses raise the change event directly, without writing the shape back to the
        /// model.
        /// </summary>
        protected void Notify(VPGemoetryChangeMode mode = VPGemoetryChangeMode.Pose)
        {
            this.RefGeometryViewModelChanged?.Invoke(this, mode);
        }
        public event RefGeometryViewModelChangedDelegate RefGeometryViewModelChanged;
    }

    public delegate void RefGeometryViewModelChangedDelegate(RefGeometryViewModel sender, VPGemoetryChangeMode mode);

    public static class RefGeometryViewModelFactory
    {
        /// <summary>
        /// The first matching type wins, so RefCaliperCircularArc, RefCaliperLineSegment and
        /// RefPointR are tested before RefCircle, RefLineSegment and RefPoint; a model matching
        /// none of the checks throws ArgumentException.
        /// </summary>
        public static RefGeometryViewModel CreateViewModel(IAtom atom, RefGeometryBase refGeometry)
        {
            if (refGeometry is RefCaliperCircularArc refCircularCaliperArc)
                return new RefCaliperCircularArcViewModel(atom, refCircularCaliperArc);
            if(refGeometry is RefCircle refCircle)
                return new RefCircleViewModel(atom, refCircle);
            if (refGeometry is RefRectAffine refRectAffine)
                return new RefRectAffineViewModel(atom, refRectAffine);
            if (refGeometry is RefCoordinate refCoordinate)
                return new RefCoordinateViewModel(atom, refCoordinate);
            if (refGeometry is RefPointR refPointR)
                return new RefPointRViewModel(atom, refPointR);
            if (refGeometry is RefPoint refPoint)
                return new RefPointViewModel(atom, refPoint);
            if (refGeometry is RefCaliperLineSegment refCaliperLineSegment)
                return new RefCaliperLineSegmentViewModel(atom, refCaliperLineSegment);
            if (refGeometry is RefLineSegment refLineSegment)
                return new RefLineSegmentViewModel(atom, refLineSegment);
            if (refGeometry is RefPointRegion refPointRegion)
                return new RefPointRegionViewModel(atom, refPointRegion);
            throw new ArgumentException("Unsupported refgeometry type");
        }
    }
}
