/*
 * Holds the schedule interval modes, the camera trigger data codes and the TCP stream trigger
 * modes, each member tagged with a TranslaterDescription key.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    public enum IntervalType
    {
        [TranslaterDescription("Atom.Schedule.Mode.EveryDay")]
        EveryDay,
        [TranslaterDescription("Atom.Schedule.Mode.Day")]
        Day,
    }
    public enum CameralTriggerData
    {
        /// <summary>
        /// None sits at -1 so it stays apart from the snap codes. Snap0 is pinned to 0 and the rest
        /// count up from there, giving Snap9 = 9 and SnapEnd = 10.
        /// </summary>
        [TranslaterDescription("Atom.DataReceived.None")]
        None = -1,

        [TranslaterDescription("Atom.DataReceived.Snap0")]
        Snap0 = 0,
        [TranslaterDescription("Atom.DataReceived.Snap1")]
        Snap1,
        [TranslaterDescription("Atom.DataReceived.Snap2")]
        Snap2,
        [TranslaterDescription("Atom.DataReceived.Snap3")]
        Snap3,
        [TranslaterDescription("Atom.DataReceived.Snap4")]
        Snap4,
        [TranslaterDescription("Atom.DataReceived.Snap5")]
        Snap5,
        [TranslaterDescription("Atom.DataReceived.Snap6")]
        Snap6,
        [TranslaterDescription("Atom.DataReceived.Snap7")]
        Snap7,
        [TranslaterDescription("Atom.DataReceived.Snap8")]
        Snap8,
        [TranslaterDescription("Atom.DataReceived.Snap9")]
        Snap9,
        [TranslaterDescription("Atom.DataReceived.SnapEnd")]
        SnapEnd,
    }
    public enum TriggerTypeTcpStream
    {
        /// <summary>
        /// Offers only the AnyData and MatchHeader choices of TriggerType and reuses their keys,
        /// but numbers them 0 and 1.
        /// </summary>
        [TranslaterDescription("Atom.DataReceived.AnyData")]
        AnyData,
        [TranslaterDescription("Atom.DataReceived.MatchHeader")]
        MatchHeader,
    }
}
