/*
 * Runs a caliper-based line search on an 8-bit grayscale image and publishes the fitted line as
 * output items and drawable graphics. CreateSetting builds the setting and sets its ROI to a
 * caliper line. DoRun reads the referenced image and that ROI and passes both, with the
 * parameters, to the LineLocationTool supplied by CreateTool; it then copies the result into
 * numeric and geometric outputs. _result and LastInputImage carry state from DoRun to
 * CreateResultRecord, which draws whichever parts the Show flags select. Validate rejects the atom
 * when the ROI setting is not valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.LineLocation;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.FindFit;

public class AtomFindLine : AtomAlgoSpecBase
{

    #region output item define
    
    /// <summary>
    /// Keys of the output items, each paired with a display-name constant below; the first eight
    /// are the double-valued outputs.
    /// </summary>
    public const string SegSegmentCenterX = "SegmentCenterX";
    public const string SegSegmentCenterY = "SegmentCenterY";
    public const string SegSegmentRotation = "SegmentRotation";
    public const string SegSegmentLength = "SegmentLength";
    public const string SegSegmentStartX = "SegmentStartX";
    public const string SegSegmentStartY = "SegmentStartY";
    public const string SegSegmentEndX = "SegmentEndX";
    public const string SegSegmentEndY = "SegmentEndY";
    public const string SegLine = "Line";
    public const string SegLineSegment = "LineSegment";
    public const string SegStart = "Start";
    public const string SegEnd = "End";
    public const string SegMidPoint = "MidPoint";
    public const string SegPoints = "Points";
    public const string SegPointUsed = "PointUsed";
    
    public const string SegSegmentCenterXDisplayName = "Center X";
    public const string SegSegmentCenterYDisplayName = "Center Y";
    public const string SegSegmentRotationDisplayName = "Rotation";
    public const string SegSegmentLengthDisplayName = "Length";
    public const string SegSegmentStartXDisplayName = "Start X";
    public const string SegSegmentStartYDisplayName = "Start Y";
    public const string SegSegmentEndXDisplayName = "End X";
    public const string SegSegmentEndYDisplayName = "End Y";
    public const string SegLineDisplayName = "Line";
    public const string SegLineSegmentDisplayName = "Line Segment";
    public const string SegStartDisplayName = "Start";
    public const string SegEndDisplayName = "End";
    public const string SegMidPointDisplayName = "Mid Point";
    public const string SegPointsDisplayName = "Points";
    public const string SegPointUsedDisplayName = "Point Used";
    
    #endregion
    
    /// <summary>
    /// Typed reference to the same object held in the base Setting; CreateSetting assigns both
    /// together.
    /// </summary>
    private AtomFindLineSetting _setting;
    /// <summary>
    /// Set by DoRun once the tool reports success, even if the NaN check then fails;
    /// CreateResultRecord draws nothing while it is null.
    /// </summary>
    private LineLocationResult _result;
    /// <summary>
    /// Null if the base tool is not a LineLocationTool; CreateTool supplies one.
    /// </summary>
    public LineLocationTool FindLineTool => ALTool as LineLocationTool;

    /// <summary>
    /// Only the eight double-valued outputs appear here, each with the arguments 0 and 999; the
    /// line, point and list outputs are left out.
    /// </summary>
    public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new()
    {
        new OperatorRunResultItemInput(SegSegmentCenterX,0,999),
        new OperatorRunResultItemInput(SegSegmentCenterY,0,999),
        new OperatorRunResultItemInput(SegSegmentRotation,0,999),
        new OperatorRunResultItemInput(SegSegmentLength,0,999),
        new OperatorRunResultItemInput(SegSegmentStartX,0,999),
        new OperatorRunResultItemInput(SegSegmentStartY,0,999),
        new OperatorRunResultItemInput(SegSegmentEndX,0,999),
        new OperatorRunResultItemInput(SegSegmentEndY,0,999),
    };
    

    public override VPToolResultBase Result
    {
        get => _result;
        // Any value that is not a LineLocationResult becomes null through the as cast.
        protected set => _result = value as LineLocationResult;
    }
    protected override void SetDefaultOutputItems()
    {
        // All fifteen outputs are registered as enabled, and DoRun fills every one of them on a
        // successful run.
        AddOutputItem(SegSegmentCenterX, true, typeof(double),SegSegmentCenterXDisplayName);
        AddOutputItem(SegSegmentCenterY, true, typeof(double),SegSegmentCenterYDisplayName);
        AddOutputItem(SegSegmentRotation, true, typeof(double),SegSegmentRotationDisplayName);
        AddOutputItem(SegSegmentLength, true, typeof(double),SegSegmentLengthDisplayName);
        AddOutputItem(SegSegmentStartX, true, typeof(double),SegSegmentStartXDisplayName);
        AddOutputItem(SegSegmentStartY, true, typeof(double),SegSegmentStartYDisplayName);
        AddOutputItem(SegSegmentEndX, true, typeof(double),SegSegmentEndXDisplayName);
        AddOutputItem(SegSegmentEndY, true, typeof(double),SegSegmentEndYDisplayName);
        
        AddOutputItem(SegLine, true, typeof(VPLine),SegLineDisplayName);
        AddOutputItem(SegLineSegment, true, typeof(VPLineSegment),SegLineSegmentDisplayName);
        AddOutputItem(SegStart, true, typeof(VPPoint),SegStartDisplayName);
        AddOutputItem(SegEnd, true, typeof(VPPoint),SegEndDisplayName);
        AddOutputItem(SegMidPoint, true, typeof(VPPoint),SegMidPointDisplayName);
        AddOutputItem(SegPoints, true, typeof(List<VPPoint>),SegPointsDisplayName);
        AddOutputItem(SegPointUsed, true, typeof(List<VPPoint>),SegPointUsedDisplayName);
        InitOperatorRunResultConfigItems(); 
    }

    protected override AtomStatus DoRun()
    {
        var inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
        // Stored before the checks, so a failed run still leaves CreateResultRecord with the image
        // it was given, or null.
        LastInputImage = inputImage;
        if (inputImage == null)
        {
            SetErrorInfo("0x0046000B");
            return AtomStatus.ERROR;
        }

        // Only VPImage8Gray passes; any other IVPImage type ends the run with an error code.
        if(inputImage is not VPImage8Gray)
        {
            SetErrorInfo("0x00460008");
            return AtomStatus.ERROR;
        }
        // CreateROI sets the region to a caliper line, so this cast is expected to yield a caliper
        // segment; for any other geometry the as cast gives null.
        var roi=_setting.ROISetting.ROI.ToGeometry() as VPCaliperLineSegment;
        // The inner time is written on both the failure and the success path and spans only the
        // DetectLine call.
        DateTime timeStart=DateTime.Now;
        if (!FindLineTool.DetectLine(inputImage, roi, _setting.Parameter,out var resultTool, out string errorCode))
        {
            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - timeStart).TotalMilliseconds);
            SetErrorInfo(errorCode);
            return AtomStatus.ERROR;
        }
        CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - timeStart).TotalMilliseconds);
        // Assigned before the NaN check, so a line with NaN coordinates is still kept in _result
        // and can be drawn by CreateResultRecord even though the run reports ERROR.
        _result = resultTool;
        if (double.IsNaN(resultTool.Line.X) ||
            double.IsNaN(resultTool.Line.Y) ||
            double.IsNaN(resultTool.Line.Rotation))
        {
            SetErrorInfo("0x004110D0");
            return AtomStatus.ERROR;
        }
        // Center, start, end and length come from the segment, while rotation comes from the
        // infinite line.
        OutputItems.SetValueByName(SegSegmentCenterX, _result.LineSegment.MidX);
        OutputItems.SetValueByName(SegSegmentCenterY, _result.LineSegment.MidY);
        OutputItems.SetValueByName(SegSegmentRotation, _result.Line.Rotation);
        OutputItems.SetValueByName(SegSegmentLength, _result.LineSegment.GetLength());
        OutputItems.SetValueByName(SegSegmentStartX, _result.LineSegment.StartX);
        OutputItems.SetValueByName(SegSegmentStartY, _result.LineSegment.StartY);
        OutputItems.SetValueByName(SegSegmentEndX, _result.LineSegment.EndX);
        OutputItems.SetValueByName(SegSegmentEndY, _result.LineSegment.EndY);
        
        OutputItems.SetValueByName(SegLine, _result.Line.Clone());
        OutputItems.SetValueByName(SegLineSegment, _result.LineSegment.Clone());
        // Start and end points are built from the segment coordinates and take its SpaceName, so
        // they stay in the same coordinate space as the segment.
        OutputItems.SetValueByName(SegStart, new VPPoint(_result.LineSegment.StartX, _result.LineSegment.StartY){SpaceName = _result.LineSegment.SpaceName});
        OutputItems.SetValueByName(SegEnd, new VPPoint(_result.LineSegment.EndX,_result.LineSegment.EndY){SpaceName = _result.LineSegment.SpaceName});
        OutputItems.SetValueByName(SegMidPoint, _result.MidPoint.Clone());
        // Points receives every detected point; PointUsed keeps only those whose Quality is
        // InLine, so it is a subset of Points.
        OutputItems.SetValueByName(SegPoints, _result.Points.Select(x=>x.Clone() as VPPoint).ToList());
        OutputItems.SetValueByName(SegPointUsed, _result.Points
            .Where(x=>x.Quality==ResultPointQuality.InLine)
            .Select(x=>x.Clone() as VPPoint)
            .ToList());
        
        return AtomStatus.DONE;
    }

    public override IAtom Clone()
    {
        // The setting is serialized before DoClone copies this atom into the new instance.
        Serialize();
        var dest = new AtomFindLine();
        DoClone(dest);
        return dest;
    }

    protected override void CreateSetting()
    {
        // Setting and _setting must refer to the same object: the base class reads Setting, while
        // this class reads the typed _setting.
        _setting = new AtomFindLineSetting(this);
        Setting = _setting;
        // Sets the ROI to a caliper line, the shape DoRun casts to VPCaliperLineSegment.
        _setting.CreateROI();
    }

    public override VPRecord CreateCurrentRecord()
    {
        // Uses the currently referenced image, whereas CreateResultRecord uses the image stored by
        // the last run.
        var inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
        var result = new VPRecord()
        {
            Name = CURRENT_RECORD_NAME
        };
        result.SetImage(inputImage);
        result.AddROI(new List<RefGeometryBase>()
        {
            _setting.ROISetting.ROI
        });
        return result;
    }

    public override VPRecord CreateResultRecord()
    {
        var inputImage = LastInputImage;
        var result = new VPRecord()
        {
            Name = RESULT_RECORD_NAME
        };
        result.SetImage(inputImage);
        // Without both a result and an image, only the image (possibly null) is set and no
        // graphics are added.
        if (_result != null && inputImage != null)
        {
            List<VPGeometry> drawingItem = new();

            if (_setting.ShowLine)
            {
                drawingItem.Add(_result.Line);
            }

            if (_setting.ShowLineSegment)
            {
                drawingItem.Add(_result.LineSegment);
            }

            if (_setting.ShowMidPoint)
            {
                drawingItem.Add(_result.MidPoint);
            }

            // The direction arrow is added only when the line or the segment is shown; it sits at
            // the segment end and points along the line's rotation.
            if (_setting.ShowLine || _setting.ShowLineSegment)
            {
                if (_setting.ShowLineDirection)
                {
                    drawingItem.Add(new VPArrow(_result.LineSegment.EndX, _result.LineSegment.EndY, _result.Line.Rotation)
                    {
                        SpaceName = _result.LineSegment.SpaceName
                    });
                }
            }

            // Points whose Quality is neither InLine nor OutLine are never drawn.
            foreach (var point in _result.Points)
            {
                if (_setting.ShowInLinePoint == true && point.Quality == ResultPointQuality.InLine)
                {
                    drawingItem.Add(point);
                }

                if (_setting.ShowOutLinePoint == true && point.Quality == ResultPointQuality.OutLine)
                {
                    drawingItem.Add(point);
                }
            }

            if (_setting.ShowROI)
            {
                VPGeometry geometry = _setting.ROISetting.ROI.ToGeometry();
                // The geometry returned by ToGeometry is given a fixed colour of its own before it
                // is drawn.
                geometry.Color = "#ff4dfef2";
                drawingItem.Add(geometry);
            }

            // AddResultGraphic is skipped when no flag selected anything.
            if (drawingItem.Count > 0)
            {
                result.AddResultGraphic(drawingItem);
            }
        }

        return result;
    }

    protected override IALTool CreateTool()
    {
        return new LineLocationTool();
    }

    public override bool Validate()
    {
        // The base validation result is kept; an invalid ROI appends a build message and forces
        // the result to false.
        bool isValid=base.Validate();
        if (!_setting.ROISetting.IsValid())
        {
            "ROINotConfig".Translate();
            AppendBuildMessage("0x00460010");
            isValid = false;
        }
        return isValid;
    }
}
