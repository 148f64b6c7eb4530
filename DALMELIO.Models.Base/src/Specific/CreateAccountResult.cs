/*
 * Outcomes of creating an account; Success is the third value, so it is not the default.
 */
namespace DALMELIO.Models.Base.Specific
{
    public enum CreateAccountResult
    {
        NameExists,
        PasswordTooShort,
        Success,
        Failed,
    }
}
