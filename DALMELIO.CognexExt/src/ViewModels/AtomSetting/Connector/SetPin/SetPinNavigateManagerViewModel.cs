/*
 * Drives the set-pin wizard's five steps: input image, calibration, fixture, row configuration and
 * pin configuration. It builds the steps in that order and listens to their change events and to
 * the atom's status. Images and records go to the shared record display only while the matching
 * step is selected. The current image is converted to a WPF bitmap and forwarded to both
 * configuration steps, along with its transform into the setting's named coordinate space. On each
 * step change it reruns calibration, pre-processing and the PMAlign inner atom as that step needs.
 * It keeps the user on calibration when a calibration file is required but not set.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.QuickBuild;


using System;
using Cognex.VisionPro.QuickBuild.Implementation;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.Utilities;
using System.Windows.Media.Imaging;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.CognexExt.Models.Atoms.Connector.SetPin;
using DALMELIO.Presentation.ViewModels.Common.Wizard;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.Windows.Infrastructure.WPFContainers;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin
{
    public class SetPinNavigateManagerViewModel : NavigateBarViewModel<NavigateBarItemViewModel>
    {
        private NavigateInputImageStepViewModel _inputImageStepVM;
        private NavigateCalibrationStepViewModel _calibrationStepVM;
        private NavigateFixtureStepViewModel _fixtureStepVM;
        private NavigateConfigRowStepViewModel _configRowStepVM;
        private NavigateConfigPinStepViewModel _configPinStepVM;
        private ICogImage _image;
        private WriteableBitmap _imageSource;
        private ICogTransform2D _mat;
        /// <summary>
        /// The step selected before the current change. It starts at the enum's default value and
        /// is updated only after a step change passes the calibration check.
        /// </summary>
        private NavigateStepType _lastStepType;

        public SetPinNavigateManagerViewModel(AtomSetPin atom)
            : base("SetPin")
        {
            this.Atom = atom;

            this.StepSwitchMode = StepSwitchMode.Direct;

            //初始化导航条中的各个步骤
            InitializeItems();
        }

        public AtomSetPin Atom
        {
            get;
            set;
        }

        public AtomSetPinSetting Setting
        {
            get
            {
                // The cast yields null for any other setting type, and every member that reads
                // Setting would then throw.
                return Atom.Setting as AtomSetPinSetting;
            }
        }

        internal NavigateInputImageStepViewModel InputImageStepVM
        {
            get
            {
                return _inputImageStepVM;
            }
        }

        internal NavigateCalibrationStepViewModel CalibrationStepVM
        {
            get
            {
                return _calibrationStepVM;
            }
        }

        internal NavigateFixtureStepViewModel FixtureStepVM
        {
            get
            {
                return _fixtureStepVM;
            }
        }

        internal NavigateConfigRowStepViewModel ConigRowStepVM
        {
            get
            {
                return _configRowStepVM;
            }
        }

        internal NavigateConfigPinStepViewModel ConfigPinStepVM 
        {
            get
            {
                return _configPinStepVM;
            }
        }

        public AtomRefItemControlViewModel ImageVM { get; set; }

        /// <summary>
        /// 当前Editor中正在编辑的图片, 会随着输入图片的切换而改变
        /// </summary>
        public ICogImage Image
        {
            get
            {
                return _image;
            }
            set
            {
                // Forwarded to both configuration steps. The null checks skip this while the steps
                // are not built yet.
                _image = value;
                this.RaisePropertyChanged("Image");

                if (ConigRowStepVM != null)
                {
                    ConigRowStepVM.PinRowCollectionVM.Image = value;
                }
                if (ConfigPinStepVM != null)
                {
                    ConfigPinStepVM.PinRowCollectionVM.Image = value;
                }
                try
                {
                    if (_image != null)
                    {
                        // Mat is taken only when the image's space tree contains SpaceName. The
                        // "as" cast gives null for a non-linear transform. When the image is null,
                        // Mat keeps its previous value.
                        if (_image.CoordinateSpaceTree.FindNames(SpaceName).Count > 0)
                        {
                            var timage = _image.GetTransform("#", SpaceName) as CogTransform2DLinear;
                            Mat = timage;
                        }
                        else
                        {
                            Mat = null;
                        }
                    }
                }
                catch
                {
                    // Any failure while looking up or reading the transform leaves Mat cleared
                    // instead of throwing out of the setter.
                    Mat = null;
                }
            }
        }

        public WriteableBitmap ImageSource
        {
            get
            {
                return _imageSource;
            }
            set
            {
                _imageSource = value;
                this.RaisePropertyChanged("ImageSource");
            }
        }

        public ICogTransform2D Mat
        {
            get
            {
                return _mat;
            }
            set
            {
                _mat = value;
                this.RaisePropertyChanged("Mat");
                // Both configuration steps must exist before Mat is set. That holds on the Image
                // setter path because UpdateImage runs only after InitializeItems has built all
                // steps.
                ConigRowStepVM.PinRowCollectionVM.Mat = value;
                ConfigPinStepVM.PinRowCollectionVM.Mat = value;
            }
        }

        public string SpaceName
        {
            get
            {
                return Setting.SpaceName;
            }
        }

        protected override void OnClean()
        {
            // Handlers are detached before the steps are cleaned, so no event reaches this view
            // model during teardown.
            this.Atom.StatusChanged -= Atom_StatusChanged;
            _inputImageStepVM.InputImageChanged -= InputImageStepVM_InputImageChanged;
            if (_inputImageStepVM != null) _inputImageStepVM.Clean();
            _inputImageStepVM = null;

            _calibrationStepVM.CalibrationRecordChanged -= CalibrationStepVM_CalibrationRecordChanged;
            if (_calibrationStepVM != null) _calibrationStepVM.Clean();
            _calibrationStepVM = null;

            if (_fixtureStepVM != null) _fixtureStepVM.Clean();
            _fixtureStepVM = null;

            if (_configRowStepVM != null) _configRowStepVM.Clean();
            _configRowStepVM = null;

            if (_configPinStepVM != null) _configPinStepVM.Clean();
            _configPinStepVM = null;

            base.OnClean();
        }

        /// <summary>
        /// The order of Add calls sets the navigation order of the five steps. Clear runs first so
        /// a second initialization does not duplicate them.
        /// </summary>
        protected override void InitializeItems()
        {
            Atom.StatusChanged -= Atom_StatusChanged;
            Atom.StatusChanged += Atom_StatusChanged;

            this.Clear();
            _inputImageStepVM = new NavigateInputImageStepViewModel(Atom);
            _inputImageStepVM.InputImageChanged -= InputImageStepVM_InputImageChanged;
            _inputImageStepVM.InputImageChanged += InputImageStepVM_InputImageChanged;
            this.Add(_inputImageStepVM);

            _calibrationStepVM = new NavigateCalibrationStepViewModel(Atom);
            _calibrationStepVM.CalibrationRecordChanged -= CalibrationStepVM_CalibrationRecordChanged;
            _calibrationStepVM.CalibrationRecordChanged += CalibrationStepVM_CalibrationRecordChanged;
            this.Add(_calibrationStepVM);

            _fixtureStepVM = new NavigateFixtureStepViewModel(Atom);
            _fixtureStepVM.FixtureRecordChanged -= FixtureStepVM_FixtureRecordChanged;
            _fixtureStepVM.FixtureRecordChanged += FixtureStepVM_FixtureRecordChanged;
            this.Add(_fixtureStepVM);

            _configRowStepVM = new NavigateConfigRowStepViewModel(this.Atom);
            this.Add(_configRowStepVM);

            _configPinStepVM = new NavigateConfigPinStepViewModel(this.Atom);
            this.Add(_configPinStepVM);

            //主界面初始化
            UpdateImage(Setting.GetInputImage());

            //默认开始选择输入图片步骤
            OnGoCurrent(_inputImageStepVM);
        }

        void Atom_StatusChanged(object sender, EventArgs e)
        {
            // Only a finished run, meaning Stop or Success, refreshes the display. It does so only
            // while a configuration step is shown, since other steps show their own records.
            if (Atom.Status == DALMELIO.Models.Base.Specific.Enums.AtomStatus.Stop || Atom.Status == DALMELIO.Models.Base.Specific.Enums.AtomStatus.Success)
            {
                if (this.SelectedItem is NavigateConfigRowStepViewModel || this.SelectedItem is NavigateConfigPinStepViewModel)
                {
                    RecordDisplayHost.InstanceUsedByAtomSetPin.SetRecord(Atom.Record, Atom);
                    _configPinStepVM.NotifyStatusChanged();
                    _configRowStepVM.NotifyStatusChanged();
                }
            }
        }

        void InputImageStepVM_InputImageChanged(object sender, RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            // The image is read from the setting's reference, not from the event arguments.
            // Calibration is then rerun on that image.
            var image = Setting.GetReferencedData(Setting.Image);
            UpdateImage(image);
            Atom.RunCalibration(image);
        }

        void CalibrationStepVM_CalibrationRecordChanged(object sender, ICogRecord e)
        {
            // The record is shown only while its own step is selected, so background updates do
            // not overwrite another step's view.
            if (this.SelectedItem is NavigateCalibrationStepViewModel)
            {
                RecordDisplayHost.InstanceUsedByAtomSetPin.SetRecord(e, Atom);
            }
        }

        void FixtureStepVM_FixtureRecordChanged(object sender, ICogRecord e)
        {
            // As with calibration, fixture records reach the display only while the fixture step
            // is selected.
            if (this.SelectedItem is NavigateFixtureStepViewModel)
            {
                RecordDisplayHost.InstanceUsedByAtomSetPin.SetRecord(e, Atom);
            }
        }

        string Translate(string key)
        {
            return TranslateHelper.Translate("Atom.SetPin." + key);
        }

        private void UpdateImage(ICogImage image)
        {
            if(image!=null)
            {
                var imageBitmap = image.ToBitmap();                
                // A resolution of 96 DPI makes WPF's device-independent size equal the pixel size.
                imageBitmap.SetResolution(96, 96);
                var imageService = Core.ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IImageService>();
                // The current bitmap is handed to the service inside a container, and whatever
                // bitmap the container holds afterwards becomes ImageSource.
                var tcontainer = new ImageSourceContainer(_imageSource);
                imageService.FillWriteableBitmap(tcontainer, imageBitmap);
                ImageSource = tcontainer.Control as WriteableBitmap;
            }
            else
            {
                ImageSource = null;
            }

            // Set even when the image is null, so the configuration steps always see the latest
            // input.
            Image = image;

            // The raw image goes to the display only on the input-image step.
            if (this.SelectedItem is NavigateInputImageStepViewModel)
            {
                RecordDisplayHost.InstanceUsedByAtomSetPin.SetImage(image, Atom);
            }
        }

        protected override void OnCurrentIndexChanged()
        {
            base.OnCurrentIndexChanged();

            if (this.SelectedItem != null)
            {
                // Each step's Tag must hold a NavigateStepType, or this cast throws.
                var stepType = (NavigateStepType)this.SelectedItem.Tag;
                
                //尚未执行校准就想要执行套件用引导
                if (_lastStepType == NavigateStepType.Calibration)
                {
                    // Leaving calibration for any later step with UseCurrentCalibration on but no
                    // calibration file selected shows a warning and goes back to calibration. The
                    // return skips the switch and leaves _lastStepType unchanged.
                    if (stepType == NavigateStepType.Fixture
                        || stepType == NavigateStepType.ConfigRow
                        || stepType == NavigateStepType.ConfigPin)
                    {
                        if(Setting.UseCurrentCalibration == true)
                        {
                            if (Setting.CalibForRunModeInnerAtom.Setting.SelectedCalibFile == null)
                            {
                                //CalibFixture文件尚未设置
                                Core.ServiceManager.Instance.GetService<Infrastructure.MessageService.IMessageBoxService>()
                                    .ShowMessageBox(Translate("Warning"), Translate("CalibFileNotConfig"));
                                this.OnGoCurrent(_calibrationStepVM);
                                return;
                            }
                        }
                    }
                }

                switch (stepType)
                {
                    case NavigateStepType.InputImage:
                        {
                            UpdateImage(Setting.GetInputImage());
                        }
                        break;
                    case NavigateStepType.Calibration:
                        {
                            if(Setting.UseCurrentCalibration == true)
                            {
                                // With the current calibration in use, its inner atom is given the
                                // latest input image before the record is refreshed.
                                Setting.CalibForRunModeInnerAtom.Setting.InputImage = Setting.GetInputImage(); 
                            }

                            CalibrationStepVM.UpdateRecord();
                        }
                        break;
                    case NavigateStepType.Fixture:
                        {
                            // Calibration runs before the process image is set, so pre-processing
                            // works on the calibrated result.
                            Atom.RunCalibration(Setting.GetInputImage());
                            Atom.SetProcessImage(Setting.GetImageForProcess());
                            FixtureStepVM.UpdateDisplay();
                        }
                        break;
                    case NavigateStepType.ConfigRow:
                    case NavigateStepType.ConfigPin:
                        {
                            //执行校准
                            Atom.RunCalibration(Setting.GetInputImage());
                            //设置预处理图片
                            Atom.SetProcessImage(Setting.GetImageForProcess());

                            //切换步骤以及运行完成时，都重新运行套件用引导，刷新显示
                            Setting.PMAlignInnerAtom.Run(false);

                            UpdateImage(Setting.GetImageForProcess());

                            RecordDisplayHost.InstanceUsedByAtomSetPin.SetRecord(Atom.Record, Atom);
                        }
                        break;
                }

                // Recorded only after the guard has passed, so the calibration check compares
                // against the step actually left.
                _lastStepType = stepType;
            }
        }
    }
}
