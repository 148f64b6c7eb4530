/*
 * Wraps a min/max point search over circle-fit results as a VisionPro tool with an image input, a
 * circle-results input and MinX, MinY, MaxX and MaxY outputs. InternalRun passes InputImage and
 * CircleResult to the Operator's Execute, stores the returned object in Result, and turns its
 * Message into Accept when empty or Error otherwise. The two record builders then read the same
 * fields. The current-run record shows the input image with optional used-point markers, and the
 * last-run record adds min and max markers mapped into root space. Property setters raise change
 * bits through OnChanged so the framework knows which values and records went stale.
 */
using System;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using System.ComponentModel;
using System.Drawing;

namespace ELLEVEL
{
    [Serializable]
    [CogDefaultToolInputTerminalAttribute(0, "InputImage", "InputImage")]
    [CogDefaultToolInputTerminalAttribute(1, "Circle.Results", "CircleResult")]
    [CogDefaultToolOutputTerminalAttribute(0, "MinX", "Result.MinX")]
    [CogDefaultToolOutputTerminalAttribute(1, "MinY", "Result.MinY")]
    [CogDefaultToolOutputTerminalAttribute(2, "MaxX", "Result.MaxX")]
    [CogDefaultToolOutputTerminalAttribute(3, "MaxY", "Result.MaxY")]
    [Editor(typeof(FindCircleMinMaxPointToolEditV2), typeof(System.Windows.Forms.Control))]
    [DesignerCategory("")]
    public partial class FindCircleMinMaxPointTool : CogToolBase
    {
        /// <summary>
        /// Marked to be skipped by VisionPro serialization, so a saved tool does not carry its
        /// image and a loaded one starts without one until it is set again.
        /// </summary>
        [CogSerializationOptions(CogSerializationOptionsConstants.Ignore)]
        private ICogImage _InputImage;

        private CogFindCircleResults _CircleResult;
        /// <summary>
        /// These switches only steer which markers the records draw; none of them changes what
        /// Execute computes.
        /// </summary>
        private bool _displayUsedPoint;
        private bool _displayMinPoint;
        private bool _displayMaxPoint;

        /// <summary>
        /// Bits passed to OnChanged that mark the current-run or last-run record as needing a
        /// rebuild; setters OR them with their own property bit.
        /// </summary>
        private const long SfCurrentRecordDirty = 0x1;
        private const long SfLastRunRecordDirty = 0x2;

        /// <summary>
        /// One change bit per public property, each a distinct power of two, so several can be
        /// combined in a single OnChanged call.
        /// </summary>
        public const long SfInputImage = 0x20;    // 2^5
        public const long SfCircleResult = 0x40;  // 2^6
        public const long SfDisplayUsedPoint = 0x80;  // 2^7
        public const long SfDisplayMinPoint = 0x100;  // 2^8
        public const long SfDisplayMaxPoint = 0x200;  // 2^9

        public const long SfResult = 0x400;   // 2^10
        public const long SfOperator = 0x800; // 2^11

        public const long SfCurrentRunRecordEnable = 0x1000;
        public const long SfLastRunRecordEnable = 0x2000;
        /// <summary>
        /// First bit still free, so a subclass can start its own bits here without clashing with
        /// the ones above.
        /// </summary>
        protected const long SfNextSf = 0x4000;   // Next should be 0x4000

        /// <summary>
        /// Both start as fresh objects, so Result and Operator are non-null before any run, and a
        /// new operator sorts by X.
        /// </summary>
        private FindCircleMinMaxPointToolResults _Result = new FindCircleMinMaxPointToolResults();
        private FindCircleMinMaxPoints _operator = new FindCircleMinMaxPoints();

