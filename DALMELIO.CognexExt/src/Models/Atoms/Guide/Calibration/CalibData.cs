/*
 * Builds and holds a VisionPro tool block that passes an image through a checkerboard calibration
 * tool and then an N-point calibration tool, and reports their combined state. The constructor and
 * Deserialize both wrap the block's tools named "CHECKERBOARD" and "NPOINT" in CheckerboardData
 * and NPointData, so those names must match the ones CreateCalibToolBlock assigns. The block's
 * "NeedDistortionCorrection" input terminal is the shared switch: UseCheckerboard, Save and
 * SetNeedCheckerboard write it, and Calibrated and TransformToPixel read it to decide whether the
 * checkerboard stage counts. Serialize stores the flag as an attribute and the block as text in a
 * child element.
 */
using System;
using System.Xml.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.ToolBlock;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Serialization;

namespace DALMELIO.CognexExt.Models.Atoms.Guide.Calibration;

public class CalibData : ICalibData
{
    public const string SegCalibData = "CalibData";
    public const string SegToolBlock = "ToolBlock";
    public const string SegUseCheckerboard = "UseCheckerboard";

    private CogToolBlock _toolBlock;
    /// <summary>
    /// Mirrors the terminal, but Save and SetNeedCheckerboard write only the terminal, so the two
    /// can differ until UseCheckerboard is set again.
    /// </summary>
    private bool _useCheckerboard = false;

    public CalibData()
    {
        _toolBlock = CreateCalibToolBlock();
        // The wrappers hold tools taken from the current block, so they are rebuilt whenever
        // _toolBlock is replaced, as in Deserialize.
        Checkerboard = new CheckerboardData((_toolBlock.Tools["CHECKERBOARD"] as CogCalibCheckerboardTool)!);
        NPoint = new NPointData((_toolBlock.Tools["NPOINT"] as CogCalibNPointToNPointTool)!);
    }

    public ICheckerboardData Checkerboard { get; private set; }
    public INPointData NPoint { get; private set; }
    public CogToolBlock ToolBlock => _toolBlock;
    /// <summary>
    /// Reads the terminal rather than _useCheckerboard, and treats a non-bool value as false. With
    /// correction on, both tools must be calibrated; with it off, only the N-point tool matters.
    /// </summary>
    public bool Calibrated =>
        ((_toolBlock.Inputs["NeedDistortionCorrection"].Value as bool?) ?? false)
            ? (Checkerboard as CheckerboardData)!.Tool.Calibration.Calibrated && (NPoint as NPointData)!.Tool.Calibration.Calibrated
            : (NPoint as NPointData)!.Tool.Calibration.Calibrated;

    public bool UseCheckerboard
    {
        get => _useCheckerboard;
        set
        {
            // Returns early only when both the field and the terminal already equal the value, so
            // assigning the same value still rewrites a terminal that Save or SetNeedCheckerboard
            // changed.
            if (_useCheckerboard == value && (_toolBlock?.Inputs["NeedDistortionCorrection"].Value as bool?) == value) return;
            _useCheckerboard = value;
            if (_toolBlock != null)
                _toolBlock.Inputs["NeedDistortionCorrection"].Value = _useCheckerboard;
        }
    }

    public DALMELIO.Core.Geometry.VPTransform TransformToPixel
    {
        get
        {
            CheckerboardData checkerboardData = (Checkerboard as CheckerboardData)!;
            NPointData npointData = (NPoint as NPointData)!;

            // With correction off, the result is the N-point transform alone.
            if (!(_toolBlock.Inputs["NeedDistortionCorrection"].Value as bool? ?? false))
                return npointData.TransformToParent.Clone();

            var checkerboardTransform = checkerboardData.TransformToParent.Clone();
            var npointTransform = npointData.TransformToParent.Clone();
            // The checkerboard transform is appended to the N-point transform, giving one chain
            // across both stages. Append is called on clones, not on the objects the wrappers
            // return.
            npointTransform.Append(checkerboardTransform);
            return npointTransform;
        }
    }

    /// <summary>
    /// The size comes from the N-point tool's image, which is bound to the checkerboard tool's
    /// output image.
    /// </summary>
    public int ImageWidth => (NPoint as NPointData)!.Image.Width;
    public int ImageHeight => (NPoint as NPointData)!.Image.Height;

