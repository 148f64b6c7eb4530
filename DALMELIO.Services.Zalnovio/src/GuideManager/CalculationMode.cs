/*
 * Chooses which point a guide calculation reports (CalculatePointMode) and whether the guide tool
 * works hand-eye or by calculation (GuideToolMode).
 */
namespace DALMELIO.Services.Zalnovio.GuideManager
{
    /// <summary>
    /// Values are grouped by mode: 2–4 belong to Assemble, 5–7 to Grab, 8–11 to Correct and 12–16
    /// to MoveGrab.
    /// </summary>
    public enum CalculatePointMode
    {
        /// <summary>
        /// ResultPoint is 0 and therefore the enum's default value.
        /// </summary>
        ResultPoint = 0,//结果点，Assemble,Correct,Move模式下
        SafePoint = 1,//安全点，Assemble,Correct,Move模式下
        AssembleModeAssembleProductImagePoint = 2,//Assemble模式下，适配头坐标系下组装产品坐标
        AssembleModeAssembleProductRobotPoint = 3,//Assemble模式下，机械坐标系下组装产品坐标
        AssembleModeTargetProductImagePoint = 4,//Assemble模式下，适配头坐标系下被组装产品坐标
        GrabModeProductImagePoint = 5,//Grab模式下，适配头坐标系下产品坐标
        GrabModeTrainImagePoint = 6,//Grab模式下，适配头坐标系下载具坐标
        GrabModeTrainRobotPoint = 7,//Grab模式下，机械坐标系下载具坐标
        CorrectionModeProductImagePoint = 8,//Correct模式下，适配头坐标系下产品坐标
        CoorectionModeProductRobotPoint = 9,//Correct模式下，机械坐标系下产品坐标
        CorrectionModeTrainImagePoint = 10,//Correct模式下，适配头坐标系下载具坐标
        CorrectionModeTrainPlaceProductRobotPoint = 11,//Correct模式下，机械坐标系下载具放置产品坐标
        MobileGrabModeProductImagePoint = 12,//MoveGrab模式下，适配头坐标系下产品坐标
        MobileGrabModeProductRobotPoint = 13,//MoveGrab模式下，机械坐标系下产品坐标
        MobileGrabModeTrainImagePoint = 14,//MoveGrab模式下，适配头坐标系下载具坐标
        MobileGrabModeTrainGrabProductRobotPoint = 15,//MoveGrab模式下，机械坐标系下载具抓取产品坐标
        MobileGrabModeCalibrationRobotPoint = 16,//MoveGrab模式下，机械坐标系下适配头标定坐标
    }

    /// <summary>
    /// 工具模式
    /// </summary>
    public enum GuideToolMode
    {
        /// <summary>
        /// 手眼模式
        /// </summary>
        HandEye = 0,

        /// <summary>
        /// 计算模式（通过计算和自动计算目的来实现2+1或者N+2坐标的转换）
        /// </summary>
        Calculate = 1
    }
}
