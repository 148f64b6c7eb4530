/*
 * Runs a pyramid calibration on a VPImage16Range, optionally inside a rectangular ROI, and saves
 * the outcome as a calibration file named after the atom. DoRun calls the PyramidCalibrationTool
 * built by CreateTool and stores its result in Result. CreateResultRecord then reads that result
 * and LastInputImage to draw the eight intersection points as two four-sided loops joined corner
 * to corner. Parameters and the ROI come from AtomPyramidCalibrationSetting, created in
 * CreateSetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.Tools3D.PyramidCalibration
{
    public class AtomPyramidCalibration : AtomAlgoTool3DBase
    {
        private AtomPyramidCalibrationSetting? _setting;

        /// <summary>
        /// Typed view of the base tool; CreateTool returns a PyramidCalibrationTool, so the cast
        /// matches.
        /// </summary>
        protected PyramidCalibrationTool? ALTool => base.ALTool as PyramidCalibrationTool;

        protected override AtomStatus DoRun()
        {
            // Images that are not VPImage16Range become null here and fail with the same code as a
            // missing image.
            var inputImage = _setting?.GetReferencedData<IVPImage>(_setting.InputImage) as VPImage16Range;
            LastInputImage = inputImage;
            if (inputImage == null)
            {
                SetErrorInfo("0x0045000C");
                return AtomStatus.Failed;
            }
            VPRectAffine? roiRegion = null;
            // With MatchRegion.All, the ROI stays null and is passed as null to the tool;
            // otherwise the ROI geometry is used only if it is a VPRectAffine.
            if (_setting?.ROISetting.MatchRegion != MatchRegion.All)
                roiRegion = _setting?.ROISetting.ROI.ToGeometry() as VPRectAffine;

            var stopWatch = DateTime.Now;
            // The tool reports failure through its return value and errorCode, not by throwing, so
            // its error code is passed through unchanged.
            var result = ALTool.Calibrate(inputImage, roiRegion, _setting.Parameter, out var calibrationResult, out var errorCode);
            if (!result)
            {
                // The elapsed time is recorded on both the failure and the success path.
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - stopWatch).TotalMilliseconds);
                SetErrorInfo(errorCode);
                return AtomStatus.Failed;
            }

            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - stopWatch).TotalMilliseconds);
            // Result is set before the file is written, so it stays set even if saving fails
            // below.
            Result = calibrationResult;
            string fileDir, fileName;
            // Any exception while creating the folder or writing the file turns into error
            // 0x0045001F with the exception message, and the run fails.
            try
            {
                fileDir = CalibrationFileHelper.CalicationFileDirectoryPath;
                if (!System.IO.Directory.Exists(fileDir))
                {
                    System.IO.Directory.CreateDirectory(fileDir);
                }

                // The file name is DisplayName plus the pyramid extension, so two atoms with the
                // same display name write to the same file.
                fileName = System.IO.Path.Combine(fileDir, DisplayName + CalibrationFileHelper.PyramidFileExt);
                if (RunningLog.IsInfoEnable)
                {
                    RunningLog.WriteInfo(DALMELIO.Core.Enums.VPModule.Atom, Name, DisplayName, $"Save pyramid calibration file : {fileName}");
                }

                CalibrationFileHelper.SaveCalibrationFile(fileName, this);

                if (RunningLog.IsInfoEnable)
                {
                    RunningLog.WriteInfo(DALMELIO.Core.Enums.VPModule.Atom, Name, DisplayName, $"Save pyramid calibration file done. Path : {fileName}");
                }
            }
            catch (Exception ex)
            {
                SetErrorInfo("0x0045001F", ex.Message);
                return AtomStatus.Failed;
            }

            return AtomStatus.Done;
        }

        public override IAtom Clone()
        {
            // Serialize is called on this atom before a new atom is built and DoClone copies from
            // it.
            Serialize();
            AtomPyramidCalibration atom = new AtomPyramidCalibration();
            atom.DoClone(this);
            return atom;
        }

        public override VPRecord CreateCurrentRecord()
        {
            // The current view always shows the configured ROI, even when MatchRegion is All and
            // the run ignores it.
            var inputImage = _setting.GetReferencedData<IVPImage>(_setting.InputImage);
            var record = new VPRecord() { Name = CURRENT_RECORD_NAME };
            record.SetImage(inputImage);
            record.AddROI(new List<RefGeometryBase> { _setting.ROISetting.ROI });
            return record;
        }

        public override VPRecord CreateResultRecord()
        {
            // Uses the image from the last run, not a fresh read, so the drawing matches the data
            // that produced Result.
            var inputImage = LastInputImage;

            var record = new VPRecord() { Name = RESULT_RECORD_NAME };
            record.SetImage(inputImage);

            var geometries = new List<VPGeometry>();
            // At least eight intersection points are needed; otherwise an empty graphic list is
            // added.
            if (Result is PyramidCalibrationResult pyramid && pyramid.IntersectionPoints.Count >= 8)
            {
                // Points 0 to 3 form the first closed loop: 0-1, 1-2, 2-3, 3-0. Every segment
                // takes the coordinate space of point 0.
                geometries.Add(new VPLineSegment(pyramid.IntersectionPoints[0].X, pyramid.IntersectionPoints[0].Y,
                    pyramid.IntersectionPoints[1].X, pyramid.IntersectionPoints[1].Y)
                { SpaceName = pyramid.IntersectionPoints[0].SpaceName });
                geometries.Add(new VPLineSegment(pyramid.IntersectionPoints[1].X, pyramid.IntersectionPoints[1].Y,
                    pyramid.IntersectionPoints[2].X, pyramid.IntersectionPoints[2].Y)
                { SpaceName = pyramid.IntersectionPoints[0].SpaceName });
                geometries.Add(new VPLineSegment(pyramid.IntersectionPoints[2].X, pyramid.IntersectionPoints[2].Y,
                    pyramid.IntersectionPoints[3].X, pyramid.IntersectionPoints[3].Y)
                { SpaceName = pyramid.IntersectionPoints[0].SpaceName });
                geometries.Add(new VPLineSegment(pyramid.IntersectionPoints[3].X, pyramid.IntersectionPoints[3].Y,
                    pyramid.IntersectionPoints[0].X, pyramid.IntersectionPoints[0].Y)
                { SpaceName = pyramid.IntersectionPoints[0].SpaceName });
                // Points 4 to 7 form the second closed loop: 4-5, 5-6, 6-7, 7-4.
                geometries.Add(new VPLineSegment(pyramid.IntersectionPoints[4].X, pyramid.IntersectionPoints[4].Y,
                    pyramid.IntersectionPoints[5].X, pyramid.IntersectionPoints[5].Y)
                { SpaceName = pyramid.IntersectionPoints[0].SpaceName });
                geometries.Add(new VPLineSegment(pyramid.IntersectionPoints[5].X, pyramid.IntersectionPoints[5].Y,
                    pyramid.IntersectionPoints[6].X, pyramid.IntersectionPoints[6].Y)
                { SpaceName = pyramid.IntersectionPoints[0].SpaceName });
                geometries.Add(new VPLineSegment(pyramid.IntersectionPoints[6].X, pyramid.IntersectionPoints[6].Y,
                    pyramid.IntersectionPoints[7].X, pyramid.IntersectionPoints[7].Y)
                { SpaceName = pyramid.IntersectionPoints[0].SpaceName });
                geometries.Add(new VPLineSegment(pyramid.IntersectionPoints[7].X, pyramid.IntersectionPoints[7].Y,
                    pyramid.IntersectionPoints[4].X, pyramid.IntersectionPoints[4].Y)
                { SpaceName = pyramid.IntersectionPoints[0].SpaceName });
                // These four segments join corresponding corners, 0-4, 1-5, 2-6 and 3-7, giving
                // twelve segments in all.
                geometries.Add(new VPLineSegment(pyramid.IntersectionPoints[0].X, pyramid.IntersectionPoints[0].Y,
                    pyramid.IntersectionPoints[4].X, pyramid.IntersectionPoints[4].Y)
                { SpaceName = pyramid.IntersectionPoints[0].SpaceName });
                geometries.Add(new VPLineSegment(pyramid.IntersectionPoints[1].X, pyramid.IntersectionPoints[1].Y,
                    pyramid.IntersectionPoints[5].X, pyramid.IntersectionPoints[5].Y)
                { SpaceName = pyramid.IntersectionPoints[0].SpaceName });
                geometries.Add(new VPLineSegment(pyramid.IntersectionPoints[2].X, pyramid.IntersectionPoints[2].Y,
                    pyramid.IntersectionPoints[6].X, pyramid.IntersectionPoints[6].Y)
                { SpaceName = pyramid.IntersectionPoints[0].SpaceName });
                geometries.Add(new VPLineSegment(pyramid.IntersectionPoints[3].X, pyramid.IntersectionPoints[3].Y,
                    pyramid.IntersectionPoints[7].X, pyramid.IntersectionPoints[7].Y)
                { SpaceName = pyramid.IntersectionPoints[0].SpaceName });
            }

            record.AddResultGraphic(geometries);
            return record;
        }

        protected override void CreateSetting()
        {
            _setting = new(this);
            Setting = _setting;
        }
        protected override IALTool CreateTool()
        {
            return new PyramidCalibrationTool();
        }
    }
}
