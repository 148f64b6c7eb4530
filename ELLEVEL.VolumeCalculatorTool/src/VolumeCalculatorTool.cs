using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro3D;

namespace ELLEVEL
{
    /// <summary>
    /// Output terminals expose result properties by path. The inputs map to the InputImage and
    /// BasePlane properties.
    /// </summary>
    [Editor(typeof(VolumeCalculatorEditV2), typeof(System.Windows.Forms.Control))]
    [CogDefaultToolOutputTerminal(0, "Volume", "Result.Volume")]                               //获得result的Volume信息
    [CogDefaultToolOutputTerminal(1, "UsedPixels", "Result.UsedPixels")]
    [CogDefaultToolOutputTerminal(2, "AllPixels", "Result.TotalPixels")]
    [CogDefaultToolOutputTerminal(3, "PixelCountsDiagImage", "Result.PixelCountsDiagImage")]
    [CogDefaultToolInputTerminal(0, "InputImage", "InputImage")]
    [CogDefaultToolInputTerminal(1, "BasePlane", "BasePlane")]
    [DesignerCategory("")]
    [Serializable]

    public class VolumeCalculatorTool : CogToolBase
    {
        private CogImage16Range _inputImage;
        private Cog3DPlane _basePlane;
        private int _roiType;
        private bool _displayInputRoi = true;         //bool
        private CogRectangle _roi;
        private VolumeCalculator_Result _result = new VolumeCalculator_Result();
        private VolumeCalculator_Process _operator = new VolumeCalculator_Process();

        private double _heightMinThreshold;
        private int _calculateMethod;

        private bool _displayUsedPixels;                //bool


        // Flags used in _serialization and specifying bits in bit fields

        // WARNING: Add new subject flags to the end of this list!!!!
        public const long SfInputImage = 1 << 5;

        public const long SfBasePlane = 1 << 6;

        public const long SfRoi = 1 << 7;

        public const long SfResult = 1 << 8;

        public const long SfOperator = 1 << 9;

        public const long SfCurrentRunRecordEnable = 1 << 10;

        public const long SfLastRunRecordEnable = 1 << 11;

        protected const long SfNextSf = 1 << 12;


        /// <summary>
        /// Setting this raises SfLastRunRecordEnable, so hosts can refresh which last-run records
        /// are built.
        /// </summary>
        public VolumeCalculator_LastRunRecordConstants LastRunRecordEnable
        {
            get
            {
                return (VolumeCalculator_LastRunRecordConstants)LastRunRecordEnable_;
            }
            set
            {
                LastRunRecordEnable_ = (int)value;
                OnChanged(SfLastRunRecordEnable);
            }
        }


        public VolumeCalculator_CurrentRunRecordConstants CurrentRunRecordEnable
        {
            get
            {
                return (VolumeCalculator_CurrentRunRecordConstants)CurrentRecordEnable_;
            }
            set
            {
                CurrentRecordEnable_ = (int)value;
                OnChanged(SfCurrentRunRecordEnable);
            }
        }
        
        #region Properties

        /// <summary>
        /// A null value is ignored, so once an image is set it can never be cleared through this
        /// setter. The image is held by reference, not copied.
        /// </summary>
        public CogImage16Range InputImage
        {
            get { return (this._inputImage); }
            set
            {
                if ((this._inputImage == null) ||
                    (!this._inputImage.Equals(value)))
                {
                    if (value != null)
                    {
                        this._inputImage = value; /* no need to copy */
                        this.OnChanged((SfInputImage | SfCreateCurrentRecord));
                    }
                }
            }
        }

        public Cog3DPlane BasePlane
        {
            get { return (this._basePlane); }
            set
            {
                if ((this._basePlane == null) ||
                    (!this._basePlane.Equals(value)))
                {
                    this._basePlane = value; /* no need to copy */
                    this.OnChanged((SfBasePlane | SfCreateCurrentRecord));
                }
            }
        }

