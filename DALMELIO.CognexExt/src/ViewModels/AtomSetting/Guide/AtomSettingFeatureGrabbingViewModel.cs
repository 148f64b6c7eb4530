/*
 * Backs a three-tab settings window for a feature-grabbing atom: tab 0 holds the image and command
 * references, tab 1 the run-mode calibration, and tab 2 a feature package made of inner-atom
 * steps. The constructor and DoImport both go through InitViewModel, which rebuilds the child view
 * models, subscribes to their events and recomputes three status flags from the setting. Each
 * subscription is removed before it is added, so repeated calls never double a handler. While the
 * service is Online, changing tabs triggers calibration or a display refresh. The Next and
 * Previous commands move across the tabs and, outside advance mode, across the package's steps;
 * OnClean undoes every subscription.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Core;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro.PMAlign;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.Atoms.Guide.FeatureGrabbing;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Guide.Calibration;
using DALMELIO.CognexExt.ViewModels.InnerAtoms;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using Cognex.VisionPro.Implementation;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Serialization;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Guide
{
    internal class AtomSettingFeatureGrabbingViewModel : AtomSettingViewModelBase
    {
        #region override function

        /// <summary>
        /// Mirrors the subscriptions made in InitViewModel and then cleans each child. The _atom
        /// handler is removed even though InitViewModel adds it only when Online; removing a
        /// handler that was never attached does nothing in C#.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            this.RefImageViewModel.RefItemChanged -= this.RefImageViewModel_RefItemChanged;
            DALMELIO.Core.ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= AtomSettingFeatureGrabbingViewModel_StatusChanged;

            this.FeatureGrabbingPackgeViewModel.ManagerViewModel.Manager.ManagerSettingStatusChanged -= Manager_ManagerSettingStatusChanged;
            this.FeatureGrabbingPackgeViewModel.ToolBlock.Changed -= this.ToolBlock_Changed;
            InnerAtomCalibForRunModeViewModel.SelectedRecordChanged -= InnerAtomCalibForRunModeViewModel_SelectedRecordChanged;
            RefCommandViewModel.RefItemChanged -= RefCommandViewModel_RefItemChanged;
            _setting.FeatureGrabbingPackge.PackgeStatusChanged -= OnPackgeStatusChanged;
            FeatureGrabbingPackgeViewModel.ManagerViewModel.PropertyChanged -= ManagerViewModel_PropertyChanged;
            this._atom.StatusChanged -= _atom_StatusChanged;
            RefImageViewModel.Clean();
            RefCommandViewModel.Clean();
            FeatureGrabbingPackgeViewModel.Clean();
            InnerAtomCalibForRunModeViewModel.Clean();
        }
        
        #endregion
        
        #region Properties
        /// <summary>
        /// Re-read from _atom.Setting each time InitViewModel runs, so it refers to whatever
        /// setting the atom holds after an import.
        /// </summary>
        private AtomSettingFeatureGrabbing _setting { get; set; }
        private AtomFeatureGrabbing _atom { get; set; }
        private InnerAtomPackge_FeatureGrabbing_ViewModel _featureGrabbingPackgeViewModel;
        public InnerAtomPackge_FeatureGrabbing_ViewModel FeatureGrabbingPackgeViewModel
        {
            get
            {
                return this._featureGrabbingPackgeViewModel;
            }
            set
            {
                this._featureGrabbingPackgeViewModel = value;
                this.RaisePropertyChanged("FeatureGrabbingPackgeViewModel");
            }
        }
        private InnerAtom_CalibForRunMode_ViewModel _innerAtomCalibForRunModeViewModel;
        public InnerAtom_CalibForRunMode_ViewModel InnerAtomCalibForRunModeViewModel
        {
            get
            {
                return this._innerAtomCalibForRunModeViewModel;
            }
            set
            {
                this._innerAtomCalibForRunModeViewModel = value;
                this.RaisePropertyChanged("InnerAtomCalibForRunModeViewModel");
            }
        }
        public override AtomSettingWindowSize WindowSize { get { return AtomSettingWindowSize.Size900X600; } }
        private RefItemControlViewModel _refImageViewModel;
        public RefItemControlViewModel RefImageViewModel
        {
            get { return _refImageViewModel; }
            set
            {
                this._refImageViewModel = value;
                this.RaisePropertyChanged("RefImageViewModel");
            }
        }
        private RefItemControlViewModel _refCommandViewModel;
        public RefItemControlViewModel RefCommandViewModel
        {
            get { return _refCommandViewModel; }
            set
            {
                this._refCommandViewModel = value;
                this.RaisePropertyChanged("RefCommandViewModel");
            }
        }
        public ButtonCommand PreviousStepCommand { get; set; }
        public ButtonCommand NextStepCommand { get; set; }

        /// <summary>
        /// Initial value exposed through TemplateName; nothing in this class changes it.
        /// </summary>
        private string _templateName = "ImageDisplayLeftTemplate";

        public bool InputSettingStatus
        {
            get{return _inputSettingStatus;}
            set{_inputSettingStatus=value; this.RaisePropertyChanged("InputSettingStatus");}
        }
        
        public bool CalibSettingStatus
        {
            get{return _calibSettingStatus;}
            set{_calibSettingStatus=value; this.RaisePropertyChanged("CalibSettingStatus");}
        }
        
        public bool FeatureSettingStatus
        {
            get{return _featureSettingStatus;}
            set{_featureSettingStatus=value; this.RaisePropertyChanged("FeatureSettingStatus");}
        }
        
        /// <summary>
        /// Writes straight through to the setting. The package view model then refreshes its name
        /// space, and all three status flags are recomputed.
        /// </summary>
        public bool UseCurrentCalibration
        {
            get
            {
                return _setting.UseCurrentCalibration;
            }
            set
            {
                _setting.UseCurrentCalibration = value;
                this.RaisePropertyChanged("UseCurrentCalibration");
                
                FeatureGrabbingPackgeViewModel.UpdataNameSpace();
                UpdateSettingStatus();
            }
        }
        
        public string TemplateName
        { 
            get
            {
                return this._templateName;
            }
            set
            {
                this._templateName = value;
                this.RaisePropertyChanged("TemplateName");
            }
        }
        
        /// <summary>
        /// -1 means no tab is selected until the view binds one. Tabs 0, 1 and 2 are the input,
        /// calibration and feature pages.
        /// </summary>
        private int _selectedTabControlIndex = -1;
        public int SelectedTabControlIndex
        {
            get
            {
                return this._selectedTabControlIndex;
            }
            set
            {
                this._selectedTabControlIndex = value; 
                this.RaisePropertyChanged("SelectedTabControlIndex");
                // Each branch acts only while the service is Online. On tab 2 the atom is
                // recalibrated, and outside advance mode the first inner atom of the first step is
                // run. Tab 1 refreshes the calibration display, and tab 0 recalibrates and
                // recomputes the statuses. When the service is offline, none of these side effects
                // run.
                if (value == 2 && DALMELIO.Core.ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Online)
                {
                    (Atom as AtomFeatureGrabbing).DoCalib(); 
                    if (!_setting.FeatureGrabbingPackge.IsAdvanceMode)
                    {
                        var stepNeedCalib = FeatureGrabbingPackgeViewModel.ManagerViewModel.InnerAtomSteps.FirstOrDefault();
                        if (stepNeedCalib != null)
                        {
                            stepNeedCalib.InnerAtomsViewModelItems.FirstOrDefault()?.RunAtom();
                        }
                    }
                }
                else if (value == 1 && DALMELIO.Core.ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Online)
                {
                    InnerAtomCalibForRunModeViewModel.UpdateDisplay();
                }
                else if(value == 0 && DALMELIO.Core.ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Online)
                {
                    _atom.DoCalib(); 
                    UpdateSettingStatus();
                }
                // Runs for every index whatever the status, so the Next/Finish label and the
                // Previous button follow the tab even offline. Previous is enabled only above tab
                // 0.
                UpdateNextStepCommand();
                this.PreviousStepCommand.IsEnabled = SelectedTabControlIndex > 0;
            }
        }
        
        #endregion
        /// <summary>
        /// _atom is the same atom cast to AtomFeatureGrabbing. Import and Export are made visible
        /// here and are handled by DoImport and DoExport below.
        /// </summary>
        public AtomSettingFeatureGrabbingViewModel(IAtom atom) : base(atom)
        {
            this._atom = atom as AtomFeatureGrabbing;
            this.ImportCommand.IsVisible = true;
            this.ExportCommand.IsVisible = true;
            this.InitViewModel();
        }

        #region init
        /// <summary>
        /// Can be called more than once: DoImport calls it again after loading a file. Every child
        /// view model is cleaned before it is replaced, so handlers on the old instances are
        /// released.
        /// </summary>
        private void InitViewModel()
        {
            if (DALMELIO.Core.ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Online)
            {
                _atom.DoCalib();
                _atom.StatusChanged -= _atom_StatusChanged;
                _atom.StatusChanged += _atom_StatusChanged;

            }
            DALMELIO.Core.ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= AtomSettingFeatureGrabbingViewModel_StatusChanged;
            DALMELIO.Core.ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += AtomSettingFeatureGrabbingViewModel_StatusChanged;
            // Calls the handler directly so IsEnabled matches the current status at once instead
            // of waiting for the next status event. The handler ignores both arguments, so nulls
            // are fine.
            AtomSettingFeatureGrabbingViewModel_StatusChanged(null,null);
            
            // Must come before the children are created, because each child is built from parts of
            // _setting.
            this._setting = this._atom.Setting as AtomSettingFeatureGrabbing;
            this.RefImageViewModel?.Clean();
            this.RefImageViewModel = new AtomRefItemControlViewModel(_atom, _setting, this._setting.RefImage,null)
																	  {
																		  Description = "Atom.FeatureGrabbing.ImageInput"
																	  };
            this.RefCommandViewModel?.Clean();
            this.RefCommandViewModel = new AtomRefItemControlViewModel(_atom, _setting, this._setting.RefCMD, null)
                                          {
                                              Description = "Atom.FeatureGrabbing.CMD"
                                          };
            
            this.InnerAtomCalibForRunModeViewModel?.Clean();
            this.InnerAtomCalibForRunModeViewModel = new InnerAtom_CalibForRunMode_ViewModel(_setting.CalibForRunModeInnerAtom);
            

            this.FeatureGrabbingPackgeViewModel?.Clean();
            this.FeatureGrabbingPackgeViewModel = new InnerAtomPackge_FeatureGrabbing_ViewModel(_setting.FeatureGrabbingPackge);

            this.FeatureGrabbingPackgeViewModel.ManagerViewModel.Manager.ManagerSettingStatusChanged -= Manager_ManagerSettingStatusChanged;
            this.FeatureGrabbingPackgeViewModel.ManagerViewModel.Manager.ManagerSettingStatusChanged += Manager_ManagerSettingStatusChanged;
            this.FeatureGrabbingPackgeViewModel.ToolBlock.Changed -= this.ToolBlock_Changed;
            this.FeatureGrabbingPackgeViewModel.ToolBlock.Changed += this.ToolBlock_Changed;

            _setting.FeatureGrabbingPackge.PackgeStatusChanged -= OnPackgeStatusChanged;
            _setting.FeatureGrabbingPackge.PackgeStatusChanged += OnPackgeStatusChanged;
            InnerAtomCalibForRunModeViewModel.SelectedRecordChanged -= InnerAtomCalibForRunModeViewModel_SelectedRecordChanged;
            InnerAtomCalibForRunModeViewModel.SelectedRecordChanged += InnerAtomCalibForRunModeViewModel_SelectedRecordChanged;
            RefCommandViewModel.RefItemChanged -= RefCommandViewModel_RefItemChanged;
            RefCommandViewModel.RefItemChanged += RefCommandViewModel_RefItemChanged;
            RefImageViewModel.RefItemChanged -= RefImageViewModel_RefItemChanged;
            RefImageViewModel.RefItemChanged += this.RefImageViewModel_RefItemChanged;
            FeatureGrabbingPackgeViewModel.ManagerViewModel.PropertyChanged -= ManagerViewModel_PropertyChanged;
            FeatureGrabbingPackgeViewModel.ManagerViewModel.PropertyChanged += ManagerViewModel_PropertyChanged;
            // The commands are recreated on each call. Previous starts disabled, and the
            // SelectedTabControlIndex setter re-enables it once the index is above 0.
            PreviousStepCommand = new ButtonCommand(nameof(PreviousStep), PreviousStep)
            {
                Description = TranslateHelper.Translate("Atom.FeatureGrabbing.PreviousStep"),
                IsEnabled = false,
                Icon=IconEnum.Back64,
            };
            NextStepCommand = new ButtonCommand(nameof(NextStep), NextStep)
            {
                Description = TranslateHelper.Translate("Atom.FeatureGrabbing.NextStep"),
                Icon = IconEnum.Next64
            };
            // Sets the initial flags once all children and subscriptions are in place.
            UpdateSettingStatus();
            
        }

        #endregion
        
        
        #region event handler

        /// <summary>
        /// Refreshes the selected step only when the atom becomes NonCalibrated or Inspected; other
        /// statuses are ignored. The null-conditional chain tolerates a missing package, manager or
        /// selection.
        /// </summary>
        private void _atom_StatusChanged(object sender, EventArgs e)
        {
            if (this._atom.Status == AtomStatus.NonCalibrated || this._atom.Status == AtomStatus.Inspected)
            {
               FeatureGrabbingPackgeViewModel?.ManagerViewModel?.SelectedStep?.UpdateStatus();
            }
        }

        /// <summary>
        /// The Finish label depends on the index of the selected step, so it is recomputed whenever
        /// SelectedStep changes.
        /// </summary>
        private void ManagerViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedStep")
            {
                UpdateNextStepCommand();
            }
        }

        private bool _inputSettingStatus, _calibSettingStatus, _featureSettingStatus;
        /// <summary>
        /// The package pushes its own feature flag here, while ToolBlock_Changed and the manager
        /// handler recompute the same flag from the setting.
        /// </summary>
        private void OnPackgeStatusChanged(object sender, bool e)
        {
            FeatureSettingStatus = e;
        }

        /// <summary>
        /// Disables the whole window while the service is Running; any other status enables it.
        /// </summary>
        private void AtomSettingFeatureGrabbingViewModel_StatusChanged(object sender, EventArgs e)
        {
            if (DALMELIO.Core.ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Running)
            {
                IsEnabled = false;
            }
            else
            {
                IsEnabled = true;
            }
        }
		/// <summary>
		/// Only records that implement ICogRecord are shown in the shared display host, and only
		/// those cause a status refresh; other values are ignored.
		/// </summary>
		private void InnerAtomCalibForRunModeViewModel_SelectedRecordChanged(object sender, object e)
		{
			if(  e is ICogRecord record )
			{
				DALMELIO.CognexExt.UserControls.RecordDisplayHost.InstanceUsedByAtom.SetRecord( record, Atom as IAtomCog );
                UpdateSettingStatus();
			}
		}

		/// <summary>
		/// Any change to the package's Cognex tool block recomputes only the feature flag.
		/// </summary>
		private void ToolBlock_Changed(object sender, CogChangedEventArgs e)
        {
            FeatureSettingStatus = _setting.UpdateFeatureSettingStatus();
        }
        private void Manager_ManagerSettingStatusChanged(object sender, bool e)
        {
            FeatureSettingStatus = _setting.UpdateFeatureSettingStatus();
        }

        /// <summary>
        /// Each setter raises PropertyChanged, so bound status indicators update after every call.
        /// </summary>
        private void UpdateSettingStatus()
        {
            InputSettingStatus = _setting.UpdateInputSettingStatus();
            CalibSettingStatus = _setting.UpdataCalibSettingStatus();
            FeatureSettingStatus = _setting.UpdateFeatureSettingStatus();
        }

        /// <summary>
        /// A change to the command reference recomputes the statuses without calibrating.
        /// </summary>
        private void RefCommandViewModel_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            UpdateSettingStatus();

        }

        /// <summary>
        /// A change to the image reference calibrates the atom first, so the statuses reflect the
        /// new input.
        /// </summary>
        private void RefImageViewModel_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            this._atom.DoCalib();
            UpdateSettingStatus();
        }

		/// <summary>
		/// On tabs 0 and 1 the tab is advanced, and the setter's side effects run. On tab 2,
		/// advance mode goes straight to the finish prompt. Otherwise the manager advances a step,
		/// and the prompt appears only when its NextStep returns false.
		/// </summary>
		public void NextStep(object obj)
        {
            if (SelectedTabControlIndex < 2)
            {
                SelectedTabControlIndex++;
            }
            else
            {
                if (FeatureGrabbingPackgeViewModel.IsAdvanceMode)
                {
                    ShowFinishMessage();
                }
                else
                {
                    var nextStep = FeatureGrabbingPackgeViewModel.ManagerViewModel.NextStep();
                    if(!nextStep)ShowFinishMessage(); 
                }
             
            }
            UpdateNextStepCommand();
        }

        /// <summary>
        /// Only a Yes answer closes the atom setting window; No leaves the window and its state
        /// unchanged.
        /// </summary>
        private void ShowFinishMessage()
        {
            var service = DALMELIO.Core.ServiceManager.Instance.GetService<IMessageBoxService>();
            var result = service.ShowMessageBox(TranslateHelper.Translate("Info"), TranslateHelper.Translate("Atom.FeatureGrabbing.FinishMessage"),
                            Core.Enums.MessageBoxButtonEnum.YesNo);
            if (result == Core.Enums.MessageBoxResultExtend.Yes)
            {
                DALMELIO.Core.ServiceManager.Instance.GetService<IWindowPopupService>().CloseWindow(WindowType.AtomSetting);
            }
        }
        /// <summary>
        /// The button shows Finish only on tab 2 with the step at index 2 of InnerAtomSteps
        /// selected. For example, tab 2 with step index 1 gives Next. With no step selected,
        /// IndexOf returns -1 and the button also shows Next.
        /// </summary>
        public void UpdateNextStepCommand()
        {
            var index = FeatureGrabbingPackgeViewModel.ManagerViewModel.InnerAtomSteps.IndexOf(FeatureGrabbingPackgeViewModel.ManagerViewModel.SelectedStep);
            if (SelectedTabControlIndex == 2 && index == 2)
            {
                NextStepCommand.Description = TranslateHelper.Translate("Atom.FeatureGrabbing.Finish");
                NextStepCommand.Icon = IconEnum.OK64;
            }
            else
            {
                NextStepCommand.Description = TranslateHelper.Translate("Atom.FeatureGrabbing.NextStep");
                NextStepCommand.Icon = IconEnum.Next64;  
            }
        }
        /// <summary>
        /// Advance mode moves only between tabs. Otherwise the manager steps back first, and the
        /// tab moves back only when PreviousStep returns false. This applies on any tab, not just
        /// tab 2. Nothing happens at tab 0.
        /// </summary>
        public void PreviousStep(object obj)
        {
            if (FeatureGrabbingPackgeViewModel.IsAdvanceMode)
            {
                if (SelectedTabControlIndex > 0)
                {
                    SelectedTabControlIndex--;
                } 
            }
            else
            {
                var preStep = FeatureGrabbingPackgeViewModel.ManagerViewModel.PreviousStep();
                if (!preStep && SelectedTabControlIndex > 0)
                {
                    SelectedTabControlIndex--;
                }  
            }
           
        }
        #endregion
		
        /// <summary>
        /// The suggested path is DisplayName.xml on the desktop, and the user may change it in the
        /// dialog. Returns false when the dialog is cancelled, and true once the file is written.
        /// </summary>
        protected override bool DoExport(object obj)
        {
            string fileName = Environment.GetFolderPath( Environment.SpecialFolder.DesktopDirectory )+$"\\{Atom.DisplayName}.xml";
            if (DialogUtilities.SaveFile(ref fileName, "Xml files(*.xml)|*.xml"))
            {
                XmlHelper.SaveToDiskDirectly(Atom.Export(), fileName);
                DALMELIO.Core.ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Atom.FeatureGrabbing.Export.Title"),
                    TranslateHelper.Translate("Atom.FeatureGrabbing.Export.Content"), Core.Enums.MessageBoxButtonEnum.Ok);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns false only when the dialog is cancelled. A chosen file with the wrong root still
        /// returns true after the error message is shown.
        /// </summary>
        protected override bool DoImport(object obj)
        {
            string fileName;
            if (DialogUtilities.OpenFile("Xml files(*.xml)|*.xml",Environment.GetFolderPath( Environment.SpecialFolder.DesktopDirectory ), out fileName))
            {
                var doc = XDocument.Load(fileName);
                var xElement = doc.Root;
                // The string converts to an XName with no namespace, so a root in any XML
                // namespace does not match. On a match, only the root's Atom child is imported,
                // and InitViewModel then rebuilds the window from the imported setting.
                if(xElement.Name == "FeatureGrabbing")
                {
                    Atom.Import(xElement.Element("Atom"));
                    InitViewModel();
                    DALMELIO.Core.ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Atom.FeatureGrabbing.Import.Title"),
                        TranslateHelper.Translate("Atom.FeatureGrabbing.Import.ContentSuccess"), Core.Enums.MessageBoxButtonEnum.Ok);
                }
                else
                {
                    DALMELIO.Core.ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Atom.FeatureGrabbing.Import.Title"),
                        TranslateHelper.Translate("Atom.FeatureGrabbing.Import.ContentError"), Core.Enums.MessageBoxButtonEnum.Ok);
                }
                return true;
            }
            return false;
        }
	}
}
