/*
 * Marks objects that carry an editable free-text Description string.
 */
namespace DALMELIO.Core.Collections
{
    public interface IDescription
    {
        string Description { get; set; }
    }
}
