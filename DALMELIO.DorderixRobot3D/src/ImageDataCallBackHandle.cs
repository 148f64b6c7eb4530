/*
 * Wraps a delegate as a driver image-data callback: run passes every frame, including null,
 * straight to the delegate, and does nothing if no delegate was given.
 */
using System;
using MvCamCtrl.NET;

namespace DALMELIO.DorderixRobot3D
{
    /// <summary>
    /// 3D相机图像数据回调事件处理
    /// </summary>
    internal class ImageDataCallBackHandle : ImageDataCallBack
    {
        private readonly Action<MV3D_LP_IMAGE_DATA> _callback;

        public ImageDataCallBackHandle(Action<MV3D_LP_IMAGE_DATA> callback)
        {
            _callback = callback;
        }

        public override void run(MV3D_LP_IMAGE_DATA pstImageData)
        {
            _callback?.Invoke(pstImageData);
        }
    }
}
