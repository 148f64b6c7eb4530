/*
 * View model for training a power-line atom's model. It exposes the atom's train parameters to the
 * UI and builds a train record view model plus an ROI editor bound to that record. The commands
 * chain through one order: grabbing an 8-bit gray image refreshes the record. Training asks the
 * atom to train in the ROI editor's space, then rebuilds the record and copies the trained caliper
 * line back into the ROI geometry before rebinding the editor. Cleaning releases the record view
 * model.
 */
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;

using WelmeFen;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Algorithm.Models;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.PowerLine.Models;
using DALMELIO.Presentation.ViewModels.Record;
namespace DALMELIO.PowerLine.ViewModels
{
    public class AtomPowerLineTrainViewModel : ViewModel
    {
        private VPRecordViewModel _trainRecordVM;

        /// <summary>
        /// Atom must be assigned before Initialize, because Setting and the record are derived from
        /// it.
        /// </summary>
        public AtomPowerLineTrainViewModel(AtomPowerLine atom, VPRecordViewModel trainRecord)
        {
            this.Atom = atom;

            ResetCommand = new ButtonCommand("ResetModel", OnResetCommand);
            TrainModelFunc = new ButtonCommand("TrainModel", OnTrainModel) { Description = "Atom.PMAlign.Train" };
            SelectImageCommand = new ButtonCommand("GrabImage", OnSelectImage)
            {
                Description = "Atom.Algorithm2D.PMAlign.TrainSetting.GrabTrainImage",
                Icon = IconEnum.PicImport
            };

            AutoFitImageCommand = new ButtonCommand("AutoFitImage", OnAutoFitImage);

            // Index 0 stands for SingleLightToDark and index 1 for SingleDarkToLight;
            // SelectedEdgeTransation relies on this order.
            EdgeTransation = new ObservableCollection<string>() { "从明到暗", "从暗到明" };

            Initialize();
        }

        public string DataTemplateKey => "AtomAlgo.PowerLine.TrainModel.DataTemplate";
        public AtomPowerLine Atom { get; }
        /// <summary>
        /// An `as` cast: a setting of another type yields null, and every parameter property below
        /// would then throw.
        /// </summary>
        public AtomPowerLineSetting Setting => this.Atom.Setting as AtomPowerLineSetting;
        public AlgoROISettingViewModel ROIVM { get; set; }
        public ButtonCommand ResetCommand { get; }

        public ICommand TrainModelFunc { get; }
        public ICommand SelectImageCommand { get; set; }
        public ICommand AutoFitImageCommand { get; set; }
        public ObservableCollection<string> EdgeTransation { get; set; }

        /// <summary>
        /// Maps the enum to list text: any value other than SingleLightToDark reads as index 1, and
        /// any text other than index 0, null included, is stored as SingleDarkToLight.
        /// </summary>
        public string SelectedEdgeTransation
        {
            get
            {
                if (Setting.TrainParameters.TrainParam_EdgeTransation != DalreNo_Enum_CaliperTool_SingleEdgeTransition.SingleLightToDark)
                {
                    return EdgeTransation[1];
                }

                return EdgeTransation[0];
            }

            set
            {
                if (value == EdgeTransation[0])
                {
                    Setting.TrainParameters.TrainParam_EdgeTransation =
                        DalreNo_Enum_CaliperTool_SingleEdgeTransition.SingleLightToDark;
                }
                else
                {
                    Setting.TrainParameters.TrainParam_EdgeTransation =
                        DalreNo_Enum_CaliperTool_SingleEdgeTransition.SingleDarkToLight;
                }
            }
        }
        #region Stored in the static training image

        public VPRecordViewModel TrainRecordVM
        {
            get => _trainRecordVM;

            set
            {
                _trainRecordVM = value;
                RaisePropertyChanged("TrainRecordVM");
            }
        }

        /// <summary>
        /// The setter compares against the same TrainParams.SmoothSize the getter reads, and raises
        /// no notification when the value is unchanged.
        /// </summary>
        public int SmoothSize
        {
            get => Setting.TrainParameters.TrainParams.SmoothSize;

            set
            {
                if (Setting.TrainParameters.TrainParams.SmoothSize == value)
                {
                    return;
                }

                Setting.TrainParameters.TrainParam_SmoothSize = value;
                RaisePropertyChanged("SmoothSize");
            }
        }

