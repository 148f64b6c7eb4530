/*
 * Runs calibration for a sub camera station, which keeps no point dictionaries of its own.
 * Calibrate refreshes checkerboard parameters on checkerboard commands, sends every command to the
 * processor's checkerboard routine and turns any error message into an exception.
 * NPointCalibration derives this station's calibration data from the main station's data plus a
 * pixel offset. GetCalibOriginData borrows the tool points and tool offset from the main station.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using DALMELIO.Core;
using DALMELIO.Core.HandEye;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    public class SubCameraStand : CameraStand, ISubCameraStand
    {
        public SubCameraStand(string id, int index, CalibManager calibManager, AtomHandEyeSetting inputSetting)
            : base(id, index, calibManager, inputSetting) { }

        public SubCameraStand(XElement xml, CalibManager calibManager, AtomHandEyeSetting inputSetting)
            : base(xml, calibManager, inputSetting) { }

        #region 相机基础属性

        /// <summary>
        /// 相机站位名称
        /// </summary>
        public override string Name { get { return Translate("SubCameraStand") + Index; } }

        /// <summary>
        /// 相机站位类型
        /// </summary>
        public override String Type { get { return Translate("SubCameraStand"); } }

        #endregion

        #region 标定操作

        /// <summary>
        /// 标定操作
        /// </summary>
        /// <param name="command">标定指令</param>
        /// <param name="image">当前输入图像</param>
        /// <param name="needIgnore">是否需要忽略</param>
        /// <param name="record">输出的当前结果, 矫正后的图像</param>
        /// <param name="x">输出的当前获取X像素</param>
        /// <param name="y">输出的当前获取X像素</param>
        /// <param name="pixelX">从图像上获取的特征点X</param>
        /// <param name="pixelY">从图像上获取的特征点Y</param>
        /// <param name="returnCommand">返回的标定指令</param>
        /// <param name="errorMessage">发生错误后的反馈信息</param>
        public override void Calibrate(ICalibCommand command, IVPImage image, bool needIgnore, ref IVPRecord record, ref double x, ref double y, ref double pixelX, ref double pixelY, out string returnCommand, out string errorMessage)
        {
            // 辅助相机由相机，这个设置不应该自动变动（一直使用False）。
            if (CalibrationData.UseCheckerboard != Manager.MainCameraStand.NeedDistortionCorrection) CalibrationData.UseCheckerboard = false;

            // 重新根据主相机的棋盘格的参数更新标定数据的棋盘格信息
            if (command.Control == CalibCommand.MainCameraCheckerboardControl || command.Control == CalibCommand.SubCameraCheckerboardControl)
            {
                // Runs for both main and sub checkerboard commands, before the processor uses the
                // calibration data.
                UpdateCheckerboardParameterToCalibData();
            }

            // 用标定处理器进行标定
            _calibProcessor.CalibCheckerboard(command, CalibrationData, image, out record, out returnCommand, out errorMessage);

            // 保存上一次的标定指令
            _lastCommand = command;

            // Raised only after _lastCommand is stored, so a failing command is still recorded as
            // the last one.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                throw new Exception(errorMessage);
            }
        }

        #endregion

        #region 标定相关

        /// <summary>
        /// N点标定
        /// </summary>
        /// <param name="mainSiteCalibData">主相机标定数据</param>
        /// <param name="offsetX">偏差值  X 像素</param>
        /// <param name="offsetY">偏差值  Y 像素</param>
        /// <param name="inputImage">输入图像</param>
        /// <param name="needCheckerboard">是否进行棋盘格矫正 true:使用，false：不使用</param>
        public void NPointCalibration(ICalibData mainSiteCalibData, double offsetX, double offsetY, IVPImage inputImage, bool needCheckerboard)
        {
            // The service gets the main station's data, the offsets and the image, and may replace
            // this station's calibration data through the ref parameter.
            CalibrationService.CalibSubCameraStandNPoint(mainSiteCalibData, ref _calibrationData, offsetX, offsetY, inputImage, needCheckerboard);
        }

        #endregion

        #region 拍照站位类型转换

        /// <summary>
        /// 将辅相机站位转换为主相机站位
        /// </summary>
        /// <returns></returns>
        public IMainCameraStand SwitchToMainCameraStand()
        {
            // Passes only Id, Index, Manager, Setting and CameraId. The new main station starts
            // with empty point dictionaries and default settings.
            return new MainCameraStand(Id, Index, Manager, Setting) { CameraId = CameraId };
        }

        /// <summary>
        /// 获取标定原始数据
        /// </summary>
        /// <param name="mainStand">主相机站位</param>
        /// <returns>标定原始数据</returns>
        protected override CalibOriginData GetCalibOriginData(IMainCameraStand mainStand)
        {
            CalibrationData.NPoint.GetPointsInNPointSpace(out var imagePoints, out var robotPoints);

            // Tool points and tool offset are read from mainStand cast to MainCameraStand. A
            // mainStand of another type gives null there, and reading from it throws.
            return new CalibOriginData
            {
                // 所有标定指令
                Commands = Manager.CalibSteps.Where(x => x.CommandFormat.IsNPointCommand).Select(x => x.ReceivedCommand).ToList(),
                // N点标定中的图像矫正后的像素坐标
                ImagePoints = imagePoints,
                // N点标定中的机械坐标
                RobotPoints = robotPoints,
                // N点标定中的工具坐标
                ToolPoints = (mainStand as MainCameraStand).ToolPoints.ToDictionary(x => x.Key, x => x.Value),
                ToolX = (mainStand as MainCameraStand).ToolX,
                ToolY = (mainStand as MainCameraStand).ToolY
            };
        }

        #endregion
    }
}
