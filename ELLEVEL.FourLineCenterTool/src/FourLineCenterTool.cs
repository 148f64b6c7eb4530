/*
 * Wraps a four-line measurement as a VisionPro tool. It holds an input image and four
 * user-editable lines, passes them with the angle-range settings to
 * FourLineCenter_Process.Execute, and keeps the returned FourLineCenter_Results as Result.
 * Property setters report edits through OnChanged using the Sf bit flags declared at the end of
 * the class. InternalRun must fill Result before the last-run record is built, because
 * InternalCreateLastRunRecord reads the centre, corners, segments and corner angles from it. The
 * Display switches only choose which graphic copies are hung under the input-image record. Segment
 * colours come from comparing corner angles with the min/max thresholds.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Exceptions;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ELLEVEL
{
    /// <summary>
    /// The output terminals point at property paths under Result, so each run exposes whatever
    /// values the operator wrote into the current result object. The input terminals bind to the
    /// InputImage and four line properties of the same names.
    /// </summary>
    [DisplayName("FourLine Center")]
    [Serializable()]
    [Editor(typeof(FourLineCenterEditV2), typeof(System.Windows.Forms.Control))]
    [CogDefaultToolInputTerminal(0,"InputImage", "InputImage")]
    [CogDefaultToolInputTerminal(1, "TopLine", "TopLine")]
    [CogDefaultToolInputTerminal(2,"BottomLine", "BottomLine")]
    [CogDefaultToolInputTerminal(3,"LeftLine", "LeftLine")]
    [CogDefaultToolInputTerminal(4,"RightLine", "RightLine")]

    [CogDefaultToolOutputTerminal(0,"CenterX", "Result.CenterX")]
    [CogDefaultToolOutputTerminal(1,"CenterY", "Result.CenterY")]
    [CogDefaultToolOutputTerminal(2,"Angle_TopLeft", "Result.Angle_TopLeftCorner")]
    [CogDefaultToolOutputTerminal(3,"Angle_TopRight", "Result.Angle_TopRightCorner")]
    [CogDefaultToolOutputTerminal(4,"Angle_BottomRight", "Result.Angle_BottomRightCorner")]
    [CogDefaultToolOutputTerminal(5,"Angle_BottomLeft", "Result.Angle_BottomLeftCorner")]
    [CogDefaultToolOutputTerminal(6,"Angle_TopLine", "Result.Angle_TopLine")]
    [DesignerCategory("")]
    public class FourLineCenterTool : CogToolBase
    {
        public FourLineCenterTool()
        {
            // Both enable values are stored as plain ints in base-class fields. The typed
            // properties below cast them to and from the tool's own flag enums.
            CurrentRecordEnable_ = 31;
            LastRunRecordEnable_ = (int)FourLineCenter_LastRunRecordConstants.OutputImages;
            // These assignments replace the lines already created by the field initializers. The
            // replacements are set up for on-screen editing.
            _topLine = new CogLine();
            // Each line is placed in image space, passes through the origin, and has every degree
            // of freedom enabled, so the user can drag it anywhere over the image.
            _topLine.SelectedSpaceName = "Image Space";
            _topLine.SetXYRotation(0, 0, 1);
            _topLine.Interactive = true;
            _topLine.GraphicDOFEnable = CogLineDOFConstants.All;

            _bottomLine = new CogLine();
            _bottomLine.SelectedSpaceName = "Image Space";
            _bottomLine.SetXYRotation(0, 0, 1);
            _bottomLine.Interactive = true;
            _bottomLine.GraphicDOFEnable = CogLineDOFConstants.All;

            _leftLine = new CogLine();
            _leftLine.SelectedSpaceName = "Image Space";
            _leftLine.SetXYRotation(0, 0, 1);
            _leftLine.Interactive = true;
            _leftLine.GraphicDOFEnable = CogLineDOFConstants.All;

            _rightLine = new CogLine();
            _rightLine.SelectedSpaceName = "Image Space";
            _rightLine.SetXYRotation(0, 0, 1);
            _rightLine.Interactive = true;
            _rightLine.GraphicDOFEnable = CogLineDOFConstants.All;
        }


        // Required for serialization.
        private FourLineCenterTool(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Copy constructor used by Clone: the input image is shared, the lines are copied, the
        /// angle range and display switches are taken over, result and operator are cloned.
        /// </summary>
        public FourLineCenterTool(FourLineCenterTool other) : base(other)
        {
            _InputImage = other._InputImage;
            // The null-conditional copy leaves a line null when the source line is null. Otherwise
            // the clone gets its own line, and moving it does not move the original's line.
            _topLine = other._topLine?.Copy();
            _bottomLine = other._bottomLine?.Copy();
            _leftLine = other._leftLine?.Copy();
            _rightLine = other._rightLine?.Copy();
            _checkAngleRange = other._checkAngleRange;
            _angleMinThreshold = other._angleMinThreshold;
            _angleMaxThreshold = other._angleMaxThreshold;
            _displayCenter = other._displayCenter;
            _displayTopLine = other._displayTopLine;
            _displayBottomLine = other._displayBottomLine;
            _displayLeftLine = other._displayLeftLine;
            _displayRightLine = other._displayRightLine;
            _display4Corners = other._display4Corners;
            _displayHorzLine = other._displayHorzLine;
            _displayVertLine = other._displayVertLine;
            _displayTopSeg = other._displayTopSeg;
            _displayBottomSeg = other._displayBottomSeg;
            _displayLeftSeg = other._displayLeftSeg;
            _displayRightSeg = other._displayRightSeg;
            // When the source result or operator is null, the null-conditional Clone yields null
            // and the cast keeps it null. When they are not null, the clone owns separate result
            // and operator objects.
            _result = (FourLineCenter_Results)other._result?.Clone();
            _operator = (FourLineCenter_Process)other._operator?.Clone();
        }
        protected override object Clone()
        {
            // Clone goes through the copy constructor, so a cloned tool still refers to the same
            // input image object as this one.
            return new FourLineCenterTool(this);
        }

        public FourLineCenter_LastRunRecordConstants LastRunRecordEnable
        {
            // Reads the base-class int and presents it as the last-run flag enum. The setter
            // raises SfLastRunRecordEnable so listeners see the change.
            get { return (FourLineCenter_LastRunRecordConstants)LastRunRecordEnable_; }
            set
            {
                LastRunRecordEnable_ = (int)value;
                OnChanged(SfLastRunRecordEnable);
            }
        }

        public FourLineCenter_CurrentRunRecordConstants CurrentRunRecordEnable
        {
            get { return (FourLineCenter_CurrentRunRecordConstants)CurrentRecordEnable_; }
            set
            {
                // Writes the same base field that the constructor seeds. OnChanged then reports
                // SfCurrentRunRecordEnable.
                CurrentRecordEnable_ = (int)value;
                OnChanged(SfCurrentRunRecordEnable);
            }
        }

        public ICogImage InputImage
        {
            get { return _InputImage; }
            set
            {
                // When the stored image is null, every assignment counts as a change, including
                // assigning null again. When it is not null, an Equals match skips both the store
                // and the event. A changed image also sets SfCreateCurrentRecord so the current
                // record is rebuilt.
                if (_InputImage is null || !_InputImage.Equals(value))
                {
                    _InputImage = value;
                    OnChanged(SfInputImage | SfCreateCurrentRecord);
                }
            }
        }

        public CogLine TopLine
        {
            get { return _topLine; }
            set
            {
                // Same guard as InputImage: a null stored line always accepts the new value and
                // raises SfTopLine, and an equal value is ignored.
                if (_topLine is null || !_topLine.Equals(value))
                {
                    _topLine = value;
                    OnChanged(SfTopLine);
                }
            }
        }

        public CogLine BottomLine
        {
            get { return _bottomLine; }
            set
            {
                // Same change guard as TopLine, raising SfBottomLine when the line actually
                // changes.
                if (_bottomLine is null || !_bottomLine.Equals(value))
                {
                    _bottomLine = value;
                    OnChanged(SfBottomLine);
                }
            }
        }

        public CogLine LeftLine
        {
            get { return _leftLine; }
            set
            {
                // Same change guard, raising SfLeftLine.
                if (_leftLine is null || !_leftLine.Equals(value))
                {
                    _leftLine = value;
                    OnChanged(SfLeftLine);
                }
            }
        }

        public CogLine RightLine
        {
            get { return _rightLine; }
            set
            {
                // Same change guard, raising SfRightLine.
                if (_rightLine is null || !_rightLine.Equals(value))
                {
                    _rightLine = value;
                    OnChanged(SfRightLine);
                }
            }
        }

        public bool CheckAngleRange
        {
            get { return _checkAngleRange; }
            set
            {
                // The value is passed straight to the operator on the next run. The segment
                // colouring in InternalCreateLastRunRecord does not read it.
                _checkAngleRange = value;
                OnChanged(SfCheckAngleRange);
            }
        }
        public double AngleMinThreshold
        {
            get { return _angleMinThreshold; }
            set
            {
                // Lower inclusive bound for a corner angle to count as passing. No change event is
                // raised here, and nothing checks that it stays at or below AngleMaxThreshold.
                _angleMinThreshold = value;
            }
        }

        public double AngleMaxThreshold
        {
            get { return _angleMaxThreshold; }
            set
            {
                // Upper inclusive bound for a corner angle. If it is set below the minimum, no
                // angle can satisfy both comparisons, and every segment is coloured red unless all
                // corners are reported as right angles.
                _angleMaxThreshold = value;
            }
        }
        public bool DisplayCenter
        {
            get { return _displayCenter; }
            // Each display switch only requests a rebuilt last-run record. It takes effect on the
            // graphics without a new run, because the graphics are drawn from the stored Result.
            set { _displayCenter = value; OnChanged(SfCreateLastRunRecord); }
        }
        public bool DisplayTopLine
        {
            get { return _displayTopLine; }
            set { _displayTopLine = value; OnChanged(SfCreateLastRunRecord); }
        }
        public bool DisplayBottomLine
        {
            get { return _displayBottomLine; }
            set { _displayBottomLine = value; OnChanged(SfCreateLastRunRecord); }
        }
        public bool DisplayLeftLine
        {
            get { return _displayLeftLine; }
            set { _displayLeftLine = value; OnChanged(SfCreateLastRunRecord); }
        }
        public bool DisplayRightLine
        {
            get { return _displayRightLine; }
            set { _displayRightLine = value; OnChanged(SfCreateLastRunRecord); }
        }
        public bool Display4Corners
        {
            get { return _display4Corners; }
            set { _display4Corners = value; OnChanged(SfCreateLastRunRecord); }
        }
        public bool DisplayHorzLine
        {
            get { return _displayHorzLine; }
            set { _displayHorzLine = value; OnChanged(SfCreateLastRunRecord); }
        }
        public bool DisplayVertLine
        {
            get { return _displayVertLine; }
            set { _displayVertLine = value; OnChanged(SfCreateLastRunRecord); }
        }
        public bool DisplayTopSegment
        {
            get { return _displayTopSeg; }
            set { _displayTopSeg = value; OnChanged(SfCreateLastRunRecord); }
        }
        public bool DisplayBottomSegment
        {
            get { return _displayBottomSeg; }
            set { _displayBottomSeg = value; OnChanged(SfCreateLastRunRecord); }
        }
        public bool DisplayLeftSegment
        {
            get { return _displayLeftSeg; }
            set { _displayLeftSeg = value; OnChanged(SfCreateLastRunRecord); }
        }
        public bool DisplayRightSegment
        {
            get { return _displayRightSeg; }
            set { _displayRightSeg = value; OnChanged(SfCreateLastRunRecord); }
        }

        public FourLineCenter_Results Result
        {
            get { return _result; }
            set
            {
                // The guard lets a null result be replaced by anything. An equal result raises no
                // SfResult; InternalRun raises SfResult itself anyway.
                if (_result is null || !_result.Equals(value))
                {
                    _result = value;
                    OnChanged(SfResult);
                }
            }
        }

        public FourLineCenter_Process Operator
        {
            get { return _operator; }
            set
            {
                // Replacing the operator raises SfOperator. InternalRun always calls whatever
                // object is stored here.
                if (_operator is null || !_operator.Equals(value))
                {
                    _operator = value;
                    OnChanged(SfOperator);
                }
            }
        }

        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {
            // The input image sub-record is added only when the InputImage bit is present in the
            // current-run flags. Otherwise the current record stays without children from this
            // tool.
            if ((CurrentRunRecordEnable & FourLineCenter_CurrentRunRecordConstants.InputImage) > 0)
            {
                CogRecord rInputImage = new CogRecord("InputImage", typeof(ICogImage), CogRecordUsageConstants.Result, false, InputImage, "Final Input Image");
                newRecord.SubRecords.Add(rInputImage);
            }
        }
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            // The input-image record is added whenever OutputImages is enabled, even when no image
            // is set. All graphics are then attached as its sub-records so they are drawn over
            // that image.
            if ((LastRunRecordEnable & FourLineCenter_LastRunRecordConstants.OutputImages) > 0)
            {
                CogRecord rInputImage = new CogRecord("InputImage", typeof(ICogImage), CogRecordUsageConstants.LastRunDiagnostic, false, InputImage, "Final Input Image");
                newRecord.SubRecords.Add(rInputImage);
                // Graphics need the image for their coordinate space name, so without an image the
                // record holds only the empty image entry.
                if (_InputImage != null)
                {
                    if (_displayCenter)
                    {
                        // The centre marker copies the image's selected space, so its
                        // CenterX/CenterY are read in the same coordinates as the image. It reads
                        // _result directly, which holds the last run's values or the initial empty
                        // result.
                        CogPointMarker CMark = new CogPointMarker();
                        CMark.LineWidthInScreenPixels = 5;
                        CMark.Color = CogColorConstants.Green;
                        CMark.GraphicType = CogPointMarkerGraphicTypeConstants.Crosshair;
                        CMark.Rotation = 0.7853981633974483;
                        CMark.X = _result.CenterX;
                        CMark.Y = _result.CenterY;
                        CMark.Interactive = false;
                        CMark.SelectedSpaceName = _InputImage.SelectedSpaceName;
                        rInputImage.SubRecords.Add(new CogRecord("CMark", typeof(ICogGraphicInteractive), CogRecordUsageConstants.LastRunDiagnostic, false, CMark, "Center"));
                    }

                    if (_displayTopLine)
                    {
                        if (_topLine != null)
                        {
                            // Each input line is copied and made non-interactive before display.
                            // Recolouring or dragging the diagnostic graphic therefore cannot
                            // alter the line the tool runs with.
                            CogLine TopLineCopy = _topLine.Copy();
                            TopLineCopy.Color = CogColorConstants.Green;
                            TopLineCopy.Interactive = false;
                            rInputImage.SubRecords.Add(new CogRecord("TopLineCopy", typeof(ICogGraphicInteractive), CogRecordUsageConstants.LastRunDiagnostic, false, TopLineCopy, "Top Line"));
                        }
                    }
                    if (_displayBottomLine)
                    {                        
                        if (_bottomLine != null)
                        {
                            CogLine BottomLineCopy = _bottomLine.Copy();
                            BottomLineCopy.Color = CogColorConstants.Green;
                            BottomLineCopy.Interactive = false;
                            rInputImage.SubRecords.Add(new CogRecord("BottomLineCopy", typeof(ICogGraphicInteractive), CogRecordUsageConstants.LastRunDiagnostic, false, BottomLineCopy, "Top Line"));
                        }
                    }
                    if (_displayLeftLine)
                    {
                        if (_leftLine != null)
                        {
                            CogLine LeftLineCopy = _leftLine.Copy();
                            LeftLineCopy.Color = CogColorConstants.Green;
                            LeftLineCopy.Interactive = false;
                            rInputImage.SubRecords.Add(new CogRecord("LeftLineCopy", typeof(ICogGraphicInteractive), CogRecordUsageConstants.LastRunDiagnostic, false, LeftLineCopy, "Top Line"));
                        }
                    }
                    if (_displayRightLine)
                    {
                        if (_rightLine != null)
                        {
                            CogLine RightLineCopy = _rightLine.Copy();
                            RightLineCopy.Color = CogColorConstants.Green;
                            RightLineCopy.Interactive = false;
                            rInputImage.SubRecords.Add(new CogRecord("RightLineCopy", typeof(ICogGraphicInteractive), CogRecordUsageConstants.LastRunDiagnostic, false, RightLineCopy, "Top Line"));
                        }
                    }
                    // The horizontal and vertical centre segments come from Result and are drawn
                    // only when the operator produced them. A null segment simply adds nothing.
                    if (_displayHorzLine)
                    {
                        if (Result.HorzCenterLineSegment != null)
                        {
                            CogLineSegment HorzCenterLineSegmentCopy = Result.HorzCenterLineSegment.Copy();
                            HorzCenterLineSegmentCopy.Color = CogColorConstants.Green;
                            HorzCenterLineSegmentCopy.LineWidthInScreenPixels = 5;
                            HorzCenterLineSegmentCopy.Interactive = false;
                            HorzCenterLineSegmentCopy.EndPointAdornment = CogLineSegmentAdornmentConstants.ArrowOut;
                            rInputImage.SubRecords.Add(new CogRecord("HorzCenterLineSegmentCopy", typeof(ICogGraphicInteractive), CogRecordUsageConstants.LastRunDiagnostic, false, HorzCenterLineSegmentCopy, "Horz Center Line")); ;
                        }
                    }
                    if (_displayVertLine)
                    {
                        if (Result.VertCenterLineSegment != null)
                        {
                            CogLineSegment VertCenterLineSegmentCopy = Result.VertCenterLineSegment.Copy();
                            VertCenterLineSegmentCopy.Color = CogColorConstants.Green;
                            VertCenterLineSegmentCopy.LineWidthInScreenPixels = 5;
                            VertCenterLineSegmentCopy.Interactive = false;
                            VertCenterLineSegmentCopy.EndPointAdornment = CogLineSegmentAdornmentConstants.ArrowOut;
                            rInputImage.SubRecords.Add(new CogRecord("VertCenterLineSegmentCopy", typeof(ICogGraphicInteractive), CogRecordUsageConstants.LastRunDiagnostic, false, VertCenterLineSegmentCopy, "Vert Center Line")); ;
                        }
                    }

                    if (_displayTopSeg)
                    {
                        if (Result.TopLineSegment != null)
                        {
                            // The segment is copied so that colouring it does not change the
                            // object stored in Result.
                            CogLineSegment topLineSegmentCopy = Result.TopLineSegment.Copy();
                            // A segment is green when all corners are reported as right angles.
                            // Otherwise it is green only when both corners at its ends lie within
                            // [min, max], inclusive. For example, with min 1.0 and max 2.0, a
                            // top-left angle of 1.5 and a top-right angle of 2.1 make the top
                            // segment red.
                            if (!Result.AllCornerSAreRightAngle)
                            {
                                if ((Result.Angle_TopLeftCorner >= _angleMinThreshold && Result.Angle_TopLeftCorner <= _angleMaxThreshold)
                                    && (Result.Angle_TopRightCorner >= _angleMinThreshold && Result.Angle_TopRightCorner <= _angleMaxThreshold))
                                { topLineSegmentCopy.Color = CogColorConstants.Green; }  //Pass 
                                else
                                { topLineSegmentCopy.Color = CogColorConstants.Red;}       //Fail 
                            }
                            else { topLineSegmentCopy.Color = CogColorConstants.Green; }   //AllCornerSAreRightAngle = true

                            topLineSegmentCopy.Interactive = false;
                            topLineSegmentCopy.LineWidthInScreenPixels = 5;
                            topLineSegmentCopy.EndPointAdornment = CogLineSegmentAdornmentConstants.ArrowOut;
                            rInputImage.SubRecords.Add(new CogRecord("TopLine", typeof(ICogGraphicInteractive), CogRecordUsageConstants.LastRunDiagnostic, false, topLineSegmentCopy, "Top Line")); ;
                        }
                    }

                    if (_displayBottomSeg)
                    {
                        if (Result.BottomLineSegment != null)
                        {
                            CogLineSegment bottomLineSegmentCopy = Result.BottomLineSegment.Copy();
                            // The bottom segment is judged by the bottom-left and bottom-right
                            // corner angles, with the same inclusive bounds and the same
                            // right-angle override.
                            if (!Result.AllCornerSAreRightAngle)
                            {
                                if ((Result.Angle_BottomLeftCorner >= _angleMinThreshold && Result.Angle_BottomLeftCorner <= _angleMaxThreshold)
                                    && (Result.Angle_BottomRightCorner >= _angleMinThreshold && Result.Angle_BottomRightCorner <= _angleMaxThreshold))
                                { bottomLineSegmentCopy.Color = CogColorConstants.Green; }  //Pass 
                                else
                                { bottomLineSegmentCopy.Color = CogColorConstants.Red; }       //Fail 
                            }
                            else { bottomLineSegmentCopy.Color = CogColorConstants.Green; }   //AllCornerSAreRightAngle = true

                            bottomLineSegmentCopy.Interactive = false;
                            bottomLineSegmentCopy.LineWidthInScreenPixels = 5;
                            bottomLineSegmentCopy.EndPointAdornment = CogLineSegmentAdornmentConstants.ArrowOut;
                            rInputImage.SubRecords.Add(new CogRecord("BottomLine", typeof(ICogGraphicInteractive), CogRecordUsageConstants.LastRunDiagnostic, false, bottomLineSegmentCopy, "Top Line")); ;
                        }
                    }

                    if (_displayLeftSeg)
                    {
                        if (Result.LeftLineSegment != null)
                        {
                            CogLineSegment leftLineSegmentCopy = Result.LeftLineSegment.Copy();
                            // The left segment uses its two end corners, bottom-left and top-left.
                            // Both must be in range for green.
                            if (!Result.AllCornerSAreRightAngle)
                            {
                                if ((Result.Angle_BottomLeftCorner >= _angleMinThreshold && Result.Angle_BottomLeftCorner <= _angleMaxThreshold)
                                    && (Result.Angle_TopLeftCorner >= _angleMinThreshold && Result.Angle_TopLeftCorner <= _angleMaxThreshold))
                                { leftLineSegmentCopy.Color = CogColorConstants.Green; }  //Pass 
                                else
                                { leftLineSegmentCopy.Color = CogColorConstants.Red; }       //Fail 
                            }
                            else { leftLineSegmentCopy.Color = CogColorConstants.Green; }   //AllCornerSAreRightAngle = true

                            leftLineSegmentCopy.Interactive = false;
                            leftLineSegmentCopy.LineWidthInScreenPixels = 5;
                            leftLineSegmentCopy.EndPointAdornment = CogLineSegmentAdornmentConstants.ArrowOut;
                            rInputImage.SubRecords.Add(new CogRecord("LeftLine", typeof(ICogGraphicInteractive), CogRecordUsageConstants.LastRunDiagnostic, false, leftLineSegmentCopy, "Top Line"));
                        }
                    }
                    if (_displayRightSeg)
                    {
                        if (Result.RightLineSegment != null)
                        {
                            CogLineSegment rightLineSegmentCopy = Result.RightLineSegment.Copy();
                            // The right segment uses bottom-right and top-right. Each corner angle
                            // therefore affects exactly two segment colours.
                            if (!Result.AllCornerSAreRightAngle)
                            {
                                if ((Result.Angle_BottomRightCorner >= _angleMinThreshold && Result.Angle_BottomRightCorner <= _angleMaxThreshold)
                                    && (Result.Angle_TopRightCorner >= _angleMinThreshold && Result.Angle_TopRightCorner <= _angleMaxThreshold))
                                { rightLineSegmentCopy.Color = CogColorConstants.Green; }  //Pass 
                                else
                                { rightLineSegmentCopy.Color = CogColorConstants.Red; }       //Fail 
                            }
                            else { rightLineSegmentCopy.Color = CogColorConstants.Green; }   //AllCornerSAreRightAngle = true

                            rightLineSegmentCopy.Interactive = false;
                            rightLineSegmentCopy.LineWidthInScreenPixels = 5;
                            rightLineSegmentCopy.EndPointAdornment = CogLineSegmentAdornmentConstants.ArrowOut;
                            rInputImage.SubRecords.Add(new CogRecord("RightLine", typeof(ICogGraphicInteractive), CogRecordUsageConstants.LastRunDiagnostic, false, rightLineSegmentCopy, "Top Line"));
                        }
                    }

                    #region Draw corners
                    // Four yellow crosshair markers are placed at the corner coordinates from
                    // _result, each in the image's selected space. Their record names differ from
                    // the centre marker's, so all of them can coexist under the image record.
                    if (_display4Corners)
                    {                        
                        // Same marker setup as the centre mark, apart from the yellow colour,
                        // repeated once for each corner.
                        CogPointMarker MarkTopLeft = new CogPointMarker();
                        MarkTopLeft.LineWidthInScreenPixels = 5;
                        MarkTopLeft.Color = CogColorConstants.Yellow;
                        MarkTopLeft.GraphicType = CogPointMarkerGraphicTypeConstants.Crosshair;
                        MarkTopLeft.Rotation = 0.7853981633974483;
                        MarkTopLeft.X = _result.TopLeftCornerX;
                        MarkTopLeft.Y = _result.TopLeftCornerY;
                        MarkTopLeft.Interactive = false;
                        MarkTopLeft.SelectedSpaceName = _InputImage.SelectedSpaceName;
                        rInputImage.SubRecords.Add(new CogRecord("TopLeftCorner", typeof(ICogGraphicInteractive), CogRecordUsageConstants.LastRunDiagnostic, false, MarkTopLeft, "Top Left Corner"));

                        CogPointMarker MarkTopRight = new CogPointMarker();
                        MarkTopRight.LineWidthInScreenPixels = 5;
                        MarkTopRight.Color = CogColorConstants.Yellow;
                        MarkTopRight.GraphicType = CogPointMarkerGraphicTypeConstants.Crosshair;
                        MarkTopRight.Rotation = 0.7853981633974483;
                        MarkTopRight.X = _result.TopRightCornerX;
                        MarkTopRight.Y = _result.TopRightCornerY;
                        MarkTopRight.Interactive = false;
                        MarkTopRight.SelectedSpaceName = _InputImage.SelectedSpaceName;
                        rInputImage.SubRecords.Add(new CogRecord("TopRightCorner", typeof(ICogGraphicInteractive), CogRecordUsageConstants.LastRunDiagnostic, false, MarkTopRight, "Top Right Corner"));

                        CogPointMarker MarkBotRight = new CogPointMarker();
                        MarkBotRight.LineWidthInScreenPixels = 5;
                        MarkBotRight.Color = CogColorConstants.Yellow;
                        MarkBotRight.GraphicType = CogPointMarkerGraphicTypeConstants.Crosshair;
                        MarkBotRight.Rotation = 0.7853981633974483;
                        MarkBotRight.X = _result.BottomRightCornerX;
                        MarkBotRight.Y = _result.BottomRightCornerY;
                        MarkBotRight.Interactive = false;
                        MarkBotRight.SelectedSpaceName = _InputImage.SelectedSpaceName;
                        rInputImage.SubRecords.Add(new CogRecord("BottomRightCorner", typeof(ICogGraphicInteractive), CogRecordUsageConstants.LastRunDiagnostic, false, MarkBotRight, "Bottom Right Corner"));

                        CogPointMarker MarkBotLeft = new CogPointMarker();
                        MarkBotLeft.LineWidthInScreenPixels = 5;
                        MarkBotLeft.Color = CogColorConstants.Yellow;
                        MarkBotLeft.GraphicType = CogPointMarkerGraphicTypeConstants.Crosshair;
                        MarkBotLeft.Rotation = 0.7853981633974483;
                        MarkBotLeft.X = _result.BottomLeftCornerX;
                        MarkBotLeft.Y = _result.BottomLeftCornerY;
                        MarkBotLeft.Interactive = false;
                        MarkBotLeft.SelectedSpaceName = _InputImage.SelectedSpaceName;
                        rInputImage.SubRecords.Add(new CogRecord("BottomLeftCorner", typeof(ICogGraphicInteractive), CogRecordUsageConstants.LastRunDiagnostic, false, MarkBotLeft, "Bottom Left Corner"));
                    }
                    #endregion
                }
            }
        }
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            // A run without an image fails with the no-input-image exception before the operator
            // is called, leaving the previous Result untouched.
            if (_InputImage is null)
                throw new CogOperatorNoInputImageException();
            else
            {
                // The operator receives the current lines and angle settings and returns a new
                // result object. Assigning it through the Result property raises SfResult only
                // when the new result differs from the old one.
                Result = _operator.Execute(InputImage, _topLine, _bottomLine, _leftLine, _rightLine,
                                            _checkAngleRange, _angleMinThreshold, _angleMaxThreshold);
                // This raises SfResult together with SfCreateLastRunRecord every run, so the
                // diagnostic graphics are rebuilt even when the result compared equal and the
                // setter stayed silent.
                OnChanged(SfResult | SfCreateLastRunRecord);
                message = Result.Message;
                {
                    // The run is reported as Accept only when the operator's message is empty. Any
                    // other text is returned as the message and the run reports Error.
                    return (Result.Message == "") ? CogToolResultConstants.Accept : CogToolResultConstants.Error;
                }
            }
        }
        /// <summary>
        /// These initial lines are replaced in the public constructor. They remain the values of a
        /// tool built by other paths until something assigns them.
        /// </summary>
        private CogLine _topLine = new CogLine();
        private CogLine _bottomLine = new CogLine();
        private CogLine _leftLine = new CogLine();
        private CogLine _rightLine = new CogLine();
        private bool _checkAngleRange = true;
        /// <summary>
        /// Default inclusive bounds that each corner angle is compared against, both when running
        /// with the range check and when colouring segments.
        /// </summary>
        private double _angleMinThreshold = 1.562069680534925;
        private double _angleMaxThreshold = 1.579522973054868;
        /// <summary>
        /// Only the centre marker and the four edge segments are shown by default. The raw lines,
        /// corners and centre lines start hidden.
        /// </summary>
        private bool _displayCenter = true;
        private bool _displayTopLine = false;
        private bool _displayBottomLine = false;
        private bool _displayLeftLine = false;
        private bool _displayRightLine = false;
        private bool _display4Corners = false;
        private bool _displayHorzLine = false;
        private bool _displayVertLine = false;
        private bool _displayTopSeg = true;
        private bool _displayBottomSeg = true;
        private bool _displayLeftSeg = true;
        private bool _displayRightSeg = true;
        /// <summary>
        /// A fresh result exists before any run, so the record code can read its fields without a
        /// null check on the first display.
        /// </summary>
        private FourLineCenter_Results _result = new FourLineCenter_Results();

        private FourLineCenter_Process _operator = new FourLineCenter_Process();

        /// <summary>
        /// Tags the image field with the InputImages serialization option, so how the image is
        /// saved follows the serialization options chosen for input images.
        /// </summary>
        [CogSerializationOptions(CogSerializationOptionsConstants.InputImages)]
        private ICogImage _InputImage;
        /// <summary>
        /// Change flags occupy one bit each, starting at 32 and doubling, so any set of them can be
        /// OR-ed into a single OnChanged argument, as InputImage does with SfCreateCurrentRecord.
        /// </summary>
        public const long SfInputImage = 32; // 0x0020

        public const long SfTopLine = 64; // 0x0040
        public const long SfBottomLine = 128; // 0x0080
        public const long SfLeftLine = 256; // 0x0100
        public const long SfRightLine = 512; // 0x0200

        public const long SfCheckAngleRange = 1024; // 0x0400

        public const long SfResult = 2048; // 0x0800
        public const long SfOperator = 4096; // 0x1000
        public const long SfCurrentRunRecordEnable = 8192; // 0x2000
        public const long SfLastRunRecordEnable = 16384; // 0x4000

        /// <summary>
        /// Holds the bit just above SfLastRunRecordEnable, so flags numbered from it will not
        /// overlap the ones declared here.
        /// </summary>
        protected const long SfNextSf = 32768; // 0x8000
    }
}
