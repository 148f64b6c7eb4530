/*
 * Reads and writes camera calibration files as XML with a root "Calibration" element whose
 * "CalibrationType" attribute decides how the payload is handled. SaveCalibrationFile dispatches
 * on the runtime type of the atom. Checkerboard, N-point and pyramid atoms have their Result
 * serialized under that root, while a hand-eye atom only triggers the caller's saveAction.
 * LoadCalibrationFile reads the attribute back, deserializes the matching result type and wraps it
 * with the type and path in a CalibrationResult. The two directory properties join the service's
 * ZalnovioFolder with the current and older relative folders.
 */
using System;
using System.IO;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Algorithm.Wrapper.Tool.NPoint;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;
using DALMELIO.Algorithm.Models.Tools3D.PyramidCalibration;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Models.Calibration
{
    /// <summary>
    /// 相机标定文件操作
    /// </summary>
    public class CalibrationFileHelper
    {
        /// <summary>
        /// 棋盘格标定文件后缀
        /// </summary>
        public static string CheckerBoarderFileExt = ".calck";
        /// <summary>
        /// N点标定文件后缀
        /// </summary>
        public static string NPointFileExt = ".calnp";
        /// <summary>
        /// 手眼标定文件后缀
        /// </summary>
        public static string HandEyeFileExt = ".calhe";
        /// <summary>
        /// 金字塔标定文件后缀
        /// </summary>
        public static string PyramidFileExt = ".VP3DCalib";
        /// <summary>
        /// 标定段名
        /// </summary>
        public static string SegCalibration = "Calibration";
        /// <summary>
        /// 标定类型名
        /// </summary>
        public static string SegCalibrationType = "CalibrationType";
        /// <summary>
        /// 标定保存文件相对路径
        /// </summary>
        public static string SegRelativeFolder = @"Config\FlowAndTool\Calibration";
        /// <summary>
        /// 旧标定保存文件相对路径
        /// </summary>
        public static string SegOldRelativeFolder = @"VPAlgorithm\Calibration";
        /// <summary>
        /// 相机标定文件存放目录
        /// </summary>
        public static string CalicationFileDirectoryPath
        {
            get
            {
                // The path is rebuilt on every read from the service's current ZalnovioFolder, so it
                // follows that folder if it changes; a missing IZalnovioService fails at this point.
                return Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, SegRelativeFolder);
            }
        }
        /// <summary>
        /// 旧相机标定文件存放目录
        /// </summary>
        public static string OldCalicationFileDirectoryPath
        {
            get
            {
                // Built the same way as CalicationFileDirectoryPath, but with SegOldRelativeFolder
                // in place of SegRelativeFolder.
                return Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, SegOldRelativeFolder);
            }
        }
        /// <summary>
        /// 保存标定文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="atom"></param>
        /// <param name="saveAction">需要保存的动作：手眼标定会更上这个动作和相机标定保存逻辑是一样的</param>
        public static void SaveCalibrationFile(string filePath, IAtom atom, Action saveAction = null)
        {
            // The type checks run in order and the first match wins; an atom of none of these
            // types, or a null atom, makes the call do nothing.
            if (atom is AtomCheckerboard checkAtom)
            {
                SaveCheckerBoardFile(filePath, checkAtom);
            }
            else if (atom is AtomNPoint npAtom)
            {
                SaveNPointFile(filePath, npAtom);
            }
            else if (atom is AtomHandEye handAtom)
            {
                // Hand-eye data is not written by this class and filePath is ignored here; if
                // saveAction is null, nothing is saved.
                saveAction?.Invoke();
            }
            else if (atom is AtomPyramidCalibration pyramidAtom)
            {
                SavePyramidFile(filePath, pyramidAtom);
            }
        }
        /// <summary>
        /// 读取标定文件
        /// </summary>
        /// <param name="filePath"></param>
        public static CalibrationResult LoadCalibrationFile(string filePath)
        {
            try
            {
                CalibrationResult cResult = new CalibrationResult();
                // XElement.Load throws on a missing or malformed file; the catch below turns that
                // into a null return.
                XElement resultEle = XElement.Load(filePath);
                // A file without the CalibrationType attribute is treated as a checkerboard file.
                CalibrationType atomType = resultEle.GetAttributeValue(SegCalibrationType, CalibrationType.CheckerBoard);
                cResult.CalibrationType = atomType;
                cResult.FilePath = filePath;

                // A type value with no case here leaves Result unset, while CalibrationType and
                // FilePath are still filled in. The CalibrationType assignments inside the cases
                // repeat the value already set above.
                switch (atomType)
                {
                    case CalibrationType.CheckerBoard:
                        CheckerBoardResult cbResult = new CheckerBoardResult();
                        // Element returns null when there is no VPResult child, and that null is
                        // passed straight to Deserialize; any exception it raises ends in the
                        // catch below.
                        cbResult.Deserialize(resultEle.Element("VPResult"));
                        cResult.Result = cbResult;
                        break;
                    case CalibrationType.NPoint:
                        NPointResult npResult = new NPointResult();
                        npResult.Deserialize(resultEle.Element("VPResult"));
                        cResult.Result = npResult;
                        cResult.CalibrationType = CalibrationType.NPoint;
                        break;
                    case CalibrationType.HandEye:
                        DALMELIO.Algorithm.Models.Calibration.HandEye.CalibData handResult = new DALMELIO.Algorithm.Models.Calibration.HandEye.CalibData();
                        // Hand-eye data is read from the root element itself, not from a VPResult
                        // child.
                        handResult.Deserialize(resultEle);
                        cResult.Result = handResult;
                        cResult.CalibrationType = CalibrationType.HandEye;
                        break;
                    case CalibrationType.Pyramid:
                        PyramidCalibrationResult jinZITaresult = new PyramidCalibrationResult();
                        jinZITaresult.Deserialize(resultEle.Element("VPResult"));
                        cResult.Result = jinZITaresult;
                        cResult.CalibrationType = CalibrationType.Pyramid;
                        break;
                }

                return cResult;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and callers get null, so they must check
                // the return value.
                RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.FRM_SET, "LoadCalibrationFile", "0x004110B2", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 保存棋盘格标定文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="atom"></param>
        private static void SaveCheckerBoardFile(string filePath, AtomAlgoBase atom)
        {
            var setting = atom.Setting as AtomCheckerboardSetting;
            XElement calEle = new XElement(SegCalibration);

            // The type attribute goes on the root before the payload is added; LoadCalibrationFile
            // reads it to choose the deserializer.
            calEle.SetAttributeValue(SegCalibrationType, CalibrationType.CheckerBoard);
            // 参数
            var result = atom.Result as CheckerBoardResult;
            // Without a CheckerBoardResult the file is still saved, holding only the root and its
            // type attribute.
            if (result != null)
            {
                // The map type, code skip and point distance are copied from the current setting
                // into the result before serializing, so the saved file carries these parameters
                // along with the result.
                result.MapType = setting.AlgoParameter.MapType;
                result.CodeSkipInBoard = setting.AlgoParameter.CodeSkipInBoard;
                result.PointDist = setting.AlgoParameter.PointDist;
                calEle.Add(result.Serialize());
            }
            // XElement.Save replaces any existing file at filePath.
            calEle.Save(filePath);
        }
      
        /// <summary>
        /// 保存N点标定文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="atom"></param>
        private static void SaveNPointFile(string filePath, AtomAlgoBase atom)
        {
            XElement calEle = new XElement(SegCalibration);
            calEle.SetAttributeValue(SegCalibrationType, CalibrationType.NPoint);
            // The result is serialized as it stands, without copying any setting values into it as
            // the checkerboard save does.
            calEle.Add(atom.Result.Serialize());
            calEle.Save(filePath);
        }
        /// <summary>
        /// 保存金字塔标定文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="atom"></param>
        private static void SavePyramidFile(string filePath, AtomAlgoBase atom)
        {
            XElement calEle = new XElement(SegCalibration);
            calEle.SetAttributeValue(SegCalibrationType, CalibrationType.Pyramid);
            // Same layout as the N-point file, differing only in the type attribute, which
            // LoadCalibrationFile uses to pick PyramidCalibrationResult.
            calEle.Add(atom.Result.Serialize());
            calEle.Save(filePath);
        }
    }

}
