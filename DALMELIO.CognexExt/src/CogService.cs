/*
 * Maps the application's image, record, geometry and calibration abstractions onto Cognex
 * VisionPro objects. It wraps native images and records in container types and converts VP images,
 * records and shapes in both directions. It also builds checkerboard and N-point calibration data
 * for a main camera stand and its sub-stands, keeps checkerboard settings aligned across stands,
 * and saves each stand's tool block as an .evrinex file in the calibration folder under the
 * Zalnovio folder. Tool editing goes through shared editor controls or a modal WinForms dialog
 * whose editor is created once per tool type and cached in _cogToolEditorDic. Other services are
 * resolved through ServiceManager.Instance at each call, so that cache is the only per-instance
 * mutable state.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Display;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.QuickBuild;
using Cognex.VisionPro.SearchMax;
using Cognex.VisionPro.ToolBlock;
using Cognex.VisionPro.ViDiEL;
using Cognex.VisionPro3D;
using OpenCvSharp.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Image;
using DALMELIO.Core.UtilityService;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.CognexExt.Models.Atoms.Guide.Calibration;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Guide.Calibration;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;
using System.Drawing;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.Implementation.Internal;
using Cognex.VisionPro.ToolGroup;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Forms;
using Application = System.Windows.Application;
using Cognex.VisionPro.Implementation;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Infrastructure.ViewModels;
using Message = System.Windows.Forms.Message;
using PixelFormat = DALMELIO.Core.PixelFormat;
using System.Xml.Linq;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using Cognex.VisionPro.EdgeInspect;
using Cognex.VisionPro.EdgeInspect.Controls;

namespace DALMELIO.CognexExt
{
    internal class CogService : ICogService, IHandEyeCalibrationService
    {
        /// <summary>
        /// Relative folder for image files.
        /// </summary>
        const string IMAGE_FILE_FOLDER = "Images\\";
        /// <summary>
        /// Relative to IZalnovioService.ZalnovioFolder, never absolute. SaveCalibFile,
        /// ClearCalibFile and LoadCalibToolBlock all combine it with that folder, so changing it
        /// moves every stand's calibration file together.
        /// </summary>
        public const string CALIB_FILE_FOLDER = "Config\\FlowAndTool\\Calibration\\";

        /// <summary>
        /// Reads every image in an image database file, in index order, and returns them as a list.
        /// </summary>
        public List<IICogImage> LoadFromIDB(string fileName)
        {
            var icogImages = new List<IICogImage>();
            ICDB cdb = new CDB();
            // The open happens outside the try, so an open failure throws before any Close is
            // attempted.
            cdb.OpenForRead(fileName);
            try
            {
                int count = cdb.Count;
                // The count is read once before the loop, and each index from 0 to count - 1 is
                // read exactly once. An empty database gives an empty list.
                for (int i = 0; i < count; i++)
                {
                    icogImages.Add(cdb.ReadImage(i));
                }
            }
            finally
            {
                // Runs even if a ReadImage call throws, so the file is released and the exception
                // still reaches the caller.
                cdb.Close();
            }
            return icogImages;
        }


        /// <summary>
        /// Picks the container constructor from the declared image type. A Gray image's Control is
        /// treated as an ICogImage, and every other type is treated as a System.Drawing.Bitmap. If
        /// Control isn't of the expected type, the as cast gives null and the container wraps null.
        /// </summary>
        public IICogImage ImageDataToICogImage(IImageData imageData)
        {
            if (imageData.Type == ImageType.Gray)
            {
                return new ICogImageContainer(imageData.Control as ICogImage);
            }
            else
            {
                return new ICogImageContainer(imageData.Control as System.Drawing.Bitmap);
            }
        }

        public IBitmap ICogImageToBitmap(IICogImage image)
        {
            return image.ToBitmap();
        }

        public IICogImage BitmapToICogImage(IBitmap bitmap)
        {
            return new ICogImageContainer(bitmap);
        }

        /// <summary>
        /// A non-null object that is not an ICogImage yields null. A null input is not rejected: it
        /// produces a container around null, so callers must check the wrapped Control rather than
        /// the return value.
        /// </summary>
        public IICogImage ObjectToICogImage(object image)
        {
            if (image != null && !(image is ICogImage))
            {
                return null;
            }

            return new ICogImageContainer(image as ICogImage);
        }

        public IICogRecord ObjectToICogRecord(object record)
        {
            if (record == null && !(record is ICogRecord))
            {
                return null;
            }

            return new ICogRecordContainer(record as ICogRecord);
        }

        /// <summary>
        /// Chooses the concrete VisionPro image class from the pixel format: 8-bit grey, 16-bit
        /// grey, 16-bit range with a new Cog3DTransformLinear, or 24-bit planar colour. Any other
        /// format leaves cogImage null, and a container around null is returned.
        /// </summary>
        public IICogImage CreateICogImage(int width, int height, PixelFormat pixelFormat)
        {
            ICogImage cogImage = null;
            if (pixelFormat == PixelFormat.Gray)
            {
                cogImage = new CogImage8Grey(width, height);
            }
            else if (pixelFormat == PixelFormat.Gray16)
            {
                cogImage = new CogImage16Grey(width, height);
            }
            else if (pixelFormat == PixelFormat.Range)
            {
                cogImage = new CogImage16Range(width, height, new Cog3DTransformLinear());
            }
            else if (pixelFormat == PixelFormat.Color)
            {
                cogImage = new CogImage24PlanarColor(width, height);
            }

            return new ICogImageContainer(cogImage);
        }

        public IICogRecord DeserializeCogRecord(XElement xml)
        {
            return new ICogRecordContainer(xml);
        }


        public ICDB CreateCDB()
        {
            return new CDB();
        }

        /// <summary>
        /// Returns the ROI graphic for a connector pin, reusing oldGraphic when its shape already
        /// matches the pin's CalcFunc. A new shape is built when there is no graphic, no control,
        /// or a rectangle where a circle is needed (or the reverse). Position and size are set from
        /// the pin data in every case, so the returned graphic always reflects the current pin
        /// values.
        /// </summary>
        public IICogGraphic CreateConnectorROI(IICogGraphic oldGraphic, IPinData pinData)
        {
            if (oldGraphic == null || oldGraphic.Control == null ||
                (oldGraphic.Control is CogRectangleAffine && pinData.CalcFunc == ConnectorCalcFunc.Circle) ||
                (oldGraphic.Control is CogCircle && pinData.CalcFunc == ConnectorCalcFunc.Rectangle))
            {
                ICogGraphic graphic = null;
                if (pinData.CalcFunc == ConnectorCalcFunc.Rectangle)
                {
                    // The new rectangle has no degrees of freedom enabled, so the user can select
                    // it but not drag or resize it. It uses the "." selected space name and the
                    // pin name as its tooltip.
                    graphic = new CogRectangleAffine()
                    {
                        SelectedSpaceName = ".",
                        GraphicDOFEnable = CogRectangleAffineDOFConstants.None,
                        Color = CogColorConstants.Cyan,
                        SelectedColor = CogColorConstants.Blue,
                        TipText = pinData.Name,
                        Interactive = true,
                    };
                }
                else
                {
                    graphic = new CogCircle()
                    {
                        SelectedSpaceName = ".",
                        GraphicDOFEnable = CogCircleDOFConstants.None,
                        Color = CogColorConstants.Cyan,
                        SelectedColor = CogColorConstants.Blue,
                        TipText = pinData.Name,
                        Interactive = true,
                    };
                }
                // From here on, oldGraphic is the graphic that gets updated and returned, whether
                // it was reused or newly made.
                oldGraphic = new ICogGraphicContainer(graphic);
            }


            if (oldGraphic.Control is CogRectangleAffine)
            {
                var rectangle = oldGraphic.Control as CogRectangleAffine;
                rectangle.CenterX = pinData.X.Standard;
                rectangle.CenterY = pinData.Y.Standard;
                // In Absolute mode the tolerance is the full side length. In any other mode it is
                // treated as a half-width and doubled. For example, X.Tolerance 0.5 gives
                // SideXLength 0.5 in Absolute mode and 1.0 otherwise.
                if (pinData.ToleranceMode == ConnectorToleranceMode.Absolute)
                {
                    // Math.Max with double.Epsilon keeps the side length positive when the
                    // tolerance is zero or negative.
                    rectangle.SideXLength = Math.Max(double.Epsilon, pinData.X.Tolerance);
                    rectangle.SideYLength = Math.Max(double.Epsilon, pinData.Y.Tolerance);
                }
                else
                {
                    rectangle.SideXLength = Math.Max(double.Epsilon, pinData.X.Tolerance * 2);
                    rectangle.SideYLength = Math.Max(double.Epsilon, pinData.Y.Tolerance * 2);
                }
            }
            else
            {
                // A circle uses only the X tolerance for its radius, and Y.Tolerance is ignored.
                // The same doubling rule applies: X.Tolerance 0.5 gives radius 0.5 in Absolute
                // mode and 1.0 otherwise.
                var rectangle = oldGraphic.Control as CogCircle;
                rectangle.CenterX = pinData.X.Standard;
                rectangle.CenterY = pinData.Y.Standard;
                if (pinData.ToleranceMode == ConnectorToleranceMode.Absolute)
                {
                    rectangle.Radius = Math.Max(double.Epsilon, pinData.X.Tolerance);
                }
                else
                {
                    rectangle.Radius = Math.Max(double.Epsilon, pinData.X.Tolerance * 2);
                }
            }
            return oldGraphic;
        }

        public ICogBlob CreateCogBlob()
        {
            return new ICogBlobContainer(new CogBlob());
        }

        public ICogPMAlignRunParams CreateCogPMAlignRunParams()
        {
            return new ICogPMAlignRunParamsContainer(new CogPMAlignRunParams());
        }

        public ICogSearchMaxRunParams CreateCogSearchMaxRunParams()
        {
            return new ICogSearchMaxRunParamsContainer(new CogSearchMaxRunParams());
        }

      
        /// <summary>
        /// When called on the WPF dispatcher thread, the action runs as a named task in the named
        /// task manager and is awaited. From any other thread it runs synchronously on the caller's
        /// thread. Because the method is async void, a UI-thread caller gets control back at the
        /// await, before the action finishes, and has no task to observe.
        /// </summary>
        public async void ExecuteInTask(string taskManagerName, string taskName, Action action)
        {
            if (Application.Current.Dispatcher.CheckAccess())
            {
                await ServiceManager.Instance.GetService<ITaskManagerFactory>()
                               .GetTaskManager(taskManagerName).StartNewTaskProxy(taskName, () =>
                               {
                                   action?.Invoke();
                               }).Task;
            }
            else
            {
                action?.Invoke();
            }
        }

        /// <summary>
        /// A static list shared by all instances. It holds the image and record types accepted for
        /// saving images: the two interfaces plus the four concrete image classes that
        /// CreateICogImage can produce.
        /// </summary>
        static List<Type> SaveImageCompatibleTypes = new List<Type>(){ typeof(ICogImage),
        typeof(ICogRecord),
        typeof(CogImage8Grey),
        typeof(CogImage24PlanarColor),
        typeof(CogImage16Grey),
        typeof(CogImage16Range)};

        /// <summary>
        /// Returns the shared static list itself, not a copy.
        /// </summary>
        public IReadOnlyList<Type> GetSaveImageCompatibleTypes()
        {
            return SaveImageCompatibleTypes;
        }

        public bool IsICogImage(Type type)
        {
            if (type == null)
            {
                return false;
            }

            // True for ICogImage and for any class or interface assignable to it, so every
            // concrete VisionPro image class counts.
            return typeof(ICogImage).IsAssignableFrom(type);
        }

        public bool IsICogRange(Type type)
        {
            // An exact type comparison: only CogImage16Range itself matches, not types derived
            // from it, and null gives false.
            return type == typeof(CogImage16Range);
        }


        public bool IsICogRecord(Type type)
        {
            if (type == null)
            {
                return false;
            }

            // Same assignability rule as IsICogImage, applied to ICogRecord.
            return typeof(ICogRecord).IsAssignableFrom(type);
        }

        /// <summary>
        /// The input is cast with as, so a non-ICogImage object reaches CloneImage as null.
        /// </summary>
        public object ShallowCopyImage(object image)
        {
            return CogImageHelper.CloneImage(image as ICogImage);
        }

        public object ShallowCopyRecord(object record)
        {
            return CogImageHelper.CloneRecord(record as ICogRecord);
        }
        #region 计量检测标定工具
        public ICogImageFileToolContainer CreateCogImageFileToolContainer()
        {
            return new CogImageFileToolContainer();
        }

        public ICogRecord2GDIContainer CreateCogRecord2GDIContainer()
        {
            return new CogRecord2GDIContainer();
        }

        public ICheckerboardParameter CreateCheckerboardParameter()
        {
            return new CheckerboardParameter();
        }

        public ICalibProcessor CreateCalibProcessor()
        {
            return new CalibProcessor();
        }

        public ICalibData CreateCalibData()
        {
            return new CalibData();
        }

        public ICheckerboardData CreateCheckerboardData()
        {
            return new CheckerboardData();
        }

        /// <summary>
        /// Pushes the edited checkerboard parameters into the stand's checkerboard tool
        /// calibration. Each property is written only when it differs from the current value, so
        /// unchanged settings are never reassigned.
        /// </summary>
        public void UpdateCheckerboardParameterToCalibData(ICalibData calibData, ICheckerboardParameter checkerboardParameter)
        {
            //将标定板参数设置到相机上
            var checkerboardTool = ((CheckerboardData)calibData.Checkerboard).Tool;
            // This and the checkerboard cast assume the concrete CheckerboardParameter and
            // CheckerboardData types. Any other implementation makes the as cast null or the
            // direct cast throw.
            var cogCheckerboardParameter = checkerboardParameter as CheckerboardParameter;
            if (checkerboardTool.Calibration.ComputationMode != cogCheckerboardParameter.CheckerboardComputationMode)
            {
                checkerboardTool.Calibration.ComputationMode = cogCheckerboardParameter.CheckerboardComputationMode;
            }

            if (checkerboardTool.Calibration.PhysicalTileSizeX != cogCheckerboardParameter.PhysicalTileSizeX)
            {
                checkerboardTool.Calibration.PhysicalTileSizeX = cogCheckerboardParameter.PhysicalTileSizeX;
            }

            if (checkerboardTool.Calibration.PhysicalTileSizeY != cogCheckerboardParameter.PhysicalTileSizeY)
            {
                checkerboardTool.Calibration.PhysicalTileSizeY = cogCheckerboardParameter.PhysicalTileSizeY;
            }

            if (checkerboardTool.Calibration.DataMatrixTimeoutEnabled != cogCheckerboardParameter.NeedTimeout)
            {
                checkerboardTool.Calibration.DataMatrixTimeoutEnabled = cogCheckerboardParameter.NeedTimeout;
            }

            if (checkerboardTool.Calibration.DataMatrixTimeout != cogCheckerboardParameter.Timeout)
            {
                checkerboardTool.Calibration.DataMatrixTimeout = cogCheckerboardParameter.Timeout;
            }
            // Any exception from setting FeatureFinder or FiducialMark is discarded. The five
            // properties above stay applied, and if FeatureFinder throws, FiducialMark is not
            // attempted.
            try
            {
                if (checkerboardTool.Calibration.FeatureFinder != cogCheckerboardParameter.CheckerboardFeatureFinder)
                {
                    checkerboardTool.Calibration.FeatureFinder = cogCheckerboardParameter.CheckerboardFeatureFinder;
                }
                if (checkerboardTool.Calibration.FiducialMark != cogCheckerboardParameter.CheckerboardFiducialMark)
                {
                    checkerboardTool.Calibration.FiducialMark = cogCheckerboardParameter.CheckerboardFiducialMark;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Makes the source stand's checkerboard tool the reference for the parameter object and
        /// for every other stand. Computation mode and feature finder are first forced to fixed
        /// values on the source tool. Those two, plus fiducial mark, tile sizes, timeout flag and
        /// timeout, are then copied outward. The parameter object receives the last five but not
        /// the mode or feature finder.
        /// </summary>
        public void UpdateParameterFromCheckerboardTool(ICameraStand sourceStand, IList<ICameraStand> otherStands, ICheckerboardParameter checkerboardParameter)
        {
            var cogCheckerboardParameter = checkerboardParameter as CheckerboardParameter;
            var checkerboardTool = ((CheckerboardData)sourceStand.Checkerboard).Tool;

            // Forcing the mode here means any other mode set on the source tool is overwritten
            // before it is copied to the other stands.
            if (checkerboardTool.Calibration.ComputationMode != CogCalibFixComputationModeConstants.PerspectiveAndRadialWarp)
            {
                checkerboardTool.Calibration.ComputationMode = CogCalibFixComputationModeConstants.PerspectiveAndRadialWarp;
            }

            // Each property is copied to the other stands only after its value on the source tool
            // is final, so every other stand ends up with exactly the source tool's values. An
            // empty otherStands list updates only the source tool and the parameter object.
            foreach (var item in otherStands)
            {
                var otherCheckerboardTool = ((CheckerboardData)item.Checkerboard).Tool;
                if (otherCheckerboardTool.Calibration.ComputationMode != checkerboardTool.Calibration.ComputationMode)
                {
                    otherCheckerboardTool.Calibration.ComputationMode = checkerboardTool.Calibration.ComputationMode;
                }
            }

            if (checkerboardTool.Calibration.FeatureFinder != CogCalibCheckerboardFeatureFinderConstants.PatternFinder)
            {
                checkerboardTool.Calibration.FeatureFinder = CogCalibCheckerboardFeatureFinderConstants.PatternFinder;
            }

            foreach (var item in otherStands)
            {
                var otherCheckerboardTool = ((CheckerboardData)item.Checkerboard).Tool;
                if (otherCheckerboardTool.Calibration.FeatureFinder != checkerboardTool.Calibration.FeatureFinder)
                {
                    otherCheckerboardTool.Calibration.FeatureFinder = checkerboardTool.Calibration.FeatureFinder;
                }
            }

            // From here on the direction is tool to parameter. The parameter object takes the
            // source tool's current value, overwriting whatever the user had entered there.
            if (cogCheckerboardParameter.CheckerboardFiducialMark != checkerboardTool.Calibration.FiducialMark)
            {
                cogCheckerboardParameter.CheckerboardFiducialMark = checkerboardTool.Calibration.FiducialMark;
            }
            foreach (var item in otherStands)
            {
                var otherCheckerboardTool = ((CheckerboardData)item.Checkerboard).Tool;
                if (otherCheckerboardTool.Calibration.FiducialMark != checkerboardTool.Calibration.FiducialMark)
                {
                    otherCheckerboardTool.Calibration.FiducialMark = checkerboardTool.Calibration.FiducialMark;
                }
            }

            if (cogCheckerboardParameter.PhysicalTileSizeX != checkerboardTool.Calibration.PhysicalTileSizeX)
            {
                cogCheckerboardParameter.PhysicalTileSizeX = checkerboardTool.Calibration.PhysicalTileSizeX;
            }

            foreach (var item in otherStands)
            {
                var otherCheckerboardTool = ((CheckerboardData)item.Checkerboard).Tool;
                if (otherCheckerboardTool.Calibration.PhysicalTileSizeX != checkerboardTool.Calibration.PhysicalTileSizeX)
                {
                    otherCheckerboardTool.Calibration.PhysicalTileSizeX = checkerboardTool.Calibration.PhysicalTileSizeX;
                }
            }

            if (cogCheckerboardParameter.PhysicalTileSizeY != checkerboardTool.Calibration.PhysicalTileSizeY)
            {
                cogCheckerboardParameter.PhysicalTileSizeY = checkerboardTool.Calibration.PhysicalTileSizeY;
            }
            foreach (var item in otherStands)
            {
                var otherCheckerboardTool = ((CheckerboardData)item.Checkerboard).Tool;
                if (otherCheckerboardTool.Calibration.PhysicalTileSizeY != checkerboardTool.Calibration.PhysicalTileSizeY)
                {
                    otherCheckerboardTool.Calibration.PhysicalTileSizeY = checkerboardTool.Calibration.PhysicalTileSizeY;
                }
            }

            if (cogCheckerboardParameter.NeedTimeout != checkerboardTool.Calibration.DataMatrixTimeoutEnabled)
            {
                cogCheckerboardParameter.NeedTimeout = checkerboardTool.Calibration.DataMatrixTimeoutEnabled;
            }
            foreach (var item in otherStands)
            {
                var otherCheckerboardTool = ((CheckerboardData)item.Checkerboard).Tool;
                if (otherCheckerboardTool.Calibration.DataMatrixTimeoutEnabled != checkerboardTool.Calibration.DataMatrixTimeoutEnabled)
                {
                    otherCheckerboardTool.Calibration.DataMatrixTimeoutEnabled = checkerboardTool.Calibration.DataMatrixTimeoutEnabled;
                }
            }

            if (cogCheckerboardParameter.Timeout != checkerboardTool.Calibration.DataMatrixTimeout)
            {
                cogCheckerboardParameter.Timeout = checkerboardTool.Calibration.DataMatrixTimeout;
            }
            foreach (var item in otherStands)
            {
                var otherCheckerboardTool = ((CheckerboardData)item.Checkerboard).Tool;
                if (otherCheckerboardTool.Calibration.DataMatrixTimeout != checkerboardTool.Calibration.DataMatrixTimeout)
                {
                    otherCheckerboardTool.Calibration.DataMatrixTimeout = checkerboardTool.Calibration.DataMatrixTimeout;
                }
            }
        }

        public void SaveCalibData(ICalibData calibData, string filePath, bool needDistortionCorrection)
        {
            (calibData as CalibData).Save(filePath, needDistortionCorrection);
        }

        /// <summary>
        /// Calibrates a sub-stand from the main stand's N-point pairs. Each image point is copied
        /// unchanged, and each calibrated (robot) point is shifted by offsetX and offsetY. For
        /// example, a main pair image (100, 200) to robot (10, 20) with offset (5, -3) becomes
        /// image (100, 200) to robot (15, 17). The result lives in the sub-stand's N-point tool and
        /// tool block input, and the ref variable itself is not reassigned.
        /// </summary>
        public void CalibSubCameraStandNPoint(ICalibData mainSiteCalibData, ref ICalibData subSiteCalibData, double offsetX, double offsetY, IVPImage image, bool needCheckerboard)
        {
            var calibTool = (subSiteCalibData as CalibData).ToolBlock;
            var nPointData = subSiteCalibData.NPoint as NPointData;
            var mainNPointData = mainSiteCalibData.NPoint as NPointData;
            var checkerboardData = subSiteCalibData.Checkerboard as CheckerboardData;

            // The IVPImage is converted through the registered ICogService rather than through
            // this instance directly.
            var inputImage = ServiceManager.Instance.GetService<ICogService>().VPImageToICogImage(image).Control as ICogImage;
            // With needCheckerboard set, the checkerboard tool runs first, and its output image,
            // carrying that calibration, replaces the raw input for the N-point step.
            if (needCheckerboard)
            {
                //先通过标定板提取
                checkerboardData.Tool.InputImage = inputImage;
                checkerboardData.Tool.Run();
                inputImage = checkerboardData.Tool.OutputImage;
            }
            nPointData.Tool.InputImage = inputImage;
            // The same image is both the run input and the calibration image.
            nPointData.Tool.CalibrationImage = inputImage;

            // Removing index 0 until none remain clears all existing pairs, so repeated calls
            // don't pile up stale points.
            while (nPointData.Tool.Calibration.NumPoints > 0)
            {
                nPointData.Tool.Calibration.DeletePointPair(0);
            }

            // The loop bound is the main tool's point count, so the sub-stand ends with exactly
            // that many pairs in the same order. That order is what GetSubNPointPairs later
            // indexes by position.
            for (int i = 0; i < mainNPointData.Tool.Calibration.NumPoints; i++)
            {
                nPointData.Tool.Calibration.AddPointPair(mainNPointData.Tool.Calibration.GetUncalibratedPointX(i),
                    mainNPointData.Tool.Calibration.GetUncalibratedPointY(i),
                    mainNPointData.Tool.Calibration.GetRawCalibratedPointX(i) + offsetX,
                    mainNPointData.Tool.Calibration.GetRawCalibratedPointY(i) + offsetY);
            }

            // Calibrate runs only after every pair is added. Calling it with fewer pairs than the
            // calibration needs would make it fail or give a different fit.
            nPointData.Tool.Calibration.Calibrate();
            // The calibrated input image is also stored as the tool block's "InputImage" input.
            calibTool.Inputs["InputImage"].Value = inputImage;
        }

        /// <summary>
        /// Writes one .evrinex file per stand into the calibration folder, creating the folder if
        /// needed. It then moves older files of the same atom that no current stand owns into temp
        /// backup.
        /// </summary>
        public void SaveCalibFile(object atom, IList<ICameraStand> stands)
        {
            var filePath = Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, CALIB_FILE_FOLDER);
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            // Every stand is saved with the main stand's NeedDistortionCorrection flag, so that
            // setting is decided once for the whole group. The list is expected to contain an
            // IMainCameraStand.
            var mainStand = stands.FirstOrDefault(x => x is IMainCameraStand) as IMainCameraStand;
            foreach (var stand in stands)
            {
                var calibFileName = stand.CalibFileFullName + ".evrinex";
                stand.SaveCalibData(Path.Combine(filePath, calibFileName), mainStand.NeedDistortionCorrection);
            }
            // Cleanup runs only after all new files are written, so the current files are already
            // present when the stale-file comparison is made.
            ClearCalibFile(stands);
        }

        /// <summary>
        /// Moves calibration files that share this atom's name prefix but belong to no current
        /// stand into the temp backup. For example, a display name "Calib_1" gives prefix "Calib",
        /// so "Calib_*.evrinex" files whose full paths don't match a current stand's file are
        /// moved.
        /// </summary>
        private void ClearCalibFile(IList<ICameraStand> stands)
        {
            try
            {
                var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
                // A missing folder means there is nothing to clean.
                var directory = Path.Combine(zalnovioService.ZalnovioFolder, CALIB_FILE_FOLDER);
                if (!Directory.Exists(directory))
                {
                    return;
                }

                var mainStand = stands.FirstOrDefault(x => x is IMainCameraStand) as MainCameraStand;
                // The comparison is an exact string match on full paths built the same way as in
                // SaveCalibFile. Any difference in how a path is built would cause a current file
                // to be treated as stale.
                var newFiles = stands.Select(x => Path.Combine(directory, x.CalibFileFullName + ".evrinex"));
                // Only the part of the display name before the first underscore is used. Atoms
                // whose names share that first segment therefore share one cleanup pattern.
                var filePrefix = mainStand.Manager.Atom.DisplayName.Split('_').FirstOrDefault();
                var oldFiles = Directory.GetFiles(directory, filePrefix + "_*.evrinex").Where(x => !newFiles.Any(y => x == y));
                foreach (var file in oldFiles)
                {
                    // Rechecked because the move can run after another process or call has already
                    // removed the file.
                    if (File.Exists(file))
                    {
                        TempFileHelper.MoveToTempBackup(zalnovioService.ZalnovioFolder, "Config\\FlowAndTool\\Calibration\\\\" + Path.GetFileName(file));
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resolves the referenced data through the input setting and treats it as an ICogImage. If
        /// it isn't one, the container wraps null before ToVPImage is called.
        /// </summary>
        public IVPImage GetInputImage(object inputSetting, IRefItem imageSourceRefItem)
        {
            return new ICogImageContainer((inputSetting as InputSettingBase).GetReferencedData(imageSourceRefItem as RefItemBase) as ICogImage).ToVPImage();
        }

        public IVPRecord GetCustomRecord(object inputSetting, IRefItem customRecordRefItem)
        {
            return new ICogRecordContainer((inputSetting as InputSettingBase).GetReferencedData(customRecordRefItem as RefItemBase) as ICogRecord).ToVPRecord();
        }

        /// <summary>
        /// Shows the shared checkerboard editor on the stand's live checkerboard tool. Unlike
        /// ShowAdvancedCalibDataWindow, it passes no copy, so edits apply directly to the stand's
        /// tool.
        /// </summary>
        public void ShowAdvancedCheckerboardWindow(ICalibManager calibManager, ICameraStand cameraStannd)
        {
            var cameraStand = cameraStannd;
            var interopService = ServiceManager.Instance.GetService<IRealTimeInteropService>();

            // InstanceUsedByAtom is a single shared editor. Its Subject and the interop service's
            // reference are set just before the window is shown and cleared after ShowWindow
            // returns, so nothing points to this stand's tool afterwards.
            CheckerboardEditor.InstanceUsedByAtom.EditorControl.Subject = ((CheckerboardData)cameraStand.Checkerboard).Tool;
            interopService.CheckerboardEditor = CheckerboardEditor.InstanceUsedByAtom.EditorControl;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.HMICheckerboard);
            CheckerboardEditor.InstanceUsedByAtom.EditorControl.Subject = null;
            interopService.CheckerboardEditor = null;
        }

        /// <summary>
        /// Builds the display list of main-stand N-point pairs: one translation row per calibration
        /// point, followed by one row per rotation step. Image and robot coordinates for the
        /// translation rows come from the calibration tool. Only the robot rotation comes from the
        /// matching calibration step's received command.
        /// </summary>
        public IList<NPointPair> GetMainNPointPairs(IList<ICalibStep> calibSteps, ICalibData calibData)
        {
            var nPointPairs = new ObservableCollection<NPointPair>();
            var nPointData = calibData.NPoint as NPointData;
            for (var i = 0; i < nPointData.Tool.Calibration.NumPoints; i++)
            {
                nPointData.Tool.Calibration.GetUncalibratedPoint(i, out var imageX, out var imageY);
                nPointData.Tool.Calibration.GetRawCalibratedPoint(i, out var robotX, out var robotY);
                // Point i matches the N-point step whose P text equals i + 1, so point 0 pairs
                // with step "1". The step's P text also becomes the suffix of the row name.
                var step = calibSteps.FirstOrDefault(x => x.CommandFormat.IsNPointCommand && x.CommandFormat.P == (i + 1).ToString());
                // If R doesn't parse, TryParse leaves robotR at 0, so a missing or malformed
                // rotation shows as 0 rather than failing.
                double.TryParse(step.ReceivedCommand.R, out var robotR);
                nPointPairs.Add(new NPointPair
                {
                    StepName = TranslateHelper.Translate("Atom.Calibration.Translate", true) + step.CommandFormat.P,
                    ImageX = imageX,
                    ImageY = imageY,
                    RobotX = robotX,
                    RobotY = robotY,
                    RobotR = robotR
                });
            }

            // Rotation rows are numbered from 1 in the order the steps appear. They take their
            // image point from the step itself and their robot X, Y and R from the received
            // command, each defaulting to 0 if it doesn't parse.
            var rotateSteps = calibSteps.Where(x => x.IsNPointRotateStep);
            var j = 1;
            foreach (var item in rotateSteps)
            {
                double.TryParse(item.ReceivedCommand.X, out double x);
                double.TryParse(item.ReceivedCommand.Y, out double y);
                double.TryParse(item.ReceivedCommand.R, out double r);
                nPointPairs.Add(new NPointPair
                {
                    StepName =string.Format("{0}{1}", TranslateHelper.Translate("Atom.Calibration.Rotate", true), j++),
                    ImageX = item.X,
                    ImageY = item.Y,
                    RobotX = x,
                    RobotY = y,
                    RobotR = r
                });
            }
            return nPointPairs;
        }

        /// <summary>
        /// Builds the sub-stand display list from its calibration points alone. Rows are named by
        /// position from 1, and robotRs must hold at least NumPoints values, because entry i is the
        /// rotation for point i.
        /// </summary>
        public IList<NPointPair> GetSubNPointPairs(IList<ICalibStep> calibSteps, ICalibData calibData, IMainCameraStand mainCameraStand, IList<double> robotRs)
        {
            var nPointPairs = new ObservableCollection<NPointPair>();
            var nPointData = calibData.NPoint as NPointData;
            for (var i = 0; i < nPointData.Tool.Calibration.NumPoints; i++)
            {
                nPointData.Tool.Calibration.GetUncalibratedPoint(i, out var imageX, out var imageY);
                nPointData.Tool.Calibration.GetRawCalibratedPoint(i, out var robotX, out var robotY);
                nPointPairs.Add(new NPointPair
                {
                    StepName = string.Format("{0}{1}", TranslateHelper.Translate("Atom.Calibration.Translate", true), i+1),
                    ImageX = imageX,
                    ImageY = imageY,
                    RobotX = robotX,
                    RobotY = robotY,
                    RobotR = robotRs[i]
                });
            }
            return nPointPairs;
        }

        /// <summary>
        /// Opens the shared tool block editor on a copy of the stand's calibration tool block:
        /// either loaded from its saved .evrinex file or deep-copied from memory. This method does
        /// not write edits back, and the copy is disposed once ShowWindow returns and the editor is
        /// detached.
        /// </summary>
        public void ShowAdvancedCalibDataWindow(ICalibManager calibManager, ICameraStand cameraStand)
        {
            var interopService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            var toolBlock = LoadCalibToolBlock((calibManager as CalibManager).Atom, cameraStand as CameraStand);
            ToolBlockEditorContainer.InstanceUsedByAtomCalculation.EditorControl.Subject = toolBlock;
            interopService.ToolBlockEditor = ToolBlockEditorContainer.InstanceUsedByAtomCalculation.EditorControl;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.HMIToolBlockEditor_Calculation);
            ToolBlockEditorContainer.InstanceUsedByAtomCalculation.EditorControl.Subject = null;
            interopService.ToolBlockEditor = null;
            toolBlock.Dispose();
        }

        /// <summary>
        /// Prefers the saved file over the in-memory tool block. Only when the stand has no
        /// .evrinex file yet is the in-memory ToolBlock deep-copied, so either way the caller gets
        /// an object independent of the stand's live data.
        /// </summary>
        private CogToolBlock LoadCalibToolBlock(IAtom atom, CameraStand cameraStand)
        {
            var fpService = ServiceManager.Instance.GetService<IZalnovioService>();
            var cogService = ServiceManager.Instance.GetService<ICogService>();
            var calibFolder = Path.Combine(fpService.ZalnovioFolder, CALIB_FILE_FOLDER);
            // Creating the folder here means a first call leaves an empty calibration folder even
            // when no file is read.
            if (!Directory.Exists(calibFolder))
            {
                Directory.CreateDirectory(calibFolder);
            }
            var calibFileName = cameraStand.CalibFileFullName + ".evrinex";
            var filePath = Path.Combine(calibFolder, calibFileName);
            if (!File.Exists(filePath))
            {
                return CogSerializerHelper.DeepCopyObject((cameraStand.CalibrationData as CalibData).ToolBlock) as CogToolBlock;
            }
            return CogSerializerHelper.LoadObjectFromFile(filePath) as CogToolBlock;
        }

        /// <summary>
        /// Null maps to null. The four VP image kinds listed are wrapped directly, and any other
        /// kind throws.
        /// </summary>
        public IICogImage VPImageToICogImage(IVPImage image)
        {
            if (image == null)
            {
                return null;
            }
            var imageService = ServiceManager.Instance.GetService<IImageService>();
            switch (image)
            {
                case VPImage8Gray _:
                case VPImage24Color _:
                case VPImage16Gray _:
                case VPImage16Range _:
                    return new ICogImageContainer(image);
            }
            throw new Exception("Cannot convert VPImage32Color to ICogImage");
        }

        /// <summary>
        /// Builds an image record with two subrecords: result graphics, marked Result, and ROI
        /// graphics, marked Diagnostic in an interactive collection. Only VPLabel, VPPoint and
        /// VPRectAffine shapes are converted; other geometry types are skipped without error. Both
        /// geometry lists must be non-null, because each is enumerated.
        /// </summary>
        public IICogRecord CreateCogRecord(string recordName, IVPImage vpImage, string resultRecordName, List<VPGeometry> resultGeometry, string roiRecordName, List<VPGeometry> roiGeometry)
        {
            var imageRecord = new CogRecord(recordName, typeof(ICogImage), CogRecordUsageConstants.Result, true, null, "");
            // vpImage goes through VPImageToICogImage, so a null image makes .Control throw, and
            // an unsupported image kind throws the conversion exception.
            imageRecord.Content = VPImageToICogImage(vpImage).Control as ICogImage;
            var graphics = new CogGraphicCollection();
            foreach (var vpGeometry in resultGeometry)
            {
                switch (vpGeometry)
                {
                    case VPLabel label:
                        graphics.Add(VPLabelToCogLabel(label));
                        continue;
                    case VPPoint point:
                        graphics.Add(VPPointToCogPoint(point));
                        continue;
                    case VPRectAffine rectAffine:
                        graphics.Add(VPRectAffineToCogRectAffine(rectAffine));
                        continue;
                    default:
                        continue;
                }
            }

            var interactiveGraphics = new CogGraphicInteractiveCollection();
            foreach (var vpGeometry in roiGeometry)
            {
                switch (vpGeometry)
                {
                    case VPLabel label:
                        interactiveGraphics.Add(VPLabelToCogLabel(label));
                        continue;
                    case VPPoint point:
                        interactiveGraphics.Add(VPPointToCogPoint(point));
                        continue;
                    case VPRectAffine rectAffine:
                        interactiveGraphics.Add(VPRectAffineToCogRectAffine(rectAffine));
                        continue;
                    default:
                        continue;
                }
            }

            var resultRecord = new CogRecord(resultRecordName, typeof(CogGraphicCollection), CogRecordUsageConstants.Result, true, graphics, "");
            var roiRecord = new CogRecord(roiRecordName, typeof(CogGraphicInteractiveCollection), CogRecordUsageConstants.Diagnostic, true, interactiveGraphics, "");

            // Subrecord order is fixed: result graphics first, then the ROI record.
            imageRecord.SubRecords.Add(resultRecord);
            imageRecord.SubRecords.Add(roiRecord);

            return new ICogRecordContainer(imageRecord);
        }

        public IICogRecord CreateCogRecord(IVPRecord record)
        {
            return new ICogRecordContainer(record as VPRecord);
        }

        /// <summary>
        /// Reads the linear part and translation of a VisionPro 2D transform. The middle two matrix
        /// elements are passed to VPTransform in swapped order: element0, element2, element1,
        /// element3.
        /// </summary>
        public static VPTransform CogTransform2DLinearToVPTransform(CogTransform2DLinear cogTransform)
        {
            cogTransform.GetMatrixElementsTranslation(out double element0, out double element1, out double element2, out double element3, out double translationX, out double translationY);
            return new VPTransform(element0, element2, element1, element3, translationX, translationY);
        }

        public Type GetImageType()
        {
            return typeof(ICogImage);
        }

        public Type GetRecordType()
        {
            return typeof(ICogRecord);
        }

        public Type GetCogImage16RangeType()
        {
            return typeof(CogImage16Range);
        }

        public object CreateCalibrationNavigateManagerViewModel(ICalibManager calibManager)
        {
            return new CogCalibrationNavigateManagerViewModel(calibManager as CalibManager);
        }

        /// <summary>
        /// Clears all calibration from an image. It sets an identity pixel-from-root transform with
        /// selected space "@" and an empty coordinate space tree, and does the same for the 3D
        /// transform and tree on range images. Any exception, such as a null Control, is swallowed
        /// and leaves the image partly reset.
        /// </summary>
        public void ResetICogImage(IICogImage image)
        {
            try
            {
                var cogImage = image.Control as ICogImage;
                cogImage.PixelFromRootTransform = new CogTransform2DLinear();
                cogImage.SelectedSpaceName = "@";
                cogImage.CoordinateSpaceTree = new CogCoordinateSpaceTree();
                if (cogImage is CogImage16Range rangeImage)
                {
                    rangeImage.PixelFromRootTransform3D = new Cog3DTransformLinear();
                    rangeImage.CoordinateSpaceTree3D = new Cog3DCoordinateSpaceTree();
                }
            }
            catch
            {
            }
        }

        public string GetConfigFileExtension()
        {
            return ".cogcalib";
        }

        /// <summary>
        /// Builds a plus-shaped marker that can be selected but not moved. The space name "Pixel"
        /// maps to VisionPro's "#" pixel space, and any other name is passed through unchanged.
        /// </summary>
        private CogPointMarker VPPointToCogPoint(VPPoint point)
        {
            return new CogPointMarker()
            {
                GraphicType = CogPointMarkerGraphicTypeConstants.PlusLine,
                X = point.X,
                Y = point.Y,
                SelectedSpaceName = point.SpaceName == "Pixel" ? "#" : point.SpaceName,
                Interactive = true,
                GraphicDOFEnable = CogPointMarkerDOFConstants.None
            };
        }

        private CogGraphicLabel VPLabelToCogLabel(VPLabel vpLabel)
        {
            var cogLabel = new CogGraphicLabel()
            {
                Text = vpLabel.Text,
            };
            // The font family is kept from the label's default font; only the size (12) and style
            // (bold) are replaced.
            cogLabel.Font = new System.Drawing.Font(cogLabel.Font.FontFamily.Name, 12, System.Drawing.FontStyle.Bold);
            cogLabel.GraphicDOFEnable = CogGraphicLabelDOFConstants.None;
            cogLabel.SelectedColor = CogColorConstants.Blue;
            cogLabel.TipText = vpLabel.Text;
            cogLabel.Interactive = true;
            cogLabel.X = vpLabel.X;
            cogLabel.Y = vpLabel.Y;
            // Converts degrees to radians, so 90 becomes π/2.
            cogLabel.Rotation = (vpLabel.Rotation / 180.0) * Math.PI;
            cogLabel.SelectedSpaceName = vpLabel.SpaceName == "Pixel" ? "#" : vpLabel.SpaceName;
            // The colour string must be "#AARRGGBB", or ArgbToBgr throws. See that method for the
            // byte reordering.
            cogLabel.Color = (CogColorConstants)ArgbToBgr(vpLabel.Color);
            return cogLabel;
        }

        /// <summary>
        /// Maps a VP affine rectangle with width and height as side lengths, and rotation and skew
        /// converted from degrees to radians (for example, 45 becomes π/4). The colour goes through
        /// ArgbToBgr, so a malformed colour string throws here.
        /// </summary>
        private CogRectangleAffine VPRectAffineToCogRectAffine(VPRectAffine vpRectAffine)
        {
            return new CogRectangleAffine()
            {
                GraphicDOFEnable = CogRectangleAffineDOFConstants.None,
                Color = (CogColorConstants)ArgbToBgr(vpRectAffine.Color),
                SelectedColor = CogColorConstants.Blue,
                Interactive = true,
                SelectedLineWidthInScreenPixels = 5,
                CenterX = vpRectAffine.CenterX,
                CenterY = vpRectAffine.CenterY,
                SideXLength = vpRectAffine.Width,
                SideYLength = vpRectAffine.Height,
                Rotation = (vpRectAffine.Rotation / 180.0) * Math.PI,
                Skew = (vpRectAffine.Skew / 180.0) * Math.PI,
                SelectedSpaceName = vpRectAffine.SpaceName == "Pixel" ? "#" : vpRectAffine.SpaceName
            };
        }

        public IPackingImageInstance CreatePackingImageInstance()
        {
            return new CogPackingImageInstance();
        }

        /// <summary>
        /// Finds the VisionPro tool named by a sub-tool path and edits it in a modal dialog that
        /// has its own Save button. FullID and FullName are split on '/' and walked in parallel:
        /// IDs find atoms, including inside group atoms, and names find tools inside tool blocks.
        /// On close, the user is asked whether to save.
        /// </summary>
        public void ShowCogToolEditor(SubToolInfo subTool)
        {
            bool isTool = subTool.Mode == SubToolMode.Tool && !string.IsNullOrWhiteSpace(subTool.ID);
           
            var page = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.MainPage;

            var ids = subTool.FullID.Split('/');
            var names = subTool.FullName.Split('/');
            IAtom atom = null;
            AtomToolBlock atomToolBlock = null;
            ICogTool cogTool = null;
            // Example: FullID "A/B" with FullName "Block/Caliper1". At i = 0, atom A is found;
            // because it is an AtomToolBlock, cogTool becomes its whole tool block. At i = 1, the
            // tool block branch picks Tools["Caliper1"] and sets atom to null. Any later segment
            // then walks nested CogToolBlocks by name.
            for (int i = 0; i < ids.Length; i++)
            {
                //在本流程步骤中查找
                if (i == 0)
                {
                    atom = page.Atoms.FirstOrDefault(x => x.Id == ids[0]);
                }
                else
                {
                    //在当前atom中查找
                    if (atom is IAtomGroup atomGroup)
                    {
                        // Group atoms are searched by ID in their own flow page, so each group
                        // level consumes one ID segment.
                        atom = (atomGroup.Setting as AtomSettingGroupModule).MyGroupFlowPage.Atoms.FirstOrDefault(x => x.Id == ids[i]);
                    }
                    else if (atom is AtomToolBlock toolBlockAtom)
                    {
                        atomToolBlock = atom as AtomToolBlock;
                        var tb = (atom.Setting as AtomToolBlockSetting).ToolBlockData.ToolBlock;
                        // If the name is not among the tool block's tools, cogTool keeps its
                        // previous value, the whole tool block. Atom is set to null in both cases,
                        // so later segments are resolved by tool name only.
                        if (tb.Tools.Contains(names[i]))
                        {
                            cogTool = tb.Tools[names[i]];
                        }
                        atom = null;
                    }
                    else
                    {
                        if (cogTool is CogToolBlock toolBlock && toolBlock.Tools.Contains(names[i]))
                        {
                            cogTool = toolBlock.Tools[names[i]];
                        }
                        else
                        {
                            // A missing nested tool stops the walk with cogTool null, which leads
                            // to the "cannot find" message below.
                            cogTool = null;
                            break;
                        }
                    }
                }

                // Checked after every step, so reaching an AtomToolBlock makes its entire tool
                // block the current tool until a later name narrows it down.
                if (atom is AtomToolBlock)
                {
                    atomToolBlock = atom as AtomToolBlock;
                   cogTool=  (atom.Setting as AtomToolBlockSetting).ToolBlockData.ToolBlock;
                }
            }

            if (cogTool == null)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Tips", true),
                 TranslateHelper.Translate("CannotFindCogTool", true) + ":" + "\r\n" + subTool.FullName,
                   DALMELIO.Core.Enums.MessageBoxButtonEnum.OK);
                return;
            }

            CogEditControlBaseV2 g;
            // Editors are cached per tool type, so the reflection lookup, assembly load and
            // toolbar setup run once per type. Later dialogs reuse the same control instance.
            if (!_cogToolEditorDic.TryGetValue(cogTool.GetType(), out g))
            {
                // The editor type comes from the tool class's EditorAttribute, whose first
                // constructor argument is either a "TypeName, AssemblyName" string or a Type. A
                // Type is converted to the same string form so both cases split the same way.
                var aa = cogTool.GetType().CustomAttributes.FirstOrDefault(x => x.AttributeType == typeof(System.ComponentModel.EditorAttribute)).ConstructorArguments[0].Value;
                string value = aa as string;
                if (value == null && aa is Type)
                {
                    value = (aa as Type).FullName + "," + (aa as Type).Assembly.GetName().Name;
                }
                var c = value.Split(',');
                var typeName = c[0].Trim();
                var assemblyName = c[1].Trim();
                var asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == assemblyName);
                if (asm == null)
                {
                    // If the editor assembly isn't loaded yet, it is loaded from the
                    // ReferencedAssemblies folder under the VPRO_ROOT environment variable.
                    asm = Assembly.LoadFile(Environment.GetEnvironmentVariable("VPRO_ROOT") + "\\ReferencedAssemblies\\" + assemblyName + ".dll");
                }
                g = Activator.CreateInstance(asm.GetType(typeName)) as CogEditControlBaseV2;
                g.Dock = DockStyle.Fill;
                g.AutoSize = false;
                _cogToolEditorDic[cogTool.GetType()] = g;
                InitCogToolEditor(g);
            }

            // DeclaredOnly limits the search to a Subject property declared on the editor's own
            // class. If none is found, the editor is shown without a subject.
            var subjectProperty = g.GetType().GetProperty("Subject", BindingFlags.DeclaredOnly |
                             BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (subjectProperty != null)
            {
                subjectProperty.SetValue(g, cogTool);
            }

            var form = new System.Windows.Forms.Form();

            // The dialog is made topmost only when the interop service reports
            // IsResponsePopupWindow.
            if (ServiceManager.Instance.GetService<IRealTimeInteropService>().IsResponsePopupWindow)
            {
                form.TopMost = true;
            }

            Button btnSave = new Button();
            Panel panelButton= new Panel();
            panelButton.Dock = DockStyle.Top;
            panelButton.Height = 30;
            btnSave.Text = TranslateHelper.Translate("Save", true);
            btnSave.Width = 60;
            btnSave.Height = 26;
            btnSave.Top = 2;
            btnSave.Left = 0;
            // Saving from the button is possible only when the path went through an AtomToolBlock.
            // A tool reached any other way gets a message instead.
            btnSave.Click += (s, e) =>
            {
                if (atomToolBlock != null)
                {
                 
                    SaveCogToolBlock(atomToolBlock);
                }
                else
                {
                    ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Tips", true),
                  TranslateHelper.Translate("OnlyAtomToolBlockCanSave", true),
                    DALMELIO.Core.Enums.MessageBoxButtonEnum.OK);

                    return;
                }
            };
            panelButton.Controls.Add(btnSave);

            form.MinimizeBox = false;
            // The Tag carries the atom tool block to Form_FormClosing, which has no other way to
            // reach it.
            form.Tag = atomToolBlock;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.Size = new System.Drawing.Size(1000, 650);
            form.AutoScaleDimensions = new SizeF(96F, 96F);
            form.AutoScaleMode = AutoScaleMode.Dpi;
            form.AutoSize = true;
            // WinForms docks controls in reverse z-order, so the later-added Top panel takes its
            // 30 pixels first, and the Fill editor gets the remaining space.
            form.Controls.Add(g);
            form.Controls.Add(panelButton);
        
            form.Text = subTool.FullName;
            form.FormClosing += Form_FormClosing;
            form.ShowDialog();
            // Detaching the cached editor from the finished form keeps it usable as a child of the
            // next dialog.
            form.Controls.Clear();
            g.Parent = null;

            try
            {
                // Clearing Subject releases the tool from the cached editor. A failure is logged
                // under the tool's type name rather than thrown.
                subjectProperty.SetValue(g, null);
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.FlowConfig, "EditSubTool", cogTool.GetType().Name, "", ex.ToString());
            }
        }

        /// <summary>
        /// Asks on close whether to save the atom's tool block, showing its display name and target
        /// file path. Cancel keeps the dialog open, Yes saves and closes, and No closes without
        /// saving. The path is the tool block's FullPath, or the setting's default evrinex path
        /// when FullPath is blank.
        /// </summary>
        private void Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            var form = sender as System.Windows.Forms.Form;
            var atomToolBlock = form.Tag as AtomToolBlock;
            var atomToolBlockSetting = atomToolBlock?.Setting as AtomToolBlockSetting;
            string filePath = atomToolBlockSetting.ToolBlockData.FullPath;
            if (string.IsNullOrWhiteSpace(filePath))
            {
                filePath = atomToolBlockSetting.GetEvrinexFilePath();
            }

            var result = ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Tips", true),
                TranslateHelper.Translate("Atom.SaveImage.SaveOK", true)
                + ":" + "\r\n\r\n"
                +TranslateHelper.Translate("SubTool.ToolName", true) +": "+ atomToolBlock.DisplayName + "\r\n\r\n"
                 + TranslateHelper.Translate("SubTool.FilePath", true) + ": " + filePath,
                 DALMELIO.Core.Enums.MessageBoxButtonEnum.YesNoCancel);

            if(result== DALMELIO.Core.Enums.MessageBoxResultExtend.Cancel)
            {
                e.Cancel = true;
                return;
            }

            // Unsubscribing before a possible save means closing proceeds without being asked
            // again.
            form.FormClosing -= this.Form_FormClosing;
            if (result == DALMELIO.Core.Enums.MessageBoxResultExtend.Yes)
            {
                SaveCogToolBlock(atomToolBlock);
            }
        }

        /// <summary>
        /// Saves an atom tool block's tool block to its evrinex file inside the wizard's action,
        /// then reports the outcome. The action sets saveResult and saveErrorMsg, which are read
        /// after Startup returns. A null atom or tool block, or an exception, leaves saveResult
        /// false.
        /// </summary>
        private void SaveCogToolBlock(AtomToolBlock atomToolBlock)
        {
            // Nothing is saved while the Zalnovio service reports SaveValid as false. Only an
            // error box is shown.
            if (!ServiceManager.Instance.GetService<IZalnovioService>().SaveValid)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Error", true),
             TranslateHelper.Translate("SaveToolBlock.EVRINEXSaveInValid", true),
               DALMELIO.Core.Enums.MessageBoxButtonEnum.Error);
                return;
            }
            var operationLogService = ServiceManager.Instance.GetService<DALMELIO.Core.ILoggerService>();
            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();

            bool saveResult = false;
            string saveErrorMsg = "";
            wizardManager.Startup("Starting", TranslateHelper.Translate("Evrinex.Saving", true) ?? "", () =>
            {
                try
                {
                    if (atomToolBlock != null && (atomToolBlock.Setting as AtomToolBlockSetting).ToolBlockData.ToolBlock != null)
                    {
                        var pageModel = atomToolBlock.Setting as AtomToolBlockSetting;

                        var filePath = pageModel.ToolBlockData.FullPath;
                        // A blank FullPath falls back to the setting's default evrinex path, the
                        // same rule Form_FormClosing uses for the path it shows.
                        if (string.IsNullOrWhiteSpace(filePath))
                        {
                            filePath = pageModel.GetEvrinexFilePath();
                        }

                        bool ret= pageModel.SaveEvrinex(filePath, pageModel.ToolBlockData.ToolBlock, false, out string errorMsg);

                        if (!ret)
                        {
                            saveResult = false;
                            saveErrorMsg = errorMsg;
                        }
                        else
                        {
                            // The operation log records FullPath, not the fallback path used for
                            // the save, so the logged path is empty when the fallback applied.
                            operationLogService.OperationLog.WriteOperationLog(TranslateHelper.Translate("HMIToolBlockEditor", true),
                                   TranslateHelper.Translate("SaveToolBlock", true), pageModel.ToolBlockData.FullPath);
                            saveResult = true;
                        }

                        // The attach-file flag is cleared even when SaveEvrinex reports failure.
                        atomToolBlock.NeedSaveAttachFile = false;

                    }
                }
                catch (Exception ex)
                {
                    // An exception is shown under its own error code. saveResult stays false and
                    // saveErrorMsg stays empty, so the error path below also runs, with an empty
                    // message.
                    RunningLog.ShowError("0x00430071", GetType().Name, ex.ToString());
                }
                finally
                {
                    // The wizard is closed in every case, including when nothing was saved.
                    wizardManager.Close();
                }
            }, double.NaN, WizardButtonEnum.Abort, true);


            if (saveResult)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Evrinex.SavingSuccess.Title", true),
                    TranslateHelper.Translate("Evrinex.SavingSuccess", true),
               DALMELIO.Core.Enums.MessageBoxButtonEnum.OK);
            }
            else
            {
                RunningLog.ShowError("0x00430071", GetType().Name, saveErrorMsg);
            }
        }

        /// <summary>
        /// Holds one editor control per VisionPro tool type for the lifetime of this service.
        /// Entries are never removed, so each control is reused by every later ShowCogToolEditor
        /// call for that type.
        /// </summary>
        Dictionary<Type, CogEditControlBaseV2> _cogToolEditorDic = new Dictionary<Type, CogEditControlBaseV2>();

        /// <summary>
        /// Sets white background and black text on the editor and hides the toolbar buttons held in
        /// its non-public fields tbbLoop, tbbOpen, tbbSave and tbbReset. A field that is missing,
        /// or not a ToolBarButton, is skipped, so editors without some of these fields still work.
        /// </summary>
        private void InitCogToolEditor(CogEditControlBaseV2 editor)
        {
            if (editor == null)
            {
                return;
            }

            editor.BackColor = System.Drawing.Color.White;
            editor.ForeColor = System.Drawing.Color.Black;
            var field = editor.GetType().GetField("tbbLoop", BindingFlags.Instance | BindingFlags.NonPublic);
            var value = field?.GetValue(editor) as ToolBarButton;
            if (value != null)
            {
                value.Visible = false;
            }

            field = editor.GetType().GetField("tbbOpen", BindingFlags.Instance | BindingFlags.NonPublic);
            value = field?.GetValue(editor) as ToolBarButton;
            if (value != null)
            {
                value.Visible = false;
            }

            field = editor.GetType().GetField("tbbSave", BindingFlags.Instance | BindingFlags.NonPublic);
            value = field?.GetValue(editor) as ToolBarButton;
            if (value != null)
            {
                value.Visible = false;
            }

            field = editor.GetType().GetField("tbbReset", BindingFlags.Instance | BindingFlags.NonPublic);
            value = field?.GetValue(editor) as ToolBarButton;
            if (value != null)
            {
                value.Visible = false;
            }
        }

        /// <summary>
        /// Converts "#AARRGGBB" into an int with red in the low byte, green next and blue above,
        /// which is the layout cast to CogColorConstants. Alpha is parsed but does not appear in
        /// the result. For example, "#FF112233" gives r = 0x11, g = 0x22, b = 0x33 and returns
        /// 0x332211.
        /// </summary>
        private int ArgbToBgr(string argb)
        {
            // Accepts only a '#' followed by exactly eight characters. Non-hex characters pass
            // this check but make Convert.ToInt32 throw a FormatException.
            if (string.IsNullOrEmpty(argb) || argb[0] != '#' || argb.Length != 9)
            {
                throw new ArgumentException("Invalid color format. Expected format is #AARRGGBB.");
            }

            argb = argb.Substring(1);
            int a = Convert.ToInt32(argb.Substring(0, 2), 16);
            int r = Convert.ToInt32(argb.Substring(2, 2), 16);
            int g = Convert.ToInt32(argb.Substring(4, 2), 16);
            int b = Convert.ToInt32(argb.Substring(6, 2), 16);

            return (b << 16) | (g << 8) | r;
        }
        #endregion
    }
}
