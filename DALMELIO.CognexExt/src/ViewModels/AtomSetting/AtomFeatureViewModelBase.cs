/*
 * Base view model for the settings window of feature-grabbing atoms. The constructor builds three
 * child view models (the feature-grabbing package, the "Image" reference item and the run-mode
 * calibration), subscribes to their change events, and pushes the referenced image and the
 * package's record into the shared display host. It then computes three readiness flags and
 * selects tab 0. From then on, the tab index picks the display template and, while the service
 * status is Running, either runs calibration and the first step (tab 2) or refreshes the
 * calibration display (tab 1). OnClean removes every handler the constructor added and cleans the
 * child view models.
 */
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using System.Linq;
using Cognex.VisionPro;
using DALMELIO.CognexExt.ViewModels.InnerAtoms;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.CustomEventArgs;
using System.Windows.Media.Media3D;
using System;
using DALMELIO.Core.Enums;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Models.Base.Specific;
using System.Drawing;
using System.Windows;
using DALMELIO.CognexExt.UserControls;


namespace DALMELIO.CognexExt.ViewModels.AtomSetting
{
    internal abstract class AtomFeatureViewModelBase : AtomSettingViewModelBase
    {
        /// <summary>
        /// Cast from atom.Setting with "as"; the constructor dereferences it at once, so the atom's
        /// setting must derive from AtomFeatureSettingBase.
        /// </summary>
        protected AtomFeatureSettingBase _setting;

        /// <summary>
        /// Read inside the base constructor, so a derived override runs before the derived
        /// constructor body and must not rely on fields that body sets.
        /// </summary>
        protected abstract string FeatureGrabbingPackgeExportImportExtension { get; }
        public AtomFeatureViewModelBase(IAtom atom) : base(atom)
        {
            _setting = atom.Setting as AtomFeatureSettingBase;

            //初始化Package视图
            FeatureGrabbingPackgeViewModel = new InnerAtomPackge_FeatureGrabbing_ViewModel(_setting.FeatureGrabbingPackge)
            {
                ConfigExportImportExtension = FeatureGrabbingPackgeExportImportExtension
            };
            // Each of these subscriptions is removed again in OnClean, which keeps the child view
            // models from holding this instance after the window closes.
            FeatureGrabbingPackgeViewModel.ManagerViewModel.Manager.ManagerSettingStatusChanged += Manager_ManagerSettingStatusChanged;
            FeatureGrabbingPackgeViewModel.ToolBlock.Changed += ToolBlock_Changed;
            FeatureGrabbingPackgeViewModel.IsAdvanceModeChanged += FeatureGrabbingPackgeViewModel_IsAdvanceModeChanged;
            ImageVM = new AtomRefItemControlViewModel(atom,_setting, _setting.Image)
            {
                Description = "Image",
            };
            ImageVM.RefItemChanged += ImageVM_RefItemChanged;

            InnerAtomCalibForRunModeViewModel = new InnerAtom_CalibForRunMode_ViewModel(_setting.CalibForRunModeInnerAtom);
            InnerAtomCalibForRunModeViewModel.SelectedRecordChanged += InnerAtomCalibForRunModeViewModel_SelectedRecordChanged;
            //初始化Cog控件显示
            InitCogRecord();

            //初始化图像
            ICogImage reffrenceImage = _setting.GetReferencedData<ICogImage>(_setting.Image);
            // Shown and calibrated only when the reference resolves; the "?." cast skips
            // calibration for atoms that are not AtomFeatureBase.
            if(reffrenceImage != null)
            {
                SetImage(reffrenceImage);
                (Atom as AtomFeatureBase)?.RunCalibration(reffrenceImage);
            }

            // The package record is set after the image, so when both exist the record call
            // reaches the display host last.
            ICogRecord reffrenceRecord = (ICogRecord)_setting.FeatureGrabbingPackge.InvokeFunc(PackgeCmdFunckInvoke.CmdGetRecord);
            if(reffrenceRecord != null)
            {
                SetRecord(reffrenceRecord);
            }

            UpdateSettingStatus();
            // Goes through the setter, which calls UpdateTemplateName; that re-reads the
            // referenced image and sets "ImageDisplayLeftTemplate", since tab 0 never gets the
            // ToolBlock template.
            SelectedTabControlIndex = 0;
        }



        public RefItemControlViewModel ImageVM { get; set; }
        /// <summary>
        /// 标定配方使用的Atom的管理器
        /// </summary>
       
