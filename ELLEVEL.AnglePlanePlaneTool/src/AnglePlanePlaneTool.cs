/*
 * VisionPro tool that takes an image and two 3D planes as input terminals and runs
 * AnglePlanePlaneProcess on them. It publishes the angle through the Result.Radian and
 * Result.Degree output terminals. Each property setter stores its value and raises its own state
 * flag through OnChanged, which is how AnglePlanePlaneEditV2 learns that Result changed.
 * InternalRun requires InputImage, replaces Result with the process output, and maps an empty
 * Message to Accept and anything else to Error. The record hooks add only the input image, each
 * gated by its record-enable mask.
 */
namespace ELLEVEL
{
    using Cognex.VisionPro;
    using Cognex.VisionPro.Implementation;
    using Cognex.VisionPro.Exceptions;
    using Cognex.VisionPro3D;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Windows.Forms;
    using System;

    [Editor(typeof(AnglePlanePlaneEditV2), typeof(Control))]
    [CogDefaultToolInputTerminal(0, "InputImage", "InputImage")]
    [CogDefaultToolInputTerminal(1, "Plane1", "Plane1")]
    [CogDefaultToolInputTerminal(2, "Plane2", "Plane2")]
    [CogDefaultToolOutputTerminal(1, "Degree", "Result.Degree")]
    [Serializable]
    [CogDefaultToolOutputTerminal(0, "Radian", "Result.Radian")]
    [DesignerCategory("")]
    public class AnglePlanePlaneTool : CogToolBase
    {
        [CogSerializationOptions(CogSerializationOptionsConstants.InputImages)]
        private CogImage16Range _InputImage;

        private Cog3DPlane _Plane1;
        private Cog3DPlane _Plane2;
        private AnglePlanePlaneResults _Result = new AnglePlanePlaneResults();
        private AnglePlanePlaneProcess _operator = new AnglePlanePlaneProcess();
        /// <summary>
        /// Each state flag is a single distinct bit, so several can be OR-ed into one change
        /// notification; SfNextSf is the first bit above them.
        /// </summary>
        public const long SfInputImage = 0x20L;
        public const long SfPlane1 = 0x40L;
        public const long SfPlane2 = 0x80L;
        public const long SfResult = 0x100L;
        public const long SfOperator = 0x200L;
        public const long SfCurrentRunRecordEnable = 0x400L;
        public const long SfLastRunRecordEnable = 0x800L;
        protected const long SfNextSf = 0x1000L;

        public AnglePlanePlaneTool()
        {
            base.CurrentRecordEnable_ = 3;
            base.LastRunRecordEnable_ = 1;
        }

        /// <summary>
        /// Deep-copies each non-null input, the result and the operator via Copy or Clone. When the
        /// source's _Result or _operator is null, the fresh instances from the field initializers
        /// are kept instead.
        /// </summary>
        public AnglePlanePlaneTool(AnglePlanePlaneTool otherTool) : base(otherTool)
        {
            if (otherTool._InputImage != null)
                this._InputImage = otherTool._InputImage.Copy();
            if (otherTool._Plane1 != null)
                this._Plane1 = (Cog3DPlane)((ICloneable)otherTool._Plane1).Clone();
            if (otherTool._Plane2 != null)
                this._Plane2 = (Cog3DPlane)((ICloneable)otherTool._Plane2).Clone();
            if (otherTool._Result != null)
            {
                this._Result = (AnglePlanePlaneResults)((ICloneable)otherTool._Result).Clone();
            }
            if (otherTool._operator != null)
            {
                this._operator = (AnglePlanePlaneProcess)((ICloneable)otherTool._operator).Clone();
            }
        }

