/*
 * Wraps one VPRecord for display and keeps ROIVMs and ResultGraphicsVMs in step with the record's
 * ROIs and result graphics. It also holds the color-map range and mode for 16-bit range or gray
 * images. The constructor or UpdateRecord subscribes to the record's RecordChanged event and to
 * space changes of the record's current image. Record_RecordChanged then moves the image listener,
 * inserts or removes child view models and re-raises the change, and Vm_PropertyChanged turns
 * child property changes into RecordChanged and selection events. The Add and Remove methods
 * change the collection first and then the record, while _isModfying keeps the event path from
 * applying the same change again.
 */
#region ================== Using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Core.Image;
#endregion ================== Using

namespace DALMELIO.Presentation.ViewModels.Record
{
    /// <summary>
    /// RecordViewModel 클래스
    /// </summary>
    public class VPRecordViewModel : RecordViewModel
    {
        #region ================== Constructors

        /// <summary>
        /// VPRecordViewModel 클래스의 생성자
        /// </summary>
        /// <param name="atom">Atom</param>
        /// <param name="record">VPRecord 객체</param>
        public VPRecordViewModel(IAtom atom, VPRecord record, bool needKeepColorMapConfig = false)
        {
            // One delegate instance is stored and reused for every AddListener and RemoveListener
            // call, so unregistering passes the same object that was registered.
            _imageSpaceChanged = new ImageSpaceChangedDelegate(RegisteredImage_ImageSpaceChanged); // 이미지 스페이스 변화 이벤트 핸들러 추가

            Atom = atom;
            // With needKeepColorMapConfig set and a 2D algorithm setting on the atom, the local
            // range and mode start as copies of that setting, so the setter guards that compare
            // against the fields begin in agreement with it.
            if(atom?.Setting is IAtomAlgorithm2DSetting algoSetting && needKeepColorMapConfig)
            {
                _minRange = algoSetting.MinRange;
                _maxRange = algoSetting.MaxRange;
                _colorMapMode = algoSetting.ColorMapMode;
            }
            _needKeepColorMapConfig = needKeepColorMapConfig;

            if (record != null)
            {
                // A record whose image is already disposed is not stored, which leaves Record
                // null, while a record with no image at all is stored.
                if (record.Image == null || record.Image.Disposed == false)
                    Record = record;
            }

            FitRangeCommand = new ButtonCommand("FitRange", x =>
            {
                if(Record != null)
                {
                    // Only 16-bit range and 16-bit gray images offer GetMinMax, so with no record
                    // or any other image type the command leaves the range unchanged.
                    if(Record.Image is VPImage16Range range)
                    {
                        (MinRange, MaxRange) = range.GetMinMax();
                    }
                    else if(Record.Image is VPImage16Gray gray)
                    {
                        (MinRange, MaxRange) = gray.GetMinMax();
                    }
                }
            });
            ResetRangeCommand = new ButtonCommand("ResetRange", x =>
            {
                // Restores the full 16-bit span, 0 to 65535, which also matches the field
                // defaults.
                MinRange = 0;
                MaxRange = ushort.MaxValue;
            });

            if (record != null)
            {
                record.RecordChanged += Record_RecordChanged; // 레코드 변화 이벤트 핸들러 추가

                if (record.Image != null && record.Image.Disposed == false)
                {
                    _registeredImage = record.Image;// 영상 등록
                    if (_registeredImage != null)
                    {
                        // Removing first keeps a second AddListener from stacking a duplicate
                        // registration of the same delegate.
                        _registeredImage.RemoveListener(_imageSpaceChanged);
                        _registeredImage.AddListener(_imageSpaceChanged);
                    }
                }

                foreach (RefGeometryBase ROI in record.ROIs)
                {
                    if (ROI == null)
                    {
                        return;
                    }

                    // Each ROI view model is created for this view model's atom, and only its
                    // GeometryVM, when present, is watched for property changes.
                    RefGeometryViewModel roiVM = RefGeometryViewModelFactory.CreateViewModel(atom, ROI); // ROI VM 생성

                    if (roiVM.GeometryVM != null)
                    {
                        roiVM.GeometryVM.PropertyChanged += Vm_PropertyChanged;
                    }

                    ROIVMs.Add(roiVM);
                }

                foreach (VPGeometry graphics in record.ResultGraphics)
                {
                    VPGeometryViewModel vm = VPGeometryViewModelFactory.CreateViewModel(graphics);
                    if (vm != null)
                    {
                        vm.PropertyChanged += Vm_PropertyChanged;
                    }

                    // The factory result is added even when it is null, so ResultGraphicsVMs can
                    // hold null entries, and the removal lookup, InnerClean and
                    // SelectResultGraphic all check for them.
                    ResultGraphicsVMs.Add(vm);
                }


            }
        }

