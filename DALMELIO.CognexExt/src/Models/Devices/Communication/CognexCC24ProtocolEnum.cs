namespace DALMELIO.CognexExt.Models.Devices.Communication
{
    /// <summary>How the communication card talks to the PLC: PROFINET or EtherNet/IP (through the network data model), or discrete IO lines.</summary>
    public enum CognexCC24ProtocolEnum
    {
        Profinet,
        EthernetIp,
        DiscreteIO
    }
}
