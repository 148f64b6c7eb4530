namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>Results an inner-atom package hands out through its registered functions.</summary>
    public enum PackgeCmdFunckInvoke
    {
        CmdGetPoint,
        CmdGetAngle,
        CmdGetRecord
    }
}