        /// <summary>
        /// As with the other parameters, the setting is the only storage; an equal value returns
        /// early so no redundant change notification reaches the check box.
        /// </summary>
        public bool CheckBox_AutoCaliper_Checked
        {
            get => Setting.TrainParameters.TrainParam_AutoCaliper;

            set
            {
                if (Setting.TrainParameters.TrainParam_AutoCaliper == value)
                {
                    return;
                }

                Setting.TrainParameters.TrainParam_AutoCaliper = value;
                RaisePropertyChanged("CheckBox_AutoCaliper_Checked");
            }
        }

        public bool CheckBox_AutoRelocate_Checked
        {
            get => Setting.TrainParameters.TrainParam_AutoRelocate;

            set
            {
                if (Setting.TrainParameters.TrainParam_AutoRelocate == value)
                {
                    return;
                }

                Setting.TrainParameters.TrainParam_AutoRelocate = value;
                RaisePropertyChanged("CheckBox_AutoRelocate_Checked");
            }
        }
        #endregion

        /// <summary>
        /// Creates the record before the ROI editor, because the editor binds to it and restricts
        /// matching to the outer region. ROIVM's setter does not notify, so the final
        /// RaisePropertyChanged is needed for bindings to see the new editor.
        /// </summary>
        private void Initialize()
        {
            TrainRecordVM = new VPRecordViewModel(
                this.Atom,
                Atom.CreateTrainRecord(),
                needKeepColorMapConfig: true);

            ROIVM = new AlgoROISettingViewModel(
                Setting,
                Setting.TrainROISetting,
                TrainRecordVM,
                new List <Enum> {MatchRegion.Outer},
                false
            );

            ROIVM.AllowSelectSpaceName = true;
            ROIVM.IsSwitchReferenceVisible = false;
            ROIVM.AllowReference = false;

            //#MCD-480# 如果已经训练, 刷新ResultROIList
            if (Atom.ModelData != null)
            {
                UpdateTrainRoi(ROIVM.SpaceName);
                ROIVM.UpdateRecordVM(TrainRecordVM);
            }

            RaisePropertyChanged("ROIVM");
        }

        private void OnResetCommand(object obj)
        {
        }

        /// <summary>
        /// Precondition: the record's first ROI must resolve to a RefCaliperLineSegmentViewModel,
        /// or the cast yields null and reading CaliperLineSegmentVM throws.
        /// </summary>
        private void UpdateTrainRoi(string roiVMSpaceName)
        {
            var vmGemoteGuid = TrainRecordVM.Record.ROIs[0].ID;
            var vmGeometry =
                ((TrainRecordVM.GetROIVM(vmGemoteGuid) as DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry.RefCaliperLineSegmentViewModel)).CaliperLineSegmentVM;

            // The ROI angle is stored in degrees. For example, 90 becomes π/2, with cos 0 and sin
            // 1, so the segment runs along Y.
            double angle = Atom.ModelData._roiAngle * Math.PI / 180;
            double angle_cos = Math.Cos(angle);
            double angle_sin = Math.Sin(angle);

            string info_string = "";

            if (roiVMSpaceName == null)
            {
                info_string = "In In UpdateTrainRoi function, roiVMSpaceName is null";
            }
            else
            {
                info_string = "In UpdateTrainRoi function, roiVMSpaceName = " + roiVMSpaceName;
            }

            // Maps pixel coordinates into the ROI editor's coordinate space.
            VPTransform transform = Setting.TrainImage.GetTransform("Pixel", roiVMSpaceName);

            VPCaliperLineSegment modelData = new VPCaliperLineSegment();
            // The endpoints are the centre, shifted by half a pixel, plus or minus half the ROI
            // width along the angle. For example, centre (100,50), width 40 and angle 0 give start
            // (80.5,50.5) and end (120.5,50.5).
            modelData.StartX = Atom.ModelData._roiCenterX + 0.5 - Atom.ModelData._roiWidth * angle_cos / 2;
            modelData.StartY = Atom.ModelData._roiCenterY + 0.5 - Atom.ModelData._roiWidth * angle_sin / 2;
            modelData.EndX = Atom.ModelData._roiCenterX + 0.5 + Atom.ModelData._roiWidth * angle_cos / 2;
            modelData.EndY = Atom.ModelData._roiCenterY + 0.5 + Atom.ModelData._roiWidth * angle_sin / 2;
            modelData.RectWidth = Atom.ModelData._caliperHeight;
            modelData.RectHeight = Atom.ModelData._roiHeight;
            modelData.Count = Atom.ModelData._numberOfCaliper;

            // Only Count, RectWidth and RectHeight are taken from this transformed copy. The
            // endpoints come from Atom.TrainRoi, and if that is null the geometry keeps its
            // current endpoints.
            VPCaliperLineSegment newModelData = modelData.Transform(transform);

            info_string = "In function UpdateTrainRoi, modelData's startX = " + Convert.ToString(modelData.StartX) + ", startY = " + Convert.ToString(modelData.StartY) + ", endX = " + Convert.ToString(modelData.EndX) + ", endY = " + Convert.ToString(modelData.EndY);
            RunningLog.WriteInfo(VPModule.AlgorithmEngine, "Debug", info_string);

            info_string = "In function UpdateTrainRoi, transform.r00 = " + Convert.ToString(transform.M11) + ", r01 = " + Convert.ToString(transform.M12) + ", r10 = " + Convert.ToString(transform.M21) + ", r11 = " + Convert.ToString(transform.M22) + ", tx = " + Convert.ToString(transform.OffsetX) + ", ty = " + Convert.ToString(transform.OffsetY);
            RunningLog.WriteInfo(VPModule.AlgorithmEngine, "Debug", info_string);

            vmGeometry.Count = newModelData.Count;
            vmGeometry.RectWidth = newModelData.RectWidth;
            vmGeometry.RectHeight = newModelData.RectHeight;

            if (Atom.TrainRoi != null)
            {
                vmGeometry.StartX = Atom.TrainRoi.StartX;
                vmGeometry.StartY = Atom.TrainRoi.StartY;
                vmGeometry.EndX = Atom.TrainRoi.EndX;
                vmGeometry.EndY = Atom.TrainRoi.EndY;
            }

            info_string = "In function UpdateTrainRoi, vmGeometry.startX = " + Convert.ToString(vmGeometry.StartX) + ", startY = " + Convert.ToString(vmGeometry.StartY) + ", endX = " + Convert.ToString(vmGeometry.EndX) + ", endY = " + Convert.ToString(vmGeometry.EndY);
            RunningLog.WriteInfo(VPModule.AlgorithmEngine, "Debug", info_string);
        }

