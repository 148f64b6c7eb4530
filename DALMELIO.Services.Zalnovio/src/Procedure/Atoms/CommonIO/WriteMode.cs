/*
 * Ways to drive an IO output: off, on, high pulse or low pulse (0–3).
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{
    public enum WriteMode
    {
        [TranslaterDescription("Atom.WriteIO.Off")]
        Off = 0,

        [TranslaterDescription("Atom.WriteIO.On")]
        On = 1,

        [TranslaterDescription("Atom.WriteIO.HighPulse")]
        HighPulse = 2,

        [TranslaterDescription("Atom.WriteIO.LowPulse")]
        LowPulse = 3,

        /// <summary>
        /// Stands apart at 999 and, unlike the other members, carries no translation key.
        /// </summary>
        FromLink = 999
    }
}
