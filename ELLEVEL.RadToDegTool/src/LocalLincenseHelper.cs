/*
 * Defines two flag sets that choose what goes into a tool's current and last run records: the
 * input angle and the output images.
 */
#region

using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Cognex.VisionPro;
using Cognex.VisionPro.Controls;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.QuickBuild;
using Cognex.VisionPro.ToolBlock;
using Algorithm.License;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.ToolGroup;
using Microsoft.Win32;
using Cognex.VisionPro.Dimensioning;

#endregion

namespace ELLEVEL
{
    /// <summary>
    /// Current Run Record Constants
    /// </summary>
    [Flags]
    public enum CreatRadToDegCurrentRunRecordConstants
    {
        None = 0x00000000,
        InputAngle = 0x00000001,
        /// <summary>
        /// All equals InputAngle's single bit, so a new flag stays outside All unless its bit is
        /// OR-ed in here.
        /// </summary>
        All = 0x00000001,
    }

    /// <summary>
    /// Misc constants used by Last Run Record
    /// </summary>
    [Flags]
    public enum CreatRadToDegLastRunRecordConstants
    {
        None = 0x00000000,
        OutputImages = 0x00000001,
        /// <summary>
        /// All equals OutputImages, so it selects exactly the output images and nothing more.
        /// </summary>
        All = 0x00000001,
    }

}
