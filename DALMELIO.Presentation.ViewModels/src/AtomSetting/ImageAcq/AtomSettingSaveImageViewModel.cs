/*
 * Backs the settings panel of an image-saving atom. `InitializeSettingItems` wraps each field of
 * the atom's `AtomSaveImageSetting` in a child view model, and each child's setter and getter
 * lambdas write and read that setting object directly. Some setters also raise change
 * notifications for derived flags (`IsSaveAllMode`, `IsManualFileNameMode`, `IsSync`, `IsJpg`), so
 * the view can show or hide dependent parts. When the image reference changes, `IsRecord` is
 * re-evaluated, and in the automatic adaption modes the colour range is recomputed through the
 * atom. Handlers attached to `Atom.StatusChanged` and `ImageVM.RefItemChanged` during
 * initialisation are removed again in `OnClean`, and several controls are enabled only while the
 * service status is Idle.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    public class AtomSettingSaveImageViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Only hands the atom to the base class; every child view model property stays null until
        /// `InitializeSettingItems` assigns it.
        /// </summary>
        public AtomSettingSaveImageViewModel(IAtom atom)
            : base(atom)
        {
        }

        /// <summary>
        /// 图像
        /// </summary>
        public RefItemControlViewModel ImageVM { get; set; }

        /// <summary>
        /// 结果
        /// </summary>
        public RefItemControlViewModel ResultVM { get; set; }

        /// <summary>
        /// OK保存标记
        /// </summary>
        public RefItemControlViewModel SaveOKVM { get; set; }

        /// <summary>
        /// NG保存标记
        /// </summary>
        public RefItemControlViewModel SaveNGVM { get; set; }

        /// <summary>
        /// 全部文件夹
        /// </summary>
        public RefItemControlViewModel AllFolderVM { get; set; }

        /// <summary>
        /// OK文件夹
        /// </summary>
        public RefItemControlViewModel OKFolderVM { get; set; }

        /// <summary>
        /// NG文件夹
        /// </summary>
        public RefItemControlViewModel NGFolderVM { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public RefItemControlViewModel FileNameVM { get; set; }

        /// <summary>
        /// 保存模式
        /// </summary>
        public EnumSettableRadiosHeaderViewModel SaveModeVM { get; set; }

        /// <summary>
        /// 文件名模式
        /// </summary>
        public EnumSettableRadiosHeaderViewModel FileNameModeVM { get; set; }

        /// <summary>
        /// 手动命名方式
        /// </summary>
        public StringSettableChoiceHeaderViewModel DateFormatVM { get; set; }

        /// <summary>
        /// 保存格式
        /// </summary>
        public StringSettableChoiceHeaderViewModel FormatVM { get; set; }

        /// <summary>
        /// 压缩比率
        /// </summary>
        public StringSettableChoiceHeaderViewModel CompressionRatioVM { get; set; }

        /// <summary>
        /// 保存方式
        /// </summary>
        public EnumSettableRadiosHeaderViewModel StorageModeTypeVM { get; set; }

       /// <summary>
       /// 是否时相机录制
       /// </summary>
        public virtual bool IsRecord
        {
            get
            {
                // The Cog service may not be registered; in that case only the `IVPRecord` check
                // below can make this true.
                var cogService = ServiceManager.Instance.GetService<ICogService>();
                //Cog相机
                if (cogService != null && Atom.Setting.ContainsReference(ImageVM.RefItem)
                    && cogService.IsICogRecord(Atom.Setting.GetReferencedType(ImageVM.RefItem)))
                    return true;
                //相机
                if (Atom.Setting.ContainsReference(ImageVM.RefItem))
                {
                    var imageRefType = Atom.Setting.GetReferencedType(ImageVM.RefItem);
                    // `IsAssignableFrom` also accepts types that implement or derive from
                    // `IVPRecord`, not just the exact type.
                    if (typeof(IVPRecord).IsAssignableFrom(imageRefType))       //IVPRecord类型
                        return true;
                }
                // Reached when the image has no reference or its referenced type matches neither
                // record kind.
                return false;
            }
        }

        /// <summary>
        /// 图像保存的形式
        /// </summary>
        public EnumChoiceHeaderViewModel ModeVM { get; private set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public IntTextBoxHeaderViewModel WidthVM { get; private set; }

        /// <summary>
        /// 高度
        /// </summary>
        public IntTextBoxHeaderViewModel HeightVM { get; private set; }

        /// <summary>
        /// 开启3D风格设置
        /// </summary>
        public CheckBoxHeaderViewModel ThreeDStyleSettingEnabledVM { get; private set; }

        /// <summary>
        /// 显示风格模式
        /// </summary>
        public EnumChoiceHeaderViewModel DisplyStyleModeVM { get; private set; }

        /// <summary>
        /// 调整模式
        /// </summary>
        public EnumChoiceHeaderViewModel AdaptionModeVM { get; private set; }

        /// <summary>
        /// 配置的伪彩色范围值
        /// </summary>
        public AtomRefItemControlViewModel ColorRangeMaxValueVM { get; private set; }

        /// <summary>
        /// 配置的伪彩色范围值
        /// </summary>
        public AtomRefItemControlViewModel ColorRangeMinValueVM { get; private set; }

        /// <summary>
        /// 是否为手动命名方式
        /// </summary>
        public bool IsManualFileNameMode
        {
            get
            {
                // The pattern match yields false instead of throwing when the input setting is
                // some other type; `IsSaveAllMode` and `IsSync` below follow the same rule.
                if(!(InputSetting is AtomSaveImageSetting setting))
                   return false;
                return setting.FileNameMode == FileNameMode.Manual;
            }
        }

        /// <summary>
        /// 是否为保存全部方式
        /// </summary>
        public bool IsSaveAllMode
        {
            get
            {
                if(!(InputSetting is AtomSaveImageSetting setting))
                   return false;
                return setting.SaveMode == SaveMode.All;
            }
        }

        /// <summary>
        /// 是否为同步保存
        /// </summary>
        public bool IsSync
        {
            get
            {
                if(!(InputSetting is AtomSaveImageSetting setting))
                   return false;
                return setting.StorageModeType == StorageModeType.Sync;
            }
        }

        /// <summary>
        /// 是否是jpg
        /// </summary>
        public bool IsJpg
        {
            get
            {
                var inputSetting=InputSetting as AtomSaveImageSetting;
                // If the cast fails, `Format` is null and the comparison gives false. The
                // comparison is exact and case-sensitive, so ".JPG" would not count; the built-in
                // format list uses lowercase ".jpg".
                return inputSetting?.Format == ".jpg";
            }
        }

        /// <summary>
        /// 窗体尺寸状态
        /// </summary>
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.MediumLarge;

        /// <summary>
        /// Builds every child view model from the input setting and wires the cross-control
        /// reactions between them. The order matters: the colour range view models must exist
        /// before `OnColorRangeSelfAdaptionModeChanged` is called at the end.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            //输入设置
            var inputSetting = InputSetting as AtomSaveImageSetting;
            // On a mismatched setting type nothing is created, and the properties remain null.
            if (inputSetting == null) return;
            // Unlike the other reference items, the image one is subscribed to, so that changing
            // the source re-evaluates `IsRecord` and the colour range.
            ImageVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, inputSetting.Image) { Description = "Atom.SaveImage.Image" };
            ImageVM.RefItemChanged -= ImageVM_RefItemChanged;
            ImageVM.RefItemChanged += ImageVM_RefItemChanged;
            ResultVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, inputSetting.Result) { Description = "Atom.SaveImage.Result" };
            SaveOKVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, inputSetting.SaveOK) { Description = "Atom.SaveImage.SaveOK" };
            SaveNGVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, inputSetting.SaveNG) { Description = "Atom.SaveImage.SaveNG" };
            AllFolderVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, inputSetting.AllFolder) { DirectoryMode = DirectoryMode.SelectFolder, Description = "Atom.SaveImage.AllFolder" };
            OKFolderVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, inputSetting.OKFolder) { DirectoryMode = DirectoryMode.SelectFolder, Description = "Atom.SaveImage.OKFolder" };
            NGFolderVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, inputSetting.NGFolder) { DirectoryMode = DirectoryMode.SelectFolder, Description = "Atom.SaveImage.NGFolder" };
            FileNameVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, inputSetting.FileName) { Description = "Atom.SaveImage.FileName" };
            // The setter stores the cast enum and then notifies `IsSaveAllMode`, so bindings that
            // depend on the save mode refresh. `IsEnabled` here is only the initial value;
            // `UpdateControlStatus` re-applies the Idle check later.
            SaveModeVM = new EnumSettableRadiosHeaderViewModel("Atom.SaveImage.SaveMode", typeof(SaveMode),
                x =>
                {
                    inputSetting.SaveMode = (SaveMode)x;
                    RaisePropertyChanged(nameof(IsSaveAllMode));
                },
                () => { return inputSetting.SaveMode; })
            {
                IsEnabled = zalnovioService.Status == RunningStatus.Idle
            };
            // Same pattern as the save mode: a change notifies `IsManualFileNameMode`, so the
            // manual date-format choice can react.
            FileNameModeVM = new EnumSettableRadiosHeaderViewModel("Atom.SaveImage.FileNameMode", typeof(FileNameMode),
                x =>
                {
                    inputSetting.FileNameMode = (FileNameMode)x;
                    RaisePropertyChanged(nameof(IsManualFileNameMode));
                },
                () => { return inputSetting.FileNameMode; })
            {
                IsEnabled = zalnovioService.Status == RunningStatus.Idle
            };
            // Choices come from the static `DateFormats` list. This control is not gated on the
            // Idle status, either here or in `UpdateControlStatus`.
            DateFormatVM = new StringSettableChoiceHeaderViewModel("Atom.SaveImage.FileName", DateFormats,
             x => { inputSetting.DateFormat = x; },
             () => { return inputSetting.DateFormat; });

            // Virtual, so a derived view model can offer a different list. `IsJpg` still compares
            // only against ".jpg".
            var formats = GetSupportFormats();

            // Changing the format notifies `IsJpg`, which the view can use to show the compression
            // ratio.
            FormatVM=new StringSettableChoiceHeaderViewModel("Atom.SaveImage.Format", formats,
                x =>
                {
                    inputSetting.Format = x;
                    RaisePropertyChanged(nameof(IsJpg));
                },
                () => inputSetting.Format){IsEnabled = zalnovioService.Status == RunningStatus.Idle };

            // Choices are strings, but the setting stores an int. The setter parses, so "40"
            // becomes 40, and the getter turns the stored number back into text.
            var compressionRatios=new List<string>(){"10", "20", "40", "60", "80", "100"};;
            CompressionRatioVM = new StringSettableChoiceHeaderViewModel("Atom.SaveImage.CompressionRatio", compressionRatios,
                x => { inputSetting.CompressionRatio = int.Parse(x); },
                () => { return inputSetting.CompressionRatio.ToString(); }){IsEnabled = zalnovioService.Status == RunningStatus.Idle };
            // Shown only when the app setting `FactoryDebug`/`IsSupportAsycStorage` reads "1". Its
            // default is "0", so the control is hidden when the key is absent.
            StorageModeTypeVM = new EnumSettableRadiosHeaderViewModel("Atom.SaveImage.StorageModeType", typeof(StorageModeType),
                x =>
                {
                    inputSetting.StorageModeType = (StorageModeType)x;
                    RaisePropertyChanged(nameof(IsSync));
                },
                () => { return inputSetting.StorageModeType; }){IsEnabled = zalnovioService.Status == RunningStatus.Idle,IsVisible = ResourceManager.AppSettings("FactoryDebug","IsSupportAsycStorage","0")=="1"};
            // The setter toggles width and height visibility on each change, for example showing
            // both when `Customize` is chosen. It captures the `WidthVM` and `HeightVM`
            // properties, which are assigned just below.
            ModeVM = new EnumSettableChoiceHeaderViewModel("Atom.SaveImage.Mode", typeof(RecordToBitmapMode),
                x => { inputSetting.Mode = (RecordToBitmapMode)x; WidthVM.IsVisible = HeightVM.IsVisible = inputSetting.Mode == RecordToBitmapMode.Customize;},
                () => { return inputSetting.Mode; });
            WidthVM = new IntTextBoxHeaderViewModel("Atom.SaveImage.Width",
               x => { inputSetting.Width = x; },
               () => { return inputSetting.Width; });
            // The setter only runs on a change, so the initial visibility is derived here from the
            // stored mode; `HeightVM` repeats this below.
            WidthVM.IsVisible = inputSetting.Mode == RecordToBitmapMode.Customize;
            HeightVM = new IntTextBoxHeaderViewModel("Atom.SaveImage.Height",
              x => { inputSetting.Height = x; },
              () => { return inputSetting.Height; });
            HeightVM.IsVisible = inputSetting.Mode == RecordToBitmapMode.Customize;
            // The 3D style controls are not gated on the Idle status.
            ThreeDStyleSettingEnabledVM = new CheckBoxHeaderViewModel("Atom.SaveImage.3DStyleSettingEnabled",
                x => { inputSetting.Is3DStyleSettingEnabled = x; }, () => { return inputSetting.Is3DStyleSettingEnabled; });
            DisplyStyleModeVM = new EnumSettableRadiosHeaderViewModel("Atom.SaveImage.DisplyStyleMode", typeof(ThreeDDisplayStyleMode),
                x => { inputSetting.DisplyStyleMode = (ThreeDDisplayStyleMode)x; },
                () => { return inputSetting.DisplyStyleMode; });
            // After storing the new mode, the setter refreshes the enabled and reference state of
            // the min and max range fields.
            AdaptionModeVM = new EnumSettableRadiosHeaderViewModel("Atom.SaveImage.AdaptionModeMode", typeof(ColorRangeSelfAdaptionMode),
                x => { inputSetting.AdaptionMode = (ColorRangeSelfAdaptionMode)x; this.OnColorRangeSelfAdaptionModeChanged(); },
                () => { return inputSetting.AdaptionMode; });
            // The colour range items are passed `inputSetting` as their setting owner, whereas the
            // earlier reference items receive `Atom.Setting`.
            ColorRangeMaxValueVM = new AtomRefItemControlViewModel(Atom, inputSetting, inputSetting.ColorRangeMaxValue) { Description = "Atom.SaveImage.Max" };
            ColorRangeMinValueVM = new AtomRefItemControlViewModel(Atom, inputSetting, inputSetting.ColorRangeMinValue) { Description = "Atom.SaveImage.Min" };
            // Applies the stored adaption mode to the freshly created range fields. It must follow
            // their creation, since it dereferences both.
            OnColorRangeSelfAdaptionModeChanged();
            // Removed again in `OnClean`, so a cleaned panel no longer reacts to atom status.
            Atom.StatusChanged += Atom_StatusChanged;
        }

        /// <summary>
        /// Every status other than `Done` is ignored. On `Done`, the min and max range fields are
        /// refreshed with the setting's current `CustomValue`s, so the panel shows the values held
        /// after the atom finished.
        /// </summary>
        private void Atom_StatusChanged(object sender, System.EventArgs e)
        {
            if (Atom.Status == AtomStatus.Done)
            {
                var setting = Atom.Setting as AtomSaveImageSetting;
                this.ColorRangeMaxValueVM.CustomValue = setting.ColorRangeMaxValue.CustomValue;
                this.ColorRangeMinValueVM.CustomValue = setting.ColorRangeMinValue.CustomValue;
            }
        }

        /// <summary>
        /// 图像相关修改后
        /// </summary>
        private void ImageVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // Raised before the early return, so the view updates even when the new image is not a
            // record.
            RaisePropertyChanged(nameof(IsRecord));
            if (!IsRecord) return;
            var cogService = ServiceManager.Instance.GetService<ICogService>();
            // The mode checks below use the atom's own setting rather than `InputSetting`.
            var inputSetting = Atom.Setting as AtomSaveImageSetting;
            // Manual and None keep the range the user typed. Only the automatic modes recompute
            // it from the newly selected record.
            if (inputSetting.AdaptionMode == ColorRangeSelfAdaptionMode.Manual ||
                inputSetting.AdaptionMode == ColorRangeSelfAdaptionMode.None) return;
            // Only Cog records are recomputed. An image whose type qualifies only as `IVPRecord`
            // passes `IsRecord` but stops here.
            if (cogService == null || !cogService.IsICogRecord(inputSetting.GetReferencedType(inputSetting.Image))) return;
            // If the reference has no data yet, the range is left unchanged.
            var record = inputSetting.GetReferencedData(inputSetting.Image);
            if (record != null)
            {
                (Atom as AtomSaveImage).AutomaticadaptationRnage(cogService.ObjectToICogRecord(record));
                // The atom call updates the range in the setting, and these lines copy the results
                // into the displayed fields so they match.
                this.ColorRangeMaxValueVM.CustomValue = inputSetting.ColorRangeMaxValue.CustomValue;
                this.ColorRangeMinValueVM.CustomValue = inputSetting.ColorRangeMinValue.CustomValue;
            }
        }

        /// <summary>
        /// 调整模式修改后的配置界面
        /// </summary>
        private void OnColorRangeSelfAdaptionModeChanged()
        {
            // `EveryTime` and `OnlyFirst` lock the range fields. Every other mode, including
            // `Manual` and `None`, unlocks them.
            var inputSetting = Atom.Setting as AtomSaveImageSetting;
            // 自动区域、范围模式，界面为灰色禁用
            if (inputSetting.AdaptionMode == ColorRangeSelfAdaptionMode.EveryTime ||
                inputSetting.AdaptionMode == ColorRangeSelfAdaptionMode.OnlyFirst)
            {
                this.ColorRangeMaxValueVM.IsEnabled = false;
                this.ColorRangeMinValueVM.IsEnabled = false;

                // In EveryTime or OnlyFirst the value is computed automatically, so reference mode is
                // turned off and the field holds a plain value instead of a link.
                this.ColorRangeMaxValueVM.IsReferenceMode = false;
                this.ColorRangeMinValueVM.IsReferenceMode = false;
            }
            else
            {
                // Reference mode is not restored here, so a field keeps plain-value mode after
                // leaving an automatic mode until the user changes it.
                this.ColorRangeMaxValueVM.IsEnabled = true;
                this.ColorRangeMinValueVM.IsEnabled = true;
            }
        }

        /// <summary>
        /// Default save formats; the returned list becomes the choice list of `FormatVM`.
        /// </summary>
        protected virtual List<string> GetSupportFormats()
        {
            return new List<string>(){".bmp", ".jpg"};
        }

        protected override void OnClean()
        {
            // Detaching from the atom first stops later status events from writing into range
            // fields that are being cleaned.
            Atom.StatusChanged -= Atom_StatusChanged;
            base.OnClean();
            ImageVM.RefItemChanged -= ImageVM_RefItemChanged;
            // The null-conditional calls tolerate items that were never created when
            // initialisation returned early.
            ImageVM?.Clean();
            ResultVM?.Clean();
            SaveOKVM?.Clean();
            SaveNGVM?.Clean();
            AllFolderVM?.Clean();
            OKFolderVM?.Clean();
            NGFolderVM?.Clean();
            FileNameVM?.Clean();
            DateFormatVM?.Clean();
            SaveModeVM?.Clean();
            FileNameModeVM?.Clean();
            FormatVM?.Clean();
            CompressionRatioVM?.Clean();
        }

        /// <summary>
        /// 更新控件的状态
        /// </summary>
        protected override void UpdateControlStatus()
        {
            // Re-reads the service status each time. While it is not Idle, these five controls
            // become read-only, matching the gate applied at creation; the date format and 3D
            // style controls are left as they are.
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            FileNameModeVM.IsEnabled = zalnovioService.Status == RunningStatus.Idle;
            SaveModeVM.IsEnabled = zalnovioService.Status == RunningStatus.Idle;
            FormatVM.IsEnabled = zalnovioService.Status == RunningStatus.Idle;
            CompressionRatioVM.IsEnabled = zalnovioService.Status == RunningStatus.Idle;
            StorageModeTypeVM.IsEnabled = zalnovioService.Status == RunningStatus.Idle;
        }

        /// <summary>
        /// 支持的日期格式
        /// </summary>
        private static readonly List<string> DateFormats = new List<string>() { "yyyyMMddHHmmss","yyyyMMddHHmmssfff" };
    }
}
