using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.Models.Base.Specific.Response
{
    /// <summary>
    /// The device side of a response mode: which device it listens on and what it answers.
    /// </summary>
    public interface IResponseTypeSetting : ISerialize
    {
        /// <summary>
        /// The response for the device with the given id; its Status tells whether it matched.
        /// </summary>
        IResponse Match(string responseId);

        /// <summary>
        /// Copies the values of the given setting into this one.
        /// </summary>
        void Save(IResponseTypeSetting setting);
    }

    /// <summary>
    /// TCP 应答设置
    /// </summary>
    public interface ITCPResponseTypeSetting : IResponseTypeSetting
    {
        string TCPId { get; set; }

        /// <summary>The text that triggers the response.</summary>
        string ReceiveData { get; set; }

        /// <summary>The text sent back.</summary>
        string SendData { get; set; }

        int SendInterval { get; set; }
    }

    /// <summary>
    /// PLC 应答设置
    /// </summary>
    public interface IPLCResponseTypeSetting : IResponseTypeSetting
    {
        /// <summary>
        /// Raised when the PLC or the read address changes.
        /// </summary>
        event ValueChangedEventHandler<IPLCResponseTypeSetting> PLCChanged;

        string PLCId { get; set; }

        /// <summary>读取地址</summary>
        string ReadAddress { get; set; }

        /// <summary>读取值</summary>
        string ReadData { get; set; }

        /// <summary>读取周期</summary>
        int ReadInterval { get; set; }

        /// <summary>写入值</summary>
        string WriteData { get; set; }

        /// <summary>写入地址</summary>
        string WriteAddress { get; set; }

        /// <summary>写入周期</summary>
        int WriteInterval { get; set; }
    }
}
