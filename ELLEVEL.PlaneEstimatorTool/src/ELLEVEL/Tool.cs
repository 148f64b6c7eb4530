/*
 * Wraps a plane-estimation step as a VisionPro tool: it holds a 16-bit range image, a list of
 * draggable point markers and the neighbourhood settings, and on each run hands them to
 * PlaneEstimatorProcess.Execute and stores the returned PlaneEstimatorResults. Every property
 * setter reports its change through OnChanged with one of the Sf bit flags declared below. Marker
 * edits reach OnChanged through the paired PointChange/PointDraggingStoped handlers. The current
 * record shows the image, the markers and, unless single-pixel lookup is chosen, a rectangle of
 * the neighbourhood size around each marker. The last-run record shows the image with frozen
 * copies of the markers.
 */
using System;
using System.Collections.Generic;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro;

using Cognex.VisionPro3D;
using PlaneEstimation;
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;

namespace ELLEVEL
{
    /// <summary>
    /// The output terminals bind to the Result paths exactly as spelled here, so renaming a
    /// property on PlaneEstimatorResults requires the matching terminal path to change with it.
    /// </summary>
    [Serializable]
    [CogDefaultToolOutputTerminal(0, "Plane", "Result.Plane")]
    [CogDefaultToolInputTerminal(0, "InputImage", "InputImage")]
    [CogDefaultToolOutputTerminal(1, "Tilt", "Result.Tilt")]
    [CogDefaultToolOutputTerminal(2, "Rotaion", "Result.Roation")]
    [System.ComponentModel.DesignerCategory("")]
    [System.ComponentModel.Editor(typeof(PlaneEstimatorEditV2),
        typeof(System.Windows.Forms.Control))]
    public class PlaneEstimatorTool : CogToolBase
    {

        #region VPRO required properties

        /// <summary>
        /// The serialization option ties this field to the input-image category, so whether it is
        /// saved depends on the serialization options in use.
        /// </summary>
        [CogSerializationOptionsAttribute(CogSerializationOptionsConstants.InputImages)]
        private CogImage16Range _InputImage;
        private string _pointSpaceName = "@CropRectMapSpace";

        public delegate void NotifyReadDelegate(int TaskId);

        private ZLookMethod _zlookmethod;

        /// <summary>
        /// The tool's own state flags start at 32, and each one is a separate bit so several can be
        /// OR-ed into one OnChanged call; SfNextSf is the first bit left free after them.
        /// </summary>
        public const long SfInputImage = 32L;
        public const long SfResult = 64L;
        public const long SfPoints = 128L;
        public const long SfNeighbors = 256L;
        public const long SfZlookmethod = 512L;
        public const long SfNeighthoodx = 1024L;
        public const long SfNeighthoody = 2048L;
        public const long SfOperator = 4096L;
        public const long SfCurrentRunRecordEnable = 8192L;
        public const long SfLastRunRecordEnable = 16384L;
        protected const long SfNextSf = 32768L;

        /// <summary>
        /// Second half of a toggle: once a drag ends, the marker listens for Changed again, so the
        /// next edit produces one more notification.
        /// </summary>
        public void PointDraggingStoped(object sender, CogDraggingEventArgs e)
        {
            CogPointMarker NewPointResult = (CogPointMarker)sender;
            NewPointResult.DraggingStopped -= new CogDraggingStoppedEventHandler(PointDraggingStoped);
            NewPointResult.Changed += new CogChangedEventHandler(PointChange);
        }
        /// <summary>
        /// Handles only the first Changed event of an edit. It unsubscribes itself and waits for
        /// DraggingStopped, so the many Changed events fired while a marker is dragged raise
        /// OnChanged once rather than on every move.
        /// </summary>
        public void PointChange(object sender, CogChangedEventArgs e)
        {
            CogPointMarker NewPointResult = (CogPointMarker)sender;
            NewPointResult.Changed -= new CogChangedEventHandler(PointChange);
            NewPointResult.DraggingStopped += new CogDraggingStoppedEventHandler(PointDraggingStoped);
            // Raises the Points flag together with the 1L bit, the same pair the Points setter
            // uses.
            this.OnChanged(SfPoints | 1L);
        }        
        public event NotifyReadDelegate NotifyRead;
        #endregion

        #region Tool-specific properties

