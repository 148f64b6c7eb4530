/*
 * Models one camera's part in a hand-eye calibration: its camera settings, its stand pose, the
 * calibration data built for it, and a table of result rows, all round-tripped through XML. Snap
 * gets an image from a live camera, an input reference or a zipped calibration file, chosen by the
 * manager's image source mode, and turns color images into 8-bit gray. Execute feeds that image
 * and the command to the subclass's Calibrate. UpdateCalibResults rebuilds the result rows from
 * the checkerboard and N-point transforms while keeping earlier limits, then raises ResultChanged.
 * The calibration service is looked up on every use from the manager's VisionLibMode, so the
 * manager must be set before anything else.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using OpenCvSharp;

using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;

using DALMELIO.Core.HandEye;
using Device = DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.DB;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    /// <summary>
    /// Abstract base for a calibration camera stand. A subclass supplies Name, Type, the Calibrate
    /// step and the origin data used by GetDeviationAnalysisData, and can override Snap,
    /// Initialize, Serialize, Deserialize and ClearCalibData.
    /// </summary>
    public abstract class CameraStand : ISerialize, ICameraStand
    {
        #region 常量定义

        /// <summary>
        /// Element and attribute names of the stored XML. Serialize writes and Deserialize reads
        /// the same names, so renaming one makes saved stands load with defaults, or fail for
        /// Results and ImageSource.
        /// </summary>
        public const string SegCameraStand     = "CameraStand";
        public const string SegIndex           = "Index";
        public const string SegId              = "Id";
        public const string SegCameraId        = "CameraID";
        public const string SegCalibrationData = "CalibrationData";
        public const string SegCalibrationTool = "CalibrationTool";
        public const string SegResults         = "Results";
        public const string SegResultItem      = "ResultItem";
        public const string SegImageSource     = "ImageSource";
        public const string SegExposure        = "Exposure";
        public const string SegGain            = "Gain";
        public const string SegStandX          = "StandX";
        public const string SegStandY          = "StandY";
        public const string SegStandR          = "StandR";
        public const string SegManualStandX    = "ManualStandX";
        public const string SegManualStandY    = "ManualStandY";
        public const string SegManualStandR    = "ManualStandR";
        public const string SegCalibFileName   = "CalibFileName";
        /// <summary>
        /// Set first in both constructors, since CalibrationService and Manager read it and the
        /// constructors call them next.
        /// </summary>
        private CalibManager _manager;
        /// <summary>
        /// Created in the id constructor and recreated by every Deserialize, so a reference taken
        /// from CalibrationData before loading points at the replaced object.
        /// </summary>
        protected ICalibData    _calibrationData;
        protected ICalibProcessor _calibProcessor;
        /// <summary>
        /// Written by Snap and at the end of Execute; exposed as LastCommand.
        /// </summary>
        protected ICalibCommand _lastCommand;

        /// <summary>
        /// Created from the setting for the service's image type. Serialize and Deserialize cast it
        /// to RefItemBase, so CreateRefItem has to return that type.
        /// </summary>
        private IRefItem _imageSource;

        #endregion

        #region 构造函数

        private AtomHandEyeSetting _setting;
        /// <summary>
        /// Builds a new stand. The checkerboard flag comes from the stand itself when it is the
        /// main stand, otherwise from Manager.MainCameraStand, so the manager's main stand has to
        /// exist before any other stand is built this way.
        /// </summary>
        public CameraStand(string id, int index, CalibManager manager, AtomHandEyeSetting inputSetting)
        {
            _manager = manager;
            Id       = id;
            Index    = index;

            _setting = inputSetting;
            _imageSource = inputSetting.CreateRefItem(CalibrationService.GetImageType());
            _calibProcessor = CalibrationService.CreateCalibProcessor();
            _calibrationData   = CalibrationService.CreateCalibData();

            // 主相机输入无畸变标定板
            // 其他相机输入NPoint标定结果
            if(this is IMainCameraStand)
                _calibrationData.SetNeedCheckerboard((this as IMainCameraStand).NeedDistortionCorrection);
            else
                _calibrationData.SetNeedCheckerboard(Manager.MainCameraStand.NeedDistortionCorrection);

            // Name is abstract, so this calls the subclass override before the subclass
            // constructor body has run.
            CalibFileName = Name;

            Initialize();   
        }

        /// <summary>
        /// Builds a stand from saved XML. Calibration data is not created here because Deserialize
        /// creates it. Initialize runs first and so sees only default property values, and no
        /// checkerboard flag is set on this path.
        /// </summary>
        public CameraStand(XElement xml, CalibManager manager, AtomHandEyeSetting inputSetting)
        {
            _manager = manager;
            _setting = inputSetting;
            _imageSource = inputSetting.CreateRefItem(CalibrationService.GetImageType());
            _calibProcessor = CalibrationService.CreateCalibProcessor();
            Initialize();
            Deserialize(xml);
        }

        /// <summary>
        /// 实现一些共获底层逻辑
        /// </summary>
        public IHandEyeCalibrationService CalibrationService 
        {
            // Resolved on each access rather than cached, so a change of VisionLibMode affects
            // later calls, while data already created by the other service stays as it is.
            get
            {
                if (_manager.VisionLibMode == VisionLibMode.VPAlgorithmService)
                    return ServiceManager.Instance.GetService<IVPAlgorithmService>();
                else
                    return ServiceManager.Instance.GetService<ICogService>();
            }
        }

        #endregion

        #region 属性

        /// <summary>
        /// Set only by the id constructor and by Deserialize, where a missing attribute gives null.
        /// </summary>
        public string Id
        {
            get;
            private set;
        }

        /// <summary>
        /// Written by the id constructor and by Deserialize; a missing attribute gives 0.
        /// </summary>
        public int Index
        {
            get;
            set;
        }

        public string CameraId
        {
            get;
            set;
        }

        public ICalibData CalibrationData => _calibrationData;

        /// <summary>
        /// These defaults hold only for stands built with an id; Deserialize uses 0.0 when the
        /// attribute is missing.
        /// </summary>
        public double Exposure { get; set; } = 30;

        public double Gain { get; set; } = 1;

        /// <summary>
        /// Both forward to the current calibration data, so they follow the object that Deserialize
        /// swaps in.
        /// </summary>
        public INPointData NPoint => CalibrationData.NPoint;

        public ICheckerboardData Checkerboard => CalibrationData.Checkerboard;

        public ICalibCommand LastCommand => _lastCommand;

        /// <summary>
        /// UpdateCalibResults replaces this collection with a new one instead of editing it, so a
        /// listener bound to the old collection's change events misses the update and should use
        /// ResultChanged. Deserialize instead clears and refills it in place.
        /// </summary>
        ObservableCollection<ICalibResultItem> _results = new ObservableCollection<ICalibResultItem>();
        public ObservableCollection<ICalibResultItem> Results => _results;

        public double Score { get; set; }

        public IRefItem ImageSource
        {
            get { return _imageSource; }
            private set
            {
                _imageSource = value;

            }
        }

        public CalibManager Manager => this._manager;

        public AtomHandEyeSetting Setting => _setting;

        private double _manualStandX = 0;
        /// <summary>
        /// A change copies the value into StandX, but setting the same value again returns early
        /// and leaves StandX alone. For example, moving ManualStandX from 0 to 5 sets StandX to 5;
        /// if Snap then reads 7 from a file, setting ManualStandX to 5 again keeps StandX at 7.
        /// </summary>
        public double ManualStandX
        {
            get => _manualStandX;
            set
            {
                if (_manualStandX == value)
                    return;
                _manualStandX = value;
                StandX = value;
            }
        }
        private double _manualStandY = 0;
        /// <summary>
        /// Same rule as ManualStandX, applied to StandY.
        /// </summary>
        public double ManualStandY
        {
            get => _manualStandY;
            set
            {
                if (_manualStandY == value)
                    return;
                _manualStandY = value;
                StandY = value;
            }
        }
        private double _manualStandR = 0;
        /// <summary>
        /// Same rule as ManualStandX, applied to StandR.
        /// </summary>
        public double ManualStandR
        {
            get => _manualStandR;
            set
            {
                if (_manualStandR == value)
                    return;
                _manualStandR = value;
                StandR = value;
            }
        }

        /// <summary>
        /// The stand pose, written by the manual setters, by Deserialize, and by Snap in file mode
        /// from the stored command.
        /// </summary>
        public double StandX { get; set; }
        public double StandY { get; set; }
        public double StandR { get; set; }

        public string CalibFileName { get; set; }
        /// <summary>
        /// Joins, with underscores, the part of the atom's display name before the first
        /// underscore, then CalibFileName, then Name. For example, a display name "Glue_3",
        /// CalibFileName "Stand1" and Name "Main" give "Glue_Stand1_Main".
        /// </summary>
        public string CalibFileFullName
        {
            get
            {
                if (this is MainCameraStand)
                    Translate("Main");
                else
                    Translate("Sub");
                return this._manager.Atom.DisplayName.Split('_')[0] + "_" +
                    this.CalibFileName + "_" +
                    this.Name;
            }
        }
        /// <summary>
        /// Snap holds SnapLock in write mode for the whole acquisition, so concurrent Snap calls on
        /// the same stand run one after another.
        /// </summary>
        public ReaderWriterLockSlim SnapLock = new ReaderWriterLockSlim();
        public ReaderWriterLockSlim CalculateLock = new ReaderWriterLockSlim();
        #endregion

        public abstract string Name { get; }
        public abstract string Type { get; }

        #region 序列化与反序列化

        /// <summary>
        /// Writes the settings and stand pose as attributes. The calibration data, wrapped in a
        /// CalibrationData element, then the result rows, then the image source reference follow as
        /// child elements; Deserialize expects this layout.
        /// </summary>
        public virtual XElement Serialize()
        {
            XElement xml = new XElement(SegCameraStand);
            xml.SetAttributeValue(SegId, Id);
            xml.SetAttributeValue(SegIndex, Index);
            xml.SetAttributeValue(SegCameraId, CameraId);
            xml.SetAttributeValue(SegExposure, Exposure);
            xml.SetAttributeValue(SegGain, Gain);
            
            xml.SetAttributeValue(SegStandX, StandX);
            xml.SetAttributeValue(SegStandY, StandY);
            xml.SetAttributeValue(SegStandR, StandR);

            xml.SetAttributeValue(SegManualStandX, ManualStandX);
            xml.SetAttributeValue(SegManualStandY, ManualStandY);
            xml.SetAttributeValue(SegManualStandR, ManualStandR);

            xml.SetAttributeValue(SegCalibFileName, CalibFileName);
            xml.Add(new XElement(SegCalibrationData, CalibrationData.Serialize()));

            XElement results = new XElement(SegResults);
            foreach (ICalibResultItem item in _results)
                results.Add(item.Serialize());
            xml.Add(results);

            // ImageSource
            xml.Add(new XElement(SegImageSource, (_imageSource as RefItemBase).Serialize()));

            return xml;
        }

        /// <summary>
        /// Missing attributes fall back to the given defaults. The Results and ImageSource elements
        /// must be present, since without them a null is dereferenced.
        /// </summary>
        public virtual void Deserialize(XElement xml)
        {
            Id = XmlHelper.GetAttributeValue<string>(xml, SegId, null);
            Index = XmlHelper.GetAttributeValue(xml, SegIndex, 0);
            CameraId = XmlHelper.GetAttributeValue<string>(xml, SegCameraId, null);
            Exposure = XmlHelper.GetAttributeValue(xml, SegExposure, 0.0);
            Gain = XmlHelper.GetAttributeValue(xml, SegGain, 0.0);
            StandX = XmlHelper.GetAttributeValue(xml, SegStandX, 0.0);
            StandY = XmlHelper.GetAttributeValue(xml, SegStandY, 0.0);
            StandR = XmlHelper.GetAttributeValue(xml, SegStandR, 0.0);
            // When no manual value is stored, it defaults to the stand value just read. The fields
            // are set directly, since the setters would overwrite the stand values just read.
            _manualStandX = XmlHelper.GetAttributeValue(xml, SegManualStandX, StandX);
            _manualStandY = XmlHelper.GetAttributeValue(xml, SegManualStandY, StandY);
            _manualStandR = XmlHelper.GetAttributeValue(xml, SegManualStandR, StandR);
            CalibFileName = XmlHelper.GetAttributeValue<string>(xml, SegCalibFileName, null);
            // A blank or missing file name falls back to the stand's Name, as in the id
            // constructor.
            if (string.IsNullOrWhiteSpace(this.CalibFileName))
                this.CalibFileName = this.Name;

            // A fresh object from the current service on each load, so the stored data lands in an
            // object matching the active VisionLibMode.
            _calibrationData = CalibrationService.CreateCalibData();
            XElement calibToolXml = xml.Element(SegCalibrationData);
            // A CalibrationData wrapper holds the data as its first child element, while a
            // CalibrationTool element is read as the data itself. With neither element, the fresh
            // data stays empty.
            if (calibToolXml == null)
            {
                calibToolXml = xml.Element(SegCalibrationTool);
                if (calibToolXml != null)
                    _calibrationData.Deserialize(calibToolXml);
            }
            else
                _calibrationData.Deserialize(calibToolXml.FirstNode as XElement);
            

            // Rows are restored from XML as stored, without recomputation; a later
            // UpdateCalibResults replaces them.
            _results.Clear();
            foreach (XElement childXml in xml.Element(SegResults).Elements())
                _results.Add(new CalibResultItem(childXml));

            // ImageSource
            (_imageSource as RefItemBase).Deserialize(xml.Element(SegImageSource).Element("RefItem"));
        }

        #endregion

        /// <summary>
        /// Hook called by both constructors; on the XML path it runs before Deserialize.
        /// </summary>
        public virtual void Initialize()
        {
           
        }

        /// <summary>
        /// Returns the image, the command to pass on, and a flag that stops Execute; every path
        /// here returns false in the flag. The live camera is used when the mode is Camera or when
        /// no command is given, whatever the mode, so the file branch always has a command.
        /// </summary>
        public virtual (IVPImage, ICalibCommand, bool) Snap(ICalibCommand command = null)
        {
            SnapLock.EnterWriteLock();
            try
            {
                if (Manager.ImageSourceMode == CalibImageSourceMode.Camera || command == null)
                {
                    // Looks the device up by CameraId; anything that is not an ICamera ends in the
                    // exception below.
                    var device = ServiceManager.Instance.GetService<IDeviceService>()[CameraId];
                    if (device is ICamera camera)
                    {
                        // Waits with a timeout of 5 * 1000; a null or unsuccessful result returns
                        // a null image.
                        IImageData imageData = camera.Snap(5 * 1000);
                        if (imageData == null || !imageData.IsSuccess)
                        {
                            return (null, command, false);
                        }
                        else
                        {
                            var image8Bit = ConvertTo8GrayImage(ImageDataToIImage(imageData));
                            _lastCommand = command;
                            return (image8Bit, command, false);
                        }
                    }
                    else
                    {
                        // This throw is inside the try, so the catch below turns it into a null
                        // image and callers see no exception.
                        throw new Exception(Translate("CameraNotExist"));
                    }
                }
                else if (Manager.ImageSourceMode == CalibImageSourceMode.Input)
                {
                    // Input mode reads the image bound to the setting through the image source
                    // reference, then converts and clones it.
                    var image = CalibrationService.GetInputImage(_setting, _imageSource);
                    return (ConvertTo8GrayImage(image).Clone(false, VPImageSpaceTreeCloneMode.Full), command, false);
                      
                }
                else//文件
                {
                    // load image from file
                    string calibrationFilePath = Setting.GetReferencedData<string>(_manager.ZipFilePath);
                    // A path without a drive colon is taken as relative and is joined to the ZALNOVIO
                    // folder.
                    if (!calibrationFilePath.Contains(":"))
                    {
                        var service = ServiceManager.Instance.GetService<IZalnovioService>();
                        calibrationFilePath = service.ZalnovioFolder + "\\" + calibrationFilePath;
                    }

                    var imageService = ServiceManager.Instance.GetService<IImageService>();
                    // Finds the image stored for command.Command and also returns the command
                    // string stored with that image.
                    IBitmap bmp = imageService.LoadCalibBitmapFromZip(calibrationFilePath, command.Command, out var commandString);

                    if (bmp != null && bmp.Control != null)
                    {
                        // The stored command fills in the stand pose. A field that fails to parse
                        // as a double keeps the previous StandX, StandY or StandR.
                        CalibCommand returnCommand = new CalibCommand(commandString);
                        _lastCommand = returnCommand;
                        if (double.TryParse(_lastCommand.X, out var x))
                            StandX = x;
                        if (double.TryParse(_lastCommand.Y, out var y))
                            StandY = y;
                        if (double.TryParse(_lastCommand.R, out var r))
                            StandR = r;
                        // _lastCommand goes back to the incoming command while the stored command
                        // is returned, so Execute ends up recording the stored one.
                        _lastCommand = command;
                        var image = imageService.BitmapToVPImage(bmp);
                        return (ConvertTo8GrayImage(image), returnCommand, false);
                    }
                    else
                    {
                        return (null, command, false);
                    }
                }
            }
            catch
            {
                // Any failure, including a missing camera, yields a null image with the original
                // command.
                return (null, command, false);
            }
            finally
            {
                SnapLock.ExitWriteLock();
            }

        }

        /// <summary>
        /// 8-bit gray images pass through unchanged, and 24-bit and 32-bit color images are copied
        /// into an OpenCV Mat row by row and converted to gray. Any other type is returned as is.
        /// </summary>
        private IVPImage ConvertTo8GrayImage(IVPImage image)
        {
            if(image is VPImage8Gray)
            {
            }
            else if(image is VPImage24Color || image is VPImage32Color)
            {
                var color = image as VPImage;
                MatType type = MatType.CV_8UC3;
                ColorConversionCodes colorConvert = ColorConversionCodes.BGR2GRAY;
                if(color is VPImage32Color)
                {
                    type = MatType.CV_8UC4;
                    colorConvert = ColorConversionCodes.BGRA2GRAY;
                }
                // The Mat gets three or four 8-bit channels to match the source's pixel layout.
                Mat mat = new Mat(color.Height, color.Width, type);

                // Step1是Channels * Width，Stride是可能存在边界，比Step1大
                var realByteLength = Math.Min(color.Stride, mat.Step1());
                // Rows are copied one by one because the source stride can include padding. For a
                // 24-bit image 1001 pixels wide, Step1 is 3003, so a stride of 3004 is clipped to
                // 3003 bytes per row.
                for (int i = 0; i < color.Height; i++)
                {
                    unsafe
                    {
                        Buffer.MemoryCopy((IntPtr.Add(color.DataPtr, i * color.Stride)).ToPointer(), (IntPtr.Add(mat.Data, (int)(i * mat.Step1()))).ToPointer(), realByteLength, realByteLength);
                    }
                }
                // Converting in place leaves the Mat with one channel, so Step1 below is the gray
                // row length in bytes.
                OpenCvSharp.Cv2.CvtColor(mat, mat, colorConvert);
                VPImage8Gray image8Bit = new VPImage8Gray(mat.Width, mat.Height, (int)mat.Step1(), mat.Data);
                mat.Dispose();
                return image8Bit;
            }
            else
            {
                return image;
            }
            return image;
        }

        /// <summary>
        /// Control codes HNME, SC and EC skip acquisition and reach Calibrate with a null image.
        /// For any other command, a null image sets the InputImageIsNull message and Calibrate is
        /// not called. image and command are updated to what Snap returned, and _lastCommand is set
        /// afterwards in both cases.
        /// </summary>
        public void Execute(bool needIgnore, ref ICalibCommand command, ref IVPImage image, ref IVPRecord record, ref double x, ref double y, ref double imageX, ref double imageY, out string returnCommand, out string errorMessage)
        {
            returnCommand = string.Empty;
            errorMessage = string.Empty;

            (IVPImage, ICalibCommand, bool) snap = (null, command, false);
            if (command.Control != "HNME" &&
                command.Control != "SC" &&
                command.Control != "EC")
                snap = Snap(command);
            // Only an override of Snap can set this flag. It ends Execute before image, command
            // and _lastCommand change, leaving both outputs empty.
            if (snap.Item3)
                return;

            if (snap.Item1 is null && 
                command.Control != "HNME" &&
                command.Control != "SC" &&
                command.Control != "EC")
            {
                errorMessage = Translate("InputImageIsNull");
            }
            else
            {
                image = snap.Item1;
                command = snap.Item2;
                Calibrate(command, image, needIgnore, ref record, ref x, ref y, ref imageX, ref imageY,
                 out returnCommand, out errorMessage);
            }
            _lastCommand = command;
        }

        /// <summary>
        /// Implemented per stand type. It gets the acquired image, which is null for the control
        /// codes above, and reports its reply and any error through the out parameters.
        /// </summary>
        public abstract void Calibrate(ICalibCommand command, IVPImage image, bool needIgnore,
            ref IVPRecord record, ref double x, ref double y, ref double pixelX, ref double pixelY, out string returnCommand, out string errorMessage);

        /// <summary>
        /// Builds a new row list, copying Min and Max for each row from the old row with the same
        /// Property text so limits survive a recalculation. The match is on translated text, so
        /// after a language change the old limits are not found. Any exception leaves the old list
        /// in place and raises no event.
        /// </summary>
        public virtual void UpdateCalibResults()
        {
            var oldList = _results;
            try
            {
                bool calibrated = CalibrationData.Calibrated;
                ObservableCollection<ICalibResultItem> results = new ObservableCollection<ICalibResultItem>();

                // When the main stand needs distortion correction but this stand is not calibrated
                // yet, the old rows stay and no event is raised.
                if (!calibrated && Manager.MainCameraStand.NeedDistortionCorrection)
                {
                    return;
                }
                //↓能执行到下面表示主相机标定已经有锁定过来的数据

                // 这两个结果可通过生成时传入标定结果对象或者通过校正结果的生成来获取
                VPTransform chessToCamera = null;
                // chessToCamera stays null unless the main stand needs distortion correction,
                // which sends every checkerboard-based row below to the "-" branch.
                if (Manager.MainCameraStand.NeedDistortionCorrection)
                {
                    chessToCamera = Checkerboard.TransformToParent.Clone();
                }
                VPTransform npointToParent = NPoint.TransformToParent.Clone();

                ICalibResultItem item = null;
                ICalibResultItem lastResult = null;
                #region 标定板图像尺寸横坐标
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.ImageSizeX"), Tag = CalibResultConstants.ImageSizeX, NeedLimit = true, HasUnit = true, Unit = "pixel" };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                item.Value = NPoint.Image.Width.ToString();
                results.Add(item);
                #endregion
                #region 标定板图像尺寸纵坐标
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.ImageSizeY"), Tag = CalibResultConstants.ImageSizeY, NeedLimit = true, HasUnit = true, Unit = "pixel" };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                item.Value = NPoint.Image.Height.ToString();
                results.Add(item);
                #endregion
                #region 标定板横坐标映射
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.PixelSizeX"), Tag = CalibResultConstants.PixelSizeX, NeedLimit = true, HasUnit = true, Unit = "mm" };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                // chessToCamera is non-null only when distortion correction is on, so this test
                // comes down to chessToCamera being null. In that case the row gets "-" and is not
                // added to the list.
                if (chessToCamera == null ||
                    (Manager.MainCameraStand.CalibTargetMode == CalibTargetMode.NPoint  && 
                    !Manager.MainCameraStand.NeedDistortionCorrection))
                {
                    item.Value = "-";
                }
                else
                {
                    // Pixel size is the inverse of the checkerboard scale; a ScaleX of 20 gives
                    // "0.050".
                    item.Value = (1.0 / chessToCamera.ScaleX).ToString("F3");
                    results.Add(item);
                }
                #endregion
                #region 标定板纵坐标映射
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.PixelSizeY"), Tag = CalibResultConstants.PixelSizeY, NeedLimit = true, HasUnit = true, Unit = "mm" };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                if (chessToCamera == null ||
                    (Manager.MainCameraStand.CalibTargetMode == CalibTargetMode.NPoint  &&
                    !Manager.MainCameraStand.NeedDistortionCorrection))
                {
                    item.Value = "-";
                }
                else
                {
                    item.Value = (1.0 / chessToCamera.ScaleY).ToString("F3");
                    results.Add(item);
                }
                #endregion
                #region 像素长宽比
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.PixelAspectRatio"), Tag = CalibResultConstants.PixelAspectRatio, NeedLimit = true };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                if (chessToCamera == null ||
                    (Manager.MainCameraStand.CalibTargetMode == CalibTargetMode.NPoint  &&
                    !Manager.MainCameraStand.NeedDistortionCorrection))
                {
                    item.Value = "-";
                }
                else
                {
                    // Ratio of the two checkerboard scales; equal scales give "1.000".
                    item.Value = (chessToCamera.ScaleY / chessToCamera.ScaleX).ToString("F3");
                    results.Add(item);
                }
                #endregion
                #region 物理中心X
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.PhyCenterX"), Tag = CalibResultConstants.PhyCenterX, NeedLimit = true, HasUnit = true, Unit = "mm" };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                if (chessToCamera == null ||
                    (Manager.MainCameraStand.CalibTargetMode == CalibTargetMode.NPoint  &&
                    !Manager.MainCameraStand.NeedDistortionCorrection))
                {
                    item.Value = "-";
                }
                else
                {
                    // Taken from the first N-point target. With no targets, the row is still
                    // added, with no value set.
                    if (NPoint.TargetPoints.Count > 0)
                        item.Value = NPoint.TargetPoints[0].Item1.ToString("F3");
                    results.Add(item);
                }
                #endregion
                #region 物理中心Y
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.PhyCenterY"), Tag = CalibResultConstants.PhyCenterY, NeedLimit = true, HasUnit = true, Unit = "mm" };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                if (chessToCamera == null ||
                    (Manager.MainCameraStand.CalibTargetMode == CalibTargetMode.NPoint  &&
                    !Manager.MainCameraStand.NeedDistortionCorrection))
                {
                    item.Value = "-";
                }
                else
                {
                    if (NPoint.TargetPoints.Count > 0)
                        item.Value = NPoint.TargetPoints[0].Item2.ToString("F3");
                    results.Add(item);
                }
                #endregion
                #region 相机转角X
                // Rotation rows come from the N-point transform and are added whether or not
                // checkerboard data exists.
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.CameraRotationX"), Tag = CalibResultConstants.CameraRotationX, Value = npointToParent.RotationX.ToString("F3"), NeedLimit = true, HasUnit = true, Unit = "deg" };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                results.Add(item);
                #endregion
                #region 相机转角Y
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.CameraRotationY"), Tag = CalibResultConstants.CameraRotationY, Value = npointToParent.RotationY.ToString("F3"), NeedLimit = true, HasUnit = true, Unit = "deg" };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                results.Add(item);
                #endregion
                #region 视野X
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.FovX"), Tag = CalibResultConstants.FovX, NeedLimit = true, HasUnit = true, Unit = "mm" };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                if (chessToCamera == null ||
                    (Manager.MainCameraStand.CalibTargetMode == CalibTargetMode.NPoint  &&
                    !Manager.MainCameraStand.NeedDistortionCorrection))
                {
                    item.Value = "-";
                }
                else
                {
                    // Field of view is the checkerboard image size divided by the scale; 2448
                    // pixels at a ScaleX of 20 give "122.400".
                    item.Value = (Checkerboard.Image.Width / chessToCamera.ScaleX).ToString("F3");
                    results.Add(item);
                }
                #endregion
                #region 视野Y
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.FovY"), Tag = CalibResultConstants.FovY, NeedLimit = true, HasUnit = true, Unit = "mm" };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                if (chessToCamera == null ||
                    (Manager.MainCameraStand.CalibTargetMode == CalibTargetMode.NPoint  &&
                    !Manager.MainCameraStand.NeedDistortionCorrection))
                {
                    item.Value = "-";
                }
                else
                {
                    item.Value = (Checkerboard.Image.Height / chessToCamera.ScaleY).ToString("F3");
                    results.Add(item);
                }
                #endregion
                #region 畸变误差大小
                // The N-point RMS, shown under the camera RMS error label.
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.CameraRMSError"), Tag = CalibResultConstants.CameraRMSError, Value = NPoint.RMS.ToString("F3"), NeedLimit = true };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                results.Add(item);
                #endregion
                #region 机械手变换关系
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.MotionScalingX"), Tag = CalibResultConstants.MotionScalingX, Value = npointToParent.ScaleX.ToString("F3"), NeedLimit = true };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                results.Add(item);
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.MotionScalingY"), Tag = CalibResultConstants.MotionScalingY, Value = npointToParent.ScaleY.ToString("F3"), NeedLimit = true };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                results.Add(item);
                // Starts with limits of 0.99 to 1.01, which an earlier row's limits replace.
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.MotionAspect"), Tag = CalibResultConstants.MotionAspect, Value = (npointToParent.ScaleY / npointToParent.ScaleX).ToString("F3"), Min = 0.99, Max = 1.01, NeedLimit = true };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                results.Add(item);
                // Skew is RotationY minus RotationX; rotations of 90.2 and 90.0 give "0.200".
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.MotionSkew"), Tag = CalibResultConstants.MotionSkew, Value = (npointToParent.RotationY - npointToParent.RotationX).ToString("F3"), NeedLimit = true, HasUnit = true, Unit = "deg" };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                results.Add(item);
                // These two rows carry no limits and are not matched against old rows. Capability
                // reads "XY" when the main stand has no rotation steps, and trained steps add the
                // translation and rotation step counts.
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.MotionCapability"), Tag = CalibResultConstants.MotionCapability, Value = Manager.MainCameraStand.RotateStepCount == 0 ? "XY" : "XY+Rotation", NeedLimit = false };
                results.Add(item);
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.TrainedSteps"), Tag = CalibResultConstants.TrainedSteps, Value = (Manager.MainCameraStand.TranslateStepCount + Manager.MainCameraStand.RotateStepCount).ToString(), NeedLimit = false };
                results.Add(item);
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.CalPlatePitchX"), Tag = CalibResultConstants.CalPlatePitchX, NeedLimit = true, HasUnit = true, Unit = "mm" };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                if (chessToCamera == null ||
                    (Manager.MainCameraStand.CalibTargetMode == CalibTargetMode.NPoint  &&
                    !Manager.MainCameraStand.NeedDistortionCorrection))
                {
                    item.Value = "-";
                }
                else
                {
                    // Both pitch rows show the same checkerboard tile size.
                    item.Value = Manager.CheckerboardParameter.PhysicalTitleSize.ToString("F3");
                    results.Add(item);
                }
                item = new CalibResultItem() { Property = TranslateHelper.Translate("Atom.Calibration.CalPlatePitchY"), Tag = CalibResultConstants.CalPlatePitchY, NeedLimit = true, HasUnit = true, Unit = "mm" };
                lastResult = oldList.FirstOrDefault(x => x.Property == item.Property);
                if (lastResult != null)
                {
                    item.Min = lastResult.Min;
                    item.Max = lastResult.Max;
                }
                if (chessToCamera == null  ||
                    (Manager.MainCameraStand.CalibTargetMode == CalibTargetMode.NPoint  &&
                    !Manager.MainCameraStand.NeedDistortionCorrection))
                {
                    item.Value = "-";
                }
                else
                {
                    item.Value = Manager.CheckerboardParameter.PhysicalTitleSize.ToString("F3");
                    results.Add(item);
                }
                #endregion

                // The new collection replaces the old one only after every row is built, and only
                // then are listeners told.
                _results = results;
                ResultChanged?.Invoke(this, EventArgs.Empty);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 将识别参数更新到识别数据中，一般是识别算法参数变化时的数据同步；
        /// 数据同步共分为两步：1是自动识别生成数据，2是利用识别数据生成标定数据，这里是第二步
        /// </summary>
        public void UpdateCheckerboardParameterToCalibData()
        {
            // Done by the active service, using the manager's current checkerboard parameters.
            CalibrationService.UpdateCheckerboardParameterToCalibData(
                CalibrationData, Manager.CheckerboardParameter);
        }
        /// <summary>
        /// Delegates to the active service; the caller decides whether distortion correction data
        /// is written.
        /// </summary>
        public virtual void SaveCalibData(string fileName, bool needDistortionCorrection)
        {
            CalibrationService.SaveCalibData(CalibrationData, fileName, needDistortionCorrection);
        }

        /// <summary>
        /// Writes a UTF-8 CSV with a translated header and one line per row, leaving Min and Max
        /// empty when the row has no limit. A row with limits 0.99 and 1.01 and value 1.002 becomes
        /// its label followed by ",0.990,1.010,1.002". Write errors are caught and dropped, so a
        /// failed save gives the caller no sign.
        /// </summary>
        public void SaveResultData(string fineName)
        {
            try
            {
                var dataStrings = _results.Select(x => $"{x.Property},{(x.NeedLimit ? x.Min.ToString("F3") : "")},{(x.NeedLimit ? x.Max.ToString("F3") : "")},{x.Value}");
                List<string> texts = new List<string>();
                texts.Add($"{Translate("Property")},{Translate("Min")},{Translate("Max")},{Translate("Value")}");
                texts.AddRange(dataStrings);
                File.WriteAllLines(fineName, texts, Encoding.UTF8);
            }
            catch
            {
            }
        }

        public  virtual void ClearCalibData()
        {
        }

        /// <summary>
        /// Keys are looked up under the Atom.Calibration prefix, the same prefix the result row
        /// labels use.
        /// </summary>
        protected string Translate(string key)
        {
            return TranslateHelper.Translate($"Atom.Calibration.{key}");
        }

        /// <summary>
        /// Raised after UpdateCalibResults replaces the rows, and by subclasses through
        /// NotifyResultChanged.
        /// </summary>
        public event EventHandler ResultChanged;
        protected void NotifyResultChanged()
        {
            ResultChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// OpenCV image data goes straight to a bitmap. Any other type is first turned into an
        /// image by the ICogService, then into a bitmap, and both paths end as a VPImage.
        /// </summary>
        private IVPImage ImageDataToIImage(IImageData imageData)
        {
            // cognex相机，需要先转换成cogImage，再创建Bitmap
            IImageService imageService = ServiceManager.Instance.GetService<IImageService>();

            if (imageData.Type == ImageType.OpenCV)
            {
                return imageService.BitmapToVPImage(imageService.ImageDataToBitmap(imageData));
            }
            else
            {
                ICogService cogService = ServiceManager.Instance.GetService<ICogService>();
                return imageService.BitmapToVPImage(cogService.ICogImageToBitmap(cogService.ImageDataToICogImage(imageData)));
            }
        }

        /// <summary>
        /// Releases only the calibration data, which is the object Deserialize last created, if it
        /// ran.
        /// </summary>
        public void Dispose()
        {
            _calibrationData.Dispose();
        }

        /// <summary>
        /// Translation error compares each image point with the robot point of the same index, so
        /// RobotPoints must hold at least as many entries as ImagePoints. The sum of squared
        /// distances is divided by the N-point source point count: offsets (0.3, 0.4) and (0, 0)
        /// over two source points give an RMS of about 0.354 and a maximum of 0.5. Tolerances start
        /// equal to the RMS before UpdateDefaultValue runs.
        /// </summary>
        public IDeviationAnalysisData GetDeviationAnalysisData(IMainCameraStand mainStand)
        {
            var data = new DeviationAnalysisData();
            data.CalibData = CalibrationData;
            data.VisionLibMode = Manager.VisionLibMode;
            data.OriginData = this.GetCalibOriginData(mainStand);
            double mix = 0;
            double max = 0;
            for (int i = 0; i < data.OriginData.ImagePoints.Count; i++)
            {
                var length = Math.Pow(data.OriginData.ImagePoints[i].Item1 - data.OriginData.RobotPoints[i].Item1, 2) + Math.Pow(data.OriginData.ImagePoints[i].Item2 - data.OriginData.RobotPoints[i].Item2, 2);
                if (max <= length)
                    max = length;
                mix += length;
            }
            data.TranslateRMS = Math.Sqrt(mix / CalibrationData.NPoint.SourcePoints.Count);
            data.TranslateTolerance = data.TranslateRMS;
            data.MaxTranslateDeviation = Math.Sqrt(max);

            mix = 0;
            max = 0;
            // The first command's angle is the reference. Commands must not be empty, and each R
            // and P must parse, or First and Parse throw.
            var angle = double.Parse(data.OriginData.Commands.First().R);
            foreach (var cmd in data.OriginData.Commands)
            {
                // Only commands whose step number P is at most the main stand's TranslateStepCount
                // are counted. For example, angles 0, 0.1 and -0.2 over three commands give
                // squares summing to 0.05, an RMS of about 0.129 and a maximum of 0.2.
                if (int.Parse(cmd.P) <= mainStand.TranslateStepCount)
                {
                    var length = Math.Pow(double.Parse(cmd.R) - angle, 2);
                    if (max <= length)
                        max = length;
                    mix += length;
                }
            }
            // Divided by the count of all commands, including the ones the filter above skips.
            // MaxRotateDeviation takes the square root, like the translation maximum.
            data.RotateRMS = Math.Sqrt(mix / data.OriginData.Commands.Count);
            data.RotateTolerance = data.RotateRMS;
            data.MaxRotateDeviation = Math.Sqrt(max);

            data.UpdateDefaultValue();
            return data;
        }

        /// <summary>
        /// Supplies, for the given main stand, the image points, robot points and commands of this
        /// stand.
        /// </summary>
        protected abstract CalibOriginData GetCalibOriginData(IMainCameraStand mainStand);
    }
}