        public FindCircleMinMaxPointTool()
        {
            // By default only the min and max markers are drawn, and the used-point markers are
            // off.
            _displayUsedPoint = false;
            _displayMinPoint = true;
            _displayMaxPoint = true;
            // Current-run records are enabled for InputImage and Result. The Result bit also
            // lets the min and max markers into the last-run record.
            CurrentRecordEnable_ = ((Int32)CreatFindCircleMinMaxPointsCurrentRunRecordConstants.InputImage) |
                ((Int32)CreatFindCircleMinMaxPointsCurrentRunRecordConstants.Result);
            // Only OutputImages is enabled for the last-run record, which is the flag
            // InternalCreateLastRunRecord checks before it builds anything.
            LastRunRecordEnable_ = ((Int32)CreatFindCircleMinMaxPointsLastRunRecordConstants.OutputImages);
        }
        /// <summary>
        /// Deserialization constructor; restoring the fields is left to the base class.
        /// </summary>
        private FindCircleMinMaxPointTool(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        protected override object Clone()
        {
            return new FindCircleMinMaxPointTool(this);
        }
        /// <summary>
        /// Casts to and from the Int32 mask held by the base class and raises SfLastRunRecordEnable
        /// on every set, even when the value is unchanged.
        /// </summary>
        public CreatFindCircleMinMaxPointsLastRunRecordConstants LastRunRecordEnable
        {
            get
            {
                return (CreatFindCircleMinMaxPointsLastRunRecordConstants)LastRunRecordEnable_;
            }
            set
            {
                LastRunRecordEnable_ = (Int32)value;
                base.OnChanged(SfLastRunRecordEnable);
            }
        }
        /// <summary>
        /// Same pattern as LastRunRecordEnable, over the current-run mask, raising
        /// SfCurrentRunRecordEnable on every set.
        /// </summary>
        public CreatFindCircleMinMaxPointsCurrentRunRecordConstants CurrentRunRecordEnable
        {
            get
            {
                return (CreatFindCircleMinMaxPointsCurrentRunRecordConstants)CurrentRecordEnable_;
            }
            set
            {
                CurrentRecordEnable_ = (Int32)value;
                base.OnChanged(SfCurrentRunRecordEnable);
            }
        }

        public ICogImage InputImage
        {
            get
            {
                return _InputImage;
            }
            set
            {
                // When the stored image is null this branch is always taken, so setting null over
                // null still raises a change. A new image dirties the current record because that
                // record shows the image.
                if (_InputImage == null || !_InputImage.Equals(value))
                {
                    _InputImage = value;
                    OnChanged(SfInputImage | SfCurrentRecordDirty);
                }
            }
        }

        public CogFindCircleResults CircleResult
        {
            get
            {
                return _CircleResult;
            }
            set
            {
                // Same null rule as InputImage; only SfCircleResult is raised here.
                if (_CircleResult == null || !_CircleResult.Equals(value))
                {
                    _CircleResult = value;
                    OnChanged(SfCircleResult);
                }
            }
        }

        public bool DisplayUsedPoint
        {
            get
            {
                return _displayUsedPoint;
            }
            set
            {
                // Used-point markers appear in both records, so both dirty bits go out with the
                // property bit.
                if (value != _displayUsedPoint)
                {
                    _displayUsedPoint = value;
                    OnChanged(SfDisplayUsedPoint | SfCurrentRecordDirty | SfLastRunRecordDirty);
                }
            }
        }

        public bool DisplayMinPoint
        {
            get
            {
                return _displayMinPoint;
            }
            set
            {
                // The min marker lives only in the last-run record, so only that record is
                // flagged.
                if (value != _displayMinPoint)
                {
                    _displayMinPoint = value;
                    OnChanged(SfDisplayMinPoint | SfLastRunRecordDirty);
                }
            }
        }

        public bool DisplayMaxPoint
        {
            get
            {
                return _displayMaxPoint;
            }
            set
            {
                // Like DisplayMinPoint, this flags only the last-run record.
                if (value != _displayMaxPoint)
                {
                    _displayMaxPoint = value;
                    OnChanged(SfDisplayMaxPoint | SfLastRunRecordDirty);
                }
            }
        }

        public FindCircleMinMaxPointToolResults Result
        {
            get
            {
                return _Result;
            }
            set
            {
                // InternalRun assigns through this setter after each run, so SfResult is raised
                // whenever the new result differs from the stored one by Equals.
                if (_Result == null || !_Result.Equals(value))
                {
                    _Result = value;
                    OnChanged(SfResult);
                }
            }
        }

        public FindCircleMinMaxPoints Operator
        {
            get
            {
                return _operator;
            }
            set
            {
                // A change is also detected when the two operators compare Equal but differ in
                // SortX, the setting that picks the axis Execute sorts on.
                if (_operator == null || !_operator.Equals(value) || _operator.SortX != value.SortX)
                {
                    _operator = value;
                    OnChanged(SfOperator);
                }
            }
        }

        protected override void InternalCreateCurrentRecord(
            ICogRecord newRecord, int mycurrentRecordEnable)
        {
            // The InputImage flag controls both the image sub-record and the green used-point
            // markers below it. When the flag is off, this record gets no sub-records at all.
            if ((CurrentRunRecordEnable & CreatFindCircleMinMaxPointsCurrentRunRecordConstants.InputImage) > 0)
            {
                // The image record has Diagnostic usage and holds the current InputImage as it
                // stands, which may be null.
                CogRecord InputImageRecord = new CogRecord("Image", typeof(ICogImage), CogRecordUsageConstants.Diagnostic,
                     false, _InputImage, "Image");
                newRecord.SubRecords.Add(InputImageRecord);

                // Each point whose Used flag is set gets a green marker at its raw X, Y. Unlike
                // the min and max markers, no space name is set on these markers.
                if ((CurrentRunRecordEnable & CreatFindCircleMinMaxPointsCurrentRunRecordConstants.InputImage) > 0
                    && CircleResult != null && DisplayUsedPoint)
                {
                    for (int i = 0; i < CircleResult.Count; i++)
                    {
                        if (CircleResult[i].Used)
                        {
                            CogPointMarker point = new CogPointMarker();
                            point.Color = CogColorConstants.Green;
                            point.X = CircleResult[i].X;
                            point.Y = CircleResult[i].Y;
                            InputImageRecord.SubRecords.Add(new CogRecord("PointMarker", typeof(CogPointMarker), CogRecordUsageConstants.Graphics, true, point, "PointMarker"));
                        }
                    }
                }
            }
        }

        protected override void InternalCreateLastRunRecord(
           ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            // Nothing is added unless OutputImages is enabled and circle results exist; here the
            // image record has Graphics usage.
            if ((LastRunRecordEnable & CreatFindCircleMinMaxPointsLastRunRecordConstants.OutputImages) > 0
                && CircleResult != null)
            {
                CogRecord InputImageRecord = new CogRecord("Image", typeof(ICogImage), CogRecordUsageConstants.Graphics,
                     false, _InputImage, "Image");
                newRecord.SubRecords.Add(InputImageRecord);
                try
                {
                    // Same used-point loop as in the current-run record, but these markers keep
                    // their default color.
                    if (DisplayUsedPoint)
                    {
                        for (int i = 0; i < CircleResult.Count; i++)
                        {
                            if (CircleResult[i].Used)
                            {
                                CogPointMarker point = new CogPointMarker();
                                point.X = CircleResult[i].X;
                                point.Y = CircleResult[i].Y;
                                InputImageRecord.SubRecords.Add(new CogRecord("PointMarker", typeof(CogPointMarker), CogRecordUsageConstants.Graphics, true, point, "PointMarker"));
                            }
                        }
                    }

                    // The min marker needs DisplayMinPoint, the Result bit of the
                    // current-run mask (not the last-run mask), and a successful last run, shown
                    // by an empty Message.
                    if (DisplayMinPoint
                            && (CurrentRunRecordEnable & CreatFindCircleMinMaxPointsCurrentRunRecordConstants.Result) > 0
                            && _Result.Message == "")
                    {
                        CogPointMarker point = new CogPointMarker();
                        double x, y;
                        ICogTransform2D from2dTransform;
                        // The result coordinates are taken to be in the circle's selected space.
                        // They are mapped from that space into root space "#" and the marker is
                        // placed in "#", through the general transform interface so linear and
                        // non-linear calibrations both map.
                        from2dTransform = InputImage.GetTransform("#", CircleResult.GetCircle().SelectedSpaceName);
                        // The transform maps the point into root space. For example, under an
                        // identity transform (10.5, 20.25) stays (10.5, 20.25), while a
                        // calibration that shifts by +100 in x gives (110.5, 20.25).
                        from2dTransform.MapPoint(_Result.MinX, _Result.MinY, out x, out y);
                        point.SelectedSpaceName = "#";
                        point.Color = CogColorConstants.Yellow;
                        point.SizeInScreenPixels = 16;
                        point.X = x;
                        point.Y = y;
                        // Rotated by π/4 radians, that is 45 degrees.
                        point.Rotation = 45 * Math.PI / 180;
                        // The tip shows the unmapped result coordinates to two decimals, so MinX
                        // 12.3 prints as 12.30, while the marker itself sits at the mapped
                        // position.
                        point.TipText = "X = " + _Result.MinX.ToString("0.00") + ", " + " Y = " + _Result.MinY.ToString("0.00");
                        point.Interactive = true;
                        InputImageRecord.SubRecords.Add(new CogRecord("MinPointRecord", typeof(CogPointMarker), CogRecordUsageConstants.Graphics, true, point, "MinPointRecord"));
                    }
                    // Built like the min marker from MaxX and MaxY, in green and under its own
                    // record name, so both markers can appear together.
                    if (DisplayMaxPoint
                            && (CurrentRunRecordEnable & CreatFindCircleMinMaxPointsCurrentRunRecordConstants.Result) > 0
                            && _Result.Message == "")
                    {
                        CogPointMarker point = new CogPointMarker();
                        double x, y;
                        ICogTransform2D from2dTransform;
                        from2dTransform = InputImage.GetTransform("#", CircleResult.GetCircle().SelectedSpaceName);
                        from2dTransform.MapPoint(_Result.MaxX, _Result.MaxY, out x, out y);
                        point.SelectedSpaceName = "#";
                        point.Color = CogColorConstants.Green;
                        point.SizeInScreenPixels = 16;
                        point.X = x;
                        point.Y = y;
                        point.Rotation = 45 * Math.PI / 180;
                        point.TipText = "X = " + _Result.MaxX.ToString("0.00") + ", " + " Y = " + _Result.MaxY.ToString("0.00");
                        point.Interactive = true;
                        InputImageRecord.SubRecords.Add(new CogRecord("MaxPointRecord", typeof(CogPointMarker), CogRecordUsageConstants.Graphics, true, point, "MaxPointRecord"));
                    }
                }
                catch (CogOperatorNoInputImageException exception)
                {
                    // Only this exception type is caught and passed on to the caller; any other
                    // exception from the marker code propagates as raised.
                    throw exception;
                }
            }
        }
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            // The image is checked before Execute runs, so Execute never receives a null image
            // from this path.
            if (_InputImage == null)
            {
                throw new CogOperatorNoInputImageException();
            }

            // Assigning through the Result property raises SfResult when the result changes. The
            // last-run record is then marked dirty unconditionally so its markers rebuild from the
            // new values.
            Result = _operator.Execute(_InputImage, _CircleResult);
            OnChanged(SfLastRunRecordDirty);
            // Execute reports failure only through Message, for example a missing license or null
            // circle results; an empty string means all four coordinates were filled.
            message = Result.Message;
            if (Result.Message == "")
            {
                return CogToolResultConstants.Accept;
            }
            else
            {
                return CogToolResultConstants.Error;
            }
        }
    }
}