        /// <summary>
        /// The ROI is stored as a copy, so later edits to the caller's rectangle do not reach the
        /// tool. A null value throws.
        /// </summary>
        public CogRectangle ROI
        {
            get { return (this._roi); }
            set
            {
                if ((this._roi == null) || (!this._roi.Equals(value)))
                {
                    this._roi = (CogRectangle)value.Copy(Cognex.VisionPro.CogCopyShapeConstants.All);
                    this.OnChanged((SfRoi | SfCreateCurrentRecord));
                }
            }
        }

        /// <summary>
        /// Always raises a change, even if the value is the same.
        /// </summary>
        public int RoiType
        {
            get { return (this._roiType); }
            set
            {
                this._roiType = value;
                this.OnChanged((SfRoi | SfCreateCurrentRecord));
            }
        }

        /// <summary>
        /// Changing this or CalculateMethod raises no change event. The new value only takes effect
        /// on the next Run.
        /// </summary>
        public double HeightMinThreshold
        {
            get { return (this._heightMinThreshold); }
            set { this._heightMinThreshold = value; }
        }

        public int CalculateMethod
        {
            get { return (this._calculateMethod); }
            set { this._calculateMethod = value; }
        }


        public bool DisplayInputRoi
        {
            get { return (this._displayInputRoi); }
        }

        /// <summary>
        /// This only changes what the last-run record shows, so only that record is rebuilt.
        /// </summary>
        public bool DisplayUsedPixels
        {
            get { return (this._displayUsedPixels); }
            set
            {
                if (this._displayUsedPixels != value)
                {
                    this._displayUsedPixels = value;
                    this.OnChanged(SfCreateLastRunRecord);
                }
            }
        }

        public VolumeCalculator_Process Operator
        {
            get { return (this._operator); }
        }

        public VolumeCalculator_Result Result
        {
            get { return (this._result); }
            set { this._result = value; }
        }

        #endregion
        
        public VolumeCalculatorTool()
            : base()
        {
            // Tool defaults for LastrunRecord and CurrentRecord before expander arrow click

            this.CurrentRecordEnable_ = (int)(VolumeCalculator_CurrentRunRecordConstants.InputImage | VolumeCalculator_CurrentRunRecordConstants.InputImageGraphics);

            this.LastRunRecordEnable_ = (int)(VolumeCalculator_LastRunRecordConstants.OutputImages | VolumeCalculator_LastRunRecordConstants.InputImageGraphics | VolumeCalculator_LastRunRecordConstants.Operator);
        }

        /// <summary>
        /// This constructor supports the Clone method
        /// </summary>
        public VolumeCalculatorTool(VolumeCalculatorTool otherTool) : base(otherTool)
        {
            // Copy internal members
            if (otherTool._inputImage != null)
                this._inputImage = otherTool._inputImage.Copy(CogImageCopyModeConstants.CopyPixels);

            // Copy internal members
            if (otherTool._basePlane != null)
                this._basePlane = otherTool._basePlane;

            this._roiType = otherTool._roiType;

            // Copy internal members
            if (otherTool._roi != null)
                this._roi = (CogRectangle)otherTool._roi.Copy(CogCopyShapeConstants.All);

            // Copy internal members
            if (otherTool._result != null)
                this._result = otherTool._result;

            // Copy internal members
            if (otherTool._operator != null)
                this._operator = otherTool._operator;

            this._heightMinThreshold = otherTool._heightMinThreshold;
            this._calculateMethod = otherTool._calculateMethod;
            this._displayInputRoi = otherTool._displayInputRoi;
            this._displayUsedPixels = otherTool._displayUsedPixels;
        }


        #region _serialization

