namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// 设备运行结果枚举。
    /// </summary>
    public enum DeviceResultEnum
    {
        //设备执行检测失败时，如SDK API返回出错时的具体错误码。
        Failed = -2147483648,

        //输入参数无效。
        ParamNotValid = -2147483647,

        //没有授权。
        NoLicense = -2147483646,

        //主机未安装驱动。
        DriverNotInstalled = -2147483645,

        //设备已打开。
        DeviceAlreadyOpened = -2147483644,

        //设备功能未实现或未配置（如相机未设置SN）。
        NotImplement = -2147483643,

        //设备执行检测成功。
        Success = 0,
    }
}
