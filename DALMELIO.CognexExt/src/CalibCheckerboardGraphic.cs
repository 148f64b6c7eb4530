/*
 * Builds display graphics for a checkerboard calibration tool's last run: coordinate axes for the
 * input image's selected space and for the output image's selected space, each gated by one bit of
 * the base class's TotalFlag. UpdateFromTool copies the tool's own LastRunRecordDiagEnable bits
 * into the Enabled state of the two IncludedItems entries. GetGraphics turns the current flags
 * into a fresh list of axes on each call.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.Display;
using Cognex.VisionPro.Implementation;
using System.Collections.Generic;

namespace DALMELIO.CognexExt
{
    public class CalibCheckerboardGraphic : CogToolResultGraphic<CogCalibCheckerboardLastRunRecordDiagConstants>
    {
        /// <summary>
        /// Returns an empty list rather than null when the tool is not a CogCalibCheckerboardTool.
        /// Otherwise it adds at most two axes graphics, input space first.
        /// </summary>
        public override List<Cognex.VisionPro.ICogGraphic> GetGraphics(CogToolBase tool)
        {
            CogCalibCheckerboardTool calibCheckerboard = tool as CogCalibCheckerboardTool;

            List<ICogGraphic> lines = new List<ICogGraphic>();

            if (calibCheckerboard == null)
                return lines;

            // TotalFlag is read once and tested bit by bit. For example, a value holding only the
            // OutputImageSpace bit yields just the green axes.
            int total = TotalFlag;

            // Both the bit and an existing input image are required, because the axes take their
            // coordinate space name from that image.
            if ((total & (int)CogCalibCheckerboardLastRunRecordDiagConstants.InputImageSpace) > 0 && calibCheckerboard.InputImage != null)
            {
                // Magenta, a 55-unit X axis and dot-dot arrowheads keep these axes visually apart
                // from the green, 30-unit, plain-arrow axes drawn for the output space.
                CogCoordinateAxes axes = new CogCoordinateAxes
                {
                    SelectedSpaceName = calibCheckerboard.InputImage?.SelectedSpaceName,
                    Color = CogColorConstants.Magenta,
                    DisplayedXAxisLength = 55,
                    XAxisEndPointAdornment = CogCoordinateAxesEndPointAdornmentConstants.DotDotArrow,
                    YAxisEndPointAdornment = CogCoordinateAxesEndPointAdornmentConstants.DotDotArrow,
                };
                // The labels get the same colour as the axes so the whole graphic reads as one
                // colour.
                axes.XAxisLabel.Color = CogColorConstants.Magenta;
                axes.YAxisLabel.Color = CogColorConstants.Magenta;

                lines.Add(axes);
            }

            if ((total & (int)CogCalibCheckerboardLastRunRecordDiagConstants.OutputImageSpace) > 0 && calibCheckerboard.OutputImage != null)
            {
                CogCoordinateAxes axes = new CogCoordinateAxes
                {
                    SelectedSpaceName = calibCheckerboard.OutputImage?.SelectedSpaceName,
                    Color = CogColorConstants.Green,
                    DisplayedXAxisLength = 30,

                    XAxisEndPointAdornment = CogCoordinateAxesEndPointAdornmentConstants.Arrow,
                    YAxisEndPointAdornment = CogCoordinateAxesEndPointAdornmentConstants.Arrow,
                };
                axes.XAxisLabel.Color = CogColorConstants.Green;
                axes.YAxisLabel.Color = CogColorConstants.Green;
                lines.Add(axes);
            }

            return lines;
        }
        public override void UpdateFromTool(CogToolBase tool)
        {
            CogCalibCheckerboardTool calibCheckerboard = tool as CogCalibCheckerboardTool;
            // Each entry is enabled when its bit is set in the tool's LastRunRecordDiagEnable
            // mask. This makes the item list reflect what the tool is configured to record.
            IncludedItems[CogCalibCheckerboardLastRunRecordDiagConstants.InputImageSpace].Enabled = ((int)CogCalibCheckerboardLastRunRecordDiagConstants.InputImageSpace & (int)calibCheckerboard.LastRunRecordDiagEnable) > 0;
            IncludedItems[CogCalibCheckerboardLastRunRecordDiagConstants.OutputImageSpace].Enabled = ((int)CogCalibCheckerboardLastRunRecordDiagConstants.OutputImageSpace & (int)calibCheckerboard.LastRunRecordDiagEnable) > 0;
        }
        /// <summary>
        /// Both entries start disabled until UpdateFromTool reads the tool's mask. The keys are the
        /// same flags GetGraphics tests.
        /// </summary>
        public override Dictionary<CogCalibCheckerboardLastRunRecordDiagConstants, EnumItem<CogCalibCheckerboardLastRunRecordDiagConstants>> IncludedItems { get; set; }
            = new Dictionary<CogCalibCheckerboardLastRunRecordDiagConstants, EnumItem<CogCalibCheckerboardLastRunRecordDiagConstants>>
            {
                {CogCalibCheckerboardLastRunRecordDiagConstants.InputImageSpace ,new EnumItem<CogCalibCheckerboardLastRunRecordDiagConstants>(CogCalibCheckerboardLastRunRecordDiagConstants.InputImageSpace,false) },
                { CogCalibCheckerboardLastRunRecordDiagConstants.OutputImageSpace,new EnumItem<CogCalibCheckerboardLastRunRecordDiagConstants>(CogCalibCheckerboardLastRunRecordDiagConstants.OutputImageSpace,false) },
            };
    }
}
