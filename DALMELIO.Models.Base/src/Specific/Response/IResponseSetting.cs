using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific.Response
{
    /// <summary>
    /// One response mode (heartbeat, online, offline, ...): whether it is on, and the TCP or PLC
    /// channel it answers through.
    /// </summary>
    public interface IResponseSetting : ISerialize
    {
        bool IsOpened { get; set; }

        ResponseMode ResponseMode { get; }

        /// <summary>
        /// Which of the two channel settings is used.
        /// </summary>
        ResponseType ResponseType { get; set; }

        ITCPResponseTypeSetting TCPResponseTypeSetting { get; }

        IPLCResponseTypeSetting PLCResponseTypeSetting { get; }

        /// <summary>
        /// The response of the channel of the given type for the device with the given id.
        /// </summary>
        IResponse Match(ResponseType responseType, string responseId);

        /// <summary>
        /// Copies the values of the given setting into this one.
        /// </summary>
        void Save(IResponseSetting setting);
    }

    /// <summary>心跳设置</summary>
    public interface IHeartbeatSetting : IResponseSetting
    {
    }

    /// <summary>上线设置: the models the response applies to.</summary>
    public interface IOnlineSetting : IResponseSetting
    {
        IList<ResponseModel> ResponseModels { get; }
    }

    /// <summary>下线设置: the models the response applies to.</summary>
    public interface IOfflineSetting : IResponseSetting
    {
        IList<ResponseModel> ResponseModels { get; }
    }

    /// <summary>切换配方设置</summary>
    public interface ISwitchRecipeSetting : IResponseSetting
    {
        /// <summary>
        /// Whether switching a recipe takes the line offline and back online by itself.
        /// </summary>
        bool AutoOnOfflineStatus { get; set; }
    }
}