        // Constructor for deserialization
        // Make it private since the base class has a protected constructor
        // for deserialization and this is just a last derived class that
        // can just use the protected constructor from the base class.
        private VolumeCalculatorTool(SerializationInfo info,
                            StreamingContext context) : base(info, context)
        {
            // Default serialization
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Returns a cloned copy of the object.
        /// </summary>
        /// <returns>A cloned copy.</returns>
        protected override object Clone()
        {
            return (new VolumeCalculatorTool(this));
        }

        #endregion

        //主流程：准备线程所有信息  //完成人机交互之后立刻更新所有信息
        #region Lower level ("private") stuff
        // 2 不变 ---------- Create input images, etc conditionally displayed。
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable) /* implement */
        {
            // Specify how to create the current ("real-time") record if one is asked for.

            // 如果current记录使能了输入图像
            if (((int)CurrentRunRecordEnable & (int)VolumeCalculator_CurrentRunRecordConstants.InputImage) > 0)
            {
                // 如果input图像有数据
                if (_inputImage != null)
                {
                    //首先，无论是人机交互还是其他，显示input
                    CogRecord imageRecord = new CogRecord("InputImage", typeof(CogImage16Range),
                        CogRecordUsageConstants.Bitmap, false, _inputImage, "Input Image");
                    newRecord.SubRecords.Add(imageRecord);

                    if (this._displayInputRoi == true)
                    {
                        // 如果roi信息不存在，则是在人机交互，set
                        // 如果roi存在，则在实时画面显示ROI
                        if (this._roi == null)
                        {
                            this._roi = new CogRectangle();
                            _roi.FitToImage(this._inputImage, 0.25, 0.25);
                        }

                        //This will again avoid multiple event handlers that will create havoc                        
                        this._roi.DraggingStopped -= new CogDraggingStoppedEventHandler(this.Rectangle_DraggingStopped);
                        this._roi.Changed -= new CogChangedEventHandler(this.Rectangle_Changed);
                        this._roi.DraggingStopped += new CogDraggingStoppedEventHandler(this.Rectangle_DraggingStopped);
                        this._roi.Interactive = true;
                        this._roi.GraphicDOFEnable = CogRectangleDOFConstants.All;

                        if (this._roiType == (int)VolumeCalculator_RoiConstants.RoiSelected)
                        {
                            // Display the ROI
                            CogRecord roiRecord = new CogRecord("RegionOfInterest", typeof(CogRectangle),
                                                                CogRecordUsageConstants.Graphics, false, this._roi, "Region of Interest");
                            imageRecord.SubRecords.Add(roiRecord);
                        }
                    }
                }
            }
        }
        //3 不变 ---------- Create image and graphics, both conditionally displayed.
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable) /* implement */
        {
            // With no input image, no last-run records are built at all.
            if (((int)LastRunRecordEnable & (int)VolumeCalculator_LastRunRecordConstants.OutputImages) > 0)
            {
                if (this._inputImage == null)
                {
                    return;
                }

                CogRecord imageRecord = new CogRecord("InputImage",
                    typeof(CogImage16Range), CogRecordUsageConstants.PrimaryBitmap, false,
                    this._inputImage, "Input Image");
                newRecord.SubRecords.Add(imageRecord);

                // Display the ROI only if display is enabled
                if (this._displayUsedPixels && this._roi != null)
                {
                    // Copy the ROI so the original doesn't get a-changin'                    
                    CogRectangle tempROI = (CogRectangle)this._roi.Copy(CogCopyShapeConstants.All);
                    tempROI.Interactive = false;

                    CogRecord roiRecord = new CogRecord("RegionOfInterest", typeof(CogRectangle),
                                                        CogRecordUsageConstants.Graphics, false, tempROI, "Region of Interest");
                    imageRecord.SubRecords.Add(roiRecord);

                    if ((this._result != null) )
                    {
                        if (this._result.PixelCountsDiagImage != null)
                        {
                            //Specify that the instance of CogIPOneImageAddSubtractConstant will 
                            //subtract 7 from every pixel of the input image.
                            CogIPOneImageTool cogIPOneImageTool = new CogIPOneImageTool();
                            CogIPOneImageAddSubtractConstant cogIPOneImageAddSubtractConstant = new CogIPOneImageAddSubtractConstant();
                            // Turns the codes 15 and 7 into 8 and 0, so only used pixels show in
                            // the mask graphic.
                            cogIPOneImageAddSubtractConstant.ConstantValue = -7;

                            //Add this instance of the operator to the tool.
                            cogIPOneImageTool.Operators.Insert(cogIPOneImageAddSubtractConstant, 0);


                            cogIPOneImageTool.InputImage = this._result.PixelCountsDiagImage;
                            cogIPOneImageTool.Run();

                            CogMaskGraphic maskGraphic = new CogMaskGraphic();
                            // The diagnostic image covers only the scanned box, so the result
                            // offsets put it back at the right place on the input.
                            maskGraphic.OffsetX = this._result.OffsetX;
                            maskGraphic.OffsetY = this._result.OffsetY;
                            maskGraphic.Image = (CogImage8Grey)cogIPOneImageTool.OutputImage;
                            maskGraphic.Interactive = false;
                            maskGraphic.Color = CogColorConstants.Magenta;

                            CogRecord upRecord = new CogRecord("PixelCountsDiagImage", typeof(CogMaskGraphic), CogRecordUsageConstants.Graphics, false, maskGraphic, "PixelCountsDiagImage");
                            imageRecord.SubRecords.Add(upRecord);
                        }
                    }
                }
            }
        }

