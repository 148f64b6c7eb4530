/*
 * Wraps the two-line bisector computation as a VisionPro tool with an input image, two editable
 * lines and display switches. Setting an input or display property stores it and raises OnChanged
 * with its own state bit plus a request to rebuild either the current record (for inputs) or the
 * last-run record (for display flags). InternalRun hands the image and both lines to the
 * SegmentAvgLines held in Operator, stores the returned AngleBisectorToolResults in Result, then
 * asks for a new last-run record. InternalCreateCurrentRecord and InternalCreateLastRunRecord read
 * the record-enable properties and display flags to decide which graphics hang under the image
 * record.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Dimensioning;

namespace ELLEVEL
{
    [CogDefaultToolInputTerminal(0, "InputImage", "InputImage")]
    [CogDefaultToolInputTerminal(1, "LineA", "LineA")]
    [CogDefaultToolInputTerminal(2, "LineB", "LineB")]
    [CogDefaultToolOutputTerminal(0, "AngleBisectorLine", "Result.AngleBisectorLine")]
    [DesignerCategory("")]
    [Editor(typeof(AngleBisectorToolEditV2), typeof(System.Windows.Forms.Control))]
    [Serializable]
    public partial class AngleBisectorTool : CogToolBase
    {
        #region 属性
        /// <summary>
        /// Each Sf constant is a distinct single bit, so several can be ORed into one OnChanged
        /// call, as the setters below do with SfCreateCurrentRecord or SfCreateLastRunRecord.
        /// </summary>
        public const long SfInputImage = 0x0020;
        [CogSerializationOptionsAttribute(CogSerializationOptionsConstants.InputImages)]
        private ICogImage _InputImage;
        public const long SfLineA = 0x0040;
        private CogLine _LineA;
        public const long SfLineB = 0x0080;
        private CogLine _LineB;
        public const long SfDisplayLineA = 0x0100;
        private bool _displayLineA;
        public const long SfDisplayLineB = 0x0200;
        private bool _displayLineB;
        public const long SfDisplayAngleBisectorLine = 0x0400;
        private bool _displayAngleBisectorLine;
        public const long SfDisplayVerticalAngleBisectorLine = 0x0800;
        private bool _displayVerticalAngleBisectorLine;
        public const long SfResult = 0x1000;
        /// <summary>
        /// Starts as an empty results object rather than null, so the last-run record code can read
        /// Result before any run; its lines stay null until a run succeeds.
        /// </summary>
        private AngleBisectorToolResults _Result = new AngleBisectorToolResults();
        public const long SfOperator = 0x2000;
        /// <summary>
        /// Holds the object that does the geometry; replacing it through Operator raises
        /// SfOperator.
        /// </summary>
        private SegmentAvgLines _operator = new SegmentAvgLines();
        public const long SfCurrentRunRecordEnable = 0x4000;
        public const long SfLastRunRecordEnable = 0x8000;
        protected const long SfNextSf = 0x10000; // 给派生类用

        /// <summary>
        /// Stored as an int in LastRunRecordEnable_ and cast back to the enum on read; every set
        /// raises SfLastRunRecordEnable, even when the value is unchanged.
        /// </summary>
        public CreatAvgLinesLastRunRecordConstants LastRunRecordEnable
        {
            get { return (CreatAvgLinesLastRunRecordConstants)LastRunRecordEnable_; }
            set
            {
                LastRunRecordEnable_ = (int)value;
                OnChanged(SfLastRunRecordEnable);
            }
        }


        /// <summary>
        /// Backed by the int CurrentRecordEnable_; unlike the other setters there is no equality
        /// test, so every set raises SfCurrentRunRecordEnable.
        /// </summary>
        public CreatAvgLinesCurrentRunRecordConstants CurrentRunRecordEnable
        {
            get { return (CreatAvgLinesCurrentRunRecordConstants)CurrentRecordEnable_; }
            set
            {
                CurrentRecordEnable_ = (int)value;
                OnChanged(SfCurrentRunRecordEnable);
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
                // While the stored image is null, any assignment counts as a change and is raised,
                // even a null one; otherwise only an unequal value does. SfCreateCurrentRecord
                // makes the current record rebuild with the new image.
                if (this._InputImage == null || !this._InputImage.Equals(value))
                {
                    _InputImage = value;
                    OnChanged(SfInputImage | SfCreateCurrentRecord);
                }
            }
        }
        public CogLine LineA
        {
            get { return _LineA; }
            set
            {
                // Same change test as InputImage; a new line also requests a current-record
                // rebuild so the edited graphic is shown.
                if (this._LineA == null || !this._LineA.Equals(value))
                {
                    _LineA = value;
                    OnChanged(SfLineA | SfCreateCurrentRecord);
                }
            }
        }
         public CogLine LineB
        {
            get { return _LineB; }
            set
            {
                // Same change rule as LineA, raising SfLineB.
                if (_LineB == null || !_LineB.Equals(value))
                {
                    _LineB = value;
                    OnChanged(SfLineB | SfCreateCurrentRecord);
                }
            }
        }
        public bool DisplayLineA
        {
            get { return _displayLineA; }
            set
            {
                // Display flags only affect the last-run record, so a change asks for
                // SfCreateLastRunRecord rather than a current-record rebuild; assigning the
                // current value does nothing.
                if (value == _displayLineA)
                    return;
                _displayLineA = value;
                OnChanged(SfDisplayLineA | SfCreateLastRunRecord);
            }
        }
        public bool DisplayLineB
        {
            get { return _displayLineB; }
            set
            {
                if (value == _displayLineB)
                    return;
                _displayLineB = value;
                OnChanged(SfDisplayLineB | SfCreateLastRunRecord);
            }
        }
        public bool DisplayAngleBisectorLine
        {
            get { return _displayAngleBisectorLine; }
            set
            {
                if (value == _displayAngleBisectorLine)
                    return;
                _displayAngleBisectorLine = value;
                OnChanged(SfDisplayAngleBisectorLine | SfCreateLastRunRecord);
            }
        }
        public bool DisplayVerticalAngleBisectorLine
        {
            get { return _displayVerticalAngleBisectorLine; }
            set
            {
                if (value == _displayVerticalAngleBisectorLine)
                    return;
                _displayVerticalAngleBisectorLine = value;
                OnChanged(SfDisplayVerticalAngleBisectorLine | SfCreateLastRunRecord);
            }
        }
        public AngleBisectorToolResults Result
        {
            get
            {
                return this._Result;
            }
            set
            {
                // Raises only SfResult; InternalRun raises SfCreateLastRunRecord itself after
                // assigning.
                if (this._Result == null || !this._Result.Equals(value))
                {
                    _Result = value;
                    OnChanged(SfResult);
                }
            }
        }
        public SegmentAvgLines Operator
        {
            get
            {
                return this._operator;
            }
            set
            {
                if (this._operator == null || !this._operator.Equals(value))
                {
                    _operator = value;
                    OnChanged(SfOperator);
                }
            }
        }
        #endregion
        /// <summary>
        /// Sets every display flag on and creates the two default lines, so a new tool can be run
        /// as soon as an image is given.
        /// </summary>
        public AngleBisectorTool()
        {
            #region 属性初始化
            // All overlays start visible; the record-enable values still decide whether the
            // records exist at all.
            _displayLineA = true;
            _displayLineB = true;
            _displayAngleBisectorLine = true;
            _displayVerticalAngleBisectorLine = true;
            CurrentRecordEnable_ = 7;
            LastRunRecordEnable_ = (int)CreatAvgLinesLastRunRecordConstants.OutputImages;
            // Both default lines sit at the origin with rotation 1.0 radian and are interactive
            // with all degrees of freedom, so the user can drag and rotate them on the display.
            _LineA = new Cognex.VisionPro.CogLine();
            _LineA.SelectedSpaceName = "#";
            _LineA.SetXYRotation(0.0, 0.0, 1.0);
            _LineA.Interactive = true;
            _LineA.GraphicDOFEnable = CogLineDOFConstants.All;
            _LineB = new CogLine();
            _LineB.SelectedSpaceName = "#;4";
            _LineB.SetXYRotation(0.0, 0.0, 1.0);
            _LineB.Interactive = true;
            _LineB.GraphicDOFEnable = CogLineDOFConstants.All;
            #endregion
        }

        #region 保存功能

        /// <summary>
        /// Used when the tool is deserialized; it adds nothing beyond the base constructor.
        /// </summary>
        private AngleBisectorTool(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
        #endregion
        protected override object Clone()
        {
            return new AngleBisectorTool(this);
        }

        /// <summary>
        /// 生成当前结果录
        /// </summary>
        /// <param name="newRecord"></param>
        /// <param name="mycurrentRecordEnable"></param>
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {
            // Nothing is recorded unless the InputImage bit is set; the line records are children
            // of the image record so they are drawn over that image. The bits are read from the
            // CurrentRunRecordEnable property, not from the mycurrentRecordEnable argument.
            if ((CurrentRunRecordEnable & CreatAvgLinesCurrentRunRecordConstants.InputImage) > 0)
            {
                CogRecord imageRecord = new CogRecord("InputImage", typeof(ICogImage), CogRecordUsageConstants.Result, false, _InputImage, "1. 图像");
                newRecord.SubRecords.Add(imageRecord);

                if ((CurrentRunRecordEnable & CreatAvgLinesCurrentRunRecordConstants.LineA) > 0 && LineA != null)
                {
                    imageRecord.SubRecords.Add(new CogRecord("LineA", typeof(CogLine), CogRecordUsageConstants.Operand, true, LineA, "2.数垂直结果"));
                }
                // Line B is added when either the A bit or the B bit is set, so setting only
                // LineA still records line B.
                if ((CurrentRunRecordEnable & (CreatAvgLinesCurrentRunRecordConstants.LineA | CreatAvgLinesCurrentRunRecordConstants.LineB)) > 0 && LineB != null)
                {
                    imageRecord.SubRecords.Add(new CogRecord("graphicLiNeB", typeof(CogLine), CogRecordUsageConstants.Operand, true, LineB, "3.数平行结果"));
                }
            }
        }

        /// <summary>
        /// 生成上次运行结果录
        /// </summary>
        /// <param name="newRecord"></param>
        /// <param name="lastRunRecordEnable"></param>
        /// <param name="lastRunRecordDiagEnable"></param>
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            // The whole last-run record depends on the OutputImages bit; each overlay then also
            // needs its display flag, and the two input lines additionally reuse the current-run
            // bits.
            if ((LastRunRecordEnable & CreatAvgLinesLastRunRecordConstants.OutputImages) > 0)
            {
                CogRecord imageRecord = new CogRecord("InputImage", typeof(ICogImage), CogRecordUsageConstants.Diagnostic, false, _InputImage, "1.图像");
                newRecord.SubRecords.Add(imageRecord);
                if (DisplayLineA)
                {
                    if ((CurrentRunRecordEnable & CreatAvgLinesCurrentRunRecordConstants.LineA) > 0 && LineA != null)
                    {
                        if (LineA != null)
                            imageRecord.SubRecords.Add(new CogRecord("LineA", typeof(CogLine), CogRecordUsageConstants.Diagnostic, false, LineA, "2.直线A"));
                    }
                }
                if (DisplayLineB)
                {
                    // Same A-or-B bit test as the current record, so line B also appears when only
                    // the LineA bit is set.
                    if ((CurrentRunRecordEnable & (CreatAvgLinesCurrentRunRecordConstants.LineA | CreatAvgLinesCurrentRunRecordConstants.LineB)) > 0 && LineB != null)
                    {
                        if (LineB != null)
                            imageRecord.SubRecords.Add(new CogRecord("graphicLiNeB", typeof(CogLine), CogRecordUsageConstants.Diagnostic, false, LineB, "3.直线B"));
                    }
                }
                if (DisplayAngleBisectorLine)
                {
                    // Any nonzero current-run setting allows the result overlays; after a failed
                    // run the result lines are null and nothing is drawn.
                    if ((int)CurrentRunRecordEnable > 0 && Result != null)
                    {
                        if (Result.AngleBisectorLine != null)
                        {
                            // The intersection marker is added together with the bisector, so
                            // DisplayAngleBisectorLine also hides or shows the marker.
                            imageRecord.SubRecords.Add(new CogRecord("AngleBisectorLine", typeof(CogLine), CogRecordUsageConstants.Diagnostic, false, Result.AngleBisectorLine, "4.角分线"));
                            imageRecord.SubRecords.Add(new CogRecord("AngleBisectorLineCenterPoint", typeof(CogPointMarker), CogRecordUsageConstants.Diagnostic, false, Result.IntersectPoint, "5.交点"));
                        }
                    }
                }
                if (DisplayVerticalAngleBisectorLine)
                {
                    if ((int)CurrentRunRecordEnable > 0 && Result != null)
                    {
                        // The perpendicular has its own flag but the same null check, so after a
                        // parallel-lines run it is skipped.
                        if (Result.VerticalAngleBisectorLine != null)
                            imageRecord.SubRecords.Add(new CogRecord("VerticalAngleBisectorLine", typeof(CogLine), CogRecordUsageConstants.Diagnostic, false, Result.VerticalAngleBisectorLine, "6.垂分线"));
                    }
                }
            }
        }
        #region Tool的运行Run()
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            // A missing image stops the run with an exception before the operator is called;
            // missing lines are instead reported by the operator as a message.
            if (_InputImage == null)
            {
                throw (new CogOperatorNoInputImageException());
            }

            // Execute returns a new results object on every call that does not throw, so this
            // assignment raises SfResult.
            Result = _operator.Execute(_InputImage, LineA, LineB);

            // Requests a last-run record rebuild so the new bisector graphics appear on the
            // display.
            OnChanged(SfCreateLastRunRecord);
            message = Result.Message;
            // Execute leaves Message empty only on success; any other text (no license, missing
            // line, parallel lines) becomes an Error result carrying that text.
            if (Result.Message == "")
            {
                return CogToolResultConstants.Accept;
            }
            else
            {
                return CogToolResultConstants.Error;
            }
        }
        #endregion
    }

    /// <summary>
    /// Carries only a text message; Message returns it, and it is null when the parameterless
    /// constructor was used.
    /// </summary>
    internal class AngleBisectorToolException : CogException
    {
        public string msg;
        public AngleBisectorToolException() { }
        public AngleBisectorToolException(string srcMsg)
        {
            msg = srcMsg;
        }
        private AngleBisectorToolException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        public override string Message
        {
            get
            {
                return msg;
            }
        }
    }
}
