/*
 * Describes one camera I/O line: its name, line mode, read, write and output abilities, user
 * output, and strobe support and state.
 */
using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class CameraIOInfo
    {
        public string Line { get; set; }
        public CameraLineModeEnum LineMode { get; set; }
        public bool CanRead { get; set; }
        public bool CanOutput { get; set; }
        public bool CanWrite { get; set; }
        public string UserOutput { get; set; }
        public bool CanStroboscopic { get; set; }
        public bool IsStroboscopicEnabled { get; set; }
        /// <summary>
        /// The list is created in the constructor and has no setter, so callers add modes to it
        /// rather than replace it.
        /// </summary>
        public List<string> SupportLineModes { get; }
        /// <summary>
        /// 绝对值，实际是*10^-3 ms
        /// </summary>
        public double IOLineDebouncerTimeAbs { get; set; } = 20; // default: 20*10^-3ms = 20us

        public CameraIOInfo()
        {
            SupportLineModes = new List<string>();
        }
    }
}
