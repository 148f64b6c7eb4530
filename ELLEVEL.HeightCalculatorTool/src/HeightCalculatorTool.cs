using System;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Exceptions;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization;
using Cognex.VisionPro3D;

using SDPlane = Cognex.VisionPro3D.Cog3DPlane;

namespace ELLEVEL
{
    /// <summary>
    /// VisionPro tool that runs HeightCalculatorProcess on its inputs and publishes the result and
    /// run records.
    /// </summary>
    [Serializable()]
    // the following line specifies the control used to edit the tool at design-time
    [System.ComponentModel.Editor(typeof(HeightCalculatorEditV2), typeof(System.Windows.Forms.Control))]
    [CogDefaultToolInputTerminalAttribute(0, "InputImage", "InputImage")]
    [CogDefaultToolInputTerminalAttribute(1, "BasePlane", "BasePlane")]
    [System.ComponentModel.DesignerCategory("")]
    public class HeightCalculatorTool : Cognex.VisionPro.Implementation.CogToolBase
    {
        public delegate void NotifyReadDelegate(object sender, EventArgs e, bool condition);

        [field: NonSerialized()]
        public event NotifyReadDelegate NotifyRead;

        /// <summary>
        /// The input image is shown but not cached when the tool is saved.
        /// </summary>
        [CogSerializationOptions(CogSerializationOptionsConstants.DisplayOnlyNoCache)]
        private CogImage16Range _InputImage;
        private SDPlane _BasePlane;
        private CogRectangle _Region;


        // Serialization Flags
        public const long SfInputImage = 0x00000020L;
        public const long SfBasePlane = 0x00000040L;
        public const long SfResult = 0x00000080L;
        public const long SfRegion = 0x00000100L;
        public const long SfOperator = 0x00000200L;
        public const long SfCurrentRunRecordEnable = 0x00000400L;
        public const long SfLastRunRecordEnable = 0x00000800L;

        protected const long SfNextSf = SfLastRunRecordEnable << 1;

        // base class flags that request the run records to be rebuilt
        private const long SfCurrentRecordChange = 0x00000001L;
        private const long SfLastRunRecordChange = 0x00000002L;

        private HeightCalculatorResults _Result = new HeightCalculatorResults();
        private HeightCalculatorProcess _operator = new HeightCalculatorProcess();

        public HeightCalculatorTool() : base()
        {
            this.CurrentRecordEnable_ = (int)HeightCalculatorCurrentRunRecordConstants.All;
            this.LastRunRecordEnable_ = (int)HeightCalculatorLastRunRecordConstants.OutputImages;

            _Region = new CogRectangle();
            // Default 100 by 100 region at 320, 240, editable by the user.
            _Region.SetXYWidthHeight(320, 240, 100, 100);
            _Region.Interactive = true;
            _Region.GraphicDOFEnable = CogRectangleDOFConstants.All;
        }

        /// <summary>
        /// Copy constructor 
        /// </summary>
        /// <param name="otherTool">The tool to copy from</param>
        public HeightCalculatorTool(HeightCalculatorTool otherTool) : base(otherTool)
        {
            // Inputs and results are deep-copied so the two tools share no mutable graphics or
            // images.
            if (otherTool._InputImage != null)
                _InputImage = otherTool._InputImage.Copy();
            if (otherTool._BasePlane != null)
            {
                _BasePlane = (SDPlane)((ICloneable)otherTool._BasePlane).Clone();
            }
            if (otherTool._Result != null)
            {
                _Result = (HeightCalculatorResults)otherTool._Result.Clone();
            }
            if (otherTool._operator != null)
            {
                _operator = (HeightCalculatorProcess)otherTool._operator.Clone();
            }
            if (otherTool._Region != null)
            {
                _Region = (CogRectangle)otherTool._Region.Clone();
            }
        }
        // serialization constructor
        // since all the serialized member variables are public properties, there is no need to do
        // anything else other than to initialize the constants
        private HeightCalculatorTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        ///<summary> 
        ///Copy constructor - for Interactive Wizard access only
        ///</summary>
        ///<remarks>
        ///When writing your own tool, do not call this method nor include it within your tool
        ///</remarks>  
        protected override object Clone()
        {
            return new HeightCalculatorTool(this);
        }

        #region Public Member Variables -- design-time properties

        // serialized
        public HeightCalculatorLastRunRecordConstants LastRunRecordEnable
        {
            get { return (HeightCalculatorLastRunRecordConstants)LastRunRecordEnable_; }
            set
            {
                LastRunRecordEnable_ = (int)value;
                base.OnChanged(SfLastRunRecordEnable);
            }
        }

        public HeightCalculatorCurrentRunRecordConstants CurrentRunRecordEnable
        {
            get { return (HeightCalculatorCurrentRunRecordConstants)CurrentRecordEnable_; }
            set
            {
                CurrentRecordEnable_ = (int)value;
                base.OnChanged(SfCurrentRunRecordEnable);
            }
        }

        // serialized
        public CogImage16Range InputImage
        {
            get { return _InputImage; }
            set
            {
                // A null current value always takes the new one. Otherwise equal values raise no
                // change event.
                if ((_InputImage == null) || (!_InputImage.Equals(value)))
                {
                    _InputImage = value;
                    base.OnChanged(SfInputImage | SfCurrentRecordChange);
                }
            }
        }

