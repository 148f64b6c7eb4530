/*
 * Pin search method: normal (0) or deep learning (1), each with a translation key.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin
{
    public enum SearchPinMode
    {
        [TranslaterDescription("Atom.DLSetPin.SearchPinMode.Normal")]
        Normal = 0,

        [TranslaterDescription("Atom.DLSetPin.SearchPinMode.DeepLearning")]
        DeepLearning = 1
    }
}
