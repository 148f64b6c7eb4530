/*
 * Wraps a line-fitting operator as a VisionPro tool. An input image and up to four upstream line
 * results go to a FitMutiLines operator, and its FitLineToolResults are exposed through the tool's
 * output terminal. Every property setter stores its value and raises OnChanged with that
 * property's state flag, so the framework learns which input or display setting moved. InternalRun
 * checks the image, runs the operator and turns its message into Accept or Error. The two record
 * builders then read the stored result, and Operator.InputLineNum decides how many of the four
 * line segments they include.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.Implementation;

using ELLEVEL;
using System.Diagnostics.CodeAnalysis;

namespace ELLEVEL
{
  [Editor (typeof (FitLineToolEditV2), typeof (Control))]
  [DesignerCategory ("")]
  [CogDefaultToolOutputTerminal (0, "OutputFitLine", "Result.FitLine")]
  [CogDefaultToolInputTerminal (0, "InputImage", "InputImage")]
  [CogDefaultToolInputTerminal (1, "LineA.Results", "LineAResult")]
  [CogDefaultToolInputTerminal (2, "LineB.Results", "LineBResult")]
  [CogDefaultToolInputTerminal (3, "LineC.Results", "LineCResult")]
  [CogDefaultToolInputTerminal (4, "LineD.Results", "LineDResult")]
  [Serializable]
  public partial class FitLineTool : CogToolBase
  {
    /// <summary>
    /// Input image for the run. InternalRun throws while it is null, and both record builders use
    /// it as the parent record for every segment they add.
    /// </summary>
    [CogSerializationOptions (CogSerializationOptionsConstants.ManuallySerialized)]
    ICogImage _InputImage;
    /// <summary>
    /// Line results from upstream tools, kept as untyped objects and handed unchanged to the
    /// operator. A null entry also keeps its segment out of both records.
    /// </summary>
    object _LineAResult;
    object _LineBResult;
    object _LineCResult;
    object _LineDResult;
    /// <summary>
    /// Display switches, all set true by the constructor. Each must be true for its segment, or for
    /// the fitted line, to appear in a record.
    /// </summary>
    bool _displayFitLine;
    bool _displaySegmentLineA;
    bool _displaySegmentLineB;
    bool _displaySegmentLineC;
    bool _displaySegmentLineD;
    /// <summary>
    /// Latest run output. It starts as an empty results object so the record builders can read its
    /// segment properties before any run without dereferencing a null reference.
    /// </summary>
    FitLineToolResults _Result = new FitLineToolResults ();
    /// <summary>
    /// Fitting operator. Its InputLineNum selects which segments get recorded, and its Execute
    /// produces Result.
    /// </summary>
    FitMutiLines _operator = new FitMutiLines();
    /// <summary>
    /// State flags passed to OnChanged, one bit per property from bit 5 upward, so several can be
    /// combined with OR without overlapping.
    /// </summary>
    public const long SfInputImage = (1 << 5);
    public const long SfLineAResult = (1 << 6);
    public const long SfLineBResult = (1 << 7);
    public const long SfLineCResult = (1 << 8);
    public const long SfLineDResult = (1 << 9);
    public const long SfDisplayFitLine = (1 << 10);
    public const long SfDisplaySegmentLineA = (1 << 11);
    public const long SfDisplaySegmentLineB = (1 << 12);
    public const long SfDisplaySegmentLineC = (1 << 13);
    public const long SfDisplaySegmentLineD = (1 << 14);
    public const long SfResult = (1 << 15);
    public const long SfOperator = (1 << 16);
    public const long SfCurrentRunRecordEnable = (1 << 17);
    public const long SfLastRunRecordEnable = 1 << 18;
    /// <summary>
    /// Next free bit, protected so a derived tool can number its own flags from here.
    /// </summary>
    protected const long SfNextSf = 1 << 19;

    public FitLineTool ()
    {
      _displayFitLine = true;
      _displaySegmentLineA = true;
      _displaySegmentLineB = true;
      _displaySegmentLineC = true;
      _displaySegmentLineD = true;
      // The current-run record starts with ResultA, ResultC and InputImage all
      // enabled. This is required, because the record code needs InputImage before it adds
      // anything.
      CurrentRecordEnable_ = (int)(CreatFitLinesCurrentRunRecordConstants.ResultA | CreatFitLinesCurrentRunRecordConstants.ResultC | CreatFitLinesCurrentRunRecordConstants.InputImage);
      // InternalCreateLastRunRecord adds nothing unless OutputImages is set, so the default turns
      // it on.
      LastRunRecordEnable_ = (int)CreatFitLinesLastRunRecordConstants.OutputImages;
    }

    /// <summary>
    /// Serialization constructor; all restoring of state is left to the base class.
    /// </summary>
    FitLineTool (SerializationInfo info, StreamingContext context) : base (info, context)
    {
    }

    /// <summary>
    /// Returns a new tool built by the constructor that takes an existing FitLineTool, rather than
    /// sharing this instance.
    /// </summary>
    protected override object Clone ()
    {
      return new FitLineTool (this);
    }

    /// <summary>
    /// Stored as an int in LastRunRecordEnable_ and cast back on read. The setter raises its change
    /// flag even when the value is the same.
    /// </summary>
    public CreatFitLinesLastRunRecordConstants LastRunRecordEnable
    {
      get { return (CreatFitLinesLastRunRecordConstants)LastRunRecordEnable_; }
      set
          {
        LastRunRecordEnable_ = (int)value;
        OnChanged (SfLastRunRecordEnable);
      }
    }

    /// <summary>
    /// InternalCreateLastRunRecord reads these flags too, so clearing a segment flag here hides
    /// that segment from both records.
    /// </summary>
    public CreatFitLinesCurrentRunRecordConstants CurrentRunRecordEnable
    {
      get { return (CreatFitLinesCurrentRunRecordConstants)CurrentRecordEnable_; }
      set
          {
        CurrentRecordEnable_ = (int)value;
        OnChanged (SfCurrentRunRecordEnable);
      }
    }
    /// <summary>
    /// 图像
    /// </summary>
    public ICogImage InputImage
    {
      get { return _InputImage; }
      set
          {
        // A null current image always accepts the new one. Otherwise Equals decides, so assigning
        // an equal image raises no change event.
        if (_InputImage is null || !_InputImage.Equals (value))
        {
          _InputImage = value;
          OnChanged (SfInputImage | 1);
        }
      }
    }

    /// <summary>
    /// Same guarded pattern as InputImage. The value is not type-checked here and is only
    /// interpreted when InternalRun passes it to the operator.
    /// </summary>
    public object LineAResult
    {
      get { return _LineAResult; }
      set
          {
        if (_LineAResult is null || !_LineAResult.Equals (value))
        {
          _LineAResult = value;
          OnChanged (SfLineAResult);
        }
      }
    }

    public object LineBResult
    {
      get { return _LineBResult; }
      set
          {
        if (_LineBResult is null || !_LineBResult.Equals (value))
        {
          _LineBResult = value;
          OnChanged (SfLineBResult);
        }
      }
    }

    public object LineCResult
    {
      get { return _LineCResult; }
      set
          {
        if (_LineCResult is null || !_LineCResult.Equals (value))
        {
          _LineCResult = value;
          OnChanged (SfLineCResult);
        }
      }
    }

    public object LineDResult
    {
      get { return _LineDResult; }
      set
          {
        if (_LineDResult is null || !_LineDResult.Equals (value))
        {
          _LineDResult = value;
          OnChanged (SfLineDResult);
        }
      }
    }


    public bool DisplayFitLine
    {
      get { return (_displayFitLine); }
      set
          {
        // Only a real change raises OnChanged, so assigning the same value again stays silent.
        if (value != _displayFitLine)
        {
          _displayFitLine = value;
          OnChanged (SfDisplayFitLine | 2);
        }
      }
    }

    public bool DisplaySegmentLineA
    {
      get { return (_displaySegmentLineA); }
      set
          {
        if (value != _displaySegmentLineA)
        {
          _displaySegmentLineA = value;
          OnChanged (SfDisplaySegmentLineA | 3);
        }
      }
    }

    public bool DisplaySegmentLineB
    {
      get { return (_displaySegmentLineB); }
      set
          {
        if (value != _displaySegmentLineB)
        {
          _displaySegmentLineB = value;
          OnChanged (SfDisplaySegmentLineB | 3);
        }
      }
    }

    public bool DisplaySegmentLineC
    {
      get { return (_displaySegmentLineC); }
      set
          {
        if (value != _displaySegmentLineC)
        {
          _displaySegmentLineC = value;
          OnChanged (SfDisplaySegmentLineC | 3);
        }
      }
    }

    public bool DisplaySegmentLineD
    {
      get { return (_displaySegmentLineD); }
      set
          {
        if (value != _displaySegmentLineD)
        {
          _displaySegmentLineD = value;
          OnChanged (SfDisplaySegmentLineD | 3);
        }
      }
    }

    /// <summary>
    /// InternalRun assigns this after every run. Going through the setter raises SfResult whenever
    /// the new object is not equal to the old one.
    /// </summary>
    public FitLineToolResults Result
    {
      get { return _Result; }
      set
          {
        if (_Result is null || !_Result.Equals (value))
        {
          _Result = value;
          OnChanged (SfResult);
        }
      }
    }

    public FitMutiLines Operator
    {
      get { return _operator; }
      set {
        // Short-circuit order matters. If the current operator exists and Equals reports a
        // mismatch, the value is replaced without reading value.InputLineNum. The line counts are
        // compared only when Equals says the two match, so an equal operator with a different
        // InputLineNum still triggers SfOperator.
        if (_operator is null || !_operator.Equals (value)||(_operator.InputLineNum!=value.InputLineNum))
        {
          _operator = value;
          OnChanged (SfOperator);
        }
      }
    }

    /// <summary>
    /// Builds the current-run record: an InputImage sub-record whose children are the line segments
    /// selected by InputLineNum and the enable flags. Flags are read from the
    /// CurrentRunRecordEnable property; the mycurrentRecordEnable argument is not used.
    /// </summary>
    protected override void InternalCreateCurrentRecord (ICogRecord newRecord, int mycurrentRecordEnable)
    {
      // The whole current-run record, image included, depends on the InputImage flag. If it
      // is cleared, no segment is recorded even when the other flags are set.
      if ((CurrentRunRecordEnable & CreatFitLinesCurrentRunRecordConstants.InputImage) > 0)
      {
        // The segments are nested under this image record, so a display draws them over that
        // image.
        CogRecord imgRecord = new CogRecord ("InputImage", typeof (ICogImage), CogRecordUsageConstants.Diagnostic, false, _InputImage, "");
        newRecord.SubRecords.Add (imgRecord);
        // Example: InputLineNum 3 with InputImage and ResultA set but not ResultC gives the image,
        // LineA and LineB, and LineC is skipped. A line count other than 2, 3 or 4 gives the image
        // alone.
        switch (_operator.InputLineNum)
        {
          case 2:
            if ((CurrentRunRecordEnable & CreatFitLinesCurrentRunRecordConstants.ResultA) > 0 && LineAResult != null && DisplaySegmentLineA)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineA", typeof (CogLineSegment), CogRecordUsageConstants.Result, true, _Result.CogLineSegmentA, ""));
            }
            // The mask includes InputImage, which the enclosing test already requires, so this
            // test passes here. LineB then depends only on LineBResult and DisplaySegmentLineB.
            if ((CurrentRunRecordEnable & (CreatFitLinesCurrentRunRecordConstants.InputImage | CreatFitLinesCurrentRunRecordConstants.ResultA)) > 0 && LineBResult != null && DisplaySegmentLineB)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineB", typeof (CogLineSegment), CogRecordUsageConstants.Result, true, _Result.CogLineSegmentB, ""));
            }
            break;
          case 3:
            if ((CurrentRunRecordEnable & CreatFitLinesCurrentRunRecordConstants.ResultA) > 0 && LineAResult != null && DisplaySegmentLineA)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineA", typeof (CogLineSegment), CogRecordUsageConstants.Result, true, _Result.CogLineSegmentA, ""));
            }
            if ((CurrentRunRecordEnable & (CreatFitLinesCurrentRunRecordConstants.InputImage | CreatFitLinesCurrentRunRecordConstants.ResultA)) > 0 && LineBResult != null && DisplaySegmentLineB)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineB", typeof (CogLineSegment), CogRecordUsageConstants.Result, true, _Result.CogLineSegmentB, ""));
            }
            if ((CurrentRunRecordEnable & CreatFitLinesCurrentRunRecordConstants.ResultC) > 0 && LineCResult != null && DisplaySegmentLineC)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineC", typeof (CogLineSegment), CogRecordUsageConstants.Result, true, _Result.CogLineSegmentC, ""));
            }
            break;
          case 4:
            if ((CurrentRunRecordEnable & CreatFitLinesCurrentRunRecordConstants.ResultA) > 0 && LineAResult != null && DisplaySegmentLineA)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineA", typeof (CogLineSegment), CogRecordUsageConstants.Result, true, _Result.CogLineSegmentA, ""));
            }
            if ((CurrentRunRecordEnable & (CreatFitLinesCurrentRunRecordConstants.InputImage | CreatFitLinesCurrentRunRecordConstants.ResultA)) > 0 && LineBResult != null && DisplaySegmentLineB)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineB", typeof (CogLineSegment), CogRecordUsageConstants.Result, true, _Result.CogLineSegmentB, ""));
            }
            if ((CurrentRunRecordEnable & CreatFitLinesCurrentRunRecordConstants.ResultC) > 0 && LineCResult != null && DisplaySegmentLineC)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineC", typeof (CogLineSegment), CogRecordUsageConstants.Result, true, _Result.CogLineSegmentC, ""));
            }
            // As with LineB, the InputImage bit makes this mask test pass inside the enclosing
            // block. LineD then depends only on LineDResult and DisplaySegmentLineD.
            if ((CurrentRunRecordEnable & (CreatFitLinesCurrentRunRecordConstants.InputImage | CreatFitLinesCurrentRunRecordConstants.ResultC)) > 0 && LineDResult != null && DisplaySegmentLineD)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineD", typeof (CogLineSegment), CogRecordUsageConstants.Result, true, _Result.CogLineSegmentD, ""));
            }
            break;
        }
      }
    }

    /// <summary>
    /// Builds the last-run record only when OutputImages is set. Segment selection repeats the
    /// current-run logic and reads the current-run flags, but records are marked Graphics rather
    /// than Result and are not flagged the same way.
    /// </summary>
    protected override void InternalCreateLastRunRecord (ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
    {
      if ((LastRunRecordEnable & CreatFitLinesLastRunRecordConstants.OutputImages) > 0)
      {
        CogRecord imgRecord = new CogRecord ("InputImage", typeof (ICogImage), CogRecordUsageConstants.Graphics, false, _InputImage, "");        
        newRecord.SubRecords.Add (imgRecord);
        switch (_operator.InputLineNum)
        {
          case 2:
            if ((CurrentRunRecordEnable & CreatFitLinesCurrentRunRecordConstants.ResultA) > 0 && LineAResult != null && DisplaySegmentLineA)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineA", typeof (CogLineSegment), CogRecordUsageConstants.Graphics, false, _Result.CogLineSegmentA, ""));
            }
            if ((CurrentRunRecordEnable & (CreatFitLinesCurrentRunRecordConstants.InputImage | CreatFitLinesCurrentRunRecordConstants.ResultA)) > 0 && LineBResult != null && DisplaySegmentLineB)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineB", typeof (CogLineSegment), CogRecordUsageConstants.Graphics, false, _Result.CogLineSegmentB, ""));
            }
            break;
          case 3:
            if ((CurrentRunRecordEnable & CreatFitLinesCurrentRunRecordConstants.ResultA) > 0 && LineAResult != null && DisplaySegmentLineA)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineA", typeof (CogLineSegment), CogRecordUsageConstants.Graphics, false, _Result.CogLineSegmentA, ""));
            }
            if ((CurrentRunRecordEnable & (CreatFitLinesCurrentRunRecordConstants.InputImage | CreatFitLinesCurrentRunRecordConstants.ResultA)) > 0 && LineBResult != null && DisplaySegmentLineB)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineB", typeof (CogLineSegment), CogRecordUsageConstants.Graphics, false, _Result.CogLineSegmentB, ""));
            }
            if ((CurrentRunRecordEnable & CreatFitLinesCurrentRunRecordConstants.ResultC) > 0 && LineCResult != null && DisplaySegmentLineC)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineC", typeof (CogLineSegment), CogRecordUsageConstants.Graphics, false, _Result.CogLineSegmentC, ""));
            }
            break;
          case 4:
            if ((CurrentRunRecordEnable & CreatFitLinesCurrentRunRecordConstants.ResultA) > 0 && LineAResult != null && DisplaySegmentLineA)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineA", typeof (CogLineSegment), CogRecordUsageConstants.Graphics, false, _Result.CogLineSegmentA, ""));
            }
            if ((CurrentRunRecordEnable & (CreatFitLinesCurrentRunRecordConstants.InputImage | CreatFitLinesCurrentRunRecordConstants.ResultA)) > 0 && LineBResult != null && DisplaySegmentLineB)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineB", typeof (CogLineSegment), CogRecordUsageConstants.Graphics, false, _Result.CogLineSegmentB, ""));
            }
            if ((CurrentRunRecordEnable & CreatFitLinesCurrentRunRecordConstants.ResultC) > 0 && LineCResult != null && DisplaySegmentLineC)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineC", typeof (CogLineSegment), CogRecordUsageConstants.Graphics, false, _Result.CogLineSegmentC, ""));
            }
            if ((CurrentRunRecordEnable & (CreatFitLinesCurrentRunRecordConstants.InputImage | CreatFitLinesCurrentRunRecordConstants.ResultC)) > 0 && LineDResult != null && DisplaySegmentLineD)
            {
              imgRecord.SubRecords.Add (new CogRecord ("LineD", typeof (CogLineSegment), CogRecordUsageConstants.Graphics, false, _Result.CogLineSegmentD, ""));
            }
            break;
        }
        // Any nonzero current-run flag is enough here. With the constructor defaults this holds,
        // so the fitted line appears whenever Result.FitLine exists and DisplayFitLine is on.
        if ((CurrentRunRecordEnable > 0) && (_Result.FitLine != null) && DisplayFitLine)
        {
          // The fitted line is wrapped in a new CogLine and drawn in green.
          CogLine cogLine = new CogLine (_Result.FitLine);
          cogLine.Color = CogColorConstants.Green;          
          imgRecord.SubRecords.Add (new CogRecord ("FitLine", typeof (CogLineSegment), CogRecordUsageConstants.Graphics, false, cogLine, ""));
        }
      }
    }

    /// <summary>
    /// Runs the fit. It throws when there is no image; otherwise it hands all four line inputs to
    /// the operator, whatever InputLineNum is, and stores the returned result.
    /// </summary>
    protected override CogToolResultConstants InternalRun (ref string message)
    {
      // validate inputs
      if (_InputImage is null)
      {
        throw new CogOperatorNoInputImageException ();
      }
      // Assigning through Result raises SfResult when the object changes, before the separate
      // OnChanged call below.
      Result=_operator.Execute(InputImage, LineAResult, LineBResult, LineCResult, LineDResult);   
        OnChanged (2);
        // An empty message means success and returns Accept. Any other text, including a null
        // message, returns Error, and the text is passed back through message.
        message = Result.Message;
       if (Result.Message=="")
          return CogToolResultConstants.Accept;
       else
        return CogToolResultConstants.Error;
    }
  }

  /// <summary>
  /// Exception whose Message returns the stored msg text. The parameterless and serialization
  /// constructors leave msg null, so Message is null for those instances.
  /// </summary>
  internal class FitLineToolException : CogException
  {
    public string msg;
    public FitLineToolException ()
        {
    }

    public FitLineToolException (string srcMsg)
        {
      msg = srcMsg;
    }

    FitLineToolException (SerializationInfo info, StreamingContext context) : base (info, context)
        {
    }

    public override string Message
    {
      get { return msg; }
    }
  }
}
