/*
 * Edits one colour-extract region parameter by wrapping a ColorExtractParameter and its
 * RegionParameter. It exposes the name, pick mode, dilation size, minimum area, an ROI editor and
 * a preview of the extracted region image. Most edits write straight into the region parameter
 * through getter and setter delegates. Pick-mode and enabled changes also push the region to the
 * atom with UpdateRegionParam. The Extract command copies the ROI geometry into the region, asks
 * the atom to extract the image and converts the result for display. RefreshInputImage rebuilds
 * the current record from the atom so the ROI editor uses its present input.
 */
using System.Linq;
using System.Collections.ObjectModel;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Color;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Presentation.ViewModels.Common;
using System;
using DALMELIO.Algorithm.Wrapper.Tool.Color.ColorExtract;

namespace DALMELIO.Algorithm.ViewModels.Color.ColorExtract
{
    public class ColorExtractRegionParameterViewModel : ViewModel
    {
        #region 字段
        private AtomColorExtractSetting _setting;
        private AlgoROISetting _roiSetting;
        private AtomColorExtract _atom;
        private ColorExtractRegionParameter _regionItem;
        private ColorExtractParameter _parameter;
        public IVPRecord _extractRecord;
        string _name;
        #endregion
        #region 属性
        /// <summary>
        /// ID is copied from the parameter. The parameter page uses it to find this row when the
        /// setting removes the item.
        /// </summary>
        public string ID { get; private set; }
        public String Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    // An empty name is rejected, and so is a name that any parameter of the atom's
                    // setting already uses as DisplayName. In that case the value falls back to
                    // the region's current DisplayName. Example: with regions named A and B,
                    // renaming B to A leaves it B. When the atom has no setting, any value is
                    // accepted.
                    if (_atom.Setting != null && (string.IsNullOrEmpty(value) || _atom.Setting.Parameters.Any(p => p.RegionParameter.DisplayName == value)))
                    {
                        value = _regionItem.DisplayName;
                        _name = value;
                        _regionItem.DisplayName = value;
                    }
                    else
                    {
                        _name = value;
                        _regionItem.DisplayName = value;
                    }
                    // Also raised when a name is rejected, so a bound text box that showed the
                    // typed text is reset to the kept name.
                    this.RaisePropertyChanged();
                }
                
            }
        }
        public AlgoROISettingViewModel ROIVM { get; private set; }

        public VPRecordViewModel CurrentRecordVM { get; private set; }
        public VPRecordsViewModel RecordsVM { get; set; } = new VPRecordsViewModel();
        public ObservableCollection<HeaderControlViewModel> Items { get; set; } = new ObservableCollection<HeaderControlViewModel>();


        public EnumSettableChoiceHeaderViewModel PickModeVM { get; set; }
        public IntTextBoxHeaderViewModel ExpansionVM { get; set; }
        public IntTextBoxHeaderViewModel MinPixelVM { get; set; }


        public IVPRecord ExtractRecord
        {
            get => _extractRecord;
            set
            {
                if (_extractRecord != value)
                {
                    _extractRecord = value;
                    RaisePropertyChanged();
                }
            }
        }

        private IImageSource _roiImage;
        public IImageSource RoiImage
        {
            get => _roiImage;
            set
            {
                if (_roiImage != value)
                {
                    _roiImage = value;
                    this.RaisePropertyChanged();
                    this.RaisePropertyChanged("RoiImageIsNull");
                }
            }
        }
        /// <summary>
        /// True when there is no image source or the source has no Control. RoiImage's setter
        /// raises this change together with its own.
        /// </summary>
        public Boolean RoiImageIsNull => RoiImage == null || RoiImage.Control == null;

        public EmptyHeaderButtonViewModel ExtractVM { get; set; }
        public ColorExtractParameter Parameter => _parameter;

        public EmptyHeaderButtonViewModel RefreshImageVM { get; set; }
        #endregion

        //构造
        public ColorExtractRegionParameterViewModel(ColorExtractParameter item, IAtom atom)
        {
            // The constructor calls _atom right away to build the current record, so atom must be
            // an AtomColorExtract.
            _atom = atom as AtomColorExtract;
            _setting = atom.Setting as AtomColorExtractSetting;
            _regionItem = item.RegionParameter;
            _parameter = item;
            ID = item.ID;
            _name = item.RegionParameter.DisplayName;
            // A parameter without an ROI setting gets a new one here, stored back on the
            // parameter, before _roiSetting reads it.
            if (item.ROISetting == null)
            {
                item.ROISetting = new AlgoROISetting(atom);
            }
            _roiSetting = item.ROISetting;
            // The current record is built before the ROI view model, which takes it as an
            // argument. It is also added to RecordsVM and selected there.
            CurrentRecordVM = new VPRecordViewModel(_atom, _atom.CreateRegionParaCurrentRecord(item), true);
            RecordsVM.AddRecordVM(CurrentRecordVM);
            RecordsVM.SelectedRecordVM = CurrentRecordVM;


            // This ROI editor is given MatchRegion.All. It is shown only when the setting
            // references its input image.
            AlgoROISettingViewModel roiVM = new AlgoROISettingViewModel(_setting, _roiSetting, CurrentRecordVM,
                new System.Collections.Generic.List<Enum>() { MatchRegion.All }, false)
            {
                IsVisible = _setting.ContainsReference(_setting.InputImage)
            };
            ROIVM = roiVM;
            ROIVM.AllowSelectSpaceName = false;
            ROIVM.SpaceName = "Pixel";
            ROIVM.IsSwitchReferenceVisible = false;
            var imgService = ServiceManager.Instance.GetService<IImageService>();
            // A stored ROI image is converted from image to Bitmap to WriteableBitmap. It is
            // written to the field, so no change notification is raised during construction.
            if(item.RegionParameter.RoiImage != null)
                _roiImage = imgService.BitmapToWriteableBitmap(imgService.VPImageToBitmap(item.RegionParameter.RoiImage));

            // PickModeVM reads and writes RegionParameter.PickMode through the delegates. Its
            // SelectItemChanged handler then pushes the region to the atom.
            PickModeVM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.ColorPicker.PickMode", typeof(PickMode), v => item.RegionParameter.PickMode = (PickMode)v, () => item.RegionParameter.PickMode);
            PickModeVM.SelectItemChanged += PickModeVM_OnSelectItemChanged;
            RefreshImageVM = new EmptyHeaderButtonViewModel("Atom.Algorithm2D.ColorPicker.RefreshImage", new Command("RefreshImage", OnRefreshImageCommand))
            {
                Tip = null
            };


            // Dilation size accepts 0 and up, and minimum area accepts 1 and up. Both write
            // straight to the region parameter without calling UpdateRegionParam.
            ExpansionVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ColorPicker.Expansion", v => _regionItem.DilateSize = v, () => _regionItem.DilateSize)
            { 
                InputControl = Presentation.ViewModels.Property.NumbericInputControlEnum.IntTextBox,
                MinValue = 0
            };
            MinPixelVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ColorPicker.MinPixel", v => _regionItem.MinArea = v, () => _regionItem.MinArea)
            {
                InputControl = Presentation.ViewModels.Property.NumbericInputControlEnum.IntTextBox,
                MinValue = 1
            };
            ExtractVM = new EmptyHeaderButtonViewModel("Atom.Algorithm2D.ColorPicker.Extract", new Command("Extract", OnExtract))
            {
                Tip = null
            };
            // Only these three go into Items. Pick mode and refresh image are exposed as separate
            // properties.
            Items.Add(ExpansionVM);
            Items.Add(MinPixelVM);
            Items.Add(ExtractVM);
            // IsEnabled starts from the region's Used flag, and OnIsEnabledChanged copies it back.
            this.IsEnabled = item.RegionParameter.Used;

            InitExtractRecord(_atom.Setting.GetReferencedData<IVPImage>(_atom.Setting.InputImage));
        }        
        protected override void OnClean()
        {
            base.OnClean();
            // The pick-mode handler is detached before its view model is cleaned, because the
            // handler uses _atom, which is nulled below.
            PickModeVM.SelectItemChanged -= PickModeVM_OnSelectItemChanged;
            RecordsVM.Clean();
            CurrentRecordVM.Clean();
            ROIVM.Clean();
            PickModeVM.Clean();
            Items.Clear();
            RefreshImageVM.Clean();
            ExtractVM.Clean();
            ExpansionVM.Clean();
            MinPixelVM.Clean();
            _atom = null;
            _setting = null;
            _roiSetting = null;
            _roiImage = null;
            _regionItem = null;
            _extractRecord = null;
        }

        public void RefreshInputImage()
        {
            try
            {
                // Any exception from the refresh is caught and discarded, so the edit command
                // still goes on to open its window.
                OnRefreshImageCommand(null);
            }
            catch { }
        }


        private void InitExtractRecord(IVPImage image)
        {
  
        }
        protected override void OnIsEnabledChanged()
        {
            base.OnIsEnabledChanged();
            // Enabling or disabling writes Used and pushes the region to the atom at once.
            _regionItem.Used = IsEnabled;
            _atom.UpdateRegionParam(_regionItem);
        }
        #region 事件函数
        private void PickModeVM_OnSelectItemChanged(object sender, EventArgs e)
        {
            _atom.UpdateRegionParam(_regionItem);
        }
        private void OnExtract(object obj)
        {

            //如果ROI和图像不匹配，制作报告，提示检查
            if (!_atom.CheckInputImageType(out string error))
            {
                // When the check fails, the error is shown in the running log and the region is
                // left unchanged.
                RunningLog.ShowError(error);
                return;
            }
            // Only Rect takes the rectangle branch, and every other MatchRegion value is stored as
            // a circle. The as casts give null when the ROI geometry is of another type.
            if(_roiSetting.MatchRegion == MatchRegion.Rect)
            {
                _regionItem.RectROI = _roiSetting.ROI.ToGeometry() as VPRectAffine;
                _regionItem.RegionType = WelmeFen.DalreNo_Enum_RegionType.Rectangle;
            }
            else
            {
                _regionItem.CircleROI = _roiSetting.ROI.ToGeometry() as VPCircle;
                _regionItem.RegionType = WelmeFen.DalreNo_Enum_RegionType.Circle;
            }
            // ExtractImage takes the region by ref, so the call may replace _regionItem. The rest
            // of this method reads the region it returns.
            _atom.ExtractImage(ref _regionItem);
            // When no image was extracted, the preview is cleared and RoiImageIsNull becomes true.
            if(_regionItem.RoiImage == null)
            {
                RoiImage = null;
                return;
            }
            IImageService imageService = ServiceManager.Instance.GetService<IImageService>();
            RoiImage = imageService.BitmapToWriteableBitmap(imageService.VPImageToBitmap(_regionItem.RoiImage));
        }
        private void OnRefreshImageCommand(object obj)
        {
            // Builds a new current record from the parameter and hands it to the ROI editor. It
            // then reapplies the visibility and pixel-space options the constructor set.
            CurrentRecordVM.UpdateRecord(_atom.CreateRegionParaCurrentRecord(_parameter));
            ROIVM.UpdateRecordVM(CurrentRecordVM);
            ROIVM.IsVisible = _setting.ContainsReference(_setting.InputImage);
            ROIVM.AllowSelectSpaceName = false;
            ROIVM.SpaceName = "Pixel";
            ROIVM.IsSwitchReferenceVisible = false;
        }
        #endregion
    }
}