    /// <summary>
    /// Creates the terminals and both tools, then wires the image path block input, checkerboard,
    /// N-point, block output. Any exception is swallowed, so a partly built block can be returned.
    /// </summary>
    internal static CogToolBlock CreateCalibToolBlock()
    {
        CogToolBlock calibToolBlock = new CogToolBlock();

        try
        {
            calibToolBlock.Inputs.Add(new CogToolBlockTerminal("InputImage", null, typeof(ICogImage)));
            // Defaults to false, matching the initial _useCheckerboard.
            calibToolBlock.Inputs.Add(new CogToolBlockTerminal("NeedDistortionCorrection", false, typeof(bool)));

            calibToolBlock.Outputs.Add(new CogToolBlockTerminal("OutputImage", null, typeof(ICogImage)));

            CogCalibCheckerboardTool checkerboardTool = new CogCalibCheckerboardTool();
            checkerboardTool.CurrentRecordEnable = CogCalibCheckerboardCurrentRecordConstants.TransformToPixel
                                                   | CogCalibCheckerboardCurrentRecordConstants.ResultHeightImage
                                                   | CogCalibCheckerboardCurrentRecordConstants.ErrorStatistics
                                                   | CogCalibCheckerboardCurrentRecordConstants.ErrorImage
                                                   | CogCalibCheckerboardCurrentRecordConstants.InputImage;
            checkerboardTool.Name = "CHECKERBOARD";
            checkerboardTool.RunParams.CalibratedSpaceName = "Checkerboard Calibration";
            // LinearWithDistortion makes this stage model lens distortion, which is why it is the
            // one switched by NeedDistortionCorrection.
            checkerboardTool.Calibration.ComputationMode = CogCalibFixComputationModeConstants.LinearWithDistortion;
            checkerboardTool.Calibration.DataMatrixTimeoutEnabled = true;
            checkerboardTool.Calibration.DataMatrixTimeout = 30000;
            checkerboardTool.Calibration.FiducialMark = CogCalibCheckerboardFiducialConstants.StandardDataMatrixAndCircles;
            checkerboardTool.Calibration.FeatureFinder = CogCalibCheckerboardFeatureFinderConstants.Quick;
            calibToolBlock.Tools.Add(checkerboardTool);
            // Terminal mappings are kept in UserData as "|name|name" strings, the format the
            // lookups below split on '|'. For example "|InputImage|InputImage" splits into "",
            // "InputImage" and "InputImage": length 3, with the source path at index 2.
            if (checkerboardTool.UserData.Contains("_ToolInputTerminals"))
                checkerboardTool.UserData["_ToolInputTerminals"] = new[] { "|InputImage|InputImage" };
            else
                checkerboardTool.UserData.Add("_ToolInputTerminals", new[] { "|InputImage|InputImage" });
            if (checkerboardTool.UserData.Contains("_ToolOutputTerminals"))
                checkerboardTool.UserData["_ToolOutputTerminals"] = new[] { "|OutputImage|OutputImage" };
            else
                checkerboardTool.UserData.Add("_ToolOutputTerminals", new[] { "|OutputImage|OutputImage" });

            string sourcePath = "";
            // The block input is bound to the checkerboard tool only when the Inputs' UserData
            // already holds a matching entry; nothing in this method writes that key, so
            // sourcePath can stay empty and the binding is skipped.
            if (calibToolBlock.Inputs.UserData.Contains("_ToolOutputTerminals"))
            {
                string[]? ary = calibToolBlock.Inputs.UserData["_ToolOutputTerminals"] as string[];
                for (var i = 0; ary != null && i < ary.Length; i++)
                {
                    if (ary[i].Contains("InputImage")
                        && ary[i].Split('|').Length == 3)
                    {
                        sourcePath = ary[i].Split('|')[2];
                        break;
                    }
                }
            }
            if (sourcePath != "")
            {
                for (var i = 0; checkerboardTool.DataBindings != null
                                && i < checkerboardTool.DataBindings.Count; i++)
                {
                    // Removes at most one existing binding to InputImage before adding, so the
                    // tool does not end up with two.
                    if (checkerboardTool.DataBindings[i].DestinationPath == "InputImage")
                    {
                        checkerboardTool.DataBindings.RemoveAt(i);
                        break;
                    }
                }
                checkerboardTool.DataBindings.Add("InputImage", calibToolBlock.Inputs, sourcePath);
            }

            CogCalibNPointToNPointTool nPointTool = new CogCalibNPointToNPointTool();

            nPointTool.CurrentRecordEnable = CogCalibNPointToNPointCurrentRecordConstants.TransformToRawImage
                                             | CogCalibNPointToNPointCurrentRecordConstants.TransformToPixel
                                             | CogCalibNPointToNPointCurrentRecordConstants.InputImage
                                             | CogCalibNPointToNPointCurrentRecordConstants.OutputImage
                                             | CogCalibNPointToNPointCurrentRecordConstants.CalibrationPointGrid;

            nPointTool.Name = "NPOINT";
            nPointTool.RunParams.CalibratedSpaceName = "N-Point Calibration";
            calibToolBlock.Tools.Add(nPointTool);
            if (nPointTool.UserData.Contains("_ToolInputTerminals"))
                nPointTool.UserData["_ToolInputTerminals"] = new[] { "|InputImage|InputImage" };
            else
                nPointTool.UserData.Add("_ToolInputTerminals", new[] { "|InputImage|InputImage" });
            if (nPointTool.UserData.Contains("_ToolOutputTerminals"))
                nPointTool.UserData["_ToolOutputTerminals"] = new[] { "|OutputImage|OutputImage" };
            else
                nPointTool.UserData.Add("_ToolOutputTerminals", new[] { "|OutputImage|OutputImage" });
            sourcePath = "";
            // Same lookup for the block's output terminal, which, when found, is bound to the
            // N-point tool's OutputImage.
            if (calibToolBlock.Outputs.UserData.Contains("_ToolInputTerminals"))
            {
                string[]? ary = calibToolBlock.Outputs.UserData["_ToolInputTerminals"] as string[];
                for (var i = 0; ary != null && i < ary.Length; i++)
                {
                    if (ary[i].Contains("OutputImage")
                        && ary[i].Split('|').Length == 3)
                    {
                        sourcePath = ary[i].Split('|')[2];
                        break;
                    }
                }
            }
            if (sourcePath != "")
            {
                for (int i = 0; calibToolBlock.Outputs.DataBindings != null
                                && i < calibToolBlock.Outputs.DataBindings.Count; i++)
                {
                    if (calibToolBlock.Outputs.DataBindings[i].DestinationPath == sourcePath)
                    {
                        calibToolBlock.Outputs.DataBindings.RemoveAt(i);
                        break;
                    }
                }
                calibToolBlock.Outputs.DataBindings.Add(sourcePath, nPointTool, "OutputImage");
            }
            // Unlike the block terminals, this binding is added unconditionally, so the N-point
            // tool always takes the checkerboard tool's output image.
            for (int i = 0; nPointTool.DataBindings != null
                            && i < nPointTool.DataBindings.Count; i++)
            {
                if (nPointTool.DataBindings[i].DestinationPath == "InputImage")
                {
                    nPointTool.DataBindings.RemoveAt(i);
                    break;
                }
            }
            nPointTool.DataBindings.Add("InputImage", checkerboardTool, "OutputImage");
        }
        catch
        { }
        return calibToolBlock;
    }

