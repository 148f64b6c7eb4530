/*
 * Holds one loaded calibration: its tool result, the file it came from, its calibration type and
 * an enabled flag.
 */
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;

namespace DALMELIO.Algorithm.Models.Calibration
{
    public class CalibrationResult
    {
        public bool IsEnabled { get; set; }

        public VPToolResultBase Result { get; set; }

        public string FilePath { get; set; }

        public CalibrationType CalibrationType { get; set; }
    }
}
