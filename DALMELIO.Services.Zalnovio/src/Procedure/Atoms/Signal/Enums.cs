/*
 * Collects the trigger and time unit choices for signal atoms: IO edge or level triggers, PLC
 * triggers, PLC and timer time units, and received-data triggers. Every member carries a
 * TranslaterDescription key. Values follow declaration order from zero, so inserting a member
 * shifts the numbers of those after it.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    public enum IOTriggerType
    {
        [TranslaterDescription("Atom.IOScan.Rising")]
        Rising,
        [TranslaterDescription("Atom.IOScan.Falling")]
        Falling,
        [TranslaterDescription("Atom.IOScan.Any")]
        Any,
        [TranslaterDescription("Atom.IOScan.On")]
        On,
        [TranslaterDescription("Atom.IOScan.Off")]
        Off,
    }
    public enum PLCTriggerType
    {
        [TranslaterDescription("Atom.PLCScan.Change")]
        Change,
        [TranslaterDescription("Atom.PLCScan.MatchData")]
        MatchData,
        [TranslaterDescription("Atom.PLCScan.Yes")]
        Yes,
    }

    /// <summary>
    /// Holds only milliseconds and seconds, and reuses the same Common keys as the first two
    /// TimerUnitType members.
    /// </summary>
    public enum PLCTimeUnitType
    {
        [TranslaterDescription("Common.TimeMS")]
        Ms,
        [TranslaterDescription("Common.TimeS")]
        S,
    }

    public enum TimerUnitType
    {
        [TranslaterDescription("Common.TimeMS")]
        MiniSecond,
        [TranslaterDescription("Common.TimeS")]
        Second,
        [TranslaterDescription("Common.TimeM")]
        Minute,
        [TranslaterDescription("Common.TimeH")]
        Hour,
        [TranslaterDescription("Common.TimeD")]
        Day,
    }
    /// <summary>
    /// MatchHeader is 3 here but 1 in TriggerTypeTcpStream, so the two enums do not convert into
    /// each other by number.
    /// </summary>
    public enum TriggerType
    {
        [TranslaterDescription("Atom.DataReceived.AnyData")]
        AnyData,
        [TranslaterDescription("Atom.DataReceived.MatchData")]
        MatchData,
        [TranslaterDescription("Atom.DataReceived.IncludeData")]
        IncludeData,
        [TranslaterDescription("Atom.DataReceived.MatchHeader")]
        MatchHeader,
    }
    
}