        private PlaneEstimatorResults _Result = new PlaneEstimatorResults();
        private List<CogPointMarker> _Points = new List<CogPointMarker>();
        private PlaneEstimatorProcess _operator = new PlaneEstimatorProcess();
        /// <summary>
        /// The constructor overwrites this 3 with 5; the value only matters if some path skips the
        /// constructor body.
        /// </summary>
        private int _neighthoodx = 3;

        private int _neighthoody = 3;


        public PlaneEstimatorTool()
        {
            this._zlookmethod = ZLookMethod.Neighborhood;
            this._neighthoodx = 5;
            this._neighthoody = 5;

            // The record enables are stored as ints in the base class; the enum flags are OR-ed
            // and cast so both kinds of record start with the image shown.
            this.CurrentRecordEnable_ = (Int32)(
                PlaneEstimatorCurrentRunRecordConstants.InputImage |
                                     PlaneEstimatorCurrentRunRecordConstants.Points
                );
            this.LastRunRecordEnable_ = (Int32)(
               PlaneEstimatorLastRunRecordConstants.OutputImages
               );

            CogPointMarker newPoint = new CogPointMarker();
            newPoint.X = 0;
            newPoint.Y = 0;
            newPoint.TipText = "Point0";
            newPoint.SelectedColor = CogColorConstants.Red;
            newPoint.Color = CogColorConstants.Green;
            newPoint.SelectedLineWidthInScreenPixels = 5;
            newPoint.LineWidthInScreenPixels = 5;
            newPoint.SizeInScreenPixels = 10;
            newPoint.SelectedSpaceName = "@CropRectMapSpace";
            newPoint.Interactive = true;
            newPoint.GraphicDOFEnable = CogPointMarkerDOFConstants.All;
            newPoint.GraphicType = CogPointMarkerGraphicTypeConstants.Crosshair;
            newPoint.Changed += new CogChangedEventHandler(PointChange);
            this._Points.Add(newPoint);

            CogPointMarker newPoint1 = new CogPointMarker();
            newPoint1.Interactive = true;
            newPoint1.GraphicDOFEnable = CogPointMarkerDOFConstants.All;
            newPoint1.GraphicType = CogPointMarkerGraphicTypeConstants.Crosshair;
            newPoint1.X = 0;
            newPoint1.Y = 50;
            newPoint1.TipText = "Point1";
            newPoint1.SelectedColor = CogColorConstants.Red;
            newPoint1.Color = CogColorConstants.Green;
            newPoint1.SelectedLineWidthInScreenPixels = 5;
            newPoint1.LineWidthInScreenPixels = 5;
            newPoint1.SizeInScreenPixels = 10;
            newPoint1.SelectedSpaceName = "@CropRectMapSpace";
            newPoint1.Changed += new CogChangedEventHandler(PointChange);
            this._Points.Add(newPoint1);


            CogPointMarker newPoint2 = new CogPointMarker();
            newPoint2.Interactive = true;
            newPoint2.GraphicDOFEnable = CogPointMarkerDOFConstants.All;
            newPoint2.GraphicType = CogPointMarkerGraphicTypeConstants.Crosshair;
            newPoint2.X = 50;
            newPoint2.Y = 0;
            newPoint2.TipText = "Point2";
            newPoint2.SelectedColor = CogColorConstants.Red;
            newPoint2.Color = CogColorConstants.Green;
            newPoint2.SelectedLineWidthInScreenPixels = 5;
            newPoint2.LineWidthInScreenPixels = 5;
            newPoint2.SizeInScreenPixels = 10;
            newPoint2.SelectedSpaceName = "@CropRectMapSpace";
            newPoint2.Changed += new CogChangedEventHandler(PointChange);
            this._Points.Add(newPoint2);


            CogPointMarker newPoint3 = new CogPointMarker();
            newPoint3.Interactive = true;
            newPoint3.GraphicDOFEnable = CogPointMarkerDOFConstants.All;
            newPoint3.GraphicType = CogPointMarkerGraphicTypeConstants.Crosshair;
            newPoint3.X = 50;
            newPoint3.Y = 50;
            newPoint3.TipText = "Point3";
            newPoint3.SelectedColor = CogColorConstants.Red;
            newPoint3.Color = CogColorConstants.Green;
            newPoint3.SelectedLineWidthInScreenPixels = 5;
            newPoint3.LineWidthInScreenPixels = 5;
            newPoint3.SizeInScreenPixels = 10;
            newPoint3.SelectedSpaceName = "@CropRectMapSpace";
            newPoint3.Changed += new CogChangedEventHandler(PointChange);
            this._Points.Add(newPoint3);
        }
        /// <summary>
        /// Copies the point space name, the look method, the neighbourhood size, the image, the
        /// result, the operator and the markers.
        /// </summary>
        public PlaneEstimatorTool(PlaneEstimatorTool otherTool) : base(otherTool)
        {
            this._pointSpaceName = "@CropRectMapSpace";
            // When otherTool has a null result or operator, these fresh instances stay in place
            // instead of null.
            this._Result = new PlaneEstimatorResults();
            this._Points = new List<CogPointMarker>();
            this._operator = new PlaneEstimatorProcess();
            this._neighthoodx = 3;
            this._neighthoody = 3;

            this._pointSpaceName = otherTool._pointSpaceName;
            this._zlookmethod = otherTool._zlookmethod;
            this._neighthoodx = otherTool._neighthoodx;
            this._neighthoody = otherTool._neighthoody;

            // Each marker is rebuilt with the CogPointMarker copy constructor and given this
            // tool's handler, so moving a marker in the copy notifies the copy and not the
            // original.
            if (otherTool._Points != null)
                foreach (CogPointMarker p in otherTool._Points)
                {
                    CogPointMarker copy = new CogPointMarker(p);
                    copy.Changed += new CogChangedEventHandler(PointChange);
                    this._Points.Add(copy);
                }

            if (otherTool._InputImage != null)
                this._InputImage = (CogImage16Range)otherTool._InputImage.Copy();
            if (otherTool._Result != null)
            {
                // The casts require PlaneEstimatorResults and PlaneEstimatorProcess to implement
                // ICloneable; otherwise the copy throws InvalidCastException.
                this._Result = (PlaneEstimatorResults)((ICloneable)otherTool._Result).Clone();
            }
            if (otherTool._operator != null)
            {  this._operator = (PlaneEstimatorProcess)((ICloneable)otherTool._operator).Clone();
            }
        }