        public InnerAtom_CalibForRunMode_ViewModel InnerAtomCalibForRunModeViewModel { get; set; }
        private bool _inputSettingStatus;
        /// <summary>
        /// 输入项是否已经就绪
        /// </summary>
        public bool InputSettingStatus
        {
            get { return _inputSettingStatus; }
            set
            {
                _inputSettingStatus = value;
                // Raises the notification on every set, even when the value is unchanged; the
                // other status flags do the same.
                RaisePropertyChanged(nameof(InputSettingStatus));
            }
        }

        private bool _calibSettingStatus;
        /// <summary>
        /// 标定部分是否已经就绪
        /// </summary>
        public bool CalibSettingStatus
        {
            get { return _calibSettingStatus; }
            set
            {
                _calibSettingStatus = value;
                RaisePropertyChanged(nameof(CalibSettingStatus));
            }
        }

        private bool _featureSettingStatus;
        /// <summary>
        /// Feature抓取相关的各项内容是否已经就绪
        /// </summary>
        public bool FeatureSettingStatus
        {
            get
            {
                return _featureSettingStatus;
            }
            set
            {
                _featureSettingStatus = value;
                RaisePropertyChanged(nameof(FeatureSettingStatus));
            }
        }



        /// <summary>
        /// 使用当前标定配方的参数
        /// </summary>
        public bool UseCurrentCalibration
        {
            get
            {
                return _setting.UseCurrentCalibration;
            }
            set
            {
                // Stored directly in the setting, then the package namespace and all three
                // readiness flags are refreshed.
                _setting.UseCurrentCalibration = value;
                RaisePropertyChanged(nameof(UseCurrentCalibration));
                FeatureGrabbingPackgeViewModel.UpdataNameSpace();
                UpdateSettingStatus();
            }
        }

        private string _templateName = "ImageDisplayLeftTemplate";
        public string TemplateName
        {
            get { return _templateName; }
            set
            {
                _templateName = value;
                RaisePropertyChanged(nameof(TemplateName));
            }
        }
        /// <summary>
        /// Starts at -1 so that no tab is selected until the constructor sets 0.
        /// </summary>
        private int _selectedTabControlIndex = -1;
        public int SelectedTabControlIndex
        {
            get { return _selectedTabControlIndex; }
            set
            {
                _selectedTabControlIndex = value;
                RaisePropertyChanged(nameof(SelectedTabControlIndex));
                UpdateTemplateName();

                // Tab 2 while Running: calibrate on the referenced image, then in non-advanced
                // mode run the first atom of the first step; with no steps it returns early. Tab 1
                // while Running only refreshes the calibration display, and any other case only
                // updates the template.
                if(value == 2 && ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Running)
                {
                    ICogImage reffrenceImage = _setting.GetReferencedData<ICogImage>(_setting.Image);
                    AtomFeatureBase atom = (Atom as AtomFeatureBase);
                    atom.RunCalibration(reffrenceImage);
                    //去执行第一个动作
                    if(!_setting.FeatureGrabbingPackge.IsAdvanceMode)
                    {
                        var firststep = FeatureGrabbingPackgeViewModel.ManagerViewModel.InnerAtomSteps.FirstOrDefault();
                        if (firststep == null) 
                            return;
                        firststep.InnerAtomsViewModelItems.FirstOrDefault()?.RunAtom();
                    }
                }else if(value == 1 && ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Running)
                {
                    //初始化标定部分的内容
                    InnerAtomCalibForRunModeViewModel.UpdateDisplay();
                }
            }
        }
        public InnerAtomPackge_FeatureGrabbing_ViewModel FeatureGrabbingPackgeViewModel { get; set; }
        public RecordDisplayHost DisplayHost { get; private set; } 

        public override AtomSettingWindowSize WindowSize { get => AtomSettingWindowSize.XXLarge;}
        #region Event
        private void Manager_ManagerSettingStatusChanged(object sender, bool e)
        {
            UpdateSettingStatus();
        }

        private void ToolBlock_Changed(object sender, CogChangedEventArgs e)
        {
            // A tool block change recomputes only the feature flag; input and calibration flags
            // keep their values.
            FeatureSettingStatus = _setting.UpdateFeatureSettingStatus();
        }
        private void FeatureGrabbingPackgeViewModel_IsAdvanceModeChanged(object sender, bool e)
        {
        }



