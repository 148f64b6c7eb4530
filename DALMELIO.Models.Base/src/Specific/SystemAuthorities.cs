namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// The rights a role can hold. Roles store them by name, so a member keeps its name once
    /// released. Members marked OnlyAdminAuthority are given to the administrator role only.
    /// </summary>
    public enum SystemAuthorities
    {
        软件设计,
        DesignerEntry,
        SwitchToRuntime,
        Setup,
        Run,
        FlowChartEdit,
        FlowChartRun,
        EditFlow,
        NewSolution,
        OpenSolution,
        SaveSolution,
        Search,
        SearchOther,
        EnableDisableMenu,
        [OnlyAdminAuthority]
        EnableDisableUMLM,
        Variable,
        Recipe,
        OpenHMI,
        Device,
        Log,
        OpenDatabaseManager,
        ResponseManager,
        MPAManagement,
        ImageManager,
        AdjustImage,
        CreateImageTemplate,
        ModifyStrategy,
        Operate_RollBackEditMode,
    }
}
