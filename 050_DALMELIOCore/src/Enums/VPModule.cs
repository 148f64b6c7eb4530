namespace DALMELIO.Core.Enums
{
    /// <summary>
    ///     VP模块列表
    /// </summary>
    public enum VPModule
    {
        /// <summary>
        /// Members are implicit starting from Device at 0, so reordering changes every value.
        /// </summary>
        Device, AccountAuthority, Atom, HMI, License, Variable, Recipe, DiagramDesigner, DBManager, ToolBox, Process,
        Signal, ZALNOVIO, Plugin, IServic, Thread, ScreenRecord, About, GlobalSignal, DynamicModule, MergSolution,
        MPA, ErrorCode,Alorithm,MessageBox
    }
}
