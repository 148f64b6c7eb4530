namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Address area of a controller memory.
    /// </summary>
    public enum PLCDataAreaEnum
    {
        None = 0,
        DB,
        M,
        DM,
        MR,
        D,
        QX,
        MW,
        W,
        A1,
        F8,
        N2,
        F9,
        N9,
        I,
        Q,
        G,
    }
}
