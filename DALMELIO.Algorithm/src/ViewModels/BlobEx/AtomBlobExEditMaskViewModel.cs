/*
 * Edits the masks of a blob atom. It builds a record view model from the atom's mask record and
 * keeps the setting's MaskROISettings list in step with the ROIs inserted into or removed from
 * that record. The add commands create a rectangle or circle mask through the setting, insert its
 * ROI and fit it to the middle of the image. Delete and clear remove ROIs from both the record and
 * the settings. Export and import run as background tasks behind a wizard dialog and write or read
 * a .blobmask XML file. After an import, the record view model is rebuilt on the main dispatcher.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.UserControls;
using DALMELIO.Algorithm.ViewModels.AlgoToolsPreview;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;
using DALMELIO.Presentation.ViewModels.Preview;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Algorithm.Models.BlobEx;

namespace DALMELIO.Algorithm.ViewModels.BlobEx
{
    public class AtomBlobExEditMaskViewModel : ViewModel
    {
        #region Member
        private VPRecordViewModel _recordVM;
        #endregion

        public AtomBlobExEditMaskViewModel(AtomBlobEx atom)
        {
            this.Atom = atom;
            Initialize();
        }

        #region Command
        public ICommand ResetCommand { get; set; }
        public ICommand AddCircleMaskCommand { get; set; }
        public ICommand AddRectMaskCommand { get; set; }
        public ICommand ClearMaskCommand { get; set; }
        public ICommand DeleteMaskCommand { get; set; }
        public ICommand ImportCommand { get; set; }
        public ICommand ExportCommand { get; set; }
        #endregion

        #region Property
        public AtomBlobEx Atom { get; }
        /// <summary>
        /// Null when the atom's setting is not an AtomBlobExSetting, because of the as cast.
        /// </summary>
        public AtomBlobExSetting Setting => this.Atom.Setting as AtomBlobExSetting;
        public VPRecordViewModel RecordVM
        {
            get => _recordVM;
            set
            {
                // Unlike the preview view model, this raises a notification even when the same
                // instance is assigned again.
                _recordVM = value;
                RaisePropertyChanged(nameof(RecordVM));
            }
        }
        #endregion

        #region Function
        private void Initialize()
        {
            // Each ButtonCommand gets a key, a translation key in Description and an icon; the
            // reset command uses the GrabTrainImage key and icon.
            ResetCommand = new ButtonCommand("GrabTrainImage", OnReset)
            {
                Description = "Atom.Algorithm2D.Blob.Reset",
                Icon = IconEnum.GrabTrainImage
            };
            AddRectMaskCommand = new ButtonCommand("RectMask", OnAddRectMask)
            {
                Description = "Atom.Algorithm2D.Rectangle",
                Icon = IconEnum.RectMask
            };
            AddCircleMaskCommand = new ButtonCommand("CircleMask", OnAddCircleMask)
            {
                Description = "Atom.Algorithm2D.Circle",
                Icon = IconEnum.CircleMask
            };
            ClearMaskCommand = new ButtonCommand("ClearMask", OnClearMask)
            {
                Description = "Atom.Algorithm2D.Blob.ClearMask",
                Icon = IconEnum.ClearCatch
            };
            DeleteMaskCommand = new ButtonCommand("DeleteMask", OnDeleteMask)
            {
                Description = "Atom.Algorithm2D.Blob.DeleteMask",
                Icon = IconEnum.Delete
            };
            ImportCommand = new ButtonCommand("Import", OnImport)
            {
                Description = "Import",
                Icon = IconEnum.Import
            };
            ExportCommand = new ButtonCommand("Import", OnExport)
            {
                Description = "Export",
                Icon = IconEnum.Export
            };

            // The mask record is built last, once every command exists.
            InitializeMask();
        }

        void InitializeMask()
        {
            // The import path calls this again on the main dispatcher to rebuild RecordVM from a
            // fresh mask record after the atom's masks change.
            VPRecord record = Atom.CreateMaskRecord();
            RecordVM = new VPRecordViewModel(Atom, record, true);

        }

        private void OnReset(object obj)
        {
            // Reset clears every mask and then asks the record view model to refresh.
            OnClearMask(null);

            RecordVM?.Notify();
        }
        private void OnAddRectMask(object obj)
        {
            AddMask(MatchRegion.Rect);
        }
        private void OnAddCircleMask(object obj)
        {
            AddMask(MatchRegion.Circle);
        }
        private void OnClearMask(object obj)
        {
            // Each mask's ROI is removed from the record before the settings list is emptied,
            // because the list is the only place these ROIs are looked up from here.
            foreach (AlgoROISetting item in Setting.MaskROISettings)
            {
                RecordVM.Record.RemoveROI(new List<DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefGeometryBase>() { item.ROI });
            }
            Setting.MaskROISettings.Clear();
        }
        private void OnDeleteMask(object obj)
        {
            // Only ROIs whose geometry is selected are deleted, all in one call. Each matching
            // setting is then found by ROI ID and removed. A selected ROI with no setting is still
            // removed from the record.
            List<RefGeometryViewModel> vms = RecordVM.ROIVMs.Where(x => x.GeometryVM.IsSelected == true).ToList();
            RecordVM.Record.RemoveROI(vms.Select(x => x.RefGeometry).ToList());
            foreach (var vm in vms)
            {
                AlgoROISetting roiSetting = Setting.MaskROISettings.FirstOrDefault(x => x.ROI.ID == vm.ID);
                if (roiSetting != null)
                {
                    Setting.MaskROISettings.Remove(roiSetting);
                }
            }
        }

        void AddMask(MatchRegion region)
        {
            // The setting creates and stores the new mask. Its ROI is then inserted into the
            // record, and the matching ROI view model is looked up by ID.
            var setting =Setting.AddMask(region);

            RecordVM.Record.InsertROI(new List<DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefGeometryBase>() { setting.ROI });

            RefGeometryViewModel vm = RecordVM.ROIVMs.FirstOrDefault(x => x.ID == setting.ROI.ID);
            // Without an image, the new ROI keeps the geometry the setting gave it.
            if (RecordVM.Image == null)
            {
                return;
            }
            this.FitToImage(vm, RecordVM.Image);
        }

        void FitToImage(RefGeometryViewModel vm, IVPImage image)
        {
            // The mask is fitted to a centred box 60% of the image's width and height; for a 1000
            // x 800 image that is x 200, y 160, width 600, height 480.
            double camZoom = 0.6;
            VPRect rect = new VPRect(image.Width * (1 - camZoom) / 2, image.Height * (1 - camZoom) / 2,
                    image.Width * camZoom, image.Height * camZoom);
            // The box is in pixel coordinates, so a transform from Pixel to the ROI's own space is
            // passed with it.
            VPTransform transform = image.GetTransform("Pixel", vm.RefGeometry.SpaceName);
            vm?.FitToRect(rect, transform);
        }

        private void OnExport(object obj)
        {
            // The save dialog suggests 1.blobmask on the desktop; nothing happens unless it
            // returns true.
            var path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string fileName = System.IO.Path.Combine(path, "1.blobmask");
            if (DialogUtilities.SaveFile(ref fileName, "BlobMask file(*.blobmask)|*.blobmask")==true)
            {
                var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
                // The wizard stays open while the export runs as a task; the finally block closes
                // it whether the save succeeds or fails, and errors are only logged.
                wizardManager.Startup("Exporting", TranslateHelper.Translate("Exporting") ?? "", () =>
                {
                    ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("Exporting", () =>
                    {
                        try
                        {
                            XDocument document = Atom.ExportMask();
                            document.Save(fileName);
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLineError("OpenGlueWizardTemplateProject ex:{0}", ex);
                        }

                        finally
                        {
                            wizardManager.Close();
                        }
                    }, null);
                }, 0d, WizardButtonEnum.Cancel, true);
            }


        }
        private void OnImport(object obj)
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // Nothing happens when the open dialog is cancelled.
            if (DialogUtilities.OpenFile("BlobMask file(*.blobmask)|*.blobmask", path, out var fullPath))
            {
                try
                {
                    var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
                    wizardManager.Startup("Importing", TranslateHelper.Translate("Importing") ?? "", () =>
                    {
                        ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("Importing", () =>
                        {
                            try
                            {
                                XDocument document = XDocument.Load(fullPath);
                                // The atom's masks are replaced on the task thread; the old record
                                // view model is then cleaned and a new one built on the main
                                // dispatcher, where the UI-bound RecordVM is set.
                                Atom.ImportMask(document.Root);
                                ServiceManager.MainDispatcher.Invoke(() =>
                                {
                                    InnerClean();
                                    InitializeMask();
                                });
                            }
                            catch (Exception ex)
                            {
                                // A load or import failure is only logged; the current mask record
                                // stays as it was.
                                Logger.WriteLineError("OpenGlueWizardTemplateProject ex:{0}", ex);
                            }

                            finally
                            {
                                wizardManager.Close();
                            }
                        }, null);
                    }, double.NaN, WizardButtonEnum.Cancel, true);
                   

                }
                catch (Exception ex)
                {
                    // This handler catches only errors thrown while the wizard and task are
                    // started; failures inside the task are logged instead.
                    ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Error", true, false),ex.Message,MessageBoxButtonEnum.OK,true);

                }
            }
        }
        protected override void OnClean()
        {
            
            InnerClean();
            base.OnClean();
        }
        void InnerClean()
        {
            // The record view model is cleaned before the reference is dropped, and the setter
            // raises a RecordVM change notification.
            RecordVM?.Clean();
            RecordVM = null;
        }
        #endregion
    }
}
