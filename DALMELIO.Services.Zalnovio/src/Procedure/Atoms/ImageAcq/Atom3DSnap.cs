/*
 * Acquires a 3D height map from a 3D camera or from a file, as the setting's snap mode chooses,
 * and publishes the map and its metadata as named outputs. OnDoRun picks the source and calls
 * SnapFromCamera or SnapFromFile, each of which returns an IZMapData together with an error text
 * and an elapsed time. It can then mirror the rows in place with DataVerticalMirrorUnsafe, build
 * an Image3DData and an 8-bit intensity bitmap, and, for a multi-camera device, split the map into
 * per-camera parts. Validate and NeedChechDeviceStatus follow the same camera/file split as
 * OnDoRun.
 */
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Times;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;
using System;
using System.Threading.Tasks;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    /// <summary>
    /// Setting must be an Atom3DSnapSetting, which CreateSetting provides; each method here casts
    /// it with as and then uses members of the result without a null check.
    /// </summary>
    public class Atom3DSnap : AtomHaveDeviceBase, IAtom3DSnap, ITimeConsuming
    {
        /// <summary>
        /// Extensions that OnDoRun accepts in file mode, compared without regard to case; a file
        /// with any other extension fails with code 0x00430303 before SnapFromFile is called.
        /// </summary>
        public static readonly string[] SurpportExtensions = new[] { ".dczmap", ".zmap", ".tiff", ".pcd" };

        public Atom3DSnap() : base()
        {
        }

        /// <inheritdoc/>
        public override FeatureCodeType FeatureCode => FeatureCodeType.ContainOutsideFeature;

        /// <summary>
        /// Output item keys are passed to both AddOutputItem and ChangeOutputValueByName, and a
        /// written value is matched to its item by this string, so the two sides must use the same
        /// text.
        /// </summary>
        public const string SegOutput3DImageData = "3DImageData";

        public const string SegOutputWidth = "Width";
        public const string SegOutputHeight = "Height";
        const string SegOutputSnap3DImageTime = "Snap3DImageTime";

        public const string SegOutputXResolution = "XResolution";
        public const string SegOutputYResolution = "YResolution";
        public const string SegOutputZResolution = "ZResolution";

        const string SegOutputIntensity = "Intensity";

        public const string SegOutputIntensityData = "IntensityData";

        const string SegOutputSnapMode = "SnapMode";

        const string SegOutputIntensityLength = "IntensityLength";

        const string SegOutputLaserLineThickness = "LaserLineThickness";
        const string SegOutputLaserLineThicknessLength = "LaserLineThicknessLength";

        const string SegOutputEncoder1 = "Encoder1";
        const string SegOutputEncoder2 = "Encoder2";
        const string SegOutputEncoder3 = "Encoder3";

        const string SegOutputEncoder1Length = "Encoder1Length";
        const string SegOutputEncoder2Length = "Encoder2Length";
        const string SegOutputEncoder3Length = "Encoder3Length";
        /// <summary>
        /// Display texts for the output items, passed as the last argument of AddOutputItem.
        /// </summary>
        private const string SegOutput3DImageDataDisplayName = "3D Image Data";
        private const string SegOutputWidthDisplayName = "Width";
        private const string SegOutputHeightDisplayName = "Height";
        private const string SegOutputSnap3DImageTimeDisplayName = "Snap 3DImage Time";
        private const string SegOutputXResolutionDisplayName = "XResolution";
        private const string SegOutputYResolutionDisplayName = "YResolution";
        private const string SegOutputZResolutionDisplayName = "ZResolution";
        private const string SegOutputIntensityDisplayName = "Intensity";
        private const string SegOutputIntensityDataDisplayName = "Intensity Data";
        private const string SegOutputSnapModeDisplayName = "Snap Mode";
        private const string SegOutputIntensityLengthDisplayName = "Intensity Length";
        private const string SegOutputLaserLineThicknessDisplayName = "Laser Line Thickness";
        private const string SegOutputLaserLineThicknessLengthDisplayName = "Laser Line Thickness Length";
        private const string SegOutputEncoder1DisplayName = "Encoder1";
        private const string SegOutputEncoder2DisplayName = "Encoder2";
        private const string SegOutputEncoder3DisplayName = "Encoder3";
        private const string SegOutputEncoder1LengthDisplayName = "Encoder1 Length";
        private const string SegOutputEncoder2LengthDisplayName = "Encoder2 Length";
        private const string SegOutputEncoder3LengthDisplayName = "Encoder3 Length";

        /// <summary>
        /// 设置为默认输入输出
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            // Each call pairs a key with the value type that OnDoRun writes for it, e.g. float for
            // the resolutions, uint[] for the encoder arrays and IBitmap for the intensity image.
            AddOutputItem(SegOutput3DImageData, true, typeof(IImage3DData), SegOutput3DImageDataDisplayName);
            AddOutputItem(SegOutputWidth, true, typeof(int), SegOutputWidthDisplayName);
            AddOutputItem(SegOutputHeight, true, typeof(int), SegOutputHeightDisplayName);
            AddOutputItem(SegOutputSnap3DImageTime, true, typeof(double), SegOutputSnap3DImageTimeDisplayName);
            AddOutputItem(SegOutputXResolution, true, typeof(float), SegOutputXResolutionDisplayName);
            AddOutputItem(SegOutputYResolution, true, typeof(float), SegOutputYResolutionDisplayName);
            AddOutputItem(SegOutputZResolution, true, typeof(float), SegOutputZResolutionDisplayName);
            AddOutputItem(SegOutputIntensityData, true, typeof(IBitmap), SegOutputIntensityDataDisplayName);
            AddOutputItem(SegOutputSnapMode, true, typeof(string), SegOutputSnapModeDisplayName);

            AddOutputItem(SegOutputIntensityLength, true, typeof(int), SegOutputIntensityLengthDisplayName);

            AddOutputItem(SegOutputLaserLineThickness, true, typeof(ushort[]), SegOutputLaserLineThicknessDisplayName);
            AddOutputItem(SegOutputLaserLineThicknessLength, true, typeof(int), SegOutputLaserLineThicknessLengthDisplayName);

            AddOutputItem(SegOutputEncoder1, true, typeof(uint[]), SegOutputEncoder1DisplayName);
            AddOutputItem(SegOutputEncoder2, true, typeof(uint[]), SegOutputEncoder2DisplayName);
            AddOutputItem(SegOutputEncoder3, true, typeof(uint[]), SegOutputEncoder3DisplayName);

            AddOutputItem(SegOutputEncoder1Length, true, typeof(int), SegOutputEncoder1LengthDisplayName);
            AddOutputItem(SegOutputEncoder2Length, true, typeof(int), SegOutputEncoder2LengthDisplayName);
            AddOutputItem(SegOutputEncoder3Length, true, typeof(int), SegOutputEncoder3LengthDisplayName);

            // Per-camera maps; OnDoRun writes them through the names built as 3DImageData{i} when
            // a multi-camera device reports more than one camera. Unlike the items above, they are
            // registered with false.
            AddOutputItem("3DImageData0", false, typeof(IImage3DData), "3D Image Data0");
            AddOutputItem("3DImageData1", false, typeof(IImage3DData), "3D Image Data0");

            // On every successful read this holds width/2; the multi-camera path overwrites it
            // with the actual split width.
            AddOutputItem("SingleWidth", false, typeof(int), "Half Width");

            base.SetDefaultOutputItems();
        }

        /// <inheritdoc/>
        public override IAtom Clone()
        {
            // A new instance is passed to DoClone and returned, so the clone keeps the concrete
            // type Atom3DSnap.
            Atom3DSnap atom = new Atom3DSnap();
            DoClone(atom);
            return atom;
        }

        /// <inheritdoc/>
        protected override void CreateSetting()
        {
            // The as-casts to Atom3DSnapSetting throughout this class depend on this assignment.
            Setting = new Atom3DSnapSetting();
        }

        /// <inheritdoc/>
        protected override AtomStatus OnDoRun()
        {
            // A missing device, a missing file, an unlisted extension or any read error returns
            // Fail before any output is written; only the case of null data without an error
            // message still writes outputs.
            Atom3DSnapSetting setting = this.Setting as Atom3DSnapSetting;
            ICamera3D device = null;
            IZMapData zmapData = null;


            double snapTime = 0;
            string errorMessage = string.Empty;
            if (setting.SnapMode == Snap3DMode.Camera)
            {
                // The device is fetched only in camera mode, so in file mode device stays null and
                // the multi-camera split below cannot run.
                device = GetDevice<ICamera3D>();
                if (device == null)
                {
                    this.SetErrorInfo("0x00430301", TranslateHelper.Translate("NoDevice"));
                    return AtomStatus.Fail;
                }

                //相机3D拍照取图
                zmapData = this.SnapFromCamera(device, out errorMessage, out snapTime);
            }
            else
            {
                // FilePath may be a reference, so it is resolved at run time; Validate checks only
                // fixed paths, and this check covers referenced ones.
                var filePath = setting.GetReferencedData(setting.FilePath);

                //处理系统的替代符
                filePath = FilePathHelper.GetPath(filePath);

                //判断文件是否存在
                if (!System.IO.File.Exists(filePath))
                {
                    this.SetErrorInfo("0x00430302", $"{TranslateHelper.Translate("Atom.Snap3D.FileNotExist")} '{filePath}'");
                    return AtomStatus.Fail;
                }

                var extension = System.IO.Path.GetExtension(filePath);
                // The match ignores case, so 'SCAN.ZMAP' passes here; SnapFromFile lower-cases the
                // extension before its switch.
                if (SurpportExtensions.FindIndex(x => string.Equals(x, extension, StringComparison.OrdinalIgnoreCase)) < 0)
                {
                    this.SetErrorInfo("0x00430303", $"{TranslateHelper.Translate("Atom.Snap3D.NotSupport3DFileFormat")}  '{filePath}'");
                    return AtomStatus.Fail;
                }

                zmapData = this.SnapFromFile(filePath, out errorMessage, out snapTime);
            }
            // A non-empty errorMessage from either reader takes priority over any data that was
            // returned, and it becomes the atom error under code 0x00430304.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                this.SetErrorInfo("0x00430304", errorMessage);
                return AtomStatus.Fail;
            }

            //给定默认值
            IImage3DData image3dData = null;
            AtomStatus status = AtomStatus.Success;
            // These defaults are what the outputs carry when zmapData is null: empty arrays, a
            // size of 0 by 0, and X and Z resolutions of 1.
            ushort[] data = Array.Empty<ushort>();
            ushort[] intensity = Array.Empty<ushort>();
            ushort[] laserLineThickness = Array.Empty<ushort>();

            //编码器数据
            uint[] encoder1 = Array.Empty<uint>();
            uint[] encoder2 = Array.Empty<uint>();
            uint[] encoder3 = Array.Empty<uint>();

            int width = 0, height = 0;
            float xResolution = 1f, zResolution = 1f;
            // Both modes start from the setting's Y resolution; in file mode the value stored in
            // the file replaces it below, so the setting's YResolution reaches the outputs only in
            // camera mode.
            float yResolution = setting.GetReferencedData(setting.YResolution);
            if (setting.SnapMode == Snap3DMode.Camera)
            {
                yResolution = setting.GetReferencedData(setting.YResolution);
            }

            IBitmap intensityBmp = null;
            if (zmapData != null)
            {
                // Mirroring works in place on the arrays held by zmapData. Intensity is mirrored
                // only when it has at least width*height values, and DataVerticalMirrorUnsafe
                // itself skips it unless the length equals width*height exactly.
                if (setting.VerticalMirror)
                {
                    this.DataVerticalMirrorUnsafe(zmapData.Data, zmapData.DataWidth, zmapData.DataHeight);
                    if (zmapData.Intensity != null && zmapData.Intensity.Length != 0 && zmapData.Intensity.Length >= zmapData.DataWidth * zmapData.DataHeight)
                    {
                        this.DataVerticalMirrorUnsafe(zmapData.Intensity, zmapData.DataWidth, zmapData.DataHeight);
                    }
                }

                data = zmapData.Data;
                intensity = zmapData.Intensity;
                laserLineThickness = zmapData.LaserLineThickness;
                encoder1 = zmapData.Encoder1;
                encoder2 = zmapData.Encoder2;
                encoder3 = zmapData.Encoder3;

                width = zmapData.DataWidth;
                height = zmapData.DataHeight;
                xResolution = zmapData.XResolution;
                zResolution = zmapData.ZResolution;

                if (setting.SnapMode == Snap3DMode.File)
                {
                    yResolution = zmapData.YResolution;
                }

                // Intensity may be null here, e.g. for TIFF input, which SnapFromFile builds with
                // Intensity = null.
                image3dData = new Image3DData
                {
                    Data = data,
                    Width = width,
                    Height = height,
                    XResolution = xResolution,
                    YResolution = yResolution,
                    ZResolution = zResolution,
                    Intensity = intensity
                };

                var image3DService = ServiceManager.Instance.GetService<IImage3DService>();

                bool hasIntensity = false;
                // The bitmap is made only when there is at least one intensity value per pixel; a
                // 4000x1000 map needs 4,000,000 values. hasIntensity also decides whether the
                // split below copies intensity.
                if (intensity != null && intensity.Length != 0 && intensity.Length >= width * height)
                {
                    intensityBmp = image3DService.ToGrey8Image(intensity, width, height);
                    hasIntensity = true;
                }

                // Integer division: a width of 4001 gives 2000. This is set even for single-camera
                // devices.
                ChangeOutputValueByName("SingleWidth", width / 2);

                // The split needs a multi-camera device and camera mode; in file mode device is
                // null, so the type test already fails.
                if (device is IMultiCameraController mcDevice && setting.SnapMode == Snap3DMode.Camera)
                {
                    // The count is capped by MaxCameraCount, and any value above 1 is then forced
                    // to 2, so only 3DImageData0 and 3DImageData1 are written.
                    var cameraCount = Math.Min(mcDevice.GetCameraCount(), mcDevice.MaxCameraCount);
                    if (cameraCount > 1)
                    {
                        //暂时固定2个相机
                        cameraCount = 2;

                        using (var timeRecord = new TimeRecord("3DMultiCameraImageSplit"))
                        {
                            var pOptions = new ParallelOptions() { MaxDegreeOfParallelism = 4 }; // 限制最大并行度

                            // Each row of the full map is cut into side-by-side pieces of
                            // singleWidth pixels. With width 4000 and 2 cameras, singleWidth is
                            // 2000, part 0 takes columns 0-1999 and part 1 takes columns
                            // 2000-3999. Columns left over by the integer division are dropped,
                            // e.g. a width of 4001 loses its last column.
                            int singleWidth = (int)(width / cameraCount);

                            var HeightParts = new ushort[cameraCount][];
                            var IntensityParts = hasIntensity ? new ushort[cameraCount][] : null;
                            for (int i = 0; i < cameraCount; i++)
                            {
                                HeightParts[i] = new ushort[singleWidth * height];
                                if (hasIntensity) IntensityParts[i] = new ushort[singleWidth * height];
                            }

                            if (hasIntensity)
                            {
                                // Rows are copied in parallel; row y writes only to range
                                // y*singleWidth of each part, so the iterations touch separate
                                // memory. Offsets are counted in ushort elements and doubled
                                // because Buffer.BlockCopy takes bytes: for y=3, width 4000 and
                                // i=1, the source offset is (12000+2000)*2 = 28000 bytes and the
                                // target offset is 3*2000*2 = 12000 bytes.
                                Parallel.For(0, height, pOptions,
                                    (y) =>
                                    {
                                        int outputOffset = y * width;
                                        for (int i = 0; i < cameraCount; i++)
                                        {
                                            int targetOutput = y * singleWidth;
                                            int targetOffset = outputOffset + i * singleWidth;

                                            //高度数据拷贝
                                            Buffer.BlockCopy(data, targetOffset * 2, HeightParts[i], targetOutput * 2, singleWidth * 2);

                                            //强度数据拷贝
                                            Buffer.BlockCopy(intensity, targetOffset * 2, IntensityParts[i], targetOutput * 2, singleWidth * 2);
                                        }
                                    });
                            }
                            else
                            {
                                // Same row copy as above, height data only.
                                Parallel.For(0, height, pOptions,
                                   (y) =>
                                   {
                                       int outputOffset = y * width;
                                       for (int i = 0; i < cameraCount; i++)
                                       {
                                           int targetOutput = y * singleWidth;
                                           int targetOffset = outputOffset + i * singleWidth;

                                           //高度数据拷贝
                                           Buffer.BlockCopy(data, targetOffset * 2, HeightParts[i], targetOutput * 2, singleWidth * 2);
                                       }
                                   });
                            }

                            for (int i = 0; i < cameraCount; i++)
                            {
                                // Each part keeps the full map's height and resolutions; only the
                                // width changes.
                                var part3DImage = new Image3DData
                                {
                                    Data = HeightParts[i],
                                    Width = singleWidth,
                                    Height = height,
                                    XResolution = xResolution,
                                    YResolution = yResolution,
                                    ZResolution = zResolution,
                                    Intensity = hasIntensity ? IntensityParts[i] : null
                                };
                                ChangeOutputValueByName($"3DImageData{i}", part3DImage);
                            }

                            // Because the count is forced to 2, this equals width/2 with integer
                            // division.
                            ChangeOutputValueByName("SingleWidth", singleWidth);
                        }
                    }
                }


                status = AtomStatus.Success;
            }
            else
            {
                // When no data arrives and there is no error text, the outputs are still written,
                // with an empty Image3DData and the defaults, and the atom returns Fail.
                image3dData = new Image3DData();

                this.SetErrorInfo("0x00430305", TranslateHelper.Translate("Atom.Snap3D.ReadHeightDataFailed"));

                status = AtomStatus.Fail;
            }
            // Outputs are written in both the success case and the null-data case. Length outputs
            // report 0 for null arrays; TIFF input, for example, gives IntensityLength 0.
            ChangeOutputValueByName(SegOutput3DImageData, image3dData);
            ChangeOutputValueByName(SegOutputWidth, width);
            ChangeOutputValueByName(SegOutputHeight, height);
            ChangeOutputValueByName(SegOutputSnap3DImageTime, snapTime);
            ChangeOutputValueByName(SegOutputXResolution, xResolution);
            ChangeOutputValueByName(SegOutputYResolution, yResolution);
            ChangeOutputValueByName(SegOutputZResolution, zResolution);
            ChangeOutputValueByName(SegOutputIntensity, intensity);
            ChangeOutputValueByName(SegOutputIntensityData, intensityBmp);
            ChangeOutputValueByName(SegOutputIntensityLength, intensity?.Length ?? 0);
            ChangeOutputValueByName(SegOutputLaserLineThickness, laserLineThickness);
            ChangeOutputValueByName(SegOutputLaserLineThicknessLength, laserLineThickness != null ? laserLineThickness.Length : 0);

            ChangeOutputValueByName(SegOutputEncoder1, encoder1);
            ChangeOutputValueByName(SegOutputEncoder2, encoder2);
            ChangeOutputValueByName(SegOutputEncoder3, encoder3);

            ChangeOutputValueByName(SegOutputEncoder1Length, encoder1 != null ? encoder1.Length : 0);
            ChangeOutputValueByName(SegOutputEncoder2Length, encoder2 != null ? encoder2.Length : 0);
            ChangeOutputValueByName(SegOutputEncoder3Length, encoder3 != null ? encoder3.Length : 0);
            // The snap mode is written as the enum member name produced by ToString.
            ChangeOutputValueByName(SegOutputSnapMode, setting.SnapMode.ToString());

            return status;
        }

        /// <inheritdoc/>
        public override bool Validate()
        {
            // Validation starts from the base result, and the checks below can only turn it false.
            bool isValid = base.Validate();

            Atom3DSnapSetting setting = this.Setting as Atom3DSnapSetting;
            if (setting.SnapMode == Snap3DMode.Camera)
            {
                // In camera mode only the device is checked; the file path is ignored.
                if (!this.ValidateDevice())
                {
                    isValid = false;
                }
            }
            else
            {
                // Only a fixed path is checked here; a referenced path is known only at run time,
                // where OnDoRun checks it. A blank path and a missing file both give the same
                // FileNotExist build message.
                if (!setting.FilePath.IsReferenceMode)
                {
                    bool check = true;
                    var filePath = setting.FilePath.CustomValue;
                    if (string.IsNullOrWhiteSpace(filePath))
                    {
                        check = false;
                    }
                    else
                    {
                        //处理系统的替代符
                        filePath = FilePathHelper.GetPath(filePath);

                        //判断文件是否存在
                        if (!System.IO.File.Exists(filePath))
                        {
                            check = false;
                        }
                    }

                    if (!check)
                    {
                        string msg = TranslateHelper.Translate("Atom.Snap3D.FileNotExist");
                        this.AppendBuildMessage("0x00430302", msg, InfoType.Error);
                        isValid = false;
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// 从3D相机读取图像
        /// </summary>
        /// <param name="device"></param>
        /// <param name="errorMessage"></param>
        /// <param name="snapTime"></param>
        /// <returns></returns>
        private IZMapData SnapFromCamera(ICamera3D device, out string errorMessage, out double snapTime)
        {
            // The out values are set first so that every return path has defined values; snapTime
            // stays 0 when ReadZMap throws or returns null.
            errorMessage = string.Empty;
            snapTime = 0;
            Atom3DSnapSetting setting = this.Setting as Atom3DSnapSetting;

            int lineCount = setting.GetReferencedData(setting.LineCount);
            int timeout = setting.GetReferencedData(setting.Timeout);
            // The setting holds seconds; multiplying in double avoids int overflow before the
            // clamp. 20 gives 20000, and 3,000,000 would give 3e9, which is clamped to
            // int.MaxValue.
            timeout = (int)Math.Min(timeout * 1.0 * 1000, int.MaxValue);
            double snapTimeStart = CpuClock.Current;
            IZMapData zmapData = null;
            try
            {
                // ReadZMap yields null, a failed result with a Message, or a successful result
                // with the map in Result. Exceptions are caught below and turned into
                // errorMessage, so none reaches the caller.
                var readZMapResult = device.ReadZMap(lineCount, timeout);
                if (readZMapResult is null)
                {
                    RunningLog.WriteError(Core.Enums.VPModule.MainUI,this.GetType().Name,this.Owner, "0x00430306", "Snap3D SnapFromCamera ReadZMap failed.");
                    errorMessage = "Snap3D SnapFromCamera ReadZMap failed.";
                }
                else
                {
                    if (readZMapResult.IsSuccess)
                    {
                        zmapData = readZMapResult.Result;
                    }
                    else
                    {
                        errorMessage = readZMapResult.Message;
                    }
                    // The CpuClock difference around ReadZMap is scaled by 1000; it is recorded
                    // for both successful and failed results.
                    snapTime = (CpuClock.Current - snapTimeStart) * 1000;
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(Core.Enums.VPModule.MainUI, this.GetType().Name, this.Owner, "0x00430306", $"Snap3D SnapFromCamera ReadZMap Error.Ex:{ex}");
                errorMessage = ex.Message;
                zmapData = null;
            }

            return zmapData;
        }

        /// <summary>
        /// 从文件读取图像
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="errorMessage"></param>
        /// <param name="snapTime"></param>
        /// <returns></returns>
        private IZMapData SnapFromFile(string filePath, out string errorMessage, out double snapTime)
        {
            errorMessage = string.Empty;
            snapTime = 0;
            // Lower-casing lets the case labels match any casing of the extension.
            string extension = System.IO.Path.GetExtension(filePath).ToLower();
            IZMapData zmapData = null;
            double snapTimeStart = CpuClock.Current;
            string errMsgStr = null;
            try
            {
                switch (extension)
                {
                    case ".zmap":

                        // .zmap and .dczmap files load straight into their own IZMapData types
                        // through LoadFromFile.
                        zmapData = new ZMapData();
                        zmapData.LoadFromFile(filePath);
                        break;

                    case ".dczmap":

                        zmapData = new DCZMapData();
                        zmapData.LoadFromFile(filePath);
                        break;

                    case ".pcd":
                        // ReadPCD fills zmapData as an out parameter. A false return is turned into an
                        // exception so the catch below logs it and clears zmapData.
                        if (!DALMELIO.Algorithm.Wrapper.Tool.ELLEVEL3DHelper.ReadPCD(filePath, out zmapData, out errMsgStr))
                        {
                            throw new Exception(errMsgStr);
                        }
                        break;

                    case ".csv":
                    case ".txt":
                    case ".dcpcd":
                        {
                            bool isdcpcd = extension == ".dcpcd";
                            PcdData pcdData;
                            ushort[] intensity=Array.Empty<ushort>();
                            if (isdcpcd)
                            {
                                pcdData = new DcPcdData();
                            }
                            else
                            {
                                pcdData = new PcdData();
                            }
                            pcdData.LoadFromFile(filePath);
                            // Point data is accepted only as a complete, non-empty grid in which
                            // Width*Height equals the point count; 640x480 needs 307200 points. A
                            // height of 1 is reported as unordered data. In both error cases
                            // zmapData stays null and the message is returned.
                            if (pcdData.PointCount == 0 || pcdData.Width == 0 || pcdData.Height == 0 ||
                                pcdData.Points.Count == 0 || pcdData.Width * pcdData.Height != pcdData.Points.Count)
                            {
                                errorMessage = DALMELIO.Infrastructure.Utilities.TranslateHelper.GetTranslation("Atom.Snap3D.PCDDataNotValid");
                            }
                            else if (pcdData.Height == 1)
                            {
                                errorMessage = DALMELIO.Infrastructure.Utilities.TranslateHelper.GetTranslation("Atom.Snap3D.PCDDataIsUnorderedData");
                            }
                            else
                            {
                                // Only the DcPcdData variant supplies intensity; plain PcdData
                                // keeps the empty array.
                                if (pcdData is DcPcdData dcpcddata)
                                {
                                    intensity = dcpcddata.Intensity;
                                }
                                // The data, size and resolutions of the converted image are copied
                                // into a new ZMapData.
                                var image3dData = Image3DHelper.ConvertPcdToZmap(pcdData);
                                zmapData = new ZMapData
                                {
                                    Data = image3dData.Data,
                                    DataWidth = image3dData.Width,
                                    DataHeight = image3dData.Height,
                                    XResolution = image3dData.XResolution,
                                    YResolution = image3dData.YResolution,
                                    ZResolution = image3dData.ZResolution,
                                    Intensity = intensity
                                };
                            }
                        }
                        break;

                    case ".tiff":
                        // TIFF supplies height data only, so Intensity is null, and its double
                        // resolutions are narrowed to float. The TiffData is disposed once its
                        // values have been taken.
                        var tiffData = TiffData.ReadFromFile(filePath);

                        zmapData = new ZMapData
                        {
                            Data = tiffData.Data,
                            DataWidth = tiffData.Width,
                            DataHeight = tiffData.Height,
                            XResolution = (float)tiffData.XResolution,
                            YResolution = (float)tiffData.YResolution,
                            ZResolution = (float)tiffData.ZResolution,
                            Intensity = null
                        };
                        tiffData.Dispose();
                        break;

                    default:
                        // An extension without a case yields an error message and null data
                        // instead of an exception.
                        errorMessage = TranslateHelper.Translate("Atom.Snap3D.NotSupport3DFileFormat");
                        break;
                }

                // Elapsed load and conversion time, scaled by 1000 from the CpuClock difference;
                // it stays 0 if loading throws.
                snapTime = (CpuClock.Current - snapTimeStart) * 1000;
            }
            catch (Exception ex)
            {
                // Any exception, including the one raised for a failed PCD read, is logged with
                // the path and turned into errorMessage with null data.
                RunningLog.WriteError(Core.Enums.VPModule.MainUI, this.GetType().Name, this.Owner, "0x00430307", $"Snap3D SnapFromFile '{filePath}' Failed.Ex:{ex}");
                errorMessage = ex.Message;
                zmapData = null;
            }

            return zmapData;
        }

        /// <summary>
        /// 重写检查设备状态
        /// </summary>
        /// <returns>是否检查设备</returns>
        protected override bool NeedChechDeviceStatus()
        {
            Atom3DSnapSetting setting = this.Setting as Atom3DSnapSetting;
            // Device status is checked only in camera mode, matching Validate and OnDoRun.
            return setting.SnapMode == Snap3DMode.Camera;
        }

        /// <summary>
        /// 判断输出项是否存在
        /// </summary>
        /// <param name="name">输出项名称</param>
        /// <returns></returns>
        public bool IsOutItemExist(string name)
        {
            // Reports whether an output with this name is registered, e.g. "3DImageData0" after
            // SetDefaultOutputItems.
            return OutputItems.ContainsByName(name);
        }

        /// <summary>
        /// 进行数据的上下镜像
        /// </summary>
        /// <param name="data">原始数据</param>
        /// <param name="width">数据宽度</param>
        /// <param name="height">数据高度</param>
        public unsafe void DataVerticalMirrorUnsafe(ushort[] data, int width, int height)
        {
            // Mirroring needs exactly one value per pixel; null or any other length is logged as a
            // warning and left unchanged, and the caller gets no failure.
            if (data == null || data.Length != width * height)
            {
                RunningLog.WriteWarning(Core.Enums.VPModule.MainUI, nameof(Atom3DSnap), $"Skip mirror, due to data length( data.Length) is not match width({width})*height({height})");
                return;
            }
            // Rows are swapped as raw bytes, two per ushort, so width 4000 gives 8000-byte rows;
            // the row buffer lives on the stack, and its size grows with the width.
            int lineBytes = width * 2;

            // 使用栈上一行缓冲区进行交换
            byte* tempRow = stackalloc byte[lineBytes];

            // Pinning the array keeps the raw pointers valid during the copies.
            fixed (ushort* ptr = data)
            {
                byte* start = (byte*)ptr;

                // Only the top half is walked, swapping row i with row height-1-i. Height 5 swaps
                // 0 with 4 and 1 with 3 and leaves row 2 in place; height 0 or 1 does nothing.
                for (int i = 0; i < height / 2; i++)
                {
                    int topIndex = i;
                    int bottomIndex = height - 1 - i;

                    byte* topPtr = start + topIndex * lineBytes;
                    byte* bottomPtr = start + bottomIndex * lineBytes;

                    // 缓存 topPtr 行数据
                    Buffer.MemoryCopy(topPtr, tempRow, lineBytes, lineBytes);

                    // 交换 bottomPtr -> topPtr
                    Buffer.MemoryCopy(bottomPtr, topPtr, lineBytes, lineBytes);

                    // 将缓存的 top 数据写回 bottomPtr
                    Buffer.MemoryCopy(tempRow, bottomPtr, lineBytes, lineBytes);
                }
            }
        }
    }
}
