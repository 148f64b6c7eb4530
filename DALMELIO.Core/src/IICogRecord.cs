/*
 * Describes a record that wraps a settable Control object and can convert itself to an IVPRecord.
 */
namespace DALMELIO.Core
{
    public interface IICogRecord : IRecord
    {
        object Control { set; get; }
        IVPRecord ToVPRecord();
    }
}
