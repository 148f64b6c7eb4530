/*
 * Edits the merge-pyramid atom's inputs: a main camera calibration file path and a variable list
 * of additional cameras, each with its own image reference and calibration file. The page keeps
 * AdditionalInputsVM in step with the setting's AdditionalInputImage list: the add and remove
 * buttons only ask the setting to change, and the setting's AdditionalInputImagesChanged event
 * then creates or removes the matching AdditionInputViewModel and renumbers names. Calibration
 * paths are chosen in a file dialog and stored relative through the setting; GetAbsoluteFilePath
 * turns them back to find the dialog's start folder. OnClean unsubscribes, cleans children and
 * drops all references.
 */
using DALMELIO.Algorithm.Models.Tools3D.MergePyramid;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace DALMELIO.Algorithm.ViewModels.Tools3D.MergePyramid
{
    /// <summary>
    /// Page holding the main calibration path and one row view model per additional input, kept in
    /// the same order as the setting's list.
    /// </summary>
    public class AtomMergePyramidBasicPageViewModel : AtomAlgoSettingROIPageViewModel
    {
        private AtomMergePyramid _atom;

        private AtomMergePyramidSetting _setting;

        public override string DataTemplateKey => "AtomAlgo.MergePyramid.BasicPage.DataTemplate";

        public AtomMergePyramidBasicPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            // The parent's atom must be an AtomMergePyramid; otherwise the cast gives null and the
            // next line throws.
            _atom = parent.Atom as AtomMergePyramid;
            _setting = _atom.Setting as AtomMergePyramidSetting;
            
            // Paired with the unsubscribe in OnClean; without it the setting would keep this page
            // alive and keep calling into a cleared list.
            _setting.AdditionalInputImagesChanged += _setting_AdditionalInputImagesChanged;

            AdditionalInputsVM = new ObservableCollection<AdditionInputViewModel>();
            // Rows are numbered from 1, so index 0 becomes camera 1.
            for (int i = 0; i < _setting.AdditionalInputImage.Count; i++)
            {
                var additionInputVM = new AdditionInputViewModel($"{TranslateHelper.Translate("Atom.MergePyramid.BasicPage.AdditionalCamera")}{i + 1}", _atom, _setting.AdditionalInputImage[i]);
                AdditionalInputsVM.Add( additionInputVM);
            }

            OpenMainCameraCalibrationFile = new ButtonCommand("OpenMainCameraCalibrationFile", OnOpenMainCameraCalibrationFile)
            {
                Icon = IconEnum.openfolder,
            };

            AddAdditionalInput = new ButtonCommand("AddAdditionalInput", OnAddAdditionalInput)
            {
                Icon = IconEnum.OpenFlyOut,
            };

            RemoveAdditionalInput = new ButtonCommand("RemoveAdditionalInput", OnRemoveAdditionalInput)
            {
                Icon = IconEnum.CloseFlyOut,
            };
        }

        public string MainCameraCalibrationFilePath
        {
            get => _setting.MainCameraCalibrationFilePath;
            set
            {
                // Skipping equal values avoids writing the setting and raising PropertyChanged
                // when nothing changed.
                if (_setting.MainCameraCalibrationFilePath == value) return;
                _setting.MainCameraCalibrationFilePath = value;
                this.RaisePropertyChanged("MainCameraCalibrationFilePath");
            }
        }

        public ButtonCommand OpenMainCameraCalibrationFile { get; set; }

        public ButtonCommand AddAdditionalInput { get; set; }

        public ButtonCommand RemoveAdditionalInput { get; set; }

        public ObservableCollection<AdditionInputViewModel> AdditionalInputsVM { get; set; }

        protected override void OnClean()
        {
            // Unsubscribed first so no collection event arrives while the rows are being cleaned
            // and the list is cleared.
            _setting.AdditionalInputImagesChanged -= _setting_AdditionalInputImagesChanged;

            foreach (var item in AdditionalInputsVM)
            {
                item.Clean();
            }
            AdditionalInputsVM.Clear();
            OpenMainCameraCalibrationFile.Clean();
            AddAdditionalInput.Clean();
            RemoveAdditionalInput.Clean();
            
            base.OnClean();
            // References are nulled only after base cleanup has run.
            AdditionalInputsVM = null;
            OpenMainCameraCalibrationFile = null;
            AddAdditionalInput = null;
            RemoveAdditionalInput = null;
            _atom = null;
            _setting = null;
        }

        private void OnRemoveAdditionalInput(object obj)
        {
            // The command parameter must be the row's view model; any other object is ignored. The
            // row itself is removed later by the setting's change event.
            if(obj is AdditionInputViewModel removedItemVM)
            {
                _setting.RemoveAdditionalInput(removedItemVM.Item);
            }
        }

        private void OnAddAdditionalInput(object obj)
        {
            // The new row is not created here; it is added when the setting raises
            // AdditionalInputImagesChanged.
            _setting.AddAdditionalInput();
        }

        /// <summary>
        /// Rows are matched to removed items by ID, not by reference. Added items are numbered
        /// Count + 1 at the moment each is added, so two items added after three rows become
        /// cameras 4 and 5.
        /// </summary>
        private void _setting_AdditionalInputImagesChanged(object sender, CollectionChangedArgs<AdditionalInputImage> e)
        {
            if (e.RemovedItems != null)
            {
                foreach (var item in e.RemovedItems)
                {
                    var removedItem = AdditionalInputsVM.FirstOrDefault(p => p.Item.ID == item.ID);
                    if (removedItem != null)
                        AdditionalInputsVM.Remove(removedItem);
                    removedItem.Clean();
                }
                
                // Renumbering closes gaps left by removal, e.g. removing camera 2 of 3 turns
                // camera 3 into camera 2.
                RefreshAdditionalInputName();
            }

            if (e.AddedItems != null)
            {
                foreach (var item in e.AddedItems)
                {
                    var additionInputVM = new AdditionInputViewModel($"{TranslateHelper.Translate("Atom.MergePyramid.BasicPage.AdditionalCamera")}{AdditionalInputsVM.Count + 1}", _atom, item);
                    AdditionalInputsVM.Add(additionInputVM);
                }
            }
        }

        private void OnOpenMainCameraCalibrationFile(object obj)
        {
            var VPOpenDlg = new OpenFileDialog();
            VPOpenDlg.Filter = "VP3DCalib|*.VP3DCalib";
            VPOpenDlg.Multiselect = false;

            // The dialog starts in the folder of the current file only when the stored path
            // resolves to an existing directory; otherwise it opens at its default location.
            if (!string.IsNullOrEmpty(MainCameraCalibrationFilePath))
            {
                var fileDir = Path.GetDirectoryName(_setting.GetAbsoluteFilePath(MainCameraCalibrationFilePath));
                if (!string.IsNullOrEmpty(fileDir) && Directory.Exists(fileDir))
                    VPOpenDlg.InitialDirectory = fileDir;
            }

            if (VPOpenDlg.ShowDialog() == DialogResult.OK)
            {
                // The chosen file is stored as a path relative to the setting; the property setter
                // then raises PropertyChanged.
                MainCameraCalibrationFilePath = _setting.GetRelativeFilePath(VPOpenDlg.FileName);
            }
        }

        /// <summary>
        /// Names depend only on list position, and each rename also updates the model item through
        /// the Name setter.
        /// </summary>
        private void RefreshAdditionalInputName()
        {
            for (int i = 0; i < AdditionalInputsVM.Count; i++)
            {
                AdditionalInputsVM[i].Name = $"{TranslateHelper.Translate("Atom.MergePyramid.BasicPage.AdditionalCamera")}{i + 1}";
            }
        }
    }

    /// <summary>
    /// Row for one additional camera: wraps an AdditionalInputImage and exposes its image
    /// reference, restricted to IVPImage and VPImage16Range, and its calibration file path. The
    /// row's name is written through to the item.
    /// </summary>
    public class AdditionInputViewModel : ViewModel
    {
        private AtomMergePyramid _atom;

        private AtomMergePyramidSetting _setting;

        private AdditionalInputImage _item;

        /// <summary>
        /// Per-row list given to the image reference editor as its accepted types; cleared and
        /// dropped in OnClean.
        /// </summary>
        private List<Type> _compatibleTypes = new List<Type>()
        {
            typeof(IVPImage),
            typeof(VPImage16Range),
        };

        private string _name = string.Empty;
        public AdditionInputViewModel(string name, AtomMergePyramid atom, AdditionalInputImage item)
        {
            _name = name;

            _atom = atom;
            _setting = atom.Setting as AtomMergePyramidSetting;
            _item = item;
            // The name is written to the model at construction so row and item agree from the
            // start.
            _item.Name = name;

            InputImageVM = new Presentation.ViewModels.Common.Reference.AtomRefItemControlViewModel(atom,
                atom.Setting,
                item.InputImage)
            {
                CompatibleTypes = _compatibleTypes,
                Description = name + TranslateHelper.Translate("Image")
            };

            OpenCalibrationFileCommand = new ButtonCommand("OpenCalibrationFile", OnOpenCalibrationFile)
            {
                Icon = IconEnum.openfolder,
                Description = "Atom.MergePyramid.BasicPage.Tooltip.OpenCalibrationFile"
            };
        }

        public AdditionalInputImage Item => _item;

        public Presentation.ViewModels.Common.Reference.AtomRefItemControlViewModel InputImageVM { get; set; }

        public string Name
        {
            get => _name;
            // A rename also refreshes the derived CalibrationFileHeader and the image editor's
            // description, both built from the name.
            set
            {
                if (_name == value) return;
                _name = value;
                _item.Name = value;
                this.RaisePropertyChanged("Name");
                this.RaisePropertyChanged("CalibrationFileHeader");
                InputImageVM.Description = _name + TranslateHelper.Translate("Image");
            }
        }

        /// <summary>
        /// Derived from the name plus a translated suffix, so it has no field and relies on the
        /// Name setter raising its change.
        /// </summary>
        public string CalibrationFileHeader => _name + TranslateHelper.Translate("Calibration");

        public string CalibrationFilePath
        {
            get => _item.CalibrationFilePath;
            set
            {
                if (_item.CalibrationFilePath == value) return;
                _item.CalibrationFilePath = value;
                this.RaisePropertyChanged("CalibrationFilePath");
            }
        }

        public ButtonCommand OpenCalibrationFileCommand { get; set; }

        protected override void OnClean()
        {
            // Child view models are cleaned before the base cleanup and before their references
            // are dropped.
            InputImageVM?.Clean();
            OpenCalibrationFileCommand?.Clean();
            
            base.OnClean();
            InputImageVM = null;
            OpenCalibrationFileCommand = null;
            _atom = null;
            _item = null;
            _setting = null;
            _compatibleTypes.Clear();
            _compatibleTypes = null;
        }

        private void OnOpenCalibrationFile(object obj)
        {
            // Same dialog flow as the main camera file, but the path is stored on this row's item.
            var VPOpenDlg = new OpenFileDialog();
            VPOpenDlg.Filter = "VP3DCalib|*.VP3DCalib";
            VPOpenDlg.Multiselect = false;

            if (!string.IsNullOrEmpty(CalibrationFilePath))
            {
                var fileDir = Path.GetDirectoryName(_setting.GetAbsoluteFilePath(CalibrationFilePath));
                if (!string.IsNullOrEmpty(fileDir) && Directory.Exists(fileDir))
                    VPOpenDlg.InitialDirectory = fileDir;
            }

            if (VPOpenDlg.ShowDialog() == DialogResult.OK)
            {
                // Stored as a path relative to the setting, resolved again with
                // GetAbsoluteFilePath when the dialog reopens.
                CalibrationFilePath = _setting.GetRelativeFilePath(VPOpenDlg.FileName);
            }
        }
    }
}
