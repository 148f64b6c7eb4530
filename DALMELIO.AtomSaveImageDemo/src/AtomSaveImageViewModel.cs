/*
 * Builds the editor for an image-saving atom's settings. Each control is bound to a field of
 * AtomSaveImageDemoSetting through a setter lambda and a getter lambda. InitializeSettingItems
 * creates every control and subscribes to Atom.StatusChanged and ImageVM.RefItemChanged, so it
 * must run before IsRecord, the handlers or UpdateControlStatus are used. Options that affect a
 * run are enabled only while the ZALNOVIO service is Idle. The color-range fields are either
 * computed by the atom or typed in by the user, depending on the adaption mode. OnClean removes
 * the event subscriptions and releases the child view models.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

namespace DALMELIO.AtomSaveImageDemo
{
    /// <summary>
    /// 图像存储模式，分为同步方式和异步方式。
    /// </summary>
    public enum StorageModeType
    {
        /// <summary>
        /// The explicit values matter because StorageModeTypeVM's setter casts the selected value
        /// straight back to this enum.
        /// </summary>
        [TranslaterDescription("Atom.SaveImage.Sync")]
        Sync = 0,
        [TranslaterDescription("Atom.SaveImage.Async")]
        Async = 1
    }
    /// <summary>
    /// 保存文件名的模式，分为手动输入或者根据时间自动生成
    /// </summary>
    public enum FileNameMode
    {
        [TranslaterDescription("Atom.SaveImage.Manual")]
        Manual = 0,//手动
        [TranslaterDescription("Atom.SaveImage.Date")]
        Date = 1,  //根据时间自动生成
    }
    /// <summary>
    /// 保存的模式，分为保存所有结果和只保存OK或者NG结果
    /// </summary>
    public enum SaveMode
    {
        [TranslaterDescription("Atom.SaveImage.SaveAll")]
        All = 0, //全保存
        [TranslaterDescription("Atom.SaveImage.SaveOKNG")]
        OKNG = 1, //保存OK或者NG
    }
    /// <summary>
    /// 色斜调整模式
    /// </summary>
    public enum ColorRangeSelfAdaptionMode
    {
        /// <summary>
        /// 手动调色阶府
        /// </summary>
        [TranslaterDescription("Atom.SaveImage.ColorRangeSelfAdaptionMode.Manual")]
        Manual,

        /// <summary>
        /// 自适应调色阶，每次执行工具时，计算色阶符值
        /// </summary>
        [TranslaterDescription("Atom.SaveImage.ColorRangeSelfAdaptionMode.EveryTime")]
        EveryTime,

        /// <summary>
        /// 自适应调色阶，程序启动进入科学软件后第一次执行工具时，计算色阶符值
        /// </summary>
        [TranslaterDescription("Atom.SaveImage.ColorRangeSelfAdaptionMode.OnlyFirst")]
        OnlyFirst,

        /// <summary>
        /// 不伸展
        /// </summary>
        [TranslaterDescription("Atom.SaveImage.ColorRangeSelfAdaptionMode.None")]
        None

    }
    /// <summary>
    /// 3Ddisply显示类型
    /// </summary>
    public enum ThreeDDisplayStyleMode
    {
        /// <summary>
        /// No explicit values are given, so the members are 0, 1 and 2 in declaration order.
        /// DisplyStyleModeVM casts the chosen integer back to this enum, so reordering the members
        /// changes which style a given number selects.
        /// </summary>
        [TranslaterDescription("Atom.SaveImage.ThreeDDisplayStyleMode.HeightMap")]
        /// <summary>
        /// 高度图,也就是反向灰度
        /// </summary>
        HeightMap,
        [TranslaterDescription("Atom.SaveImage.ThreeDDisplayStyleMode.GrayMap")]
        /// <summary>
        /// 灰度图
        /// </summary>
        GrayMap,
        [TranslaterDescription("Atom.SaveImage.ThreeDDisplayStyleMode.HotMap")]
        /// <summary>
        /// 热度图
        /// </summary>
        HotMap
    }

    /// <summary>
    /// Holds one header view model per setting. Setters that change a display rule raise
    /// PropertyChanged for the matching Is… property, so bound views can show or hide dependent
    /// inputs.
    /// </summary>
    public class AtomSettingSaveImageDemoViewModel : AtomSettingViewModelBase
    {
        /// <summary> 保存图像的日期格式 txt 版本发生升级 也要加com信息 保存旧com文件日期格式为yyyyMMddHHmmssfff </summary>
        private static readonly List<string> DateFormats = new List<string>() { "yyyyMMddHHmmss", "yyyyMMddHHmmssfff" };

        /// <summary>
        /// No controls are built here. The base class is expected to call InitializeSettingItems,
        /// and every nullable view model stays null until that happens.
        /// </summary>
        public AtomSettingSaveImageDemoViewModel(IAtom atom) : base(atom)
        {
        }
        /// <summary>
        /// 需要保存的图像输入条件
        /// </summary>
        public RefItemControlViewModel? ImageVM { get; set; }

        /// <summary>
        /// 需要保存结果位置的输入条件
        /// </summary>
        public RefItemControlViewModel? ResultVM { get; set; }

        /// <summary>
        /// 需要保存的OK路径下的图像输入条件
        /// </summary>
        public RefItemControlViewModel? SaveOKVM { get; set; }

        /// <summary>
        /// 需要保存的NG路径下的图像输入条件
        /// </summary>
        public RefItemControlViewModel? SaveNGVM { get; set; }

        /// <summary>
        /// 图像保存路径的输入条件
        /// </summary>
        public RefItemControlViewModel? AllFolderVM { get; set; }
        /// <summary>
        /// 图像保存路径的输入条件
        /// </summary>
        public RefItemControlViewModel? OKFolderVM { get; set; }
        /// <summary>
        /// 图像保存路径的输入条件
        /// </summary>
        public RefItemControlViewModel? NGFolderVM { get; set; }
        /// <summary>
        /// 图像文件名的输入条件
        /// </summary>
        public RefItemControlViewModel? FileNameVM { get; set; }
        /// <summary>
        /// 保存图像的模式设置条件
        /// </summary>
        public EnumSettableRadiosHeaderViewModel? SaveModeVM { get; set; }

        /// <summary>
        /// 保存图像的模式设置条件
        /// </summary>
        public EnumSettableRadiosHeaderViewModel? FileNameModeVM { get; set; }

        /// <summary>日期格式设置,模式为手动输入时,可以设置保存的文件名是什么样的格式输出,但是必须是大写的字母,小写字母无法解析成年月日时分秒,只能显示成小写</summary>
        public StringSettableChoiceHeaderViewModel? DateFormatVM { get; set; }

        /// <summary>
        /// 图像文件保存格式
        /// </summary>
        public StringSettableChoiceHeaderViewModel? FormatVM { get; set; }

        /// <summary>
        /// 图像压缩比
        /// </summary>
        public StringSettableChoiceHeaderViewModel? CompressionRatioVM { get; set; }


        /// <summary>
        /// 图像存储模式，分为异步和同步
        /// </summary>
        public EnumSettableRadiosHeaderViewModel? StorageModeTypeVM { get; set; }

        /// <summary>
        /// Returns true when the Image input is connected and its referenced type is either
        /// recognised by ICogService as a Cog record or assignable to IVPRecord. An unconnected
        /// input gives false. ImageVM is dereferenced with "!", so this needs
        /// InitializeSettingItems to have run first.
        /// </summary>
        public virtual bool IsRecord
        {
            get
            {
                // If the Cog service is not registered, this first test is skipped and only the
                // IVPRecord check below can return true.
                var cogSvc = ServiceManager.Instance.GetService<ICogService>();
                if (cogSvc != null && Atom.Setting.ContainsReference(ImageVM!.RefItem) &&  cogSvc.IsICogRecord(Atom.Setting.GetReferencedType(ImageVM!.RefItem)))
                {
                    return true;
                }
                if(Atom.Setting.ContainsReference(ImageVM!.RefItem))
                {
                    var typex = Atom.Setting.GetReferencedType(ImageVM!.RefItem);
                    if(typeof(IVPRecord).IsAssignableFrom(typex))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        #region 图片另存的格式化
        /// <summary>
        /// These three properties are declared non-nullable but are assigned only inside
        /// InitializeSettingItems. The Mode setter reaches WidthVM and HeightVM.
        /// </summary>
        public EnumChoiceHeaderViewModel ModeVM { get; private set; }
        public IntTextBoxHeaderViewModel WidthVM { get; private set; }
        public IntTextBoxHeaderViewModel HeightVM { get; private set; }
        #endregion
        #region Disply3D
        /// <summary>
        /// 是否启用3DDisply的转换
        /// </summary>
        public CheckBoxHeaderViewModel ThreeDStyleSettingEnabledVM { get; private set; }
        /// <summary>
        /// Disply的样式模式,函数伪彩
        /// </summary>
        public EnumChoiceHeaderViewModel DisplyStyleModeVM { get; private set; }
        /// <summary>
        /// 色阶调整方式，自动跟随，使用自定义的值，伸展之类的。
        /// </summary>
        public EnumChoiceHeaderViewModel AdaptionModeVM { get; private set; }
        /// <summary>
        /// 色阶最大值记录的匹配参数
        /// </summary>
        public AtomRefItemControlViewModel ColorRangeMaxValueVM { get; private set; }
        /// <summary>
        /// 色阶最小值记录的匹配参数
        /// </summary>
        public AtomRefItemControlViewModel ColorRangeMinValueVM { get; private set; }
        #endregion
        /// <summary>
        /// If InputSetting is not an AtomSaveImageDemoSetting, the null-conditional gives null,
        /// which never equals an enum member. In that case this property and the three below all
        /// return false.
        /// </summary>
        public bool IsManualFileNameMode
        {
            get => (InputSetting as AtomSaveImageDemoSetting)?.FileNameMode == FileNameMode.Manual;
        }
        public bool IsSaveAllMode
        {
            get => (InputSetting as AtomSaveImageDemoSetting)?.SaveMode == SaveMode.All;
        }
        public bool IsSync
        {
            get => (InputSetting as AtomSaveImageDemoSetting)?.StorageModeType == StorageModeType.Sync;
        }
        /// <summary>
        /// This is an exact, case-sensitive string match against ".jpg", the entry produced by
        /// GetSupportFormats. FormatVM's setter raises this property after each change.
        /// </summary>
        public bool IsJpg => (InputSetting as AtomSaveImageDemoSetting)?.Format == ".jpg";

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Large;

        /// <summary>
        /// The whole body runs only when InputSetting is an AtomSaveImageDemoSetting. Otherwise
        /// every control stays null and the "!" dereferences elsewhere will throw.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            var zalnovioSvc = ServiceManager.Instance.GetService<IZalnovioService>();
            if (InputSetting is AtomSaveImageDemoSetting setting)
            {
                ImageVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, setting.Image)
                {
                    Description = "Atom.SaveImage.Image"
                };
                // Removing the handler before adding it keeps it attached only once if
                // initialisation runs again on the same instance.
                ImageVM.RefItemChanged -= ImageVM_RefItemChanged;
                ImageVM.RefItemChanged += ImageVM_RefItemChanged;

                ResultVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, setting.Result)
                {
                    Description = "Atom.SaveImage.Result"
                };
                SaveOKVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, setting.SaveOK)
                {
                    Description = "Atom.SaveImage.SaveOK"
                };
                SaveNGVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, setting.SaveNG)
                {
                    Description = "Atom.SaveImage.SaveNG"
                };
                AllFolderVM = new AtomRefItemControlViewModel(Atom,Atom.Setting, setting.AllFolder)
                {
                    DirectoryMode = DirectoryMode.SelectFolder,
                    Description = "Atom.SaveImage.AllFolder"
                };
                OKFolderVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, setting.OKFolder)
                {
                    DirectoryMode = DirectoryMode.SelectFolder,
                    Description = "Atom.SaveImage.OKFolder"
                };
                NGFolderVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, setting.NGFolder)
                {
                    DirectoryMode = DirectoryMode.SelectFolder,
                    Description = "Atom.SaveImage.NGFolder"
                };

                FileNameVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, setting.FileName)
                {
                    Description = "Atom.SaveImage.FileName"
                };
                // The setter receives the selected enum value as an object and casts it back. It
                // then raises IsSaveAllMode, so views that switch between one folder and separate
                // OK/NG folders can refresh.
                SaveModeVM = new EnumSettableRadiosHeaderViewModel("Atom.SaveImage.SaveMode", typeof(SaveMode),
                    x =>
                    {
                        setting.SaveMode = (SaveMode)x;
                        RaisePropertyChanged("IsSaveAllMode");
                    },
                    () => setting.SaveMode)
                {
                    // Saving mode and the other run-sensitive options can only be changed while
                    // the ZALNOVIO service is idle; UpdateControlStatus refreshes the same rule when
                    // the status changes later.
                    IsEnabled = zalnovioSvc.Status == RunningStatus.Idle
                };
                FileNameModeVM = new EnumSettableRadiosHeaderViewModel("Atom.SaveImage.FileNameMode", typeof(FileNameMode),
                    x =>
                    {
                        setting.FileNameMode = (FileNameMode)x;
                        RaisePropertyChanged("IsManualFileNameMode");
                    },
                    () => setting.FileNameMode)
                {
                    IsEnabled = zalnovioSvc.Status == RunningStatus.Idle
                };
                // Unlike the neighbouring options, the date format has no Idle rule here or in
                // UpdateControlStatus, so it stays editable while a run is in progress.
                DateFormatVM = new StringSettableChoiceHeaderViewModel("Atom.SaveImage.FileName",DateFormats, x => setting.DateFormat = x, () => setting.DateFormat);

                var supportFormats = GetSupportFormats();
                FormatVM = new StringSettableChoiceHeaderViewModel("Atom.SaveImage.Format", supportFormats, x => { setting.Format = x;RaisePropertyChanged("IsJpg"); }, () => setting.Format)
                {
                    IsEnabled = zalnovioSvc.Status == RunningStatus.Idle,
                };

                // The ratios are offered as strings. The setter converts the pick with int.Parse,
                // so "40" is stored as 40, and the getter turns the stored number back into text
                // with ToString for display.
                List<string> compresses = new() { "10", "20", "40", "60", "80", "100" };
                CompressionRatioVM = new StringSettableChoiceHeaderViewModel("Atom.SaveImage.CompressionRatio", compresses, x => { setting.CompressionRatio = int.Parse(x); }, () => setting.CompressionRatio.ToString())
                {
                    IsEnabled = zalnovioSvc.Status == RunningStatus.Idle,
                };

                // This is visible only when the FactoryDebug section's IsSupportAsycStorage value
                // is "1". The fallback "0" hides the choice, and the stored StorageModeType is
                // then left as it is.
                StorageModeTypeVM = new EnumSettableRadiosHeaderViewModel("Atom.SaveImage.StorageModeType", typeof(StorageModeType),
                    x =>
                    {
                        setting.StorageModeType = (StorageModeType)x;
                        RaisePropertyChanged("IsSync");
                    },
                    () => setting.StorageModeType)
                {
                    IsEnabled = zalnovioSvc.Status == RunningStatus.Idle,
                    IsVisible = ResourceManager.AppSettings("FactoryDebug", "IsSupportAsycStorage", "0") == "1"
                };
                // The setter reads WidthVM and HeightVM when it runs, so both must exist before
                // the first mode change. Width and height are shown only for
                // RecordToBitmapMode.ImagePixelSize.
                ModeVM = new EnumSettableChoiceHeaderViewModel("Atom.SaveImage.Mode", typeof(RecordToBitmapMode),
                    x =>
                    {
                        setting.Mode = (RecordToBitmapMode)x;
                        WidthVM.IsVisible = HeightVM.IsVisible = setting.Mode == RecordToBitmapMode.ImagePixelSize;
                    },
                    () => setting.Mode);
                WidthVM = new IntTextBoxHeaderViewModel("Atom.SaveImage.Width", x => setting.Width = x, () => setting.Width);
                // Visibility is set here from the stored mode so that the initial state follows
                // the same rule the Mode setter applies later.
                WidthVM.IsVisible = setting.Mode == RecordToBitmapMode.ImagePixelSize;
                HeightVM = new IntTextBoxHeaderViewModel("Atom.SaveImage.Height", x => setting.Height = x, () => setting.Height);
                HeightVM.IsVisible = setting.Mode == RecordToBitmapMode.ImagePixelSize;

                #region 3DDisply相关属性
                ThreeDStyleSettingEnabledVM = new CheckBoxHeaderViewModel("Atom.SaveImage.3DStyleSettingEnabled", x => setting.Is3DStyleSettingEnabled = x, () => setting.Is3DStyleSettingEnabled);
                DisplyStyleModeVM = new EnumSettableRadiosHeaderViewModel("Atom.SaveImage.DisplyStyleMode", typeof(ThreeDDisplayStyleMode), x => setting.DisplyStyleMode = (ThreeDDisplayStyleMode)x, () => setting.DisplyStyleMode);
                // Changing the adaption mode immediately re-applies the enabled and reference-mode
                // rules to the min and max inputs.
                AdaptionModeVM = new EnumSettableRadiosHeaderViewModel("Atom.SaveImage.AdaptionModeMode", typeof(ColorRangeSelfAdaptionMode), x =>
                {
                    setting.AdaptionMode = (ColorRangeSelfAdaptionMode)x;
                    OnColorRangeSelfAdaptionModeChanged();
                }, () => setting.AdaptionMode);
                // The min and max inputs take the local setting as their owner, while the other
                // reference inputs take Atom.Setting.
                ColorRangeMaxValueVM = new AtomRefItemControlViewModel(Atom, setting, setting.ColorRangeMaxValue)
                {
                    Description = "Atom.SaveImage.Max"
                };
                ColorRangeMinValueVM = new AtomRefItemControlViewModel(Atom, setting, setting.ColorRangeMinValue)
                {
                    Description = "Atom.SaveImage.Min"
                };
                // This call runs once after both range inputs exist, so their enabled state
                // matches the stored AdaptionMode before the user changes anything.
                OnColorRangeSelfAdaptionModeChanged();
                #endregion
                // The matching unsubscribe is the first step of OnClean.
                Atom.StatusChanged += Atom_StatusChanged;
            }
        }

        /// <summary>
        /// After a run finishes, the range values the atom wrote into Atom.Setting are copied into
        /// the min and max inputs so they show the latest result. Any other status is ignored.
        /// </summary>
        private void Atom_StatusChanged(object? sender, System.EventArgs e)
        {
            if (Atom.Status == Models.Base.Specific.Enums.AtomStatus.Finished)
            {
                var saveImageAtomSetting = this.Atom.Setting as AtomSaveImageDemoSetting;
                this.ColorRangeMaxValueVM!.CustomValue = saveImageAtomSetting!.ColorRangeMaxValue.CustomValue;
                this.ColorRangeMinValueVM!.CustomValue = saveImageAtomSetting!.ColorRangeMinValue.CustomValue;
            }
        }

        /// <summary>
        /// This first raises IsRecord, then tries to recompute the color range from the newly
        /// referenced image. It only does so in EveryTime or OnlyFirst mode and only for types
        /// ICogService recognises. An IVPRecord that the Cog service does not recognise makes
        /// IsRecord true but returns at the type check.
        /// </summary>
        private void ImageVM_RefItemChanged(object? sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            RaisePropertyChanged("IsRecord");
            if(IsRecord)
            {
                //更新最大最小值
                var cogSvc = ServiceManager.Instance.GetService<ICogService>();
                var setting = this.Atom.Setting as AtomSaveImageDemoSetting;
                // In Manual and None modes, the user's min and max values are never overwritten
                // here.
                if(setting!.AdaptionMode == ColorRangeSelfAdaptionMode.Manual || setting.AdaptionMode == ColorRangeSelfAdaptionMode.None)
                {
                    return;
                }
                var imgType = setting.GetReferencedType(setting!.Image!);
                if(cogSvc == null || !cogSvc.IsICogRecord(imgType))
                {
                    return;
                }
                // If the reference has no data yet, nothing is computed and the displayed values
                // stay unchanged.
                var obj = setting.GetReferencedData(setting.Image);
                if (obj != null)
                {
                    (this.Atom as AtomSaveImageDemo).AutomaticadaptationRnage(cogSvc.ObjectToICogRecord(obj!));//图像变化的时候计算最大最小色阶值
                    this.ColorRangeMaxValueVM!.CustomValue = setting.ColorRangeMaxValue.CustomValue;
                    this.ColorRangeMinValueVM!.CustomValue = setting.ColorRangeMinValue.CustomValue;
                }
            }
        }

        /// <summary>
        /// EveryTime and OnlyFirst compute the range automatically, so both inputs are locked and
        /// switched out of reference mode. Manual and None unlock them but leave reference mode as
        /// it was.
        /// </summary>
        private void OnColorRangeSelfAdaptionModeChanged()
        {
            var setting = this.Atom.Setting as AtomSaveImageDemoSetting;
            if (setting!.AdaptionMode == ColorRangeSelfAdaptionMode.EveryTime || setting.AdaptionMode == ColorRangeSelfAdaptionMode.OnlyFirst)
            {
                this.ColorRangeMaxValueVM!.IsEnabled = false;
                this.ColorRangeMinValueVM!.IsEnabled = false;
                this.ColorRangeMaxValueVM!.IsReferenceMode = false;
                this.ColorRangeMinValueVM!.IsReferenceMode = false;
            }
            else
            {
                this.ColorRangeMaxValueVM!.IsEnabled = true;
                this.ColorRangeMinValueVM!.IsEnabled = true;
            }
        }

        /// <summary>
        /// Subclasses can override this list. Entries keep the leading dot because IsJpg compares
        /// against ".jpg" exactly.
        /// </summary>
        protected virtual List<string> GetSupportFormats()
        {
            return new List<string>() { ".bmp", ".jpg" };
        }

        /// <summary>
        /// The status handler is removed before base cleanup, and the image reference handler is
        /// removed before ImageVM is cleaned. That way neither handler fires into controls that are
        /// being released.
        /// </summary>
        protected override void OnClean()
        {
            Atom.StatusChanged -= Atom_StatusChanged;
            base.OnClean();
            ImageVM.RefItemChanged -= ImageVM_RefItemChanged;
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
        /// Re-applies the Idle rule from InitializeSettingItems to the five run-sensitive controls.
        /// For example, when the status changes to Running, all five become disabled. The "!"
        /// dereferences mean it must not run before initialisation.
        /// </summary>
        protected override void UpdateControlStatus()
        {
            var zalnovioSvc = ServiceManager.Instance.GetService<IZalnovioService>();
            FileNameModeVM!.IsEnabled = zalnovioSvc.Status == RunningStatus.Idle;
            SaveModeVM!.IsEnabled = zalnovioSvc.Status == RunningStatus.Idle;
            FormatVM!.IsEnabled = zalnovioSvc.Status == RunningStatus.Idle;
            CompressionRatioVM!.IsEnabled = zalnovioSvc.Status == RunningStatus.Idle;
            StorageModeTypeVM!.IsEnabled = zalnovioSvc.Status == RunningStatus.Idle;
        }
    }
}