        #endregion ================== Constructors

        #region ================== Commands
        public ICommand FitRangeCommand { get; set; }
        public ICommand ResetRangeCommand { get; set; }
        #endregion ================== Commands
        #region ================== Variables

        /// <summary>
        /// ROI ViewModel 컬렉션
        /// </summary>
        private ObservableCollection<RefGeometryViewModel> _roiVMs = new ObservableCollection<RefGeometryViewModel>();

        /// <summary>
        /// 결과 그래픽 ViewModel 컬렉션
        /// </summary>
        private ObservableCollection<VPGeometryViewModel> _resultGraphicsVMs = new ObservableCollection<VPGeometryViewModel>();

        #endregion ================== Variables

        #region ================== Properties
        #region Atom
        public IAtom Atom { get; }
        #endregion Atom

        #region Name

        /// <summary>
        /// 이름
        /// </summary>
        public string Name
        {
            get
            {
                return Record?.Name;
            }

            set
            {
                // With no record the value is dropped without notice, and an unchanged name raises
                // no notification.
                if (Record == null || Record.Name == value)
                    return;

                Record.Name = value;
                RaisePropertyChanged("Name");
            }
        }

        #endregion Name

        #region Record

        /// <summary>
        /// VPRecord 객체
        /// </summary>
        public VPRecord Record { get; private set; }

        #endregion Record

        #region Image

        public IVPImage Image
        {

            get
            {
                return Record?.Image;
            }
        }

        #endregion Image

        #region ROIVMs

        /// <summary>
        /// ROI ViewModel 컬렉션
        /// </summary>
        public ObservableCollection<RefGeometryViewModel> ROIVMs
        {
            get
            {
                return _roiVMs;
            }

            private set
            {
                _roiVMs = value;
                RaisePropertyChanged("ROIVMs");
            }
        }

        #endregion ROIVMs

        #region ResultGraphicsVMs

        /// <summary>
        /// 결과 그래픽 ViewModel 컬렉션
        /// </summary>
        public ObservableCollection<VPGeometryViewModel> ResultGraphicsVMs
        {
            get
            {
                return _resultGraphicsVMs;
            }

            private set
            {
                _resultGraphicsVMs = value;
                RaisePropertyChanged("ResultGraphicsVMs");
            }
        }

        #endregion ResultGraphicsVMs

        #region CustomWidth

        /// <summary>
        /// 사용자 지정 이미지 폭
        /// </summary>
        public double CustomWidth
        {
            get
            {
                if (Record == null)
                {
                    // NaN is returned while no record is held, and because NaN never compares
                    // equal to anything, consumers must test for it with double.IsNaN.
                    return double.NaN;
                }

                return Record.CustomWidth;
            }
        }

        #endregion CustomWidth

        #region CustomHeight

        /// <summary>
        /// 사용자 지정 이미지 높이
        /// </summary>
        public double CustomHeight
        {
            get
            {
                if (Record == null)
                {
                    return double.NaN;
                }

                return Record.CustomHeight;
            }
        }

        #endregion CustomHeight

        #region SpaceNames

        /// <summary>
        /// 이미지 스페이스 이름 컬렉션
        /// </summary>
        public List<string> SpaceNames
        {
            get
            {
                // Null rather than an empty list when there is no record or no image.
                return Image?.GetAllSpaceNames();
            }
        }

        #endregion SpaceNames

