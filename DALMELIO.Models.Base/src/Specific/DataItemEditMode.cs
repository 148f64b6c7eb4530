/*
 * Edit access of a data item: None, Read or Write.
 */
namespace DALMELIO.Models.Base.Specific
{
    public enum DataItemEditMode
    {
        None,
        Read,
        Write
    }
}
