/*
 * Wizard step for moving the checkerboard; it differs from its base only in the parameter view
 * model it creates.
 */
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;
using DALMELIO.Presentation.ViewModels.Common.Wizard;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Algorithm.ViewModels.Calibration.HandEye
{
    /// <summary>
    /// 了标定棋盘移动步骤VM 
    /// </summary>
    internal class VPNavigateCheckerboardStepViewModel : NavigateCheckerboardStepViewModel
    {
        #region ctor

        /// <summary>
        /// 了标定棋盘移动步骤VM 
        /// </summary>
        /// <param name="calibManager">相机资位管理器</param>
        /// <param name="index">序号</param>
        /// <param name="header">导航栏步骤名称</param>
        /// <param name="tip">导航栏步骤提示</param>
        /// <param name="isVisibility">是否可见</param>
        public VPNavigateCheckerboardStepViewModel(CalibManager calibManager, int index, string header, string tip, bool isVisibility) : base(calibManager, index, header, tip, isVisibility)
        {
        }
        /// <summary>
        /// Factory hook the base calls with the manager. Returning VPCheckerboardParameterViewModel
        /// means this step's parameters are edited through that view model, which copies PointDist
        /// and CodeSkipInBoard to every camera stand.
        /// </summary>
        protected override CheckerboardParameterViewModel CreateCheckerboardParameterViewModel(CalibManager calibManager)
        {
            var parameterVM = new VPCheckerboardParameterViewModel(calibManager);
            return parameterVM;
        }
        #endregion
    }
}
