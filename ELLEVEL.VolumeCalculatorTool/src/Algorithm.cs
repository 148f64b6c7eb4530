/*
 * Defines option values for a volume calculator: bit values that choose which images, graphics and
 * results are recorded for the current and last run, plus a region-of-interest setting.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro3D;
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Cognex.VisionPro.ToolGroup;
using Cognex.VisionPro.ToolLicenses;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.ToolBlock.Internal;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.ImageFile;
using FitException = Cognex.VisionPro3D.FitException;
#pragma warning disable 1591

namespace ELLEVEL
{
  public enum VolumeCalculator_CurrentRunRecordConstants
  {
    None = 0,
    InputImage = 1,
    BasePlane = 2,
    InputImageGraphics = 4,
    /// <summary>
    /// All combines BasePlane and InputImage to 3, so InputImageGraphics (4) is not part of it.
    /// </summary>
    All = BasePlane | InputImage
  }
  [FlagsAttribute()]
  public enum VolumeCalculator_LastRunRecordConstants
  {
    None = 0,
    Volume = 2,
    AllPixels = 4,
    UsedPixels = 3,
    OutputImages = 1,
    InputImageGraphics = 8,
    Operator = 16,
    /// <summary>
    /// All evaluates to 7 (1 | 3 | 4 | 2), so InputImageGraphics (8) and Operator (16) are not
    /// included.
    /// </summary>
    All = OutputImages | UsedPixels | AllPixels | Volume
  }
  /// <summary>
  /// RoiType values: 0 measures the whole image, RoiSelected measures inside the ROI rectangle.
  /// </summary>
  public enum VolumeCalculator_RoiConstants
  {
    RoiSelected = 1
  }
}
#pragma warning restore 1591
