namespace DALMELIO.Models.Base.Specific.Response
{
    /// <summary>
    /// 响应: the result of handling one command.
    /// </summary>
    public interface IResponse
    {
        ResponseStatus Status { get; set; }
    }

    /// <summary>
    /// 设备响应: a response read or written through a device.
    /// </summary>
    public interface IDeviceResponse : IResponse
    {
        /// <summary>
        /// The device channel setting that the response came through.
        /// </summary>
        IResponseTypeSetting ResponseTypeSettings { get; set; }
    }

    /// <summary>心跳</summary>
    public interface IHeartbeatResponse : IDeviceResponse
    {
    }

    /// <summary>上线</summary>
    public interface IOnlineResponse : IDeviceResponse
    {
    }

    /// <summary>下线</summary>
    public interface IOfflineResponse : IDeviceResponse
    {
    }

    /// <summary>切换配方</summary>
    public interface ISwitchRecipeResponse : IDeviceResponse
    {
    }
}
