using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.DorderixRobotPCIe
{
    /// <summary>
    /// 海康威视 PCIe 相机实现类
    /// </summary>
    public class DorderixCameraPCIe : CameraBase
    {
        #region 构造函数

        /// <summary>
        /// 无参构造相机
        /// </summary>
        public DorderixCameraPCIe() : base("DorderixCameraPCIe")
        {
        }

        /// <summary>
        /// 带名称的构造
        /// </summary>
        /// <param name="name">相机名称</param>
        public DorderixCameraPCIe(string name) : base(name)
        {
        }

        #endregion

        #region 属性

        /// <summary>
        /// 设备类型
        /// </summary>
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CameraDorderixRobotPCIe;

        #endregion

        #region 方法

        /// <summary>
        /// 创建设备相机参数（具体设备重写，返回具体设备相机参数实例）
        /// </summary>
        /// <returns>相机参数实例</returns>
        protected override CameraSettingBase CreateCameraSetting()
        {
            // Factory override: each call returns a new DorderixCameraPCIeSetting, so the settings
            // object matches this camera's DeviceType and no instance is shared between cameras.
            return new DorderixCameraPCIeSetting();
        }

        /// <summary>
        /// 创建并返回一个专属于具体设备的摄像机访问者对象
        /// </summary>
        /// <returns>摄像机访问者接口的实例，供基类在后续的设备操作中使用</returns>
        protected override ICameraVisitor CreateCameraVisitor()
        {
            // The visitor gets this camera instance, so the operations the base class drives
            // through it act on this camera and its own settings.
            return new DorderixCameraPCIeVisitor(this);
        }

        #endregion
    }
}
