namespace DALMELIO.Presentation.ViewModels.AccountAuthority
{
    /// <summary>
    /// The page shown by the account and authority settings.
    /// </summary>
    public enum SelectedPage
    {
        AccountListPage,
        RolesListPage,
        SystemAuthoritiesPage,
        CreateAccountPage,
        EditAccountPage,
    }
}
