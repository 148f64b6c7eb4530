/*
 * Defines parameter and result types for applying a calibration, plus a tool whose Calibrate
 * chooses the method by parameter type; only checkerboard parameters are handled, and any other
 * type, including null, returns a fresh result with Success left at its default.
 */
using WelmeFen;
using System;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Core.Geometry;

using static WelmeFen.CheckerBoardFunctions;

namespace DALMELIO.Algorithm.Wrapper.Tool.Calibration
{
    public class UseCalibrationParameter
    {
        public VPToolResultBase Result { get; set; }
        public bool IsFirstRun { get; set; } = false;
        public UseCalibrationParameter() { }
    }

    public class CheckerBoardUseCalibrationParameter : UseCalibrationParameter
    {
        public CheckerBoardUseCalibrationParameter() : base() { }
    }

    public class UseCalibrationResult : VPToolResultOutputBase
    {
        public IVPImage CorrectedImage { get; set; }
        public UseCalibrationResult() : base() { }
    }

    public partial class UseCalibrationTool : VPToolBase
    {
        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.CheckerboardTool;

        public UseCalibrationResult Calibrate(IVPImage image, UseCalibrationParameter param)
        {
            string errorCode = string.Empty;
            UseCalibrationResult result = new UseCalibrationResult();
            if (param is CheckerBoardUseCalibrationParameter checkerParam)
            {
                (IVPImage, string) tuple = CheckerBoardCalibrate(image, checkerParam);
                // Success comes from getting a corrected image back, not from the error text; both
                // values are copied either way.
                result.Success = tuple.Item1 != null;
                result.ErrorCode = tuple.Item2;
                result.CorrectedImage = tuple.Item1;
            }
            return result;
        }
    }
}