        // 1 不变 ---------- Specify how to run the tool
        protected override CogToolResultConstants InternalRun(ref string message) /* implement */
        {
            // An ROI is required even when RoiType is 0 and the ROI is not used.
            if (_inputImage == null || _basePlane == null || _roi == null)
                return (CogToolResultConstants.Error);

            _result = _operator.Execute(_inputImage, _basePlane, _heightMinThreshold, _roiType, _roi, _calculateMethod);

            OnChanged(SfResult | SfCreateLastRunRecord);

            message = _result.Message;

            // Success depends only on an empty message. A run that counts no pixels is still
            // Accept.
            if (_result.Message == "")
                return (CogToolResultConstants.Accept);
            else
                return (CogToolResultConstants.Error);
        }

        #endregion

        #region Handling events for the graphics' being dragged
        // NB YES I can assure you that if you drag a rectangle that is not interacive you
        // WILL get a DraggingStopped event!
        // Note the assumption that this is always the ROI rectangle
        private void Rectangle_DraggingStopped(object sender, CogDraggingEventArgs e)
        {
            CogRectangle rectangle = (CogRectangle)sender;

            if (rectangle != null)
            {
                // Keep track of graphic changes so that the dirty flag gets set
                // Don't let it know anymore (to limit CPU load)
                rectangle.DraggingStopped -= new CogDraggingStoppedEventHandler(this.Rectangle_DraggingStopped);
                rectangle.Changed += new CogChangedEventHandler(this.Rectangle_Changed);
            }
        }

        // Again: NB YES I can assure you that if you drag a rectangle that is not interacive you
        // WILL get a changed event! Note the assumption that this is always the ROI rectangle
    
        // If ANY change happens, it means it has been dragged to some place
        // 原来实时画面不会出进度条这种，只是跟踪一下，只要在拖动的，我们就当做是拖动了
        private void Rectangle_Changed(object sender, CogChangedEventArgs e)
        {
            CogRectangle rectangle = (CogRectangle)sender;

            if (rectangle != null)
            {
                rectangle.Changed -= new CogChangedEventHandler(this.Rectangle_Changed);
                rectangle.DraggingStopped += new CogDraggingStoppedEventHandler(this.Rectangle_DraggingStopped);

                OnChanged(SfRoi);
            }
        }
        #endregion

        /// <summary>
        /// Refits the ROI to the middle of the image. This does nothing unless both the image and
        /// an ROI exist.
        /// </summary>
        public void RoiFitImage()
        {
            if (_inputImage != null && _roi != null)
            {
                _roi.FitToImage(this._inputImage, 0.25, 0.25);
                OnChanged(SfRoi | SfCreateCurrentRecord);
            }
        }
    }
}
