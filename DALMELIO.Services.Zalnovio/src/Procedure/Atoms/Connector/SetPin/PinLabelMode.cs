/*
 * Which pins get labels: none, only head and tail, or all (0–2).
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin
{
    public enum PinLabelMode
    {
        None = 0,
        HeadTail = 1,
        All = 2
    }
}
