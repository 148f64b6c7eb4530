/*
 * Drives the screen on which a pattern alignment model is trained and edited: it shows a train
 * image, a train region, an origin and mask shapes, and it runs training, import and export. All
 * display goes through one train record view model, which `Atom.CreateTrainRecord` rebuilds after
 * each reset, ROI change or successful training. After each rebuild, both ROI setting view models
 * (train region and origin) are bound to it again. The train image lives in `Setting.TrainImage`
 * and comes from the atom's input, from a file or from an imported model. `InnerClean` and
 * `InitializeModel` must run as a pair, because no command can run while the child view models are
 * null.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.PMAlign;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio;
using System.Xml.Linq;
using DALMELIO.Algorithm.ViewModels.PixelMap;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.ViewModels.PMAlign
{
    /// <summary>
    /// Builds all commands and child view models in the constructor, and releases them in
    /// `OnClean`.
    /// </summary>
    public class AtomPMAlignEditModelViewModel : ViewModel
    {
        #region field

        /// <summary>
        /// Backing field, so that replacing the record view model raises a change notification for
        /// bindings.
        /// </summary>
        VPRecordViewModel _trainRecordVM;

        #endregion

        #region method

        /// <summary>
        /// `Atom` must be set before `Initialize`, because `Setting` and every later step read
        /// through it.
        /// </summary>
        public AtomPMAlignEditModelViewModel(AtomPMAlign atom)
        {
            this.Atom = atom;
            this.Initialize();
        }

        /// <summary>
        /// Creates the commands first and the model view models last. `InitializeModel` may call
        /// `OnReset`, which uses only the ROI view models, so the order of the commands does not
        /// matter.
        /// </summary>
        private void Initialize()
        {
            this.SelectImageCommand = new ButtonCommand("SelectImage", OnSelectImage);
            this.SelectImageCommand.Description = "Atom.Algorithm2D.PMAlign.TrainSetting.SelectImage";
            this.SelectImageCommand.Icon = Infrastructure.Enums.IconEnum.Image;

            this.ResetCommand = new ButtonCommand("GrabTrainImage", OnReset);
            this.ResetCommand.Description = "Atom.Algorithm2D.PMAlign.TrainSetting.GrabTrainImage";
            this.ResetCommand.Icon = Infrastructure.Enums.IconEnum.GrabTrainImage;

            this.AddRectMaskCommand = new ButtonCommand("RectMask", OnAddRectMask);
            this.AddRectMaskCommand.Description = "Atom.Algorithm2D.TrainRegion.Rectangle";
            this.AddRectMaskCommand.Icon = Infrastructure.Enums.IconEnum.RectMask;

            this.AddCircleMaskCommand = new ButtonCommand("CircleMask", OnAddCircleMask);
            this.AddCircleMaskCommand.Description = "Atom.Algorithm2D.TrainRegion.Circle";
            this.AddCircleMaskCommand.Icon = Infrastructure.Enums.IconEnum.CircleMask;

            this.ClearMaskCommand = new ButtonCommand("ClearMask", OnClearMask);
            this.ClearMaskCommand.Description = "Atom.Algorithm2D.PMAlign.TrainSetting.ClearMask";
            this.ClearMaskCommand.Icon = Infrastructure.Enums.IconEnum.Clear;

            this.SetToCenterOfTrainROICommand = new ButtonCommand("SetToCenterOfTrainROI", OnSetToCenterOfTrainROI);
            this.SetToCenterOfTrainROICommand.Description = "Atom.PMAlign.SetToCenterOfTrainROI";

            this.TrainCommand = new ButtonCommand("SetToCenterOfTrainROI", OnTrain);
            this.TrainCommand.Description = "Atom.PMAlign.Train";

            this.ImportCommand = new ButtonCommand("Import", OnImport);
            this.ImportCommand.Description = "Import";
            this.ImportCommand.Icon = Infrastructure.Enums.IconEnum.Import;

            this.ExportCommand = new ButtonCommand("Import", OnExport);
            this.ExportCommand.Description = "Export";
            this.ExportCommand.Icon = Infrastructure.Enums.IconEnum.Export;

            this.InitializeModel();
        }

        private void InitializeModel()
        {
            // The record is built from the atom's current setting. Both ROI view models below
            // receive this same record view model, so they draw on one image.
            this.TrainRecordVM = new VPRecordViewModel(this.Atom, this.Atom.CreateTrainRecord(), true);

            // The train region view model edits `Setting.TrainROISetting`. It offers every match
            // region shape, but reference switching and space selection are turned off.
            this.ROIVM = new AlgoROISettingViewModel(this.Setting, this.Setting.TrainROISetting, this.TrainRecordVM, new List<Enum> { MatchRegion.All }, false);
            this.ROIVM.AllowSelectSpaceName = false;
            this.ROIVM.IsSwitchReferenceVisible = false;
            this.ROIVM.AllowReference = false;
            this.RaisePropertyChanged("ROIVM");

            // The origin view model edits `Setting.OriginSetting`. Unlike the train region, it
            // cannot change its shape or fit itself to the image, so it moves only when the user
            // drags it or when `OnSetToCenterOfTrainROI` runs.
            this.OriginVM = new AlgoROISettingViewModel(this.Setting, this.Setting.OriginSetting, this.TrainRecordVM, new List<Enum> { MatchRegion.All }, false);
            this.OriginVM.IsSwitchReferenceVisible = false;
            this.OriginVM.AllowSelectSpaceName = false;
            this.OriginVM.AllowReference = false;
            this.OriginVM.AllowChangeMatchRegion = false;
            this.OriginVM.AllowFitImage = false;
            this.RaisePropertyChanged("OriginVM");

            // Bindings must read these two again, because after an import `InitializeModel` runs a
            // second time against the imported setting.
            this.RaisePropertyChanged("AutoEdgeThreshold");
            this.RaisePropertyChanged("EdgeThreshold");

            // With no saved train image, `OnReset` pulls the current input image. It must run
            // after `ROIVM` and `OriginVM` exist, because it rebinds and fits both of them.
            if (this.Setting.TrainImage == null)
            {
                this.OnReset(null);
            }

            // `InnerClean` removes this handler. Import calls `InnerClean` before
            // `InitializeModel`, so the handler is attached only once.
            this.ROIVM.ROIChanged += this.ROIVM_ROIChanged;

            // The origin is only a position and an angle, so the scale and skew controls stay
            // hidden; the same is done again after training, after a reset and after an ROI change,
            // because those steps rebuild the geometry view model.
            if (this.OriginVM.RefGeometryVM is RefCoordinateViewModel vm)
            {
                vm.ShowScale = false;
                vm.ShowSkew = false;
            }
        }


        /// <summary>
        /// Releases the child view models before the base cleanup runs.
        /// </summary>
        protected override void OnClean()
        {
            this.InnerClean();

            base.OnClean();
        }

        /// <summary>
        /// Detaches the event before cleaning `ROIVM`, then nulls each reference. The
        /// null-conditional calls make a repeated clean a no-op, and `InitializeModel` must follow
        /// before any command runs again.
        /// </summary>
        private void InnerClean()
        {
            this.TrainRecordVM?.Clean();
            this.TrainRecordVM = null;
            if (this.ROIVM != null)
                this.ROIVM.ROIChanged -= this.ROIVM_ROIChanged;
            this.ROIVM?.Clean();
            this.ROIVM = null;
            this.OriginVM?.Clean();
            this.OriginVM = null;
        }

        #endregion

        #region command

        public ButtonCommand SelectImageCommand { get; set; }
        public ButtonCommand ResetCommand { get; set; }
        public ButtonCommand AddCircleMaskCommand { get; set; }
        public ButtonCommand AddRectMaskCommand { get; set; }
        public ButtonCommand ClearMaskCommand { get; set; }
        public ButtonCommand SetToCenterOfTrainROICommand { get; set; }
        public ButtonCommand TrainCommand { get; set; }
        public ButtonCommand ImportCommand { get; set; }
        public ButtonCommand ExportCommand { get; set; }


        /// <summary>
        /// A changed train region makes the trained model stale. It is dropped, the record is
        /// rebuilt without it, and both ROI view models are rebound to the new record.
        /// </summary>
        private void ROIVM_ROIChanged(AlgoROISettingViewModel sender)
        {
            this.Setting.Model = null;
            this.TrainRecordVM.UpdateRecord(this.Atom.CreateTrainRecord());
            this.OriginVM.UpdateRecordVM(this.TrainRecordVM);
            this.ROIVM.UpdateRecordVM(this.TrainRecordVM);
            if (this.OriginVM.RefGeometryVM is RefCoordinateViewModel vm)
            {
                vm.ShowScale = false;
                vm.ShowSkew = false;
            }
            // Marks the edit as changed. Nothing here ever sets it back to false.
            this.IsModelChanged = true;
        }

        /// <summary>
        /// If training fails, the error is logged under the atom's name and the record stays as it
        /// was. On success, the record is rebuilt so the trained result is shown, and both ROI view
        /// models are rebound.
        /// </summary>
        private void OnTrain(object obj)
        {
            if (!this.Atom.Train(out string error))
            {
                RunningLog.ShowError(error, this.Atom?.Name);
                return;
            }

            this.TrainRecordVM.UpdateRecord(this.Atom.CreateTrainRecord());
            this.OriginVM.UpdateRecordVM(this.TrainRecordVM);
            this.ROIVM.UpdateRecordVM(this.TrainRecordVM);
            if (this.OriginVM.RefGeometryVM is RefCoordinateViewModel vm)
            {
                vm.ShowScale = false;
                vm.ShowSkew = false;
            }
            this.IsModelChanged = true;
        }

        /// <summary>
        /// Moves the origin point to the centre of the train region. Only an affine rectangle or a
        /// circle is handled; with any other shape, or with no ROI, the origin stays where it is.
        /// For example, a rectangle centred at (320, 240) puts the origin at X=320, Y=240.
        /// </summary>
        private void OnSetToCenterOfTrainROI(object obj)
        {
            if (this.Setting.TrainROISetting.ROI != null)
            {
                var origin = this.OriginVM.RefGeometryVM.GeometryVM as VPPointRViewModel;
                if (this.Setting.TrainROISetting.ROI.ToGeometry() is VPRectAffine rect)
                {
                    origin.X = rect.CenterX;
                    origin.Y = rect.CenterY;
                }
                else if (this.Setting.TrainROISetting.ROI.ToGeometry() is VPCircle circle)
                {
                    origin.X = circle.CenterX;
                    origin.Y = circle.CenterY;
                }
            }
        }

        /// <summary>
        /// An empty file name, as after a cancelled dialog, changes nothing. The loaded image
        /// replaces the train image only after `OnReset` has rebuilt the record, so the new image
        /// is the one both ROI view models fit to. The mask list is then cleared.
        /// </summary>
        private void OnSelectImage(object obj)
        {
            var service = ServiceManager.Instance.GetService<IFileSupportService>();
            var result = service.DetermineOpenFile(new DetermineOpenFileContext()
            {
                RestoreDirectory = false,
                IsMultiSelect = false,
            });
            if (!string.IsNullOrEmpty(result.FileName))
            {
                var imageService = ServiceManager.Instance.GetService<IImageService>();
                var image = imageService.BitmapToVPImage(imageService.LoadBitmapFromFile(result.FileName));

                this.OnReset(null);
                this.Setting.TrainImage = image;
                this.TrainRecordVM?.Record.SetImage(image);
                this.ROIVM.FitImageCommand.Execute(null);
                this.OriginVM.FitImageCommand.Execute(null);
                this.OnClearMask(null);
            }
        }

        /// <summary>
        /// Takes the image from the atom's inner-mode input when inner mode is on, and otherwise
        /// from the referenced input image. A null source leaves `TrainImage` null.
        /// </summary>
        private void OnReset(object obj)
        {
            IVPImage image;
            if (this.Atom.IsInnerMode)
                image = this.Atom.InnerModeInputImage;
            else
                image = this.Setting.GetReferencedData<IVPImage>(this.Setting.InputImage);
            this.Setting.TrainImage = image?.Clone(false);
            // Any trained model is dropped, because it belongs to the previous image.
            this.Setting.Model = null;
            this.TrainRecordVM?.UpdateRecord(this.Atom.CreateTrainRecord());
            this.ROIVM.UpdateRecordVM(this.TrainRecordVM);
            this.OriginVM.UpdateRecordVM(this.TrainRecordVM);
            if (this.OriginVM.RefGeometryVM is RefCoordinateViewModel vm)
            {
                vm.ShowScale = false;
                vm.ShowSkew = false;
            }
            // The order matters. The record is rebuilt, the train ROI is fitted to the image, the
            // origin is then centred on the fitted ROI, and the masks are cleared last; `Notify`
            // refreshes the display.
            this.ROIVM.FitImageCommand.Execute(null);
            this.OnSetToCenterOfTrainROI(null);
            this.OnClearMask(null);

            this.TrainRecordVM?.Notify();
        }

        private void OnAddRectMask(object obj)
        {
            this.AddMask(MatchRegion.Rect);
        }

        private void OnAddCircleMask(object obj)
        {
            this.AddMask(MatchRegion.Circle);
        }

        /// <summary>
        /// Each mask's geometry is removed from the record before the list is cleared; in the other
        /// order, the record would keep shapes that no longer belong to any mask. An empty list
        /// does nothing.
        /// </summary>
        private void OnClearMask(object obj)
        {
            foreach (var roi in this.Setting.MaskROISettings)
            {
                this.TrainRecordVM.Record.RemoveROI(new List<RefGeometryBase>() { roi.ROI });
            }
            this.Setting.MaskROISettings.Clear();
        }

        /// <summary>
        /// The setting creates the mask, and inserting its ROI into the record produces a matching
        /// ROI view model, which is found by ID. Without an image, the mask keeps the geometry it
        /// was created with.
        /// </summary>
        private void AddMask(MatchRegion region)
        {
            var mask = this.Setting.AddMask(region);
            this.TrainRecordVM.Record.InsertROI(new List<RefGeometryBase>() { mask.ROI });

            var roiVm = this.TrainRecordVM.ROIVMs.FirstOrDefault(x => x.ID == mask.ROI.ID);
            if (this.TrainRecordVM.Image is null)
                return;
            FitToImage(roiVm, this.TrainRecordVM.Image);
        }

        /// <summary>
        /// Places the geometry in a centred rectangle covering 60% of each image dimension. For a
        /// 1000×800 image this gives x=200, y=160, width 600, height 480. The rectangle is in
        /// pixels, so a transform from "Pixel" to the ROI's space is passed along with it.
        /// </summary>
        private void FitToImage(RefGeometryViewModel vm, IVPImage image)
        {
            double padding = 0.6;
            var rect = new VPRect(
                image.Width * (1 - padding) / 2,
                image.Height * (1 - padding) / 2,
                image.Width * padding,
                image.Height * padding);
            var trans = image.GetTransform("Pixel", vm.RefGeometry.SpaceName);
            vm?.FitToRect(rect, trans);
        }

        /// <summary>
        /// Suggests "1.pmamodel" on the desktop. After the user confirms, a progress wizard opens
        /// and the export runs through the task manager. Errors are logged, and the wizard is
        /// closed in every case.
        /// </summary>
        private void OnExport(object obj)
        {
            //导出配方模型文件
            string defaultFileName = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string fileName = System.IO.Path.Combine(defaultFileName, "1.pmamodel");
            if (DialogUtilities.SaveFile(ref fileName, "PMAModel file(*.pmamodel)|*.pmamodel"))
            {
                var wizardManager = ServiceManager.Instance.GetService<Infrastructure.Services.IWizardManager>();
                wizardManager.Startup("Exporting", TranslateHelper.Translate("Exporting") ?? "", () =>
                {
                    ServiceManager.Instance.GetService<Core.UtilityService.ITaskManager>().StartNewTaskProxy("Exporting", () =>
                    {
                        try
                        {
                            var source = this.Atom.ExportModel();
                            source.Save(fileName);
                        }
                        catch (Exception ex)
                        {
                            Core.Logger.WriteLineError("OpenGlueWizardTemplateProject ex:{0}", ex);
                        }
                        finally
                        {
                            wizardManager.Close();
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Loads the chosen file's XML root and hands it to the atom. The child view models are
        /// then torn down and rebuilt on the main dispatcher, because they must be bound to the
        /// imported setting and they are UI objects. Errors inside the task are logged. The outer
        /// handler shows a message box only for failures raised while starting the wizard.
        /// </summary>
        private void OnImport(object obj)
        {
            //导入配方模型文件
            string defaultFileName = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            if (DialogUtilities.OpenFile("PMAModel file(*.pmamodel)|*.pmamodel", defaultFileName, out var fullPath))
            {
                try
                {
                    var wizardManager = ServiceManager.Instance.GetService<Infrastructure.Services.IWizardManager>();
                    wizardManager.Startup("Importing", TranslateHelper.Translate("Importing") ?? "", () =>
                    {
                        ServiceManager.Instance.GetService<Core.UtilityService.ITaskManager>().StartNewTaskProxy("Importing", () =>
                        {
                            try
                            {
                                var source = XDocument.Load(fullPath).Root;
                                this.Atom.ImportModel(source);
                                ServiceManager.MainDispatcher.Invoke(() =>
                                {
                                    this.InnerClean();
                                    this.InitializeModel();
                                });
                            }
                            catch (Exception ex)
                            {
                                Core.Logger.WriteLineError("OpenGlueWizardTemplateProject ex:{0}", ex);
                            }
                            finally
                            {
                                wizardManager.Close();
                            }
                        });
                    });
                }
                catch (Exception ex)
                {
                    ServiceManager.Instance.GetService<Infrastructure.MessageService.IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Error"), ex.Message, Core.Enums.MessageBoxButtonEnum.OK);
                }
            }

        }
        #endregion

        #region property

        public AtomPMAlign Atom { get; }
        /// <summary>
        /// Is null when the atom's setting is not an `AtomPMAlignSetting`.
        /// </summary>
        public AtomPMAlignSetting Setting => this.Atom.Setting as AtomPMAlignSetting;

        public VPRecordViewModel TrainRecordVM
        {
            get => this._trainRecordVM;
            set
            {
                this._trainRecordVM = value;
                this.RaisePropertyChanged("TrainRecordVM");
            }
        }

        public AlgoROISettingViewModel ROIVM { get; set; }
        public AlgoROISettingViewModel OriginVM { get; set; }

        public bool IsModelChanged { get; set; } = false;

        /// <summary>
        /// Reads and writes `Setting.TrainParameter` directly. Assigning the same value again
        /// raises no notification.
        /// </summary>
        public bool AutoEdgeThreshold
        {
            get => this.Setting.TrainParameter.AutoEdgeThreshold;
            set
            {
                if (this.Setting.TrainParameter.AutoEdgeThreshold == value)
                    return;

                this.Setting.TrainParameter.AutoEdgeThreshold = value;
                this.RaisePropertyChanged("AutoEdgeThreshold");
            }
        }

        /// <summary>
        /// Forwards to `Setting.TrainParameter`, just as `AutoEdgeThreshold` does.
        /// </summary>
        public int EdgeThreshold
        {
            get => this.Setting.TrainParameter.EdgeThreshold;
            set
            {
                if (this.Setting.TrainParameter.EdgeThreshold == value)
                    return;

                this.Setting.TrainParameter.EdgeThreshold = value;
                this.RaisePropertyChanged("EdgeThreshold");
            }
        }

        #endregion
    }
}
