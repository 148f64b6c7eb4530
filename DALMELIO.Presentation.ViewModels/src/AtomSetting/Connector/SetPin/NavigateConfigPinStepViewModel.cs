/*
 * Drives the pin-configuration step of the set-pin wizard: it shows a calibrated image record and
 * a search-result record, lets the user draw a search ROI in pixel space, and switches between
 * normal and deep-learning pin search. The setting keeps the ROI twice. The drawn copy lives in
 * pixel space, and the stored copy lives in the PMAlign space named by PMAlignSpaceName. Editing
 * the drawn ROI writes the stored copy, and after a deep-learning run UpdateRecord rebuilds the
 * drawn copy from the stored one. Event handlers hooked in the constructor stay attached until
 * OnClean unhooks them.
 */
using System.Drawing;
using System;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    public class NavigateConfigPinStepViewModel : NavigateItemViewModel
    {
        private AtomDLSetPin _atom;
        private AtomDLSetPinSetting _setting;

        public VPRecordsViewModel RecordsVM { get; set; } = new VPRecordsViewModel();

        public NavigateConfigPinStepViewModel(AtomDLSetPin atom) : base(atom)
        {
            _atom = atom;
            // The setting must be an AtomDLSetPinSetting; otherwise _setting is null and the
            // constructor throws at the first _setting access.
            _setting = Atom.Setting as AtomDLSetPinSetting;

            // Removing before adding leaves exactly one subscription of this instance's handler.
            _atom.StatusChanged -= _atom_StatusChanged;
            _atom.StatusChanged += _atom_StatusChanged;

            Tag = NavigateStepType.ConfigPin;
            // Index 5 follows the row step's 4 and the fixture step's 3.
            Index = 5;
            Header = Tip = Translate("Atom.DLSetPin.Navigate.ConfigPin");
            PinRowCollectionVM = new PinRowCollectionViewModel(_atom, _setting.Rows);

            CurrentRecordVM = new VPRecordViewModel(atom, _atom.CreateCalibratedRecord(), true);
            SearchRecordVM = new VPRecordViewModel(atom, _atom.CreateSearchResultRecord(), true);

            // Both records go into RecordsVM, and the calibrated one is selected first.
            RecordsVM.AddRecordVM(CurrentRecordVM);
            RecordsVM.AddRecordVM(SearchRecordVM);
            RecordsVM.SelectedRecordVM = CurrentRecordVM;

            // The pixel-space ROI has to be in the record before its view model can be looked up
            // by ID on the next line.
            CurrentRecordVM.Record.AddROI(new System.Collections.Generic.List<RefGeometryBase>() { _setting.DLSearchROIInPixelSpace });

            // ROI
            RefROIVM = CurrentRecordVM.GetROIVM(_setting.DLSearchROIInPixelSpace.ID);
            RefROIVM.AllowReference = false;
            // This handler keeps the PMAlign-space copy of the ROI in step with what the user
            // draws.
            RefROIVM.RefGeometryViewModelChanged -= RefROIVM_RefGeometryViewModelChanged;
            RefROIVM.RefGeometryViewModelChanged += RefROIVM_RefGeometryViewModelChanged;

            // Fit Command
            FitImageCommand = new ButtonCommand("FitImage", OnFitImage) { Description = "Atom.Algorithm2D.FitImage", Icon = IconEnum.Algorithm_2D_Fit, IsVisible = true };

            // Model File
            ModelFilePathVM = new TextBlockHeaderViewModel("Atom.DLSetPin.DLSearchPin.ModelFilePath",
                s => 
                { }
                , () => 
                {
                    // The setter above ignores its input, so this header only displays ModelPath.
                    return _setting.ModelPath; 
                });

            // Score
            ScoreVM = new DoubleTextBoxHeaderViewModel("Atom.DLSetPin.DLSearchPin.ScoreThreshold",
                s =>
                {
                    // The threshold goes straight into the setting, with no copy kept here.
                    _setting.ScoreThreshold = s; 
                },
                () =>
                {
                    return _setting.ScoreThreshold;
                })
            { 
                // Input is held to the range 0 to 1 with three decimals, for example 0.875.
                InputControl = NumbericInputControlEnum.NumbericInput, 
                MinValue = 0, 
                MaxValue = 1, 
                NumberOfDigits = 3 
            };

            // Model File Path
            FilePathVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.ModelFilePath, null)
            { 
                Description = Translate("Atom.DLSetPin.DLSearchPin.ModelFilePath"), 
                DirectoryMode = DirectoryMode.OpenFile, 
                FileFilter = Translate("Atom.DLSetPin.ModelFile") + "|*.bin|All|*.*",
                IsReferenceMode = false, 
                AllowEditReference = false, 
                DataSourceFilter = DataSource.Manual
            };
            // A path change reloads the model, but only when the new path names an existing file.
            FilePathVM.RefItemChanged -= FilePathVM_RefItemChanged;
            FilePathVM.RefItemChanged += FilePathVM_RefItemChanged;
        }

        public CommandBase FitImageCommand { get; private set; }

        public AtomRefItemControlViewModel FilePathVM { get; set; }

        public TextBlockHeaderViewModel ModelFilePathVM { get; set; }

        public DoubleTextBoxHeaderViewModel ScoreVM { get; set; }

        public PinRowCollectionViewModel PinRowCollectionVM { get; set; }

        private VPRecordViewModel _currentRecordVM;
        /// <summary>
        /// Unlike RefROIVM, the setter raises no change notification.
        /// </summary>
        public VPRecordViewModel CurrentRecordVM
        {
            get { return _currentRecordVM; }
            set
            {
                _currentRecordVM = value;
            }
        }

        public VPRecordViewModel SearchRecordVM { get; set; }

        private RefGeometryViewModel _refROIVM;
        public RefGeometryViewModel RefROIVM
        {
            get { return _refROIVM; }
            // The setter raises a notification because UpdateRecord replaces this view model after
            // each deep-learning run.
            private set
            {
                _refROIVM = value;
                RaisePropertyChanged(nameof(RefROIVM));
            }
        }

        public bool IsNormalSearchPinMode
        {
            get { return _setting.SearchMode == SearchPinMode.Normal; }
            set
            {
                // Setting true while already Normal returns without a notification. Setting false
                // while already in deep-learning mode still runs the else branch, which only
                // re-raises.
                if (value && _setting.SearchMode == SearchPinMode.Normal)
                {
                    //Already is Normal mode
                    return;
                }

                if (value)
                {
                    // Normal mode is taken only if the service supports it. Otherwise a message is
                    // shown, the mode is forced to deep learning, and the closing notification
                    // lets a bound control revert.
                    if (_atom.DLSetPinService.NormalMethodEnable)
                    {
                        _setting.SearchMode = SearchPinMode.Normal;
                    }
                    else
                    {
                        DALMELIO.Core.ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Atom.DLSetPin.ConfigPinStep.NotSupportNormalTitle", "Atom.DLSetPin.ConfigPinStep.NotSupportNormal", DALMELIO.Core.Enums.MessageBoxButtonEnum.Ok, true);
                        _setting.SearchMode = SearchPinMode.DeepLearning;
                    }
                    // In both outcomes of choosing Normal, the ROI geometry is deselected.
                    RefROIVM.GeometryVM.IsSelected = false;
                }
                else
                {
                    // The old mode is captured so the model is reloaded only on a real switch from
                    // Normal.
                    var oldMode = _setting.SearchMode;
                    _setting.SearchMode = SearchPinMode.DeepLearning;

                    if (oldMode == SearchPinMode.Normal)
                    {
                        //load Model
                        var modelPath = _setting.GetAbsolutePath(_setting.GetReferencedData<string>(_setting.ModelFilePath));
                        if (System.IO.File.Exists(modelPath))
                        {
                            _atom.SearchPinExecutor.LoadModel();
                        }                        
                    }
                }
                RaisePropertyChanged(nameof(IsNormalSearchPinMode));
            }
        }

        /// <summary>
        /// Rebuilds the drawn pixel-space ROI from the stored PMAlign-space ROI, using the
        /// transform in the opposite direction from RefROIVM_RefGeometryViewModelChanged. It then
        /// rebuilds the current record and its ROI view model.
        /// </summary>
        public void UpdateRecord()
        {
            // The handler is detached from the old ROI view model, which is replaced at the end of
            // this method.
            RefROIVM.RefGeometryViewModelChanged -= RefROIVM_RefGeometryViewModelChanged;

            //Update ROI(In PMAlignSpace) to ROI(PixelSpace)
            var inputImage = _setting.GetImageForProcess();
            // Without an input image, the pixel ROI keeps its last values and only the record is
            // rebuilt.
            if (inputImage != null)
            {
                var toTargetTrans = _atom.DLSetPinService.GetTransform(inputImage, _setting.PMAlignSpaceName, _atom.DLSetPinService.PixelSpaceName);
                var rectResult = toTargetTrans.Transform(_setting.DLSearchROIInPMAlignSpace);
                _setting.DLSearchROIInPixelSpace.CenterX.CustomValue = rectResult.CenterX;
                _setting.DLSearchROIInPixelSpace.CenterY.CustomValue = rectResult.CenterY;
                _setting.DLSearchROIInPixelSpace.Width.CustomValue = rectResult.Width;
                _setting.DLSearchROIInPixelSpace.Height.CustomValue = rectResult.Height;
                _setting.DLSearchROIInPixelSpace.Rotation.CustomValue = rectResult.Rotation;
            }

            // The new record lacks the ROI, so it is added again, as in the constructor.
            CurrentRecordVM?.UpdateRecord(_atom.CreateCalibratedRecord());
            CurrentRecordVM?.Record.AddROI(new System.Collections.Generic.List<RefGeometryBase>() { _setting.DLSearchROIInPixelSpace });
            RefROIVM = CurrentRecordVM.GetROIVM(_setting.DLSearchROIInPixelSpace.ID);
            RefROIVM.AllowReference = false;
            // The handler is reattached on the new ROI view model.
            RefROIVM.RefGeometryViewModelChanged -= RefROIVM_RefGeometryViewModelChanged;
            RefROIVM.RefGeometryViewModelChanged += RefROIVM_RefGeometryViewModelChanged;
        }

        public void NotifyStatusChanged()
        {
            PinRowCollectionVM.NotifyStatusChanged();
        }

        /// <summary>
        /// Handlers are detached first, while _atom, RefROIVM and FilePathVM are still set. The
        /// fields are nulled only after every child is cleaned.
        /// </summary>
        protected override void OnClean()
        {
            _atom.StatusChanged -= _atom_StatusChanged;
            RefROIVM.RefGeometryViewModelChanged -= RefROIVM_RefGeometryViewModelChanged;
            FilePathVM.RefItemChanged -= FilePathVM_RefItemChanged;

            RecordsVM.Clean();
            CurrentRecordVM.Clean();
            SearchRecordVM.Clean();
            RefROIVM.Clean();
            FitImageCommand.Clean();
            ModelFilePathVM.Clean();
            ScoreVM.Clean();
            FilePathVM.Clean();

            // The base clears Atom. PinRowCollectionVM is cleaned after that and before it is
            // nulled.
            base.OnClean();

            PinRowCollectionVM.Clean();

            PinRowCollectionVM = null;
            RecordsVM = null;
            CurrentRecordVM = null;
            SearchRecordVM = null;
            RefROIVM = null;
            FitImageCommand = null;
            ModelFilePathVM = null;
            ScoreVM = null;
            FilePathVM = null;
            _atom = null;
            _setting = null;
        }

        /// <summary>
        /// Converts the edited pixel-space ROI into the PMAlign space and stores it there, whatever
        /// the change mode.
        /// </summary>
        private void RefROIVM_RefGeometryViewModelChanged(RefGeometryViewModel sender, VPGemoetryChangeMode mode)
        {
            var transform = _atom.DLSetPinService.GetTransform(_setting.GetImageForProcess(), _atom.DLSetPinService.PixelSpaceName, _setting.PMAlignSpaceName);
            _setting.DLSearchROIInPMAlignSpace = transform.TransformGeometry(_setting.DLSearchROIInPixelSpace.ToGeometry()) as Core.Geometry.VPRectAffine;
            // The result is stamped with the PMAlign space name so the stored ROI records its
            // space.
            _setting.DLSearchROIInPMAlignSpace.SpaceName = _setting.PMAlignSpaceName;
        }

        private void _atom_StatusChanged(object sender, EventArgs e)
        {
            // Only the Ran and Error statuses are handled; any other status is ignored.
            if (Atom.Status == AtomStatus.Ran || Atom.Status == AtomStatus.Error)
            {
                // In deep-learning mode, the search-result record and the calibrated record with
                // its ROI are rebuilt. In normal mode, the executor handles the run.
                if (_setting.SearchMode == SearchPinMode.DeepLearning)
                {
                    //Update Search Image and Result
                    SearchRecordVM.UpdateRecord(_atom.CreateSearchResultRecord());

                    UpdateRecord();
                }
                else
                {
                    _atom.SearchPinExecutor.OnAtomRan();
                }
            }
        }

        private void FilePathVM_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            // The new value is checked as given, without the GetAbsolutePath step used when
            // switching modes.
            if (System.IO.File.Exists(e.NewValue.ToString()))
            {
                _atom.SearchPinExecutor.LoadModel();
            }
        }

        private void OnFitImage(object obj)
        {
            // There is nothing to fit without an image or an ROI view model.
            if (CurrentRecordVM.Image == null || RefROIVM == null)
            {
                return;
            }

            // Fits the ROI into the centred 60% of the image. For a 1000×800 image, the rectangle
            // has offset 200,160 and size 600×480.
            double factor = 0.6;
            var rectImageDisplayRelative = new Core.Geometry.VPRect((CurrentRecordVM.Record.Image.Width * (1 - factor)) / 2.0, (CurrentRecordVM.Record.Image.Height * (1 - factor)) / 2.0, CurrentRecordVM.Record.Image.Width * factor, CurrentRecordVM.Record.Image.Height * factor);

            // Any failure getting the transform or fitting is swallowed, and the view stays as it
            // was.
            try
            {
                var targetTransform = CurrentRecordVM.Image.GetTransform("Pixel", RefROIVM.SpaceName);
                RefROIVM?.FitToRect(rectImageDisplayRelative, targetTransform);
            }
            catch
            {
            }
        }
    }
}
