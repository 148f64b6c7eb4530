/*
 * Runs a checkerboard calibration on the referenced input image and, on success, writes the atom
 * to a calibration file named after its DisplayName. DoRun fills _result, which CreateResultRecord
 * and CreateMiddleRecord later read to build display records. CreateResultRecord shows the
 * calibrated image with optional axes, and CreateMiddleRecord shows the raw image with the
 * detected image points. Setting is created as an AtomCheckerboardSetting and the tool as a
 * CheckerBoardTool, and the run casts both back to those types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Models.Base.Specific;
namespace DALMELIO.Algorithm.Models.Calibration
{

    public class AtomCheckerboard : AtomAlgoBase
    {
        /// <summary>
        /// Holds the last calibration outcome; it is null before any run, and during a run until
        /// Calibrate returns.
        /// </summary>
        private CheckerBoardResult _result;

        public override Wrapper.Tool.VPToolResultBase Result { get => _result; protected set => _result = value as CheckerBoardResult; }

        public override IAtom Clone()
        {
            AtomCheckerboard atom = new AtomCheckerboard();
            DoClone(atom);
            return atom;
        }


        protected override AtomStatus DoRun()
        {
            // Cleared first so that a run that stops on a missing image leaves no earlier result
            // for the record builders to draw.
            _result = null;
            var parameter = Setting as AtomCheckerboardSetting;
            IVPImage image = Setting.GetReferencedData<IVPImage>(parameter.InputImage);
            // Stored even when null, so the last input always reflects this run.
            LastInputImage = image;
            if (image == null)
            {
                SetErrorInfo("0x0046000B");
                return AtomStatus.EXECUTED_NG;
            }

            // Only the Calibrate call is timed. Its duration in milliseconds is recorded before
            // the success check, so a failed calibration still reports its time.
            var t2 = System.DateTime.Now;
            _result = ((CheckerBoardTool)ALTool).Calibrate(image, parameter.AlgoParameter);
            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - t2).TotalMilliseconds);
            if (!_result.Success)
            {
                SetErrorInfo(_result.ErrorCode);
                return AtomStatus.EXECUTED_NG;
            }

            try
            {
                // The directory is created on demand. Any exception from creating it or from
                // saving is caught and turned into an NG status with the exception text attached.
                string calibrationFilePath = CalibrationFileHelper.CalicationFileDirectoryPath;
                if (!Directory.Exists(calibrationFilePath))
                {
                    Directory.CreateDirectory(calibrationFilePath);
                }
                // The file name is DisplayName plus the checkerboard extension, so atoms with the
                // same DisplayName write to the same file.
                CalibrationFileHelper.SaveCalibrationFile(Path.Combine(calibrationFilePath, this.DisplayName + CalibrationFileHelper.CheckerBoarderFileExt), this);
            }
            catch (System.Exception ex)
            {
                SetErrorInfo("0x00411000", ex.ToString());
                return AtomStatus.EXECUTED_NG;
            }

            return AtomStatus.EXECUTED_OK;
        }
        public override VPRecord CreateCurrentRecord()
        {
            var parameter = Setting as AtomCheckerboardSetting;
            IVPImage image = Setting.GetReferencedData<IVPImage>(parameter.InputImage);
            var record = new VPRecord() { Name = AtomBase.CURRENT_RECORD_NAME };
            record.SetImage(image);
            return record;
        }

        public override VPRecord CreateResultRecord()
        {
            var parameter = Setting as AtomCheckerboardSetting;
            var record = new VPRecord() { Name = AtomBase.RESULT_RECORD_NAME };
            // Graphics and the calibrated image are added only for a successful result; otherwise
            // the record carries no image.
            if (_result != null)
            {
                if (_result.Success)
                {
                    record.SetImage(_result.CalibedImg);

                    List<VPGeometry> list = new List<VPGeometry>();
                    if (parameter.ShowFixturedAxis)
                    {
                        // The fixtured axis is the unit coordinate mapped through a copy of the
                        // image-to-calibrated transform. The unfixtured axis below is left
                        // untransformed and drawn in its own color.
                        VPTransform transform = _result.Transform_Img2Calibed.Clone();
                        list.Add(new VPCoordinate(0, 0, 0, 0, 1, 1) { SpaceName = "Root" }.Transform(transform));
                    }
                    if (parameter.ShowUnfixturedAxis)
                    {
                        list.Add(new VPCoordinate(0, 0, 0, 0, 1, 1) { SpaceName = "Root", Color = "#ffff00ff" });
                    }
                    if (list.Count > 0)
                    {
                        record.AddResultGraphic(list);
                    }
                }
            }

            return record;
        }

        public VPRecord CreateMiddleRecord()
        {
            var parameter = Setting as AtomCheckerboardSetting;
            IVPImage image = Setting.GetReferencedData<IVPImage>(parameter.InputImage);
            // Shows the raw input image in pixel space with the detected image points. It is
            // filled whenever a result exists, without checking Success.
            var record = new VPRecord() { Name = "CalibrationImage" };
            if (_result != null)
            {
                record.SetImage(image);
                List<VPGeometry> list = new List<VPGeometry>();

                list.Add(new VPCoordinate(0, 0, 0, 0, 1, 1) { SpaceName = "Pixel" });
                if (_result != null)
                {
                    foreach (var item in _result.ImgPoints)
                    {
                        list.Add(item);
                    }
                }

                if (list.Count > 0)
                {
                    record.AddResultGraphic(list);
                }
            }
            return record;
        }

        protected override void CreateSetting()
        {
            this.Setting = new AtomCheckerboardSetting(this);
        }

        protected override IALTool CreateTool()
        {
            return new CheckerBoardTool();
        }
    }
}
