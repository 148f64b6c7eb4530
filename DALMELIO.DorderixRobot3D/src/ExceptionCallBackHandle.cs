/*
 * Wraps a delegate as a driver exception callback: run forwards each non-null exception info to
 * the delegate and ignores null reports.
 */
using System;
using MvCamCtrl.NET;

namespace DALMELIO.DorderixRobot3D
{
    /// <summary>
    /// 3D相机异常信息回调事件处理
    /// </summary>
    internal class ExceptionCallBackHandle : ExceptionCallBack
    {
        /// <summary>
        /// May be null, in which case run does nothing.
        /// </summary>
        private readonly Action<MV3D_LP_EXCEPTION_INFO> _callback;

        public ExceptionCallBackHandle(Action<MV3D_LP_EXCEPTION_INFO> callback)
        {
            _callback = callback;
        }

        public override void run(MV3D_LP_EXCEPTION_INFO pstExceptInfo)
        {
            if (null != pstExceptInfo && _callback != null)
            {
                _callback?.Invoke(pstExceptInfo);
            }
        }
    }
}