        #region ColorMap
        public int MinRange
        {
            get
            {
                // The source depends on the constructor flag: with needKeepColorMapConfig and a 2D
                // algorithm setting on the atom, the setting is read directly, and otherwise the
                // private field is.
                if(_needKeepColorMapConfig && Atom != null)
                {
                    if(Atom.Setting is IAtomAlgorithm2DSetting algoSetting)
                        return algoSetting.MinRange;
                }
                return _minRange;
            }

            set
            {
                // The guard compares against the private field, not the atom setting, and both are
                // written together below.
                if (_minRange == value) return;
                if(_needKeepColorMapConfig && Atom != null)
                {
                    if(Atom.Setting is IAtomAlgorithm2DSetting algoSetting)
                        algoSetting.MinRange = value;
                }
                _minRange = value;
                RaisePropertyChanged("MinRange");
            }
        }

        public int MaxRange
        {
            get
            {
                if(_needKeepColorMapConfig && Atom != null)
                {
                    if(Atom.Setting is IAtomAlgorithm2DSetting algoSetting)
                        return algoSetting.MaxRange;
                }
                return _maxRange;
            }

            set
            {
                if (_maxRange == value) return;
                if (_needKeepColorMapConfig && Atom != null)
                {
                    if (Atom.Setting is IAtomAlgorithm2DSetting algoSetting)
                        algoSetting.MaxRange = value;
                }
                _maxRange = value;
                RaisePropertyChanged("MaxRange");
            }
        }

        public ColorMapMode ColorMapMode
        {
            get
            {
                if(_needKeepColorMapConfig && Atom != null)
                {
                    if(Atom.Setting is IAtomAlgorithm2DSetting algoSetting)
                        return SupportColorMap ? algoSetting.ColorMapMode : ColorMapMode.Off;
                }
                return SupportColorMap ? _colorMapMode : ColorMapMode.Off;
            }
            set
            {
                if (_colorMapMode == value) return;
                if (_needKeepColorMapConfig && Atom != null)
                {
                    if (Atom.Setting is IAtomAlgorithm2DSetting algoSetting)
                        algoSetting.ColorMapMode = value;
                }
                _colorMapMode = value;
                RaisePropertyChanged("ColorMapMode");
            }
        }

        /// <summary>
        /// True only for VPImage16Range and VPImage16Gray, the same two types FitRangeCommand can
        /// measure, and re-announced on image and image-space changes because it reads
        /// Record.Image.
        /// </summary>
        public bool SupportColorMap => Record != null && (Record.Image is VPImage16Range || Record.Image is VPImage16Gray);
        #endregion ColorMap
        #endregion ================== Properties

        #region ================== Events

        /// <summary>
        /// 結果グラフィック変更
        /// </summary>
        public event SelectedResultGraphicChangedDelegate SelectedResultGraphicChanged;

        /// <summary>
        /// 選択したROI변경
        /// </summary>
        public event SelectedROIChangedDelegate SelectedROIChanged;

        /// <summary>
        /// 레코드 변경 이벤트
        /// </summary>
        public event RecordChangedDelegate RecordChanged;
        #endregion ================== Events

        #region ================== Methods

        /// <summary>
        /// Every property change of a watched child is forwarded as a PropertyChanged-mode record
        /// change with the child as both old and new value; only a VPGeometryViewModel whose
        /// IsSelected has become true also raises SelectedResultGraphicChanged.
        /// </summary>
        private void Vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RecordChanged?.Invoke( Record, RecordChangeMode.PropertyChanged, sender, sender );

