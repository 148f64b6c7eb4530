/*
 * Kinds of pin-row change, plus the delegate that reports the affected row together with its
 * change kind.
 */
using DALMELIO.Models.Base.Specific.DLSetPin;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin
{
    public enum PinRowChangeMode
    {
        PinChanged, Added, Removed, Renamed, SelectionChanged, MoveUp, MoveDown
    }

    public delegate void PinRowChangedDelegate(PinParameterRow row, PinRowChangeMode mode);
}