        // serialized
        public SDPlane BasePlane
        {
            get { return _BasePlane; }
            set
            {
                if ((_BasePlane == null) || (!(_BasePlane.Equals(value))))
                {
                    _BasePlane = value;

                    base.OnChanged(SfBasePlane | SfCurrentRecordChange);
                }
            }
        }

        // serialized
        public CogRectangle Region
        {
            get { return _Region; }
            set
            {
                if ((_Region == null) || (!_Region.Equals((object)value)))
                {
                    _Region = value;

                    base.OnChanged(SfRegion | SfCurrentRecordChange);
                }
            }
        }
        public void RegionChange(object sender, CogChangedEventArgs e)
        {
            base.OnChanged(SfRegion);
        }
        public void UpdateRegion()
        {
            base.OnChanged(SfRegion | SfCurrentRecordChange);
        }

        // serialized
        public HeightCalculatorResults Result
        {
            get { return _Result; }
            set
            {
                if ((_Result == null) || (!_Result.Equals(value)))
                {
                    _Result = value;

                    base.OnChanged(SfResult);
                }
            }
        }

        // serialized
        public HeightCalculatorProcess Operator
        {
            get { return _operator; }
            set
            {
                if ((_operator == null) || (!_operator.Equals(value)))
                {
                    _operator = value;
                    base.OnChanged(SfOperator);
                }
            }
        }

        /// <summary>
        /// Internal method used by the system to create the current run record. Do not 
        /// call this method from your application.
        /// </summary>
        /// <param name="newRecord">The current run record to be added to.</param>
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {
            if ((CurrentRunRecordEnable & HeightCalculatorCurrentRunRecordConstants.InputImage) > 0)
            {
                // Add Input image and Region subRecords...
                CogRecord subInputImageRecord = new CogRecord("InputImage", typeof(ICogImage), CogRecordUsageConstants.Input, false, _InputImage, "InputImage");
                newRecord.SubRecords.Add(subInputImageRecord);
                // The change handler is detached before being attached each time a record is built,
                // so repeated rebuilds keep a single subscription.
                if ((CurrentRunRecordEnable & HeightCalculatorCurrentRunRecordConstants.Region) > 0)
                {
                    _Region.Changed -= new CogChangedEventHandler(this.RegionChange);
                    _Region.Changed += new CogChangedEventHandler(this.RegionChange);
                }

                subInputImageRecord.SubRecords.Add(new CogRecord("Region", typeof(CogRectangle), CogRecordUsageConstants.View, true, _Region, "Region"));
            }
        }


        /// <summary>
        /// Internal method used by the system to create the last run record. Do not
        /// call this method from your application.
        /// </summary>
        /// <param name="newRecord">The last run record to be added to.</param>
        /// <param name="lastRunRecordEnable">The last run record enable</param>
        /// <param name="lastRunRecordDiagEnable">The last run record diag enable</param>
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            if ((LastRunRecordEnable & HeightCalculatorLastRunRecordConstants.OutputImages) > 0)
            {
                // Add Input image subRecords...
                CogRecord subInputImageRecord = new CogRecord("InputImage", typeof(ICogImage), CogRecordUsageConstants.Input | CogRecordUsageConstants.View, false, _InputImage, "InputImage");
                newRecord.SubRecords.Add(subInputImageRecord);
                if (_InputImage != null && _operator.DisplayRegion)
                {
                    if ((CurrentRunRecordEnable & HeightCalculatorCurrentRunRecordConstants.Region) > 0)
                    {
                        if (_Region != null)
                        {
                            // The last-run record shows a non-interactive copy so the displayed
                            // region cannot edit the tool's own region.
                            CogRectangle newRegion = new CogRectangle(_Region);
                            newRegion.Interactive = false;
                            newRegion.GraphicDOFEnable = CogRectangleDOFConstants.None;
                            subInputImageRecord.SubRecords.Add(new CogRecord("Region", typeof(CogRectangle), CogRecordUsageConstants.Input | CogRecordUsageConstants.View, false, newRegion, "Region"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method used by the system to run the gadget. This is the actual implementation of the Run function.
        /// </summary>
        /// <exception cref="Cognex.VisionPro.Exceptions.CogImageNullException">Thrown if input image is null</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if any required input is null</exception>
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            if (_InputImage == null)
            {
                throw new CogOperatorNoInputImageException();
            }

            Result = _operator.Execute(_InputImage, _Region, _BasePlane);
            // Asks the base class to rebuild the last-run record with the new result.
            base.OnChanged(SfLastRunRecordChange);
            message = Result.Message;

            // An empty message means success. License, no-pixel and internal-error messages all
            // map to Error.
            if (Result.Message == "")
            {
                return CogToolResultConstants.Accept;
            }
            else
            {
                return CogToolResultConstants.Error;
            }
        }


        public void FitRegion()
        {
            if (_InputImage == null) return;
            // Resets the region to the image with 25 percent margins and rebuilds the current
            // record.
            _Region.FitToImage(_InputImage, 0.25, 0.25);

            base.OnChanged(SfRegion | SfCurrentRecordChange);
        }


        #endregion 
    }
}
