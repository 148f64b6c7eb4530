/*
 * Finds the minimum and maximum points of a found line as a VisionPro tool: it takes an input
 * image and a line result, and publishes MinX, MinY, MaxX and MaxY as output terminals. On each
 * run, InternalRun hands the image and line result to a FindMinMaxPoints operator and stores the
 * returned results object. That then triggers a rebuild of the last-run record, which draws the
 * min and max markers mapped into pixel space. Property setters report changes through OnChanged
 * state-flag bits, and some of them also ask for one or both records to be rebuilt. The line
 * result is held as a plain object and handled by its runtime type name, either CogFindLineResults
 * or PowerLine_Result.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Exceptions;
using Algorithm;

using Cognex.VisionPro.Caliper;

namespace ELLEVEL
{
    [Serializable()]
    [
    CogDefaultToolInputTerminal(0, "InputImage", "InputImage"),
    CogDefaultToolInputTerminal(1,"Line.Results","LineResult"),
    CogDefaultToolOutputTerminal(0, "MinX", "Result.MinX"),
    CogDefaultToolOutputTerminal(1, "MinY", "Result.MinY"),
    CogDefaultToolOutputTerminal(2, "MaxX", "Result.MaxX"),
    CogDefaultToolOutputTerminal(3, "MaxY","Result.MaxY")
    ]
    [System.ComponentModel.Editor(typeof(FindLineMinMaxPointToolEditV2), typeof(System.Windows.Forms.Control))]
    [System.ComponentModel.DesignerCategory("")]

    public partial class FindLineMinMaxPointTool : Cognex.VisionPro.Implementation.CogToolBase
    {
        

        /// <summary>
        /// Tags the image as input-image data, so serialization can include or leave it out
        /// depending on the options chosen.
        /// </summary>
        [CogSerializationOptions(CogSerializationOptionsConstants.InputImages)]
        private ICogImage _InputImage = null;
        /// <summary>
        /// Held as a plain object so that either line result type fits. It goes to the operator
        /// unchanged, and only the record builders check its type name.
        /// </summary>
        private object _LineResult = null;

        /// <summary>
        /// The constructor sets the defaults: used points hidden, min and max markers shown.
        /// </summary>
        private bool _displayUsedPoint; //临时定义显示使用过的查找点
        private bool _displayMinPoint; //临时定义显示最小点
        private bool _displayMaxPoint; //临时定义显示最大点

        /// <summary>
        /// Each constant is a distinct power of two naming one changed property in OnChanged, so
        /// flags can be OR-ed together, as in SfDisplayUsedPoint | SfCreateCurrentRecord.
        /// </summary>
        public const Int64 SfInputImage = 0x00000020;
        public const Int64 SfLineResult = 0x00000040;
        public const Int64 SfDisplayUsedPoint = 0x00000080;
        public const Int64 SfDisplayMinPoint = 0x00000100;
        public const Int64 SfDisplayMaxPoint = 0x00000200;
        public const Int64 SfResult = 0x00000400;
        public const Int64 SfOperator = 0x00000800;

        public const Int64 SfCurrentRunRecordEnable = 0x00001000;
        public const Int64 SfLastRunRecordEnable = 0x00002000;
        /// <summary>
        /// The first bit after this class's own flags, so a derived class can start its flags there
        /// without overlap.
        /// </summary>
        protected const Int64 SfNextSf = 0x00004000;

        /// <summary>
        /// Created non-null so the output terminals and the Message checks in
        /// InternalCreateLastRunRecord have an object to read before the first run.
        /// </summary>
        private FindLineMinMaxPointToolResults _Result = new FindLineMinMaxPointToolResults();
        /// <summary>
        /// Does the actual min/max search. Its Execute takes the image and line result and returns
        /// a FindLineMinMaxPointToolResults.
        /// </summary>
        private FindMinMaxPoints _operator = new FindMinMaxPoints();

        /// <summary>
        /// 构造方法
        /// </summary>
        public FindLineMinMaxPointTool()
        {
            this._displayUsedPoint = false;
            this._displayMinPoint=true;
            this._displayMaxPoint= true;

            // The current record carries the input image and, through the Result bit,
            // permits the min and max markers in the last-run record.
            this.CurrentRecordEnable_ = (int)CreatFindLineMinMaxPointsCurrentRunRecordConstants.InputImage | (int)CreatFindLineMinMaxPointsCurrentRunRecordConstants.Result;
            // Only OutputImages is enabled, so the last-run record shows the image with markers by
            // default.
            this.LastRunRecordEnable_ = (int)CreatFindLineMinMaxPointsLastRunRecordConstants.OutputImages;
            
        }

        /// <summary>
        /// Deserialization constructor; it passes the stored state to the base class.
        /// </summary>
        private FindLineMinMaxPointTool(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

      
        protected override object Clone()
        {
            // Cloning delegates to a constructor that takes the tool being copied.
            return new FindLineMinMaxPointTool(this);
        }

        /// <summary>
        /// Typed view over the base integer LastRunRecordEnable_. The setter raises its flag on
        /// every assignment, even when the value does not change.
        /// </summary>
        public CreatFindLineMinMaxPointsLastRunRecordConstants LastRunRecordEnable
        {
            get { return (CreatFindLineMinMaxPointsLastRunRecordConstants)LastRunRecordEnable_; }
            set
            {
                LastRunRecordEnable_ = (int)value;
                OnChanged(SfLastRunRecordEnable);
            }
        }

        /// <summary>
        /// Typed view over CurrentRecordEnable_. Both InternalCreateCurrentRecord and
        /// InternalCreateLastRunRecord read this getter rather than their integer parameters.
        /// </summary>
        public CreatFindLineMinMaxPointsCurrentRunRecordConstants CurrentRunRecordEnable
        {
            get { return (CreatFindLineMinMaxPointsCurrentRunRecordConstants)CurrentRecordEnable_; }
            set
            {
                CurrentRecordEnable_ = (int)value;
                OnChanged(SfCurrentRunRecordEnable);
            }
        }

        public ICogImage InputImage
        {
            set
            {
                // Raises a change only for a different image. Assigning null while the field is
                // already null still takes this branch and raises the flag.
                if (_InputImage == null || !(_InputImage.Equals(value)))
                {
                    _InputImage = value;
                    // A new image also asks for the current record to be rebuilt, so the displayed
                    // image follows the input.
                    OnChanged(SfInputImage | SfCreateCurrentRecord);
                }
            }
            get { return _InputImage; }
        }

        public object LineResult
        {
            get { return this._LineResult; }
            set
            {
                // Unlike InputImage, this requests no record rebuild; the markers change only when
                // the next run rebuilds the last-run record.
                if (this._LineResult== null || !(this._LineResult.Equals(value)))
                {
                    this._LineResult= value;
                    OnChanged(SfLineResult);
                }
            }
        }

        public bool DisplayUsedPoint
        {
            set
            {
                if (value != _displayUsedPoint)
                {
                    _displayUsedPoint = value;
                    // Used points are drawn in both records, so both are flagged for rebuilding.
                    OnChanged(SfDisplayUsedPoint | SfCreateCurrentRecord | SfCreateLastRunRecord);
                }
            }
            get { return _displayUsedPoint; }
        }

        public bool DisplayMinPoint
        {
            set
            {
                if (value != _displayMinPoint)
                {
                    _displayMinPoint = value;
                    // The min marker appears only in the last-run record, so only that record is
                    // rebuilt.
                    OnChanged(SfDisplayMinPoint | SfCreateLastRunRecord);
                }
            }
            get { return _displayMinPoint; }
        }

        public bool DisplayMaxPoint
        {
            set
            {
                if (value != _displayMaxPoint)
                {
                    _displayMaxPoint = value;
                    OnChanged(SfDisplayMaxPoint | SfCreateLastRunRecord);
                }
            }
            get { return _displayMaxPoint; }
        }


        /// <summary>
        /// The output terminals bind to Result.MinX, MinY, MaxX and MaxY, so they read whatever
        /// object this holds.
        /// </summary>
        public FindLineMinMaxPointToolResults Result
        {
            get { return this._Result; }
            set
            {
                if (this._Result == null || !(this._Result.Equals(value)))
                {
                    this._Result = value;
                    OnChanged(SfResult);
                }
            }
        }
        public FindMinMaxPoints Operator
        {
            get { return this._operator; }
            set
            {
                // SortX is compared as well, so an operator that Equals the current one but has a
                // different SortX is still stored and reported.
                if (this._operator==null || !(this._operator.Equals(value)) || this._operator.SortX != value.SortX)
                {
                    this._operator = value;
                    OnChanged(SfOperator);
                }
            }
        }

        /// <summary>
        /// Builds the current record: an input-image subrecord and, when DisplayUsedPoint is set,
        /// green markers for the line's points. The markers are added only when both the image bit
        /// and a line result are present.
        /// </summary>
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {
            if ((this.CurrentRunRecordEnable & CreatFindLineMinMaxPointsCurrentRunRecordConstants.InputImage) > 0)
            {
                CogRecord imRecord = new CogRecord("InputImage", typeof(ICogImage), CogRecordUsageConstants.Result, false, _InputImage, "inputimage");     //创建一个子记录
                newRecord.SubRecords.Add(imRecord);

                // 是否显示线查找的使用点
                if ((this.CurrentRunRecordEnable & CreatFindLineMinMaxPointsCurrentRunRecordConstants.InputImage) > 0)
                {
                    if (this.LineResult != null)
                    {                     
                        if (this.DisplayUsedPoint)
                        {
                            Type resultTpye = this.LineResult.GetType();
                            // The match is on the simple type name, so any type with another name
                            // falls through both branches and gets no markers.
                            if (resultTpye.Name == "CogFindLineResults")
                            {
                                CogFindLineResults findLineResult = (CogFindLineResults)this.LineResult;

                                for (int i = 0; i < findLineResult.Count; i++)
                                {
                                    // Only points the line fit actually used are marked. For
                                    // example, in 10 results with 2 outliers marked unused, 8
                                    // markers are added.
                                    if (findLineResult[i].Used == true)
                                    {
                                        CogPointMarker pointCross = new CogPointMarker();
                                        pointCross.Color = CogColorConstants.Green;
                                        pointCross.X = findLineResult[i].X;
                                        pointCross.Y = findLineResult[i].Y;
                                        // Each marker gets its own child record under the image
                                        // record, so it draws on that image.
                                        imRecord.SubRecords.Add(new CogRecord("foundpoint", typeof(ICogGraphicInteractive), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, pointCross, " foundpoints"));     //显示在子结果中
                                    }
                                }
                                // Nothing follows the type checks, so these returns simply end the
                                // method once markers are added.
                                return;
                            }
                            else
                            {
                                if (resultTpye.Name== "PowerLine_Result")
                                {
                                    PowerLine_Result linePLResult = (PowerLine_Result)this.LineResult;
                                    if (linePLResult.LinePoints.Count > 0)
                                    {
                                        // PowerLine_Result has no Used flag here, so every point
                                        // in LinePoints is marked.
                                        for (int i = 0; i < linePLResult.LinePoints.Count; i++)
                                        {
                                            CogPointMarker pointCross = new CogPointMarker();
                                            pointCross.Color = CogColorConstants.Green;
                                            pointCross.X = linePLResult.LinePoints[i].X;
                                            pointCross.Y = linePLResult.LinePoints[i].Y;


                                            imRecord.SubRecords.Add(new CogRecord("foundpoint", typeof(ICogGraphicInteractive), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, pointCross, " foundpoints"));     //显示在子结果中
                                        }
                                    }
                                    return;
                                }
                            }
                           
                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the last-run record only when OutputImages is enabled and both a line result and
        /// an image exist. Otherwise the record stays empty.
        /// </summary>
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            if ((this.LastRunRecordEnable & CreatFindLineMinMaxPointsLastRunRecordConstants.OutputImages) > 0 && this.LineResult != null && this.InputImage != null)
            {
                CogRecord imRecord = new CogRecord("inputImage", typeof(ICogImage), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, _InputImage, "InputImage");     //创建一个子记录
                newRecord.SubRecords.Add(imRecord);
                // The image subrecord is added before this block, so an exception thrown inside
                // leaves it in the record with whatever markers were added so far.
                try {
                    Type resultTpye = this.LineResult.GetType();
                    if (resultTpye.Name== "CogFindLineResults")
                    {
                        CogFindLineResults findLineResult = (CogFindLineResults)this.LineResult;
                        if (this.DisplayUsedPoint)
                        {
                            for (int i = 0; i < findLineResult.Count; i++)
                            {
                                if (findLineResult[i].Used == true)
                                {
                                    // No color is set here, so these last-run used-point markers
                                    // keep the marker's default color, unlike the green ones in
                                    // the current record.
                                    CogPointMarker pointCross = new CogPointMarker();
                                    pointCross.X = findLineResult[i].X;
                                    pointCross.Y = findLineResult[i].Y;
                                    imRecord.SubRecords.Add(new CogRecord("foundpoint", typeof(ICogGraphicInteractive), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, pointCross, " foundpoints"));     //显示在子结果中
                                }
                            }
                        }
                        // The min and max markers depend on the CurrentRunRecordEnable
                        // Result bit, not on lastRunRecordEnable.
                        if (this.DisplayMinPoint && (this.CurrentRunRecordEnable & CreatFindLineMinMaxPointsCurrentRunRecordConstants.Result) > 0)
                        {
                            // An empty Message is the same test InternalRun uses for Accept, so
                            // markers are drawn only after a successful run and never from failed
                            // or default coordinates.
                            if (_Result.Message == "")
                            {
                                CogPointMarker pointCross = new CogPointMarker();

                                double x;
                                double y;
                                // Result coordinates are in the line's selected space; this maps
                                // them back to pixel space so the marker lands on the image. Any
                                // kind of 2D transform is accepted, linear or not.
                                ICogTransform2D matrix = InputImage.GetTransform("Pixel", findLineResult.GetLine().SelectedSpaceName );
                                matrix.MapPoint(_Result.MinX, _Result.MinY, out x, out y);
                                // The marker is placed in pixel space because its X and Y were
                                // mapped just above.
                                pointCross.SelectedSpaceName = "Pixel";
                                pointCross.Color = CogColorConstants.Yellow;
                                // A size in screen pixels keeps the marker the same size on screen
                                // at any zoom level.
                                pointCross.SizeInScreenPixels = 16;
                                pointCross.X = x;
                                pointCross.Y = y;
                                // Turns the marker by 45 degrees, so it looks different from the
                                // unrotated used-point markers.
                                pointCross.Rotation = Math.PI / 4.0;
                                // The tip shows the unmapped result coordinates with three
                                // decimals, so MinX 12.3456 appears as "12.346".
                                pointCross.TipText = "MinPoint:" + _Result.MinX.ToString("F3") + "," + _Result.MinY.ToString("F3");
                                pointCross.Interactive = true;

                                // The record names MinPoint and MaxPoint let the two markers be
                                // told apart in the record tree.
                                imRecord.SubRecords.Add(new CogRecord("MinPoint", typeof(ICogGraphicInteractive), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, pointCross, "MinPoint"));
                            }
                        }
                        if (this.DisplayMaxPoint && (this.CurrentRunRecordEnable & CreatFindLineMinMaxPointsCurrentRunRecordConstants.Result) > 0)
                        {
                            if (_Result.Message == "")
                            {
                                CogPointMarker pointCross = new CogPointMarker();

                                double x;
                                double y;
                                ICogTransform2D matrix = InputImage.GetTransform("Pixel",
                                      findLineResult.GetLine().SelectedSpaceName );
                                matrix.MapPoint(_Result.MaxX, _Result.MaxY, out x, out y);
                                pointCross.SelectedSpaceName = "Pixel";
                                // The max marker is green and the min marker yellow.
                                pointCross.Color = CogColorConstants.Green;
                                pointCross.SizeInScreenPixels = 16;
                                pointCross.X = x;
                                pointCross.Y = y;
                                pointCross.Rotation = Math.PI / 4.0;
                                pointCross.TipText = "MaxPoint:" + _Result.MaxX.ToString("F3") + "," + _Result.MaxY.ToString("F3");
                                pointCross.Interactive = true;

                                imRecord.SubRecords.Add(new CogRecord("MaxPoint", typeof(ICogGraphicInteractive), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, pointCross, "MaxPoint"));
                            }
                        }
                    }
                    else if (resultTpye.Name == "PowerLine_Result")
                    {
                        // Same steps as the CogFindLineResults branch, except that every point is
                        // drawn and the space name comes from the line's SelectedSpaceName.
                        PowerLine_Result linePLResult = (PowerLine_Result)this.LineResult;
                        if (this.DisplayUsedPoint)
                        {
                            for (int i = 0; i < linePLResult.LinePoints.Count; i++)
                            {
                                CogPointMarker pointCross = new CogPointMarker();
                                pointCross.X = linePLResult.LinePoints[i].X;
                                pointCross.Y = linePLResult.LinePoints[i].Y;
                                imRecord.SubRecords.Add(new CogRecord("foundpoint", typeof(ICogGraphicInteractive), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, pointCross, " foundpoints"));     //显示在子结果中;
                            }
                        }
                        if (this.DisplayMinPoint && (this.CurrentRunRecordEnable & CreatFindLineMinMaxPointsCurrentRunRecordConstants.Result) > 0)
                        {
                            if (_Result.Message == "")
                            {
                                CogPointMarker pointCross = new CogPointMarker();

                                double x;
                                double y;
                                // The transform's "from" space is the line's selected space, since
                                // the operator's coordinates are taken to be in that space.
                                ICogTransform2D matrix = InputImage.GetTransform("Pixel",
                                       linePLResult.Line.SelectedSpaceName as string);
                                matrix.MapPoint(_Result.MinX, _Result.MinY, out x, out y);
                                pointCross.SelectedSpaceName = "Pixel";
                                pointCross.Color = CogColorConstants.Yellow;
                                pointCross.SizeInScreenPixels = 16;
                                pointCross.X = x;
                                pointCross.Y = y;
                                pointCross.Rotation = Math.PI / 4.0;
                                pointCross.TipText = "MinPoint:" + _Result.MinX.ToString("F3") + "," + _Result.MinY.ToString("F3");
                                pointCross.Interactive = true;

                                imRecord.SubRecords.Add(new CogRecord("MinPoint", typeof(ICogGraphicInteractive), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, pointCross, "MinPoint"));
                            }
                        }
                        if (this.DisplayMaxPoint && (this.CurrentRunRecordEnable & CreatFindLineMinMaxPointsCurrentRunRecordConstants.Result) > 0)
                        {
                            if (_Result.Message == "")
                            {
                                CogPointMarker pointCross = new CogPointMarker();

                                double x;
                                double y;
                                ICogTransform2D matrix = InputImage.GetTransform("Pixel",
                                       linePLResult.Line.SelectedSpaceName as string);
                                matrix.MapPoint(_Result.MaxX, _Result.MaxY, out x, out y);
                                pointCross.SelectedSpaceName = "Pixel";
                                pointCross.Color = CogColorConstants.Green;
                                pointCross.SizeInScreenPixels = 16;
                                pointCross.X = x;
                                pointCross.Y = y;
                                pointCross.Rotation = Math.PI / 4.0;
                                pointCross.TipText = "MaxPoint:" + _Result.MaxX.ToString("F3") + "," + _Result.MaxY.ToString("F3");
                                pointCross.Interactive = true;

                                imRecord.SubRecords.Add(new CogRecord("MaxPoint", typeof(ICogGraphicInteractive), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, pointCross, "MaxPoint"));
                            }
                        }
                    }
               
                }
                catch(CogOperatorNoInputImageException ex)
                {
                    // Only this exception type is caught, and it is thrown again. Other exceptions
                    // leave the method directly.
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Runs the search: without an image it throws, and a null line result is passed to the
        /// operator without a check.
        /// </summary>
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            if (this._InputImage == null)
            {
                throw (new CogOperatorNoInputImageException());
            }
            
            // Going through the Result setter raises SfResult when the new object differs from the
            // old one.
            this.Result= _operator.Execute(this._InputImage, this._LineResult);
            // Asks for the last-run record to be rebuilt so the markers show the new coordinates.
            this.OnChanged(SfCreateLastRunRecord);
            // The operator's message becomes the tool's run message.
            message = this.Result.Message;
            // An empty message means Accept; any other text, for example from a failed search,
            // means Error, and the min and max markers are then hidden.
            if (this.Result.Message =="")
            {
                return CogToolResultConstants.Accept;
            }
            return CogToolResultConstants.Error;
        }


    }
}
