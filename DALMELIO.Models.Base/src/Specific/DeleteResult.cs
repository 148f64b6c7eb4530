/*
 * Outcomes of a delete: Success, Failed or Self.
 */
namespace DALMELIO.Models.Base.Specific
{
    public enum DeleteResult
    {
        Success,
        Failed,
        Self,
    }
}