        /// <summary>
        /// The base restores every saved field (points, point space, look method, neighbourhood,
        /// operator, result); the loaded markers are then wired for change tracking as in the copy
        /// constructor.
        /// </summary>
        private PlaneEstimatorTool(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
            foreach (CogPointMarker p in this._Points)
                p.Changed += new CogChangedEventHandler(PointChange);
        }

        /// <summary>
        /// Cloning goes through the copy constructor, so it inherits that constructor's marker
        /// rewiring and null handling.
        /// </summary>
        protected override System.Object Clone()
        {
            return (new PlaneEstimatorTool(this));
        }

        /// <summary>
        /// The setter always raises its flag, even when the value is unchanged, and does not add
        /// the 1L bit that the input setters add.
        /// </summary>
        public PlaneEstimatorLastRunRecordConstants LastRunRecordEnable
        {
            get
            {
                return (PlaneEstimatorLastRunRecordConstants)this.LastRunRecordEnable_;
            }
            set
            {
                this.LastRunRecordEnable_ = (Int32)value;
                this.OnChanged(SfLastRunRecordEnable);
            }
        }
        public PlaneEstimatorCurrentRunRecordConstants CurrentRunRecordEnable
        {
            get
            {
                return (PlaneEstimatorCurrentRunRecordConstants)this.CurrentRecordEnable_;
            }
            set
            {
                this.CurrentRecordEnable_ = (int)value;
                this.OnChanged(SfCurrentRunRecordEnable);
            }
        }
        public CogImage16Range InputImage
        {
            get
            {
                return (this._InputImage);
            }
            set
            {
                // A change is raised whenever the stored image is null, so assigning null to a
                // null image still calls OnChanged. Assigning null over an image also raises it,
                // because Equals(null) is false.
                if ((this._InputImage == null) || (! this._InputImage.Equals(value)))
                {
                    this._InputImage = value;
                    this.OnChanged(SfInputImage | 1L);
                }
            }
        }
        public List<CogPointMarker> Points
        {
            get
            {
                return (this._Points);
            }
            set
            {
                // Replacing the list does not attach PointChange to the new markers, so dragging
                // them notifies the tool only if the caller wired the handler.
                if ((this._Points == null) || (!this._Points.Equals(value)))
                {
                    this._Points = value;
                    this.OnChanged(SfPoints | 1L);
                }
            }
        }
        /// <summary>
        /// The setter calls Equals on the stored name, so the stored name must not be null when a
        /// new value is assigned.
        /// </summary>
        public string PointSpaceName
        {
            get
            {
                return (this._pointSpaceName);
            }
            set
            {
                if (!this._pointSpaceName.Equals(value))
                {
                    this._pointSpaceName = value;
                    this.OnChanged(1L);
                }
            }
        }
        public ZLookMethod Zlookmethod
        {
            get
            { return (this._zlookmethod); }
            set
            {
                if (value != this._zlookmethod)
                {
                    this._zlookmethod = value; this.OnChanged(SfZlookmethod | 1L);
                }
            }
        }
        /// <summary>
        /// Neighthoodx and Neighthoody both report through SfNeighbors, so a listener cannot tell
        /// from the flag which dimension changed.
        /// </summary>
        public int Neighthoodx
        {
            get
            { return (this._neighthoodx); }
            set
            {
                if (value != this._neighthoodx)
                {
                    this._neighthoodx = value; this.OnChanged(SfNeighbors | 1L);
                }
            }
        }
        public int Neighthoody
        {
            get
            { return (this._neighthoody); }
            set
            {
                if (value != this._neighthoody)
                {
                    this._neighthoody = value; this.OnChanged(SfNeighbors | 1L);
                }
            }
        }
        /// <summary>
        /// Assigning a result raises SfResult without the 1L bit; InternalRun relies on this setter
        /// to announce each new result.
        /// </summary>
        public PlaneEstimatorResults Result
        {
            get
            {
                return (this._Result);
            }
            set
            {
                if ((this._Result == null) || (! this._Result.Equals(value)))
                {
                    this._Result = value;
                    this.OnChanged(SfResult);
                }
            }
        }
        public PlaneEstimatorProcess Operator
        {
            get
            {
                return (this._operator);
            }
            set
            {
                if ((this._operator == null) || (! this._operator.Equals(value)))
                {
                    this._operator = value;
                    this.OnChanged(SfOperator);
                }
            }
        }
        #endregion