        private AnglePlanePlaneTool(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        protected override object Clone()
        {
            return new AnglePlanePlaneTool(this);
        }

        public AnglePlanePlaneLastRunRecordConstants LastRunRecordEnable
        {
            get
            {
                return (AnglePlanePlaneLastRunRecordConstants)base.LastRunRecordEnable_;
            }
            set
            {
                base.LastRunRecordEnable_ = (int)value;
                // 0x800 equals SfLastRunRecordEnable.
                base.OnChanged(0x800L);
            }
        }

        public AnglePlanePlaneCurrentRunRecordConstants CurrentRunRecordEnable
        {
            get
            {
                return (AnglePlanePlaneCurrentRunRecordConstants)base.CurrentRecordEnable_;
            }
            set
            {
                base.CurrentRecordEnable_ = (int)value;
                // 0x400 equals SfCurrentRunRecordEnable.
                base.OnChanged(0x400L);
            }
        }

        public CogImage16Range InputImage
        {
            get
            {
                return this._InputImage;
            }
            set
            {
                // The change is skipped only when a stored image Equals the new one. A null stored
                // image always takes the new value and raises the flag, even when the new value is
                // also null.
                if ((this._InputImage == null) || !this._InputImage.Equals(value))
                {
                    this._InputImage = value;
                    // 0x21 is SfInputImage (0x20) combined with bit 0x1.
                    base.OnChanged(0x21L);
                }
            }
        }

        public Cog3DPlane Plane1
        {
            get
            {
                return this._Plane1;
            }
            set
            {
                // Follows the same rule as InputImage but raises SfPlane1. A null plane is
                // accepted here and only reported by Execute at run time.
                if ((this._Plane1 == null) || !this._Plane1.Equals(value))
                {
                    this._Plane1 = value;
                    base.OnChanged(0x40L);
                }
            }
        }

        public Cog3DPlane Plane2
        {
            get
            {
                return this._Plane2;
            }
            set
            {
                if ((this._Plane2 == null) || !this._Plane2.Equals(value))
                {
                    this._Plane2 = value;
                    base.OnChanged(0x80L);
                }
            }
        }

        public AnglePlanePlaneResults Result
        {
            get
            {
                return this._Result;
            }
            set
            {
                if ((this._Result == null) || !this._Result.Equals(value))
                {
                    this._Result = value;
                    // InternalRun assigns through this setter, so each run raises SfResult unless
                    // Equals reports the new result equal to the old one.
                    base.OnChanged(0x100L);
                }
            }
        }

        public AnglePlanePlaneProcess Operator
        {
            get
            {
                return this._operator;
            }
            set
            {
                if ((this._operator == null) || !this._operator.Equals(value))
                {
                    this._operator = value;
                    base.OnChanged(0x200L);
                }
            }
        }

        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {
            // Adds the input image as an Input sub-record only when the InputImage bit is set in
            // CurrentRunRecordEnable.
            if (((CurrentRunRecordEnable & AnglePlanePlaneCurrentRunRecordConstants.InputImage) > 0L))
            {
                CogRecord record = new CogRecord("InputImage", typeof(CogImage16Range), CogRecordUsageConstants.Input, false, this._InputImage, "");
                newRecord.SubRecords.Add(record);
            }
        }

        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            // The last-run record reuses the input image, tagged as a Result sub-record, under the
            // OutputImages bit.
            if (((LastRunRecordEnable & AnglePlanePlaneLastRunRecordConstants.OutputImages) > 0L))
            {
                CogRecord record = new CogRecord("InputImage", typeof(CogImage16Range), CogRecordUsageConstants.Result, false, this._InputImage, "");
                newRecord.SubRecords.Add(record);
            }
        }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            // The image is checked before anything else, so a run with both planes set but no
            // image throws instead of returning Error.
            if (this._InputImage == null)
            {
                throw new CogOperatorNoInputImageException();
            }

            this.Result = this._operator.Execute(this._InputImage, this._Plane1, this._Plane2);
            base.OnChanged(2L);

            // The process message becomes the run message. A license failure and a missing plane
            // both end as Error with that text, while exceptions thrown by Execute propagate out
            // of InternalRun.
            message = this.Result.Message;
            if (this.Result.Message == "")
                return CogToolResultConstants.Accept;

            return CogToolResultConstants.Error;
        }
    }
}
