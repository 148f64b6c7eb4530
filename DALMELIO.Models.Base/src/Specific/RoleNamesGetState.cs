namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Which role names are asked for.
    /// </summary>
    public enum RoleNamesGetState
    {
        AllRoleNames = 0,
        AllRoles,
        Only_AllRoleNames,
        CurrentAccount,
        VIPAccount,
        DefaultCreate,
    }
}
