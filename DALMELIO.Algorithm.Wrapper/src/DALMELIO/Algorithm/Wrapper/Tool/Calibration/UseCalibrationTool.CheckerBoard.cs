using WelmeFen;
using System.Linq;
using DALMELIO.Core;

using static WelmeFen.CheckerBoardFunctions;

namespace DALMELIO.Algorithm.Wrapper.Tool.Calibration
{
    public partial class UseCalibrationTool
    {
        /// <summary>
        /// On the first run the native tool is given the saved calibration (its image and board
        /// point pairs, CalibFromImage off) and calibrates from that local data; every run then
        /// corrects the input image through the calibration the tool holds. Returns the corrected
        /// image, or null with the native error code.
        /// </summary>
        private unsafe (IVPImage, string) CheckerBoardCalibrate(IVPImage image, CheckerBoardUseCalibrationParameter param)
        {
            CheckerBoardResult board = param.Result as CheckerBoardResult;
            if (!SetInputImage(image, out string errorCode))
            {
                return (null, errorCode);
            }
            if (param.IsFirstRun)
            {
                DalreNo_Structure_Point[] imgPoints = board.ImgPoints.Select(p => new DalreNo_Structure_Point() { X = (float)p.X, Y = (float)p.Y }).ToArray();
                DalreNo_Structure_Point[] boardPoints = board.BoardPoints.Select(p => new DalreNo_Structure_Point() { X = (float)p.X, Y = (float)p.Y }).ToArray();
                fixed (DalreNo_Structure_Point* pImgPoints = imgPoints, pBoardPoints = boardPoints)
                {
                    DalreNo_Structure_CheckerboardTool_Parameter parm = new DalreNo_Structure_CheckerboardTool_Parameter()
                    {
                        CodeSkipInBoard = board.CodeSkipInBoard,
                        InlierRatio = 90,
                        PointDist = (float)board.PointDist,
                        ImgWidth = image.Width,
                        ImgHeight = image.Height,
                        MapType = (int)board.MapType,
                        CalibFromImage = 0,
                        ImgPoints = pImgPoints,
                        BoardPoints = pBoardPoints,
                        PointCount = imgPoints.Length,
                    };
                    if (!Check(BasicFunctions.DalreNo_Function_SetToolParameter(toolPtr, (long)&parm, LogFunc), out errorCode)
                        || !Check(DalreNo_Function_CheckerboardTool_CalibFromLocalData(toolPtr, LogFunc), out errorCode))
                    {
                        return (null, errorCode);
                    }
                }
            }
            try
            {
                DalreNo_Structure_Image corrected = new DalreNo_Structure_Image();
                if (!Check(BasicFunctions.DalreNo_Function_CalibrationAndCreateNode(toolPtr, LogFunc), out errorCode)
                    || !Check(BasicFunctions.DalreNo_Function_GetCalibedImage(toolPtr.ToolHandle, ref corrected, LogFunc), out errorCode))
                {
                    return (null, errorCode);
                }
                return (DALRENOHelper.StructureToVPImage(corrected), errorCode);
            }
            finally
            {
                BasicFunctions.DalreNo_Function_ReleaseToolResultImages(ref toolPtr);
            }
        }
    }
}