        /// <summary>
        /// On failure the message box shows the atom's reason and the record is left untouched. On
        /// success the record is rebuilt first, so the ROI lookup in UpdateTrainRoi sees the new
        /// ROIs, and then the editor is rebound.
        /// </summary>
        private void OnTrainModel(object obj)
        {
            RunningLog.WriteInfo(VPModule.AlgorithmEngine, "Test", "In OnTrainModel");

            if (!Atom.Train(ROIVM.SpaceName, out var msg))
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                    TranslateHelper.Translate("Error"),
                    TranslateHelper.Translate("Atom.PMAlign.TrainFailed") + ": " + msg
                );

                return;
            }

            TrainRecordVM.UpdateRecord(Atom.CreateTrainRecord());

            UpdateTrainRoi(ROIVM.SpaceName);
            
            ROIVM.UpdateRecordVM(TrainRecordVM);
        }

        /// <summary>
        /// Only an 8-bit gray input image is accepted. Any other type, null included, shows an
        /// error and changes nothing.
        /// </summary>
        private void OnSelectImage(object obj)
        {
            RunningLog.WriteInfo(VPModule.AlgorithmEngine, "Test", "In OnSelectImage");

            var image = Setting.GetReferencedData<IVPImage>(Setting.InputImage);
            if (image is DALMELIO.Core.Image.VPImage8Gray)
            {
                // Copies the current input image into the atom before the record is rebuilt from
                // it, so the editor shows the new image.
                Atom.UpdateTrainImage();
                TrainRecordVM?.UpdateRecord(Atom.CreateTrainRecord());
                ROIVM.UpdateRecordVM(TrainRecordVM);
            }
            else
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                        TranslateHelper.Translate("Error"),
                        TranslateHelper.Translate("Atom.PMAlign.TrainFailed") + ": " + "Image type error!"
                     );
            }
        }

        /// <summary>
        /// Delegates to the ROI editor's fit command, with no parameter.
        /// </summary>
        private void OnAutoFitImage(object obj)
        {
            ROIVM.FitImageCommand.Execute(null);
        }

        /// <summary>
        /// Setting the record to null makes the later null-conditional calls skip it, and notifies
        /// bindings that the record is gone.
        /// </summary>
        private void InnerClean()
        {
            TrainRecordVM?.Clean();
            TrainRecordVM = null;
        }

        /// <summary>
        /// Own resources are released before the base class cleans up.
        /// </summary>
        protected override void OnClean()
        {
            InnerClean();

            base.OnClean();
        }
    }
}