            if (e.PropertyName == "IsSelected")
            {
                if (sender is VPGeometryViewModel vm)
                {
                    if (vm.IsSelected)
                    {
                        SelectedResultGraphicChanged?.Invoke(vm);
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the registered image reports a space change: every property that depends on
        /// the image is re-announced, and the change is passed on in ImageSpace mode with null old
        /// and new values.
        /// </summary>
        void RegisteredImage_ImageSpaceChanged( IVPImage image )
        {
            RaisePropertyChanged( "Image" );
            RaisePropertyChanged( "ROIVMs" );
            RaisePropertyChanged( "ResultGraphicsVMs" );
            RaisePropertyChanged( "SpaceNames" );
            RaisePropertyChanged( "SupportColorMap" );
            RaisePropertyChanged( "ColorMapMode" );
            RecordChanged?.Invoke( Record, RecordChangeMode.ImageSpace, null, null );
        }

        #region Record_RecordChanged

        /// <summary>
        /// 記録変更処理
        /// </summary>
        // 레코드의 변화
        private void Record_RecordChanged(VPRecord record, 
                                         RecordChangeMode mode, 
                                         object oldValue, 
                                         object newValue)
        {
            switch (mode)
            {
                // The record has a new image, so the listener moves from the old image to the new
                // one; space changes of the old image then no longer reach this view model.
                case RecordChangeMode.Image:
                    {
                        if (_registeredImage != null)
                        {
                            _registeredImage.RemoveListener(_imageSpaceChanged);
                        }
                        _registeredImage = record.Image;// 영상 등록
                        if (_registeredImage != null)
                        {
                            _registeredImage.RemoveListener(_imageSpaceChanged);
                            _registeredImage.AddListener(_imageSpaceChanged);
                        }
                        RaisePropertyChanged("Image");
                        RaisePropertyChanged("ROIVMs");
                        RaisePropertyChanged("ResultGraphicsVMs");
                        RaisePropertyChanged("SpaceNames");
                        RaisePropertyChanged("SupportColorMap");
                        RaisePropertyChanged("ColorMapMode");
                    }
                    break;
                case RecordChangeMode.AddROI:
                    {
                        // Skipped while one of this view model's own Add or Remove methods is
                        // running, since those methods have already changed the collection before
                        // calling the record.
                        if (_isModfying == false)
                        {

                            // Each new item is inserted at its index in record.ROIs so ROIVMs
                            // keeps the record's order; for example, with record.ROIs now A, B, C
                            // and B new, FindIndex gives 1 and B's view model goes between those
                            // of A and C.
                            var newList = newValue as List<RefGeometryBase>;
                            foreach (var item in newList)
                            {
                                var index = record.ROIs.FindIndex(item);
                                var vm = RefGeometryViewModelFactory.CreateViewModel(Atom, item);

                                if (vm.GeometryVM != null)
                                {
                                    // The remove-then-add pair leaves at most one
                                    // Vm_PropertyChanged subscription on this child.
                                    vm.GeometryVM.PropertyChanged -= Vm_PropertyChanged;
                                    vm.GeometryVM.PropertyChanged += Vm_PropertyChanged;
                                }
                                ROIVMs.Insert(index, vm);
                            }
                        }
                    }
                    break;
                case RecordChangeMode.RemoveROI:
                    {
                        if (_isModfying == false)
                        {
                            var oldList = oldValue as List<RefGeometryBase>;

                            foreach (var roi in oldList)
                            {
                                // ROI view models are matched by the ID of their RefGeometry
                                // rather than by reference, and an ID with no view model is
                                // ignored.
                                var removeRefGeometryVM = ROIVMs.FirstOrDefault(x => x.RefGeometry.ID == roi.ID);
                                if (removeRefGeometryVM != null)
                                {
                                    if (removeRefGeometryVM.GeometryVM != null)
                                    {
                                        removeRefGeometryVM.GeometryVM.PropertyChanged -= Vm_PropertyChanged;
                                    }
                                    // The child is unhooked and removed before Clean, so property
                                    // changes raised during its cleanup no longer reach
                                    // Vm_PropertyChanged.
                                    ROIVMs.Remove(removeRefGeometryVM);
                                    removeRefGeometryVM.Clean();
                                }
                            }
                        }
                    }
                    break;
                case RecordChangeMode.AddResultGraphic:
                    {
                        if (_isModfying == false)
                        {
                            var resultGraphics = newValue as List<VPGeometry>;
                            // Unlike the ROI cases, result graphic changes run inside
                            // ServiceManager.MainDispatcher.Invoke, so ResultGraphicsVMs is
                            // changed through that dispatcher.
                            ServiceManager.MainDispatcher.Invoke(() =>
                            {
                                foreach (var graphic in resultGraphics)
                                {
                                    VPGeometryViewModel vm = VPGeometryViewModelFactory.CreateViewModel(graphic);
                                    if (vm == null)
                                    {
                                        // A graphic the factory cannot wrap is skipped here,
                                        // whereas the constructor and UpdateRecord add the null
                                        // entry.
                                        continue;
                                    }

                                    vm.PropertyChanged -= Vm_PropertyChanged;
                                    vm.PropertyChanged += Vm_PropertyChanged;

                                    ResultGraphicsVMs.Add(vm);
                                }
                            });
                        }
                    }
                    break;
                case RecordChangeMode.RemoveResultGraphic:
                    {
                        if (_isModfying == false)
                        {
                            var removeResultGraphics = oldValue as List<VPGeometry>;
                            ServiceManager.MainDispatcher.Invoke(() =>
                            {
                                foreach (var graphic in removeResultGraphics)
                                {
                                    // The null test is needed because the collection may hold null
                                    // entries, and matching is by Geometry ID.
                                    var removeVM = ResultGraphicsVMs.FirstOrDefault(x => x != null && x.Geometry.ID == graphic.ID);
                                    if (removeVM != null)
                                    {
                                        removeVM.PropertyChanged -= Vm_PropertyChanged;

                                        ResultGraphicsVMs.Remove(removeVM);
                                        removeVM.Clean();
                                    }
                                }
                            });
                        }
                    }
                    break;
                // Update needs no local work and reaches the re-raise below like every other mode.
                case RecordChangeMode.Update:
                    break;
                default:
                    break;
            }
            // Re-raised for every mode after the collections are updated, so this view model's
            // listeners already see the new children; changes skipped because of _isModfying are
            // still forwarded.
            RecordChanged?.Invoke(record, mode, oldValue, newValue); // 레코드의 변경 알림
        }

        #endregion Record_RecordChanged

        protected override void OnClean()
        {
            // This view model's own subscriptions are dropped before the base class cleans up.
            InnerClean();
            base.OnClean();
        }

        /// <summary>
        /// Detaches from the image and the record, unhooks and cleans every child, and then assigns
        /// empty collections through the private setters, which raise ROIVMs and ResultGraphicsVMs
        /// notifications. Record and _registeredImage keep their references, and UpdateRecord
        /// overwrites both right after its call.
        /// </summary>
        private void InnerClean()
        {
            if (_registeredImage != null)
            {
                _registeredImage.RemoveListener(_imageSpaceChanged);
            }

            if (Record != null)
            {
                Record.RecordChanged -= Record_RecordChanged;
            }

            foreach (RefGeometryViewModel vm in ROIVMs)
            {
                if (vm.GeometryVM != null)
                {
                    vm.GeometryVM.PropertyChanged -= Vm_PropertyChanged;
                }
                vm.Clean();
            }
            // Assigning through the setter raises a ROIVMs notification, and the old collection
            // object, which still holds the cleaned view models, is not emptied.
            ROIVMs = new ObservableCollection<RefGeometryViewModel>();

            foreach (VPGeometryViewModel vm in ResultGraphicsVMs)
            {
                if (vm != null)
                {
                    vm.PropertyChanged -= Vm_PropertyChanged;
                }
                // Skipped when vm is null, like the check above.
                vm?.Clean();
            }
            ResultGraphicsVMs = new ObservableCollection<VPGeometryViewModel>();
        }

        /// <summary>
        /// 支持ROI ViewModel을 ID로 획득
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public RefGeometryViewModel GetROIVM(Guid id)
        {
            // Returns null when no ROI view model wraps a geometry with this ID; if IDs repeat,
            // the first match wins.
            return ROIVMs.FirstOrDefault(x => x.RefGeometry.ID == id);
        }

        public override void UpdateRecord(IRecord record)
        {
            // The previous record is kept only so it can be reported as the old value in the final
            // Update notification.
            var temp = Record;

            // Detaching from the previous record and image before attaching the new ones keeps the
            // old record's events from changing the new collections.
            InnerClean();

            // A record that is not a VPRecord leaves Record null, which ends with empty
            // collections and no record subscription.
            Record = record as VPRecord;
            if (Record != null)
            {
                Record.RecordChanged -= Record_RecordChanged;
                Record.RecordChanged += Record_RecordChanged;
            }
            if (Record != null && Record.Image != null)
            {
                _registeredImage = Record.Image;
                _registeredImage.RemoveListener(_imageSpaceChanged);
                _registeredImage.AddListener(_imageSpaceChanged);
            }
            else
            {
                // Clearing the field keeps a later InnerClean from calling RemoveListener on the
                // previous image again.
                _registeredImage = null;
            }

            // New children are gathered in local collections and assigned in one step below, so
            // each collection property changes once and bindings never see a half-filled list.
            var roiVMs = new ObservableCollection<RefGeometryViewModel>();
            var resultVMs = new ObservableCollection<VPGeometryViewModel>();
            if (Record != null)
            {
                foreach (RefGeometryBase ROI in Record.ROIs)
                {
                    RefGeometryViewModel roiVM = RefGeometryViewModelFactory.CreateViewModel(Atom, ROI); // ROI VM 생성

                    if (roiVM.GeometryVM != null)
                    {
                        roiVM.GeometryVM.PropertyChanged += Vm_PropertyChanged;
                    }

                    roiVMs.Add(roiVM);
                }

                foreach (VPGeometry graphics in Record.ResultGraphics)
                {
                    VPGeometryViewModel vm = VPGeometryViewModelFactory.CreateViewModel(graphics);
                    if (vm != null)
                    {
                        vm.PropertyChanged += Vm_PropertyChanged;
                    }

                    resultVMs.Add(vm);
                }
            }

            RaisePropertyChanged("Image");

            ROIVMs = roiVMs;
            ResultGraphicsVMs = resultVMs;

            // Listeners receive the previous record as the old value and the new one, which may be
            // null, as the new value.
            RecordChanged?.Invoke(Record, RecordChangeMode.Update, temp, Record); // 레코드의 변경 알림

        }

        /// <summary>
        /// 選択したROIを設定
        /// </summary>
        /// <param name="vm"></param>
        public void SelectROI(RefGeometryViewModel vm)
        {
            foreach (RefGeometryViewModel ROIVM in ROIVMs)
            {
                // Every ROI is cleared first so that at most one is selected; a null GeometryVM
                // is skipped.
                if (ROIVM.GeometryVM != null)
                    ROIVM.GeometryVM.IsSelected = false;
            }
            // vm must not be null; it is selected even when it is not in ROIVMs, and
            // SelectedROIChanged is raised whether or not it has a GeometryVM.
            if (vm.GeometryVM != null)
                vm.GeometryVM.IsSelected = true;

            SelectedROIChanged?.Invoke(vm);
        }

        /// <summary>
        /// 選択した結果グラフィックを設定
        /// </summary>
        /// <param name="vm"></param>
        public void SelectResultGraphic(VPGeometryViewModel vm)
        {
            foreach (VPGeometryViewModel graphicsVM in ResultGraphicsVMs)
            {
                // Other graphics are cleared by ID rather than by reference, so an entry sharing
                // vm's ID keeps its selection, and null entries are skipped; vm itself must not be
                // null.
                if (graphicsVM != null && graphicsVM.ID != vm.ID)
                {
                    graphicsVM.IsSelected = false;
                }
            }
            vm.IsSelected = true;

            SelectedResultGraphicChanged?.Invoke(vm);
        }

        /// <summary>
        /// ROI ViewModel을 추가
        /// </summary>
        /// <param name="vm"></param>
        public void AddROIVM(RefGeometryViewModel vm)
        {
            // The try/finally resets the flag even if the record throws, and while it is set, an
            // AddROI notification raised during the call does not insert a second view model.
            _isModfying = true;
            try
            {
                // The view model is appended at the end, whereas the AddROI event path inserts at
                // the record's own index.
                ROIVMs.Add(vm);
                if (vm.GeometryVM != null)
                {
                    vm.GeometryVM.PropertyChanged -= Vm_PropertyChanged;
                    vm.GeometryVM.PropertyChanged += Vm_PropertyChanged;
                }

                if (Record != null)
                {
                    Record.AddROI(new List<RefGeometryBase>() { vm.RefGeometry });
                }
            }
            finally
            {
                _isModfying = false;
            }
        }

        /// <summary>
        /// ROI ViewModel을 삭제
        /// </summary>
        /// <param name="vm"></param>
        public void RemoveROIVM(RefGeometryViewModel vm)
        {
            _isModfying = true;
            try
            {
                // Only the collection entry and the record's ROI are removed here; the child's
                // Vm_PropertyChanged subscription and Clean are left as they are, unlike on the
                // RemoveROI event path.
                ROIVMs.Remove(vm);

                if (Record != null)
                {
                    Record.RemoveROI(new List<RefGeometryBase>() { vm.RefGeometry });
                }
            }
            finally
            {
                _isModfying = false;
            }
        }

        /// <summary>
        /// 結果グラフィック ViewModelを追加
        /// </summary>
        /// <param name="vm"></param>
        public void AddRecultGraphicVM(VPGeometryViewModel vm)
        {
            // Same flag pattern as AddROIVM, but unlike the AddResultGraphic event path, the
            // collection is changed on the caller's thread rather than through MainDispatcher.
            _isModfying = true;
            try
            {
                ResultGraphicsVMs.Add(vm);
                vm.PropertyChanged -= Vm_PropertyChanged;
                vm.PropertyChanged += Vm_PropertyChanged;
                if (Record != null)
                {
                    Record.AddResultGraphic(new List<VPGeometry>() { vm.Geometry });
                }
            }
            finally
            {
                _isModfying = false;
            }
        }

        /// <summary>
        /// 결과 그래픽 ViewModel을 삭제
        /// </summary>
        /// <param name="vm"></param>
        public void RemoveRecultGraphicVM(VPGeometryViewModel vm)
        {
            _isModfying = true;
            try
            {
                ResultGraphicsVMs.Remove(vm);
                if (Record != null)
                {
                    Record.RemoveResultGraphic(new List<VPGeometry>() { vm.Geometry });
                }
            }
            finally
            {
                _isModfying = false;
            }
        }

        /// <summary>
        /// 변경 알림
        /// </summary>
        public void Notify()
        {
            // Re-announces only the image and its space names, then reports Update with the
            // current record as both old and new value.
            RaisePropertyChanged("Image");
            RaisePropertyChanged("SpaceNames");

            RecordChanged?.Invoke(Record, RecordChangeMode.Update, Record, Record); // 레코드의 변경 알림
        }
        #region ZoomMode

        /// <summary>
        /// ZoomMode
        /// </summary>
        private ZoomMode _zoomMode;

        /// <summary>
        /// ZoomMode
        /// </summary>
        public ZoomMode ZoomMode
        {
            get
            {
                return _zoomMode;
            }

            set
            {
                // Raised on every assignment, even an unchanged one, and VPRecordsViewModel pushes
                // its own zoom mode through this setter.
                _zoomMode = value;
                RaisePropertyChanged( "ZoomMode" );
            }
        }

        #endregion ZoomMode
        #endregion ================== Methods
        #region ================== Variables

        /// <summary>
        /// Fixed at construction, it decides whether the color-map getters and setters go through
        /// the atom's 2D algorithm setting.
        /// </summary>
        private bool _needKeepColorMapConfig;
        /// <summary>
        /// 是否正在更改记录
        /// </summary>
        bool _isModfying;

        /// <summary>
        /// 当前登记的图像
        /// </summary>
        IVPImage _registeredImage;

        /// <summary>
        /// 当前登记的图像的图像区域改变处理程序
        /// </summary>
        ImageSpaceChangedDelegate _imageSpaceChanged;
        /// <summary>
        /// These fields hold the local color-map state, which is used directly when no atom setting
        /// is kept and as the change guard otherwise; the defaults are the full 16-bit range and
        /// Pseudo mode.
        /// </summary>
        private int _minRange = 0;
        private int _maxRange = ushort.MaxValue;
        private ColorMapMode _colorMapMode = ColorMapMode.Pseudo;
        #endregion ================== Variables
    }
}
