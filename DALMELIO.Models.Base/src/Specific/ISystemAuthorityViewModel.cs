namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// A view model whose features follow one system authority of the current account.
    /// </summary>
    public interface ISystemAuthorityViewModel
    {
        SystemAuthorities SystemAuthority { get; }

        bool IsSystemAuthorityEnabled { get; }
    }
}