        /// <summary>
        /// Payloads that are not ICogRecord are ignored completely, and the status is not
        /// recomputed for them.
        /// </summary>
        private void InnerAtomCalibForRunModeViewModel_SelectedRecordChanged(object sender, object e)
        {
            ICogRecord ret = e as ICogRecord;
            if (ret != null)
            {
                SetRecord(ret);
                UpdateSettingStatus();
            }
        }

        /// <summary>
        /// 当引用图像发生修改时
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="e"></param>
        private void ImageVM_RefItemChanged(object sender,  RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // Only Value changes with a non-null value update the display: an image is shown and
            // then loaded and registered on the atom, while a record is only shown. Status is
            // recomputed for every mode.
            if (mode == RefChangeMode.Value && e.NewValue != null)
            {
                //更新ByAtom控件
                ICogImage newImage = e.NewValue as ICogImage;
                if (newImage != null)
                {
                    SetImage(newImage);

                    (Atom as AtomFeatureBase).LoadImageAndRegister();
                }else
                {
                    ICogRecord newRecord = e.NewValue as ICogRecord;
                    if(newRecord != null)
                    {
                        SetRecord(newRecord);
                    }
                }
            }
            UpdateSettingStatus();
        }
        #endregion

        /// <summary>
        /// Each flag is recalculated by the setting and assigned through its property, so the bound
        /// UI gets three change notifications.
        /// </summary>
        protected void UpdateSettingStatus()
        {
            InputSettingStatus = _setting.UpdateInputSettingStatus();
            CalibSettingStatus = _setting.UpdataCalibSettingStatus();
            FeatureSettingStatus = _setting.UpdateFeatureSettingStatus();
        }

        /// <summary>
        /// 初始化Cog控件
        /// </summary>
        private void InitCogRecord()
        {
            // A single shared host instance, so every atom settings window draws into the same
            // display.
            DisplayHost = RecordDisplayHost.InstanceUsedByAtom;
        }



        protected override void OnClean()
        {
            // Each child is unsubscribed, then cleaned, then set to null, in that order.
            base.OnClean();
            ImageVM.RefItemChanged -= ImageVM_RefItemChanged;
            ImageVM?.Clean();
            ImageVM = null;
            FeatureGrabbingPackgeViewModel.ManagerViewModel.Manager.ManagerSettingStatusChanged -= Manager_ManagerSettingStatusChanged;
            FeatureGrabbingPackgeViewModel.ToolBlock.Changed -= ToolBlock_Changed;
            FeatureGrabbingPackgeViewModel.IsAdvanceModeChanged -= FeatureGrabbingPackgeViewModel_IsAdvanceModeChanged;

            FeatureGrabbingPackgeViewModel?.Clean();
            FeatureGrabbingPackgeViewModel = null;

            InnerAtomCalibForRunModeViewModel.SelectedRecordChanged -= InnerAtomCalibForRunModeViewModel_SelectedRecordChanged;
            InnerAtomCalibForRunModeViewModel?.Clean();
            InnerAtomCalibForRunModeViewModel = null;


        }

        /// <summary>
        /// 刷新背景图片
        /// </summary>
        private void UpdateTemplateName()
        {

            // With no referenced image, an empty CogImage8Grey is shown instead. Exceptions are
            // logged and not rethrown, so the template below is still chosen.
            try
            {
                //获取真正的参考图片
                var reffrenceImage = _setting.GetReferencedData<ICogImage>(_setting.Image);
    
                if (reffrenceImage != null)
                {
                    SetImage(reffrenceImage);
                }
                else
                {
                    SetImage(new CogImage8Grey());
                }
            }
            catch (Exception e)
            {
                if(InstanceLogBase.IsErrorEnable) RunningLog.WriteError(VPModule.CognexExt, GetType().Name, Atom.Owner, "0x004F0009", e.ToString());
            }


            // The ToolBlock template needs both advanced mode and tab 2; for example, advanced
            // mode on tab 1 still gets "ImageDisplayLeftTemplate".
            if (_setting.FeatureGrabbingPackge.IsAdvanceMode && SelectedTabControlIndex == 2)
            {
                TemplateName = "ToolBlockLeftTemplate";
            }
            else
            {
                TemplateName = "ImageDisplayLeftTemplate";
            }

        }
        private void SetImage(ICogImage image)
        {
            // Atom is passed as IAtomCog and is null when the atom does not implement that
            // interface.
            DisplayHost.SetImage(image, Atom as IAtomCog);
        }
        private void SetRecord(ICogRecord record)
        {
            DisplayHost.SetRecord(record, Atom as IAtomCog);
        }
    }




}
