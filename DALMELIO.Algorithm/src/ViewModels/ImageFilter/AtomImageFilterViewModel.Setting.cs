/*
 * Builds the parameter panel for one image filter setting. Each editor reads and writes one
 * property of the shared ImageFilterSetting through a getter and a setter delegate, so edits go
 * straight into that object. The editors are created once and grouped into one list per filter
 * type. The binary filter has a second layer of lists, one per threshold method. Choosing a filter
 * type or a threshold method raises SelectItemChanged, whose handler stores the choice and
 * rebuilds the lists. OnBinaryTypeChanged rebuilds the binary list and then calls
 * OnFilterModeChanged, which clears Items and copies in the list for the current filter type, so
 * the constructor's order leaves Items filled.
 */
using WelmeFen;
using System;
using System.Collections.Generic;
using System.Reflection;
using DALMELIO.Algorithm.Models.ImageFilter;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.ImageFilter
{
    /// <summary>
    /// Items is the list the view shows. In the shown code it changes only by Clear and AddRange,
    /// both in OnFilterModeChanged, and never one entry at a time.
    /// </summary>
    public class AtomImageFilterParamSettingViewModel : ItemsViewModel
    {

        #region PRIVATE MEMBERS
        /// <summary>
        /// Shared model object. Every editor lambda reads this property at each call, so the
        /// editors always act on whatever object it holds. It is set only by the constructor, which
        /// runs before any editor exists.
        /// </summary>
        public ImageFilterSetting _setting
        {
            get;
            private set;
        }

        #region VM-Filter
        #region Morphology
        /// <summary>
        /// _MorphologyVMs holds the operation choice and two kernel dimensions, and _MiddleVMs
        /// holds one kernel size. InitSettingViewModels fills both once and nothing later removes
        /// their entries.
        /// </summary>
        private List<HeaderControlViewModel> _MorphologyVMs = new List<HeaderControlViewModel>();
        private List<HeaderControlViewModel> _MiddleVMs = new List<HeaderControlViewModel>();
        #endregion

        #region Binary
        /// <summary>
        /// Kept as fields as well as list entries because OnBinaryTypeChanged re-adds these two at
        /// the head of _BinaryVMs on every rebuild, and the threshold handler reads
        /// _BinaryTypeVM.SelectedItem.
        /// </summary>
        private EnumSettableChoiceHeaderViewModel _PolarityMV;
        private EnumSettableChoiceHeaderViewModel _BinaryTypeVM;
        /// <summary>
        /// The list shown for the Binary filter: polarity and threshold mode first, then the
        /// entries of at most one of the five threshold lists below, chosen by BinaryType.
        /// </summary>
        private List<HeaderControlViewModel> _BinaryVMs = new List<HeaderControlViewModel>();

        /// <summary>
        /// One list per threshold method. Each is built once and appended to _BinaryVMs as a whole,
        /// so the order entries are added in InitSettingViewModels is their order on screen.
        /// </summary>
        private List<HeaderControlViewModel> _fixedHardThresholdVMs = new List<HeaderControlViewModel>();
        private List<HeaderControlViewModel> _relativeHardThresholdVMs = new List<HeaderControlViewModel>();
        private List<HeaderControlViewModel> _dynamicHardThresholdVMs = new List<HeaderControlViewModel>();
        private List<HeaderControlViewModel> _fixedSoftThresholdVMs = new List<HeaderControlViewModel>();
        private List<HeaderControlViewModel> _relativeSoftThresholdVMs = new List<HeaderControlViewModel>();
        #endregion

        #region Gauss
        private List<HeaderControlViewModel> _GaussVMs = new List<HeaderControlViewModel>();
        #endregion

        #region AddConstant
        private List<HeaderControlViewModel> _AddConstantVMs = new List<HeaderControlViewModel>();
        #endregion

        #region MulConstant
        private List<HeaderControlViewModel> _MulConstantVMs = new List<HeaderControlViewModel>();
        #endregion

        #region Conv
        private List<HeaderControlViewModel> _ConvVMs = new List<HeaderControlViewModel>();
        #endregion

        #region HistEqu
        private List<HeaderControlViewModel> _HistEquVMs = new List<HeaderControlViewModel>();
        #endregion

        #region Upsample
        private List<HeaderControlViewModel> _UpsampleVMs = new List<HeaderControlViewModel>();
        #endregion

        #region Subsample
        private List<HeaderControlViewModel> _SubsampleVMs = new List<HeaderControlViewModel>();
        #endregion

        #region FlipAndRotate
        private List<HeaderControlViewModel> _FlipAndRotateVMs = new List<HeaderControlViewModel>();
        #endregion

        #region Quantization
        private List<HeaderControlViewModel> _QuantizationVMs = new List<HeaderControlViewModel>();
        #endregion

        #endregion

        #endregion

        #region PUBLIC MEMBERS

        /// <summary>
        /// Top-level choice of filter type. Its change handler decides which editor list fills
        /// Items.
        /// </summary>
        public EnumSettableChoiceHeaderViewModel FilterModeVM { get; set; }
        #region string FileterName
        /// <summary>
        /// Null or empty input is ignored: the model keeps its previous name and no change
        /// notification is raised.
        /// </summary>
        public string FileterName
        {
            get => _setting.FilterName;
            set
            {
                if (value != null && value != string.Empty)
                {
                    _setting.FilterName = value;

                    this.RaisePropertyChanged(nameof(FileterName));
                }
            }
        }
        #endregion

        #region bool EnableParamSetting
        /// <summary>
        /// Passes straight through to the model and raises a change on every set, even when the
        /// value is unchanged.
        /// </summary>
        public bool EnableParamSetting
        {
            get => _setting.EnableParamSetting;
            set
            {
                _setting.EnableParamSetting = value;
                this.RaisePropertyChanged(nameof(EnableParamSetting));
            }
        }
        #endregion
        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Order matters here. _setting must be assigned before InitSettingViewModels, whose
        /// editors read it. OnBinaryTypeChanged must follow so that both _BinaryVMs and Items match
        /// the setting's current BinaryType and FilterMode. Without that call, nothing in the shown
        /// code fills Items until a selection changes.
        /// </summary>
        public AtomImageFilterParamSettingViewModel(AtomAlgoSettingViewModelBase parent, ImageFilterSetting setting)
        {
            this._setting = setting;
            this.InitSettingViewModels();
            OnBinaryTypeChanged();
        }

        /// <summary>
        /// Creates every editor and wires the two selection handlers. It appends to the lists
        /// instead of replacing them, so a second call would add a second set of editors and
        /// subscribe each handler again.
        /// </summary>
        public void InitSettingViewModels()
        {
            // The last argument is a list holding Conv, where every other choice editor here
            // passes null. Whatever EnumSettableChoiceHeaderViewModel does with that list applies
            // to the filter-type choice only.
            FilterModeVM = new EnumSettableChoiceHeaderViewModel(
                 "Atom.Algorithm2D.ImageFilter.FilterMode",
                 typeof(DalreNo_Enum_ImageFilterTool_FilterType),
                         (enumValue) => _setting.FilterMode = (DalreNo_Enum_ImageFilterTool_FilterType)enumValue,
                   () => _setting.FilterMode,
                   new List<Enum>()
                   {
                        DalreNo_Enum_ImageFilterTool_FilterType.Conv
                   });

            // Without this subscription, a new filter type would be stored through the setter
            // delegate, but Items would keep showing the old type's editors.
            FilterModeVM.SelectItemChanged += FilterModeVM_OnSelectItemChanged;

            #region Fixed
            // The kernel-size editors here and in the Gauss list set MinValue 0 and no MaxValue.
            _MorphologyVMs.Add(
               new EnumSettableChoiceHeaderViewModel(
                         "Atom.Algorithm2D.ImageFilter.Morphology",
                         typeof(DalreNo_Enum_ImageFilterTool_MorphologyType),
                         (enumValue) => _setting.Morphology = (DalreNo_Enum_ImageFilterTool_MorphologyType)enumValue,
                   () => _setting.Morphology,
                   null));

            _MorphologyVMs.Add(
              new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.KernelHeight"
                   , (value) => _setting.MorphologyKernelHeight = value
                   , () => _setting.MorphologyKernelHeight)
              {
                  InputControl = NumbericInputControlEnum.ArrowUpDown,
                  MinValue = 0,
              });

            _MorphologyVMs.Add(
              new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.KernelWidth"
                   , (value) => _setting.MorphologyKernelWidth = value
                   , () => _setting.MorphologyKernelWidth)
              {
                  InputControl = NumbericInputControlEnum.ArrowUpDown,
                  MinValue = 0,
              });

            // The Middle filter has a single editor, the kernel size.
            _MiddleVMs.Add(
              new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.KernelSize"
                   , (value) => _setting.MiddleFilterKernelSize = value
                   , () => _setting.MiddleFilterKernelSize)
              {
                  InputControl = NumbericInputControlEnum.ArrowUpDown,
                  MinValue = 0,
              });

            // Polarity and threshold mode are created once and reused in every rebuild of
            // _BinaryVMs.
            _PolarityMV = new EnumSettableChoiceHeaderViewModel(
                 "Atom.Algorithm2D.ImagePolarity",
                 typeof(ImagePolarity),
                         (enumValue) => _setting.WhiteObject = (ImagePolarity)enumValue,
                   () => _setting.WhiteObject,
                   null);
            _BinaryTypeVM = new EnumSettableChoiceHeaderViewModel(
                 "Atom.Algorithm2D.ImageFilter.ThresholdMode",
                 typeof(DalreNo_Enum_BlobTool_ImageBinaryMethod),
                         (enumValue) => _setting.BinaryType = (DalreNo_Enum_BlobTool_ImageBinaryMethod)enumValue,
                   () => _setting.BinaryType,
                   null);
            // Changing the threshold mode must re-run OnBinaryTypeChanged so the threshold editors
            // swap; the setter delegate alone only updates the model.
            _BinaryTypeVM.SelectItemChanged += ThresholdModeVM_OnSelectItemChanged;
            // Initial fill only. OnBinaryTypeChanged, called from the constructor, clears and
            // rebuilds this list straight afterwards.
            _BinaryVMs.Add(_PolarityMV);
            _BinaryVMs.Add(_BinaryTypeVM);
            // The byte cast relies on MinValue 0 and MaxValue 255 to keep the entry in byte range.
            // For example, an entry of 200 is stored as byte 200.
            _fixedHardThresholdVMs.Add(
               new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.Threshold"
                    , (value) => _setting.HardFixedParam_Threshold = (byte)value
                    , () => _setting.HardFixedParam_Threshold)
               {
                   InputControl = NumbericInputControlEnum.ArrowUpDown,
                   MinValue = 0,
                   MaxValue = 255
               });
            // Relative and dynamic thresholds are percentages bounded 0 to 100. The relative hard
            // method has three editors and the dynamic hard method has two.
            _relativeHardThresholdVMs.Add(
               new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.LowTailPercentage"
                    , (value) => _setting.HardRelativeParam_LowTailPercent = value
                    , () => _setting.HardRelativeParam_LowTailPercent)
               {
                   InputControl = NumbericInputControlEnum.ArrowUpDown,
                   MinValue = 0,
                   MaxValue = 100
               });
            _relativeHardThresholdVMs.Add(
               new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.HighTailPercentage"
                    , (value) => _setting.HardRelativeParam_HighTailPercent = value
                    , () => _setting.HardRelativeParam_HighTailPercent)
               {
                   InputControl = NumbericInputControlEnum.ArrowUpDown,
                   MinValue = 0,
                   MaxValue = 100
               });
            _relativeHardThresholdVMs.Add(
               new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.ThresholdPercentage"
                    , (value) => _setting.HardRelativeParam_ThresholdPercent = value
                    , () => _setting.HardRelativeParam_ThresholdPercent)
               {
                   InputControl = NumbericInputControlEnum.ArrowUpDown,
                   MinValue = 0,
                   MaxValue = 100
               });
            _dynamicHardThresholdVMs.Add(
               new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.LowTailPercentage"
                    , (value) => _setting.HardDynamicParam_LowTailPercent = value
                    , () => _setting.HardDynamicParam_LowTailPercent)
               {
                   InputControl = NumbericInputControlEnum.ArrowUpDown,
                   MinValue = 0,
                   MaxValue = 100
               });
            _dynamicHardThresholdVMs.Add(
               new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.HighTailPercentage"
                    , (value) => _setting.HardDynamicParam_HighTailPercent = value
                    , () => _setting.HardDynamicParam_HighTailPercent)
               {
                   InputControl = NumbericInputControlEnum.ArrowUpDown,
                   MinValue = 0,
                   MaxValue = 100
               });
            // Soft fixed uses a high and a low gray threshold plus a soften step count. All three
            // are cast to byte and bounded 0 to 255.
            _fixedSoftThresholdVMs.Add(
               new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.HighThreshold"
                    , (value) => _setting.SoftFixedParam_HighThreshold = (byte)value
                    , () => _setting.SoftFixedParam_HighThreshold)
               {
                   InputControl = NumbericInputControlEnum.ArrowUpDown,
                   MinValue = 0,
                   MaxValue = 255
               });
            _fixedSoftThresholdVMs.Add(
               new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.LowThreshold"
                    , (value) => _setting.SoftFixedParam_LowThreshold = (byte)value
                    , () => _setting.SoftFixedParam_LowThreshold)
               {
                   InputControl = NumbericInputControlEnum.ArrowUpDown,
                   MinValue = 0,
                   MaxValue = 255
               });
            _fixedSoftThresholdVMs.Add(
               new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.Soften"
                    , (value) => _setting.SoftFixedParam_Steps = (byte)value
                    , () => _setting.SoftFixedParam_Steps)
               {
                   InputControl = NumbericInputControlEnum.ArrowUpDown,
                   MinValue = 0,
                   MaxValue = 255
               });
            // Soft relative uses four percentages plus a byte step count, which makes it the
            // longest threshold list at five entries.
            _relativeSoftThresholdVMs.Add(
               new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.LowTailPercentage"
                    , (value) => _setting.SoftRelativeParam_LowTailPercent = value
                    , () => _setting.SoftRelativeParam_LowTailPercent)
               {
                   InputControl = NumbericInputControlEnum.ArrowUpDown,
                   MinValue = 0,
                   MaxValue = 100
               });
            _relativeSoftThresholdVMs.Add(
               new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.HighTailPercentage"
                    , (value) => _setting.SoftRelativeParam_HighTailPercent = value
                    , () => _setting.SoftRelativeParam_HighTailPercent)
               {
                   InputControl = NumbericInputControlEnum.ArrowUpDown,
                   MinValue = 0,
                   MaxValue = 100
               });
            _relativeSoftThresholdVMs.Add(
               new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.LowThresholdPercentage"
                    , (value) => _setting.SoftRelativeParam_LowThresholdPercent = value
                    , () => _setting.SoftRelativeParam_LowThresholdPercent)
               {
                   InputControl = NumbericInputControlEnum.ArrowUpDown,
                   MinValue = 0,
                   MaxValue = 100
               });
            _relativeSoftThresholdVMs.Add(
               new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.HighThresholdPercentage"
                    , (value) => _setting.SoftRelativeParam_HighThresholdPercent = value
                    , () => _setting.SoftRelativeParam_HighThresholdPercent)
               {
                   InputControl = NumbericInputControlEnum.ArrowUpDown,
                   MinValue = 0,
                   MaxValue = 100
               });
            _relativeSoftThresholdVMs.Add(
               new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.Soften"
                    , (value) => _setting.SoftRelativeParam_Steps = (byte)value
                    , () => _setting.SoftRelativeParam_Steps)
               {
                   InputControl = NumbericInputControlEnum.ArrowUpDown,
                   MinValue = 0,
                   MaxValue = 255
               });

            // Gauss uses two integer kernel sizes and two sigma values shown with three decimals.
            // Items receives these four entries when FilterMode is Gauss.
            _GaussVMs.Add(
              new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.KernelHeight"
                   , (value) => _setting.GaussFilterKernelHeight = value
                   , () => _setting.GaussFilterKernelHeight)
              {
                  InputControl = NumbericInputControlEnum.ArrowUpDown,
                  MinValue = 0,
              });
            _GaussVMs.Add(
              new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.KernelWidth"
                   , (value) => _setting.GaussFilterKernelWidth = value
                   , () => _setting.GaussFilterKernelWidth)
              {
                  InputControl = NumbericInputControlEnum.ArrowUpDown,
                  MinValue = 0,
              });
            _GaussVMs.Add(
              new DoubleTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.XVariance"
                   , (value) => _setting.GaussFilterSigmaX = (Double)value
                   , () => (Double)_setting.GaussFilterSigmaX)
              {
                  InputControl = NumbericInputControlEnum.ArrowUpDown,
                  NumberOfDigits = 3,
                  MinValue = 0,
              });
            _GaussVMs.Add(
              new DoubleTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.YVariance"
                   , (value) => _setting.GaussFilterSigmaY = value
                   , () => (Double)_setting.GaussFilterSigmaY)
              {
                  InputControl = NumbericInputControlEnum.ArrowUpDown,
                  NumberOfDigits = 3,
                  MinValue = 0,
              });

            // The addend sets no MinValue, unlike the kernel editors. The overflow-mode choice
            // follows it in the list.
            _AddConstantVMs.Add(
              new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.Addend"
                   , (value) => _setting.AddConstantOffset = value
                   , () => _setting.AddConstantOffset)
              {
                  InputControl = NumbericInputControlEnum.ArrowUpDown,
              });
            _AddConstantVMs.Add(
               new EnumSettableChoiceHeaderViewModel(
                         "Atom.Algorithm2D.ImageFilter.SpillMode",
                         typeof(DalreNo_Enum_ImageFilterTool_OverflowMode),
                         (enumValue) => _setting.AddConstantOverflowMode = (DalreNo_Enum_ImageFilterTool_OverflowMode)enumValue,
                   () => _setting.AddConstantOverflowMode,
                   null));

            // The multiplier has no bounds set and is shown with three decimals. The overflow-mode
            // choice follows it, as in the AddConstant list.
            _MulConstantVMs.Add(
              new DoubleTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.Multiplier"
                   , (value) => _setting.MulConstantScale = (Double)value
                   , () => (Double)_setting.MulConstantScale)
              {
                  InputControl = NumbericInputControlEnum.ArrowUpDown,
                  NumberOfDigits = 3,
              });
            _MulConstantVMs.Add(
               new EnumSettableChoiceHeaderViewModel(
                         "Atom.Algorithm2D.ImageFilter.SpillMode",
                         typeof(DalreNo_Enum_ImageFilterTool_OverflowMode),
                         (enumValue) => _setting.MulConstantOverflowMode = (DalreNo_Enum_ImageFilterTool_OverflowMode)enumValue,
                   () => _setting.MulConstantOverflowMode,
                   null));

            _ConvVMs.Add(
              new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.KernelSize"
                   , (value) => _setting.MiddleFilterKernelSize = value
                   , () => _setting.MiddleFilterKernelSize)
              {
                  InputControl = NumbericInputControlEnum.ArrowUpDown,
                  MinValue = 0,
              });

            // Upsample and Subsample take per-axis integer factors with MinValue 0 and no
            // MaxValue.
            _UpsampleVMs.Add(
              new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.UpsampleScaleX"
                   , (value) => _setting.UpsampleScaleX = value
                   , () => _setting.UpsampleScaleX)
              {
                  InputControl = NumbericInputControlEnum.ArrowUpDown,
                  MinValue = 0,
              });
            _UpsampleVMs.Add(
              new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.UpsampleScaleY"
                   , (value) => _setting.UpsampleScaleY = value
                   , () => _setting.UpsampleScaleY)
              {
                  InputControl = NumbericInputControlEnum.ArrowUpDown,
                  MinValue = 0,
              });

            _SubsampleVMs.Add(
              new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.SubsampleScaleX"
                   , (value) => _setting.SubsampleScaleX = value
                   , () => _setting.SubsampleScaleX)
              {
                  InputControl = NumbericInputControlEnum.ArrowUpDown,
                  MinValue = 0,
              });
            _SubsampleVMs.Add(
              new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.SubsampleScaleY"
                   , (value) => _setting.SubsampleScaleY = value
                   , () => _setting.SubsampleScaleY)
              {
                  InputControl = NumbericInputControlEnum.ArrowUpDown,
                  MinValue = 0,
              });
            _SubsampleVMs.Add(
              new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageFilter.SubsampleIsAveraged"
                   , (value) => _setting.SubsampleIsAveraged = value
                   , () => _setting.SubsampleIsAveraged)
              {
                  InputControl = NumbericInputControlEnum.ArrowUpDown,
                  MinValue = 0,
              });

            // FlipAndRotate and Quantization each contribute a single enum choice and nothing
            // else.
            _FlipAndRotateVMs.Add(
               new EnumSettableChoiceHeaderViewModel(
                         "Atom.Algorithm2D.ImageFilter.FlipAndRotateMethod",
                         typeof(DalreNo_Enum_ImageFilter_FlipAndRotateMethod),
                         (enumValue) => _setting.FlipAndRotateMethod = (DalreNo_Enum_ImageFilter_FlipAndRotateMethod)enumValue,
                   () => _setting.FlipAndRotateMethod,
                   null));

            _QuantizationVMs.Add(
               new EnumSettableChoiceHeaderViewModel(
                         "Atom.Algorithm2D.ImageFilter.QuantizationLevel",
                         typeof(DalreNo_Enum_ImageFilter_QuantizationLevel),
                         (enumValue) => _setting.QuantizationLevel = (DalreNo_Enum_ImageFilter_QuantizationLevel)enumValue,
                   () => _setting.QuantizationLevel,
                   null));
            #endregion
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Copies the newly selected threshold method into the model before rebuilding, so the
        /// switch in OnBinaryTypeChanged sees the new value. A null SelectedItem would throw
        /// NullReferenceException here.
        /// </summary>
        private void ThresholdModeVM_OnSelectItemChanged(object sender, EventArgs e)
        {
            _setting.BinaryType = (DalreNo_Enum_BlobTool_ImageBinaryMethod)_BinaryTypeVM.SelectedItem.Value;
            OnBinaryTypeChanged();
        }
        /// <summary>
        /// Same pattern for the filter type: store the choice first, then rebuild Items from it.
        /// </summary>
        private void FilterModeVM_OnSelectItemChanged(object sender, EventArgs e)
        {
            _setting.FilterMode = (DalreNo_Enum_ImageFilterTool_FilterType)FilterModeVM.SelectedItem.Value;

            OnFilterModeChanged();
        }
        /// <summary>
        /// Finds the enum member's field by name and returns the translated TranslaterDescription
        /// text, falling back to the member name. For a value with no named member, ToString yields
        /// digits, GetField returns null, and the attribute lookup throws ArgumentNullException.
        /// </summary>
        private string GetFilterModeAttribute(DalreNo_Enum_ImageFilterTool_FilterType enumValue)
        {            
            var description = enumValue.GetType().GetField(enumValue.ToString()).GetCustomAttribute<TranslaterDescriptionAttribute>();
            if (description != null)
                return TranslateHelper.Translate(description.TranslaterDescription);
            else
                return enumValue.ToString();
        }
        /// <summary>
        /// Rebuilds _BinaryVMs from scratch: clear it, re-add polarity and mode, then append one
        /// threshold list. Resulting counts are HardFixed 3, HardRelative 5, HardDynamic 4,
        /// SoftFixed 5 and SoftRelative 7; any other method leaves only the first 2.
        /// </summary>
        private void OnBinaryTypeChanged()
        {
            // Clearing first is what keeps the previous method's threshold editors from remaining
            // alongside the new ones.
            this._BinaryVMs.Clear();
            _BinaryVMs.Add(_PolarityMV);
            _BinaryVMs.Add(_BinaryTypeVM);
            switch (this._setting.BinaryType)
            {
                case DalreNo_Enum_BlobTool_ImageBinaryMethod.HardFixed:
                    this._BinaryVMs.AddRange(this._fixedHardThresholdVMs);
                    break;
                case DalreNo_Enum_BlobTool_ImageBinaryMethod.HardRelative:
                    this._BinaryVMs.AddRange(this._relativeHardThresholdVMs);
                    break;
                case DalreNo_Enum_BlobTool_ImageBinaryMethod.HardDynamic:
                    this._BinaryVMs.AddRange(this._dynamicHardThresholdVMs);
                    break;
                case DalreNo_Enum_BlobTool_ImageBinaryMethod.SoftFixed:
                    this._BinaryVMs.AddRange(this._fixedSoftThresholdVMs);
                    break;
                case DalreNo_Enum_BlobTool_ImageBinaryMethod.SoftRelative:
                    this._BinaryVMs.AddRange(this._relativeSoftThresholdVMs);
                    break;
            }
            // Refills Items so that, while FilterMode is Binary, the panel picks up the threshold
            // editors just chosen. For any other FilterMode, it rebuilds the same list as before.
            OnFilterModeChanged();
        }
        /// <summary>
        /// Clears Items, then copies in the list for the current FilterMode. For example,
        /// Morphology gives three entries: the operation choice, kernel height and kernel width.
        /// </summary>
        private void OnFilterModeChanged()
        {
            // Clearing first stops the lists of successive selections from piling up in Items.
            this.Items.Clear();
            switch (this._setting.FilterMode)
            {
                case DalreNo_Enum_ImageFilterTool_FilterType.Morphology:
                    base.Items.AddRange(_MorphologyVMs);
                    break;
                case DalreNo_Enum_ImageFilterTool_FilterType.Middle:
                    base.Items.AddRange(_MiddleVMs);
                    break;
                case DalreNo_Enum_ImageFilterTool_FilterType.Gauss:
                    base.Items.AddRange(_GaussVMs);
                    break;
                case DalreNo_Enum_ImageFilterTool_FilterType.AddConstant:
                    base.Items.AddRange(_AddConstantVMs);
                    break;
                case DalreNo_Enum_ImageFilterTool_FilterType.MulConstant:
                    base.Items.AddRange(_MulConstantVMs);
                    break;
                case DalreNo_Enum_ImageFilterTool_FilterType.Conv:
                    base.Items.AddRange(_ConvVMs);
                    break;
                case DalreNo_Enum_ImageFilterTool_FilterType.HistEqu:
                    base.Items.AddRange(_HistEquVMs);
                    break;
                case DalreNo_Enum_ImageFilterTool_FilterType.Upsample:
                    base.Items.AddRange(_UpsampleVMs);
                    break;
                case DalreNo_Enum_ImageFilterTool_FilterType.Subsample:
                    base.Items.AddRange(_SubsampleVMs);
                    break;
                case DalreNo_Enum_ImageFilterTool_FilterType.FlipAndRotate:
                    base.Items.AddRange(_FlipAndRotateVMs);
                    break;
                case DalreNo_Enum_ImageFilterTool_FilterType.Quantization:
                    base.Items.AddRange(_QuantizationVMs);
                    break;
                // Binary is the only case whose list depends on a second setting, which is why
                // OnBinaryTypeChanged ends by calling this method.
                case DalreNo_Enum_ImageFilterTool_FilterType.Binary:
                    base.Items.AddRange(_BinaryVMs);
                    break;
                // A FilterMode with no matching case leaves Items empty after the Clear above.
                default:
                    break;
            }
        }
        #endregion
    }
}
