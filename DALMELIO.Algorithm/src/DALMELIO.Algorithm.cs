/*
 * Saves VP images to disk through OpenCvSharp and supplies hand-eye calibration objects, dialogs
 * and point lists. VPAlgorithmService copies checkerboard settings between the tool parameter and
 * the camera stands. It also builds sub-stand N-point calibrations from the main stand's point
 * pairs plus an offset. When saving, it writes one file per stand and then moves leftover files
 * with the same prefix to a backup folder. VPDLSetPinService hands out pin-setting executors and
 * view models, and fetches the image service lazily. VPRecord2GDIContainer owns a record-to-bitmap
 * converter and finds the value span of 16-bit range images, while
 * AtomAlgoOperatorRunResultPageViewModel lists an atom's numeric operator results.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALMELIO.Core;
using OpenCvSharp;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core.HandEye;
using DALMELIO.Algorithm.UserControls.Calibration.HandEye;
using System.Windows;
using DALMELIO.Algorithm.ViewModels.Calibration.HandEye;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Algorithm.Models.Calibration.HandEye;
using DALMELIO.Algorithm.Models.DLSetPin;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Algorithm.Models;
using DALMELIO.Windows.Infrastructure;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Algorithm.UserControls;
using DALMELIO.Core.Geometry;
using System.ComponentModel;
using DALMELIO.Core.Collections;
using HandEye = DALMELIO.Core.HandEye;

namespace DALMELIO.Algorithm
{
    /// <summary>
    /// Holds no instance fields, so its methods can be called in any order and one instance can
    /// serve both the algorithm and the hand-eye calibration interfaces.
    /// </summary>
    internal class VPAlgorithmService : IVPAlgorithmService, IHandEyeCalibrationService
    {

        #region 算法服务

        /// <summary>
        /// Picks an OpenCV pixel type from the concrete image class and wraps the image's pixel
        /// buffer in a Mat header. ImWrite then chooses the file format from the extension, and
        /// compressionRatio is used only for JPEG files.
        /// </summary>
        public void SaveVPImage(IVPImage image, string filePath, int compressionRatio)
        {
            // Default for any image class not matched below, such as an 8-bit gray image.
            OpenCvSharp.MatType type = MatType.CV_8UC1;
            if (image is VPImage24Color)
            {
                type = MatType.CV_8UC3;
            }
            else if (image is VPImage16Gray || image is VPImage16Range)
            {
                // Gray and range 16-bit images share one unsigned 16-bit single-channel layout, so
                // range values are written as stored.
                type = MatType.CV_16UC1;
            }
            else if (image is VPImage32Color)
            {
                type = MatType.CV_8UC4;
            }
            // Passing image.Stride lets padded rows be read correctly; the using block disposes
            // only the wrapper, and the pixel memory stays with the image.
            using (Mat dst = Mat.FromPixelData(image.Height, image.Width, type, image.DataPtr, image.Stride))
            {
                // Lower-casing makes ".JPG" and ".jpg" both take the quality path.
                string ext = Path.GetExtension(filePath).ToLower();
                if (ext == ".jpg" || ext == ".jpeg")
                {
                    // compressionRatio passes straight through as the OpenCV JPEG quality on its 0
                    // to 100 scale, for example 90 for high quality.
                    Cv2.ImWrite(filePath, dst, new ImageEncodingParam(ImwriteFlags.JpegQuality, compressionRatio));
                }
                else
                {
                    Cv2.ImWrite(filePath, dst);
                }
            }
        }

        #endregion

        #region Record转GDI

        /// <summary>
        /// Each call returns a new container that owns its own converter, so the caller is
        /// responsible for disposing it.
        /// </summary>
        public IVPRecord2GDIContainer CreateVPRecord2GDIContainer()
        {
            return new VPRecord2GDIContainer();
        }

        #endregion

        #region 手眼标定算法服务

        public HandEye.ICheckerboardParameter CreateCheckerboardParameter()
        {
            return new HandEyeCheckerboardParameter();
        }

        public HandEye.ICalibProcessor CreateCalibProcessor()
        {
            return new CalibProcessor();
        }

        public HandEye.ICalibData CreateCalibData()
        {
            return new CalibData();
        }

        public HandEye.ICheckerboardData CreateCheckerboardData()
        {
            return new CheckerboardData();
        }

        /// <summary>
        /// Copies only PointDist and CodeSkipInBoard from the edited parameter into the
        /// checkerboard held by calibData, assigning each value only when it differs. Both casts
        /// expect the concrete CheckerboardData and HandEyeCheckerboardParameter types.
        /// </summary>
        public void UpdateCheckerboardParameterToCalibData(HandEye.ICalibData calibData, HandEye.ICheckerboardParameter checkerboardParameter)
        {
            CheckerboardData checkerboardData = calibData.Checkerboard as CheckerboardData;
            var hhandEyeFeatureParameter = checkerboardParameter as HandEyeCheckerboardParameter;
            if (checkerboardData.Parameter.PointDist != hhandEyeFeatureParameter.PointDist)
                checkerboardData.Parameter.PointDist = hhandEyeFeatureParameter.PointDist;
            if (checkerboardData.Parameter.CodeSkipInBoard != hhandEyeFeatureParameter.CodeSkipInBoard)
                checkerboardData.Parameter.CodeSkipInBoard = hhandEyeFeatureParameter.CodeSkipInBoard;
        }

        /// <summary>
        /// Works in the opposite direction to the method above: the source stand's checkerboard
        /// values are written into the tool parameter and then into every other stand. All stands
        /// therefore end up with one point spacing and one code-skip setting.
        /// </summary>
        public void UpdateParameterFromCheckerboardTool(HandEye.ICameraStand sourceStand,
            IList<HandEye.ICameraStand> otherStands, HandEye.ICheckerboardParameter checkerboardParameter)
        {
            var handEyeFeatureParameter = checkerboardParameter as HandEyeCheckerboardParameter;
            CheckerboardData checkerboardData = sourceStand.Checkerboard as CheckerboardData;
            DALMELIO.Algorithm.Wrapper.Tool.Calibration.CheckerBoardParameter sourceParameter = checkerboardData.Parameter;
            handEyeFeatureParameter.CodeSkipInBoard = sourceParameter.CodeSkipInBoard;
            handEyeFeatureParameter.PointDist = sourceParameter.PointDist;
            foreach (var otherStand in otherStands)
            {
                CheckerboardData otherCheckerboardData = otherStand.Checkerboard as CheckerboardData;
                var otherParameter = otherCheckerboardData.Parameter;
                if (otherParameter.CodeSkipInBoard != sourceParameter.CodeSkipInBoard && otherParameter.CodeSkipInBoard != sourceParameter.CodeSkipInBoard)
                    otherParameter.CodeSkipInBoard = sourceParameter.CodeSkipInBoard;
                if (otherParameter.PointDist != sourceParameter.PointDist && otherParameter.PointDist != sourceParameter.PointDist)
                    otherParameter.PointDist = sourceParameter.PointDist;
            }
        }

        /// <summary>
        /// Stores needDistortionCorrection as UseCheckerboard before serialising, so the saved file
        /// records whether checkerboard correction applies.
        /// </summary>
        public void SaveCalibData(HandEye.ICalibData calibData, string filePath, bool needDistortionCorrection)
        {
            (calibData as CalibData).UseCheckerboard = needDistortionCorrection;
            (calibData as CalibData).Serialize().Save(filePath);
        }

        /// <summary>
        /// Rebuilds the sub stand's N-point pairs from the main stand and then calibrates against
        /// the image. Image points are copied unchanged, and robot points are shifted by the
        /// offset. For example, main robot point (100, 50) with offset (10, -5) becomes (110, 45).
        /// The object behind subSiteCalibData is changed in place, and the description text from
        /// Calibrate is discarded.
        /// </summary>
        public void CalibSubCameraStandNPoint(HandEye.ICalibData mainSiteCalibData, ref HandEye.ICalibData subSiteCalibData,
            double offsetX, double offsetY, IVPImage image, bool needCheckerboard)
        {
            var mainSitNPointData = mainSiteCalibData.NPoint as NPointData;
            var subSiteNPointData = subSiteCalibData.NPoint as NPointData;
            if (needCheckerboard)
            {
                var checkerboardData = subSiteCalibData.Checkerboard as CheckerboardData;
                // The corrected image replaces the input, so the N-point calibration below sees
                // checkerboard-corrected pixels.
                image = checkerboardData.Run(image);
            }

            // Both lists are cleared together because entries are paired by index, and SrcPoints
            // and DstPoints must stay the same length.
            if (subSiteNPointData.Parameter.SrcPoints.Count > 0)
            {
                subSiteNPointData.Parameter.SrcPoints.Clear();
                subSiteNPointData.Parameter.DstPoints.Clear();
            }

            // Expects the main stand's DstPoints to have at least as many entries as its
            // SrcPoints.
            for (int i = 0; i < mainSitNPointData.Parameter.SrcPoints.Count; i++)
            {
                subSiteNPointData.Parameter.SrcPoints.Add(new VPPoint(mainSitNPointData.Parameter.SrcPoints[i].X, mainSitNPointData.Parameter.SrcPoints[i].Y));
                subSiteNPointData.Parameter.DstPoints.Add(new VPPoint(mainSitNPointData.Parameter.DstPoints[i].X + offsetX, mainSitNPointData.Parameter.DstPoints[i].Y + offsetY));
            }
            subSiteNPointData.Calibrate(image, out string descript);
        }

        /// <summary>
        /// 保存标定文件，并且清理多余的标定文件
        /// </summary>
        /// <param name="atom"></param>
        /// <param name="stands"></param>
        public void SaveCalibFile(object atom, IList<HandEye.ICameraStand> stands)
        {
            // The atom arrives as object and is handed to the save helper as IAtom.
            IAtom pAtom = atom as IAtom;

            string directoryPath = CalibrationFileHelper.CalicationFileDirectoryPath;
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            // The main stand's NeedDistortionCorrection is applied to every stand's file, not read
            // per stand.
            HandEye.IMainCameraStand mainStand = stands.FirstOrDefault(x => x is HandEye.IMainCameraStand) as HandEye.IMainCameraStand;
            foreach (var stand in stands)
            {
                // Each file is named from the stand's CalibFileFullName plus the hand-eye
                // extension, inside the shared calibration directory.
                string fileName = Path.Combine(directoryPath, stand.CalibFileFullName + CalibrationFileHelper.HandEyeFileExt);
                CalibrationFileHelper.SaveCalibrationFile(fileName, pAtom, () =>
                {
                    stand.SaveCalibData(fileName, mainStand.NeedDistortionCorrection);
                });
            }
            // Cleanup runs after every stand has saved, so each freshly written file is in the
            // keep list.
            ClearCalibFile(stands);
        }

        /// <summary>
        /// Moves hand-eye files from the calibration directory to a temporary backup when they
        /// match the main stand's prefix but belong to no current stand. Any exception is
        /// swallowed, so a cleanup failure never interrupts SaveCalibFile.
        /// </summary>
        private void ClearCalibFile(IList<HandEye.ICameraStand> stands)
        {
            try
            {
                string directoryPath = CalibrationFileHelper.CalicationFileDirectoryPath;
                if (!Directory.Exists(directoryPath))
                {
                    return;
                }
                MainCameraStand mainCameraStand = stands.FirstOrDefault(x => x is HandEye.IMainCameraStand) as MainCameraStand;

                // Directory.GetFiles returns entries prefixed with directoryPath, the same form
                // Path.Combine builds here, so plain string equality can match them. This query is
                // lazy and is re-evaluated for each candidate file.
                var newFiles = stands.Select(x => Path.Combine(directoryPath, x.CalibFileFullName + CalibrationFileHelper.HandEyeFileExt));

                // The prefix is the text of the main stand's atom DisplayName before its first
                // underscore. For example, "Cam_01" gives the pattern "Cam_*" plus the extension,
                // and a file "Cam_old" plus the extension that no stand produced would be moved.
                string altraKeyWord = mainCameraStand.Manager.Atom.DisplayName.Split('_').FirstOrDefault();
                var needDeleteFiles = Directory.GetFiles(directoryPath, altraKeyWord + "_*" + CalibrationFileHelper.HandEyeFileExt)
                    ?.Where(x => !newFiles.Any(y => x == y));

                var service = ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IZalnovioService>();
                foreach (var file in needDeleteFiles)
                {
                    // Files are moved rather than deleted, with the source path rebuilt from the
                    // calibration directory and the file name.
                    if (File.Exists(file))
                        TempFileHelper.MoveToTempBackup(service.ZalnovioFolder, CalibrationFileHelper.CalicationFileDirectoryPath + "\\" + Path.GetFileName(file));
                }
            }
            catch { }
        }

        /// <summary>
        /// Resolves the reference item against the input setting and yields null when the resolved
        /// data is not an IVPImage.
        /// </summary>
        public IVPImage GetInputImage(object inputSetting, IRefItem imageSourceRefItem)
        {
            return (inputSetting as DALMELIO.Services.Zalnovio.InputSettingBase).GetReferencedData(imageSourceRefItem as DALMELIO.Models.Base.Specific.Procedure.RefItemBase) as IVPImage;
        }

        /// <summary>
        /// Resolves a record and replaces its image with a clone made in
        /// VPImageSpaceTreeCloneMode.Reset before returning it; records without an image are
        /// returned as resolved.
        /// </summary>
        public IVPRecord GetCustomRecord(object inputSetting, IRefItem customRecordRefItem)
        {
            var customRecord = (inputSetting as DALMELIO.Services.Zalnovio.InputSettingBase).GetReferencedData(customRecordRefItem as DALMELIO.Models.Base.Specific.Procedure.RefItemBase) as IVPRecord;
            if (customRecord.Image != null)
            {
                customRecord.SetImage(customRecord.Image.Clone(false, VPImageSpaceTreeCloneMode.Reset));
            }
            return customRecord;
        }

        /// <summary>
        /// Opens a modal dialog for the stand's checkerboard settings. The owner is the currently
        /// active window, or none if no window is active, and the title is the translated label,
        /// "_" and the stand name.
        /// </summary>
        public void ShowAdvancedCheckerboardWindow(HandEye.ICalibManager calibManager, HandEye.ICameraStand cameraStannd)
        {
            HandEye.ICameraStand cameraStand = cameraStannd;
            AdvancedWindow window = new AdvancedWindow()
            {
                Content = new CheckerboardAdvancedControl(),
                DataContext = new CheckerboardAdvancedControlViewModel((calibManager as CalibManager).Atom, cameraStand.Checkerboard as CheckerboardData),
                Owner = System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().FirstOrDefault(x => x.IsActive),
                Title = TranslateHelper.Translate("Atom.Calibration.CheckerboardAdvanced") + "_" + cameraStand.Name
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Lists one pair per N-point translation point, then one per rotate step. For point index
        /// i, the robot R comes from the N-point step whose P text equals i + 1, so index 0 pairs
        /// with P "1". Any failed number parse leaves the value at 0.
        /// </summary>
        public IList<HandEye.NPointPair> GetMainNPointPairs(IList<HandEye.ICalibStep> calibSteps, HandEye.ICalibData calibData)
        {
            ObservableCollection<HandEye.NPointPair> sourceCollection = new ObservableCollection<HandEye.NPointPair>();
            var npointData = calibData.NPoint as NPointData;
            for (int i = 0; i < npointData.Parameter.SrcPoints.Count; i++)
            {
                var srcX = npointData.Parameter.SrcPoints[i].X;
                var srcY = npointData.Parameter.SrcPoints[i].Y;
                var dstX = npointData.Parameter.DstPoints[i].X;
                var dstY = npointData.Parameter.DstPoints[i].Y;
                var calibStep = calibSteps.FirstOrDefault(x => x.CommandFormat.IsNPointCommand && x.CommandFormat.P == (i + 1).ToString());
                double.TryParse(calibStep.ReceivedCommand.R, out double robotR);
                sourceCollection.Add(new HandEye.NPointPair()
                {
                    StepName = TranslateHelper.Translate("Atom.Calibration.Translate") + calibStep.CommandFormat.P,
                    ImageX = srcX,
                    ImageY = srcY,
                    RobotX = dstX,
                    RobotY = dstY,
                    RobotR = robotR
                });
            }

            // Rotate pairs are numbered from 1 in step order. Image coordinates come from the step
            // itself, and robot X, Y and R come from the received command text.
            var rotateSteps = calibSteps.Where(x => x.IsNPointRotateStep);
            int rotateNumber = 1;
            foreach (var rotateStep in rotateSteps)
            {
                double.TryParse(rotateStep.ReceivedCommand.X, out double robotX);
                double.TryParse(rotateStep.ReceivedCommand.Y, out double robotY);
                double.TryParse(rotateStep.ReceivedCommand.R, out double robotR);
                sourceCollection.Add(new HandEye.NPointPair()
                {
                    StepName = $"{TranslateHelper.Translate("Atom.Calibration.Rotate")}{rotateNumber++}",
                    ImageX = rotateStep.X,
                    ImageY = rotateStep.Y,
                    RobotX = robotX,
                    RobotY = robotY,
                    RobotR = robotR
                });
            }

            return sourceCollection;
        }

        /// <summary>
        /// Sub-stand version with no step lookup: names are numbered i + 1, and robot R is taken by
        /// index from robotRs. robotRs must therefore hold at least as many values as there are
        /// source points.
        /// </summary>
        public IList<HandEye.NPointPair> GetSubNPointPairs(IList<HandEye.ICalibStep> calibSteps, HandEye.ICalibData calibData, HandEye.IMainCameraStand mainCameraStand, IList<double> robotRs)
        {
            ObservableCollection<HandEye.NPointPair> sourceCollection = new ObservableCollection<HandEye.NPointPair>();
            var npointData = calibData.NPoint as NPointData;
            for (int i = 0; i < npointData.Parameter.SrcPoints.Count; i++)
            {
                var srcX = npointData.Parameter.SrcPoints[i].X;
                var srcY = npointData.Parameter.SrcPoints[i].Y;
                var dstX = npointData.Parameter.DstPoints[i].X;
                var dstY = npointData.Parameter.DstPoints[i].Y;
                sourceCollection.Add(new HandEye.NPointPair()
                {
                    StepName = $"{TranslateHelper.Translate("Atom.Calibration.Translate")}{i + 1}",
                    ImageX = srcX,
                    ImageY = srcY,
                    RobotX = dstX,
                    RobotY = dstY,
                    RobotR = robotRs[i],
                });
            }
            return sourceCollection;
        }

        /// <summary>
        /// Same dialog pattern as the checkerboard window, but it edits the stand's calibration
        /// result data.
        /// </summary>
        public void ShowAdvancedCalibDataWindow(HandEye.ICalibManager calibManager, HandEye.ICameraStand cameraStand)
        {
            AdvancedWindow window = new AdvancedWindow()
            {
                Content = new CalibrationResultAdvancedControl(),
                DataContext = new CalibrationResultAdvancedControlViewModel(
                (calibManager as CalibManager).Atom,
                cameraStand.CalibrationData as CalibData),
                Owner = System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().FirstOrDefault(x => x.IsActive),
                Title = TranslateHelper.Translate("Atom.Calibration.Advanced") + "_" + cameraStand.Name
            };
            window.ShowDialog();
        }

        #endregion

        #region 用于记录PIN算法使用的图像类型和记录类型

        /// <summary>
        /// Reports the image and record interface types that the PIN algorithm works with.
        /// </summary>
        public Type GetImageType()
        {
            return typeof(IVPImage);
        }

        public Type GetRecordType()
        {
            return typeof(IVPRecord);
        }

        public object CreateCalibrationNavigateManagerViewModel(HandEye.ICalibManager calibManager)
        {
            return new VPCalibrationNavigateManagerViewModel(calibManager as CalibManager);
        }

        public string GetConfigFileExtension()
        {
            // File extension used for this algorithm's calibration config files.
            return ".vpcalib";
        }

        #endregion
    }
}
namespace DALMELIO.Algorithm
{
    /// <summary>
    /// Each Create method returns a new executor bound to the given atom. Image helpers return null
    /// or an empty list when the image is not an IVPImage, and NormalMethodEnable is fixed at
    /// false.
    /// </summary>
    public class VPDLSetPinService : IVPDLSetPinService, IDLSetPinService, IDisposable
    {
        private IImageService _imageService;
        public bool NormalMethodEnable
        {
            get
            {
                return false;
            }
        }

        public string PixelSpaceName => "Pixel";

        public DALMELIO.Models.Base.Specific.DLSetPin.ICalibrationExecutor CreateCalibrationExecutor(IAtom atom)
        {
            return new CalibrationExecutor(atom);
        }

        public DALMELIO.Models.Base.Specific.DLSetPin.IPMAlignExecutor CreatePMAlignExecutor(IAtom atom)
        {
            return new PMAlignExecutor(atom);
        }

        public DALMELIO.Models.Base.Specific.DLSetPin.ISearchPinExecutor CreateSearchPinExecutor(IAtom atom)
        {
            return new SearchPinExecutor(atom);
        }

        public List<string> GetAvailableInputSpaceNames(IImage image)
        {
            IVPImage vpImage = image as IVPImage;
            if (vpImage == null)
                return new List<string>();

            return vpImage.GetAllSpaceNames();
        }

        public ViewModel CreateCalibrationSettingVM(DALMELIO.Models.Base.Specific.DLSetPin.ICalibrationExecutor executor)
        {
            return (executor as CalibrationExecutor).CreateSettingVM();
        }

        public ViewModel CreatePMAlignSettingVM(DALMELIO.Models.Base.Specific.DLSetPin.IPMAlignExecutor executor)
        {
            return (executor as PMAlignExecutor).GetPMAlignSettingVM();
        }

        public VPTransform GetTransform(IImage image, string from, string to)
        {
            IVPImage vpImage = image as IVPImage;
            if (vpImage == null)
                return null;

            return vpImage.GetTransform(from, to);
        }

        public IBitmap ConvertToBmp(IImage image)
        {
            IVPImage vpImage = image as IVPImage;
            if (vpImage == null)
                return null;

            // Converts through the image service and wraps the result of its Control property as a
            // System.Drawing.Bitmap.
            return new BitmapContainer(ImageService.VPImageToBitmap(vpImage).Control as System.Drawing.Bitmap);
        }

        /// <summary>
        /// Holds only a service reference, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The service is fetched from ServiceManager on first use and cached for later calls.
        /// </summary>
        private IImageService ImageService
        {
            get
            {
                if (this._imageService == null)
                    this._imageService = ServiceManager.Instance.GetService<IImageService>();
                return this._imageService;
            }
        }
    }
}
namespace DALMELIO.Algorithm
{
    /// <summary>
    /// Owns one VPRecordToGDI created with the instance. Dispose releases it and clears the field,
    /// so ConvertToBitmap must be called only before Dispose.
    /// </summary>
    class VPRecord2GDIContainer : IVPRecord2GDIContainer, IDisposable
    {
        public void Dispose()
        {
            if (this._vpRecord2GDI != null)
            {
                this._vpRecord2GDI.Dispose();
                this._vpRecord2GDI = null;
            }

        }

        /// <summary>
        /// Parameters pass straight to the converter; by default min and max span the full 16-bit
        /// range, 0 to 65535.
        /// </summary>
        public IBitmap ConvertToBitmap(IVPRecord reord, RecordToBitmapMode mode, int width, int height, bool useLut = false, int min = 0, int max = 65535)
        {
            return new BitmapContainer(_vpRecord2GDI.Convert(reord, mode, width, height, useLut, min, max));
        }

        /// <summary>
        /// Returns the smallest and largest 16-bit values, skipping 0 and 65535. For example,
        /// pixels 0, 1200, 65535 and 800 give min 800 and max 1200. With no range image or no
        /// usable pixel, the outputs stay at min 65535 and max 0. The scan reads Height * Width
        /// values back to back from DataPtr, so it assumes unpadded rows.
        /// </summary>
        public unsafe void AutomaticadaptationRnage(IVPRecord record, out int min16Range, out int max16Range)
        {
            max16Range = 0;
            min16Range = 65535;
            if (record != null)
            {
                VPImage16Range vpRecord2Gdi16 = record.Image as VPImage16Range;
                if (vpRecord2Gdi16 != null)
                {
                    IntPtr sourcePointer = vpRecord2Gdi16.DataPtr;
                    int length = vpRecord2Gdi16.Height * vpRecord2Gdi16.Width;
                    if (sourcePointer == IntPtr.Zero) return;
                    byte* tempPointer = (byte*)sourcePointer.ToPointer();
                    for (int i = 0; i < length; i++)
                    {//求出像素最大值和最小值
                        // Each pixel is two bytes, so pixel i starts at byte offset i * 2 and is
                        // read in native byte order.
                        ushort pixelData = *((ushort*)(tempPointer + i * 2));
                        if (pixelData == 0 || pixelData == 65535) continue;
                        if (pixelData > max16Range)
                            max16Range = pixelData;
                        if (pixelData < min16Range)
                            min16Range = pixelData;
                    }
                }
            }
        }

        private VPRecordToGDI _vpRecord2GDI = new VPRecordToGDI();
    }
}
namespace DALMELIO.Algorithm.ViewModels
{
    public class AtomAlgoOperatorRunResultPageViewModel : AtomAlgoSettingPageViewModel
    {
        /// <summary>
        /// Computes the atom's operator results before building the items, so the first list shows
        /// current values.
        /// </summary>
        public AtomAlgoOperatorRunResultPageViewModel(DALMELIO.Models.Base.Specific.Procedure.IAtom atom)
        {
            base.Description = "Atom.Algorithm2D.OperatorRunResult";
            _atom = atom as DALMELIO.Algorithm.Models.AtomAlgoSpecBase;
            _setting = atom.Setting as DALMELIO.Algorithm.Models.AtomAlgoSettingSpecBase;
            _atom.CalculateOperatorRunResult();
            UpdateItems();
        }
        public override string DataTemplateKey { get; } = "AtomAlgo.Setting.OperatorRunResult.DataTemplate";

        public ObservableCollection<AlgoOperatorRunResuItConfigItemViewModel> DataItems { get; set; } = new ObservableCollection<AlgoOperatorRunResuItConfigItemViewModel>();
        public AlgoOperatorRunResuItConfigItemViewModel SelectedDataItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged();
                }
            }
        }       

        /// <summary>
        /// Calls Clean on each old item before discarding it, then rebuilds the list from the
        /// setting's configs.
        /// </summary>
        public void UpdateItems()
        {
            DataItems.Foreach(x => x.Clean());
            DataItems.Clear();
            InitItems(_setting.OperatorRunResuItConfigs);
        }

        protected override void OnClean()
        {
            DataItems.Foreach(x => x.Clean());
            DataItems.Clear();
            base.OnClean();
        }

        /// <summary>
        /// Only configs marked IsNumber get an item view model; other configs stay in the setting
        /// but are not listed.
        /// </summary>
        private void InitItems(List<DALMELIO.Algorithm.Models.AlgoOperatorRunResultConfig> sourceCollection)
        {
            foreach (var item in sourceCollection)
            {
                if (item.IsNumber)
                {
                    var vm = new AlgoOperatorRunResuItConfigItemViewModel(item.Name, _atom, _setting, item, NameExistsCheck);
                    DataItems.Add(vm);
                }
            }
        }

        /// <summary>
        /// Searches all configs, including non-numeric ones, so a name used by an unlisted entry
        /// also counts as existing.
        /// </summary>
        private bool NameExistsCheck(string arg)
        {
            return _setting.OperatorRunResuItConfigs.Where(x => x.Name == arg).Any();
        }

        /// <summary>
        /// Refreshes each item's properties without rebuilding the list.
        /// </summary>
        public void UpdateMeasureValue()
        {
            DataItems.Foreach(x => x.UpdateProperties());
        }

        private DALMELIO.Models.Base.Specific.IZalnovioService _zalnovioService { get; set; }

        private DALMELIO.Algorithm.Models.AtomAlgoSettingSpecBase _setting { get; set; }

        private DALMELIO.Algorithm.Models.AtomAlgoSpecBase _atom { get; set; }
        private AlgoOperatorRunResuItConfigItemViewModel _selectedItem;
    }

}