    public XElement Serialize()
    {
        XElement element = new XElement(SegCalibData);

        element.SetAttributeValue(SegUseCheckerboard, UseCheckerboard);
        // The whole block, including tool calibrations and the terminal value, is stored as a
        // string.
        element.Add(new XElement(SegToolBlock, CogSerializerHelper.SaveObjectToString(_toolBlock)));

        return element;
    }

    public void Deserialize(XElement xml)
    {
        // Without a ToolBlock child, the element's own text is loaded as the block.
        if (xml.Element(SegToolBlock) != null)
            _toolBlock = (CogSerializerHelper.LoadObjectFromString(xml.Element(SegToolBlock)!.Value) as CogToolBlock)!;
        else
            _toolBlock = (CogSerializerHelper.LoadObjectFromString(xml.Value) as CogToolBlock)!;

        Checkerboard = new CheckerboardData((_toolBlock.Tools["CHECKERBOARD"] as CogCalibCheckerboardTool)!);
        NPoint = new NPointData((_toolBlock.Tools["NPOINT"] as CogCalibNPointToNPointTool)!);

        // Goes through the UseCheckerboard setter so field and terminal agree; the attribute wins,
        // and the block's stored terminal value is used only when the attribute is missing.
        UseCheckerboard = XmlHelper.GetAttributeValue(xml, SegUseCheckerboard, (bool)_toolBlock.Inputs["NeedDistortionCorrection"].Value!);
    }

    /// <summary>
    /// Writes the terminal directly, bypassing _useCheckerboard, then saves the block to a file.
    /// </summary>
    public void Save(string filePath, bool needDistortionCorrection)
    {
        _toolBlock.Inputs["NeedDistortionCorrection"].Value = needDistortionCorrection;

        CogSerializerHelper.SaveObjectToFile(_toolBlock, filePath, true);
    }

    /// <summary>
    /// Also bypasses _useCheckerboard; Calibrated and TransformToPixel follow this value.
    /// </summary>
    public void SetNeedCheckerboard(bool needCheckerboard) => _toolBlock.Inputs["NeedDistortionCorrection"].Value = needCheckerboard;

    /// <summary>
    /// Disposes the current block, whose tools the Checkerboard and NPoint wrappers still
    /// reference.
    /// </summary>
    public void Dispose()
        => _toolBlock.Dispose();
}