        #region Tool-specific local record support

        /// <summary>
        /// The point graphics are nested under the image record. They are produced only when both
        /// the InputImage and Points bits are enabled and an image is present, although the image
        /// record itself is added even if the image is null.
        /// </summary>
        protected override void InternalCreateCurrentRecord(
            ICogRecord newRecord, int mycurrentRecordEnable)
        {
            if ((this.CurrentRunRecordEnable &
               PlaneEstimatorCurrentRunRecordConstants.InputImage) > 0)
            {
                CogRecord recImageName = new CogRecord(
                    "InputImage",
                    typeof(CogImage16Range), CogRecordUsageConstants.Diagnostic,
                    false/*created by owned object*/,
                    this._InputImage,
                    "Image input to primary operator");
                newRecord.SubRecords.Add(recImageName);

                if ((this.CurrentRunRecordEnable &
                  PlaneEstimatorCurrentRunRecordConstants.Points) > 0 && this._InputImage != null)
                {
                    // Get the transform useful for mapping to the source image
                    ICogTransform2D sourceTransform = this._InputImage.GetTransform(
                        "@SourceToCmm", this._pointSpaceName);
                    for (int i = 0; i < Points.Count; i++)
                    {
                        // Building the record also rewrites every marker's SelectedSpaceName to
                        // the current PointSpaceName, so changing that property takes effect on
                        // the markers here.
                        Points[i].SelectedSpaceName = this._pointSpaceName;

                        recImageName.SubRecords.Add(new CogRecord(
                                 "InputPoint",
                                typeof(CogGraphicInteractive),
                                CogRecordUsageConstants.Graphics,
                                false/*created by owned object*/,
                                this.Points[i],
                                "Input Point"));
                        // Single-pixel lookup reads no neighbourhood, so no rectangle is drawn for
                        // it.
                        if (_zlookmethod == ZLookMethod.SinglePixel)
                            continue;
                        double tempx, tempy;
                        sourceTransform.MapPoint(Points[i].X, Points[i].Y, out tempx, out tempy);
                        CogRectangle rect = new CogRectangle();
                        // The rectangle is centred on the mapped point. For example, a point that
                        // maps to (120, 80) with a 5 by 5 neighbourhood yields a box spanning x
                        // 117.5 to 122.5 and y 77.5 to 82.5.
                        rect.SetCenterWidthHeight(
                            tempx, tempy, _neighthoodx, _neighthoody);
                        rect.SelectedColor = CogColorConstants.Red;
                        rect.Color = CogColorConstants.Green;
                        rect.SelectedSpaceName = "@SourceToCmm";
                        rect.Interactive = false;
                        rect.GraphicDOFEnable = CogRectangleDOFConstants.All;

                        recImageName.SubRecords.Add(new CogRecord(
                            "NeighborArea",
                            typeof(CogGraphicInteractive),
                            CogRecordUsageConstants.Graphics,
                            false/*created by owned object*/,
                            rect,
                            "Point Zlook Area"));
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// The image record is added whenever OutputImages is enabled. The marker copies
        /// additionally need the operator's DisplayPoints and the Points bit of the current-run
        /// enable, not a last-run flag. _operator must be non-null here.
        /// </summary>
        protected override void InternalCreateLastRunRecord(
            ICogRecord newRecord, int lastRunRecordEnable,
            int lastRunRecordDiagEnable)
        {
            if ((this.LastRunRecordEnable &
               PlaneEstimatorLastRunRecordConstants.OutputImages) > 0)
            {
                CogRecord recImageName = new CogRecord(
                    "InputImage",
                    typeof(CogImage16Range),
                    CogRecordUsageConstants.Diagnostic | CogRecordUsageConstants.Graphics,
                    false/*created by owned object*/,
                    this._InputImage,
                    "Image input to primary operator");
                newRecord.SubRecords.Add(recImageName);

                if (this._operator.DisplayPoints)
                {
                    if ((this.CurrentRunRecordEnable &
                                     PlaneEstimatorCurrentRunRecordConstants.Points) > 0)
                    {
                        for (int i = 0; i < Points.Count; i++)
                        {
                            // The copies are made non-interactive with no degrees of freedom, so
                            // the result display cannot be dragged and the tool's own markers stay
                            // untouched.
                            CogPointMarker tempColorPointMarker = new CogPointMarker(this.Points[i]);
                            tempColorPointMarker.Interactive = false;
                            tempColorPointMarker.GraphicDOFEnable = 0;

                            recImageName.SubRecords.Add(new CogRecord(
                                "InputPoint",
                                typeof(CogGraphicInteractive),
                                CogRecordUsageConstants.Diagnostic | CogRecordUsageConstants.Graphics,
                                false/*created by owned object*/,
                                tempColorPointMarker,
                                "Output Zlook Point"));
                        }
                    }
                }
            }
        }


        #endregion

        #region Tool-specific run implementation

        /// <summary>
        /// Requires an input image and throws the VisionPro no-input-image exception otherwise. The
        /// operator receives the live marker list together with the space name, lookup method and
        /// neighbourhood size.
        /// </summary>
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            if (this._InputImage == null)
                throw new CogOperatorNoInputImageException();

            this.Result = this._operator.Execute(this._InputImage, Points, _pointSpaceName,
                _zlookmethod, _neighthoodx, _neighthoody);

            // After SfResult has been raised by the Result setter, this 2L flag is raised
            // separately once the run has finished.
            this.OnChanged(2L);

            message = this.Result.Message;
            // Only an empty message counts as success. Any text, and also a null message since
            // null is not equal to "", returns Error with that message passed back to the caller.
            if (this.Result.Message == "")
                return CogToolResultConstants.Accept;
            else
                return CogToolResultConstants.Error;
        }

        #endregion
    }

    /// <summary>
    /// Carries its own text in msg and returns it as Message. The parameterless constructor leaves
    /// msg null, so Message is then null.
    /// </summary>
    class PlaneEstimatorToolException : CogException
    {
        public string msg;
        public PlaneEstimatorToolException() : base() { }
        public PlaneEstimatorToolException(string srcMsg)
        {
            msg = srcMsg;
        }
        private PlaneEstimatorToolException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
        public override string Message
        {
            get { return msg; }
        }
    }
}
