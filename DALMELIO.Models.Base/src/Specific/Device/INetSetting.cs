/*
 * IP and port pair for network devices; it can be serialized and reset.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface INetSetting : ISerialize
    {
        string IP { get; set; }
        int Port { get; set; }
        void Reset();
    }
}
