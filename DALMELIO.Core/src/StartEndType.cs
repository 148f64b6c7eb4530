/*
 * Marks a timing point as a start, an end, or neither.
 */
namespace DALMELIO.Core
{
    public enum StartEndType
    {
        None,
        Start,
        End,
    }
}
