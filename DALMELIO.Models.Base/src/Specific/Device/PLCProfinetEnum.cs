namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Controller family and protocol of a PLC device. The numbered members are the protocol variants of one driver.
    /// </summary>
    public enum PLCProfinetEnum
    {
        None = 0,
        Siemens,
        Mitsubishi,
        Omron,
        Keyence,
        Inovance,
        Beckhoff,
        AllenBradley,
        ModBus,
        Opc_UA,
        PLC_FANUC,
        MC3E_Binary_100 = 100,
        MC3E_Ascii_200 = 200,
        MC1E_Ascii_300 = 300,
        MC1E_Binary_400 = 400,
        SLMP_3E_500 = 500,
        SLMP_1E_600 = 600,
        S7_700 = 700,
        ModBus_800 = 800,
        SIEMENS = Siemens,
        MITSUBISHI = Mitsubishi,
        OMRON = Omron,
        Ormron = Omron,
        KEYENCE = Keyence,
        INOVANCE = Inovance,
        BECKHOFF = Beckhoff,
        ALLENBRADLEY = AllenBradley,
        MODBUS = ModBus,
        OpcUA = Opc_UA,
        OPC = Opc_UA,
    }
}
