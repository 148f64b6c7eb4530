/*
 * Callback signature for a record change, carrying the change kind and untyped old and new values.
 */
namespace DALMELIO.Algorithm.Wrapper.Record
{
    public delegate void RecordChangedDelegate(VPRecord record, RecordChangeMode mode, object oldValue, object newValue);
}
