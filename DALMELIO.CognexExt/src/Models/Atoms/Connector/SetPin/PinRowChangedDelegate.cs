using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.CognexExt.Models.Atoms.Connector.SetPin
{
    /// <summary>
    /// Raised by the set-pin setting with the affected row of its own pin table and the kind of
    /// change (the engine's PinRowChangeMode).
    /// </summary>
    public delegate void PinRowChangedDelegate(PinParameterRow row, PinRowChangeMode mode);
}
