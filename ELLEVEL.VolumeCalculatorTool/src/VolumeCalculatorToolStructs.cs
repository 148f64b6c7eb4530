/*
 * Holds the output of one volume run: the summed volume, the count of valid pixels examined, the
 * count of pixels that contributed, an 8-bit diagnostic image with one code per pixel of the
 * examined box, the pixel offset of that box in the input image, and a message that is empty on
 * success. The copy constructor and Clone copy the diagnostic image's pixels but copy the scalar
 * fields and the message directly. VolumeCalculatorToolException carries a text that its Message
 * override returns.
 */
using System;
using System.Runtime.Serialization;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Exceptions;
using Algorithm.License;

namespace ELLEVEL
{
    [Serializable]
    public class VolumeCalculator_Result : CogSerializableObjectBase, ICloneable
    {
        private double _volume = 0;
        private int _usedPixels = 0;
        private int _totalPixels = 0;
        private int _offsetX;
        private int _offsetY;
        /// <summary>
        /// Starts as an empty image, so a default-constructed result already has a non-null
        /// diagnostic image.
        /// </summary>
        private CogImage8Grey _pixelCountsDiagImage = new CogImage8Grey();
        /// <summary>
        /// Null after the parameterless constructor; Execute sets it to "" first, and the tool
        /// treats only "" as success.
        /// </summary>
        private string _msg;

        public VolumeCalculator_Result() { }

        public VolumeCalculator_Result(VolumeCalculator_Result other)
        {
            // Copy data
            this._volume = other._volume;
            this._usedPixels = other._usedPixels;
            this._totalPixels = other._totalPixels;

            // When the source has no image, this copy keeps the empty image from the field
            // initializer.
            if (other._pixelCountsDiagImage != null)
                this._pixelCountsDiagImage = other._pixelCountsDiagImage.Copy(CogImageCopyModeConstants.CopyPixels);

            this._offsetX = other._offsetX;
            this._offsetY = other._offsetY;

            _msg = other._msg; // string object: immutable
        }

        public VolumeCalculator_Result(double volume, int usedPxls, int totalPxls,
                                        int offX, int offY, CogImage8Grey pxlImg, string message)
        {
            // Initialize data members
            this._volume = volume;
            this._usedPixels = usedPxls;
            this._totalPixels = totalPxls;
            this._offsetX = offX;
            this._offsetY = offY;

            if (pxlImg != null)
                this._pixelCountsDiagImage = pxlImg.Copy(CogImageCopyModeConstants.CopyPixels);

            this._msg = message;
        }

        // The methods below are for serialization

        #region Serialization

        // Constructor for deserialization
        private VolumeCalculator_Result(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        //get和set方法是C#提供的用来访问私有成员数据的方式
        public double Volume
        {
            get { return (this._volume); }
            set { this._volume = value; }
        }

        public int UsedPixels
        {
            get { return (this._usedPixels); }
            set { this._usedPixels = value; }
        }

        public int TotalPixels
        {
            get { return (this._totalPixels); }
            set { this._totalPixels = value; }
        }

        public CogImage8Grey PixelCountsDiagImage
        {
            set
            {
                // Copies the pixels only when the new value differs by Equals from the stored
                // image; an equal value keeps the current instance. Callers that write pixels must
                // therefore use the getter's instance, not the object they assigned.
                if ((this._pixelCountsDiagImage == null) ||
                    (!this._pixelCountsDiagImage.Equals(value)))
                {
                    this._pixelCountsDiagImage = value.Copy(CogImageCopyModeConstants.CopyPixels);
                }
            }

            get { return (this._pixelCountsDiagImage); }
        }

        /// <summary>
        /// Column of the input image where the diagnostic image's left edge lies; the tool uses it
        /// with OffsetY to place the mask graphic.
        /// </summary>
        public int OffsetX
        {
            get { return (this._offsetX); }
            set { this._offsetX = value; }
        }

        public int OffsetY
        {
            get { return (this._offsetY); }
            set { this._offsetY = value; }
        }

        public string Message
        {
            get { return (this._msg); }
            set { this._msg = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// Goes through the copy constructor, so the clone owns its own diagnostic pixels.
        /// </summary>
        public object Clone()
        {
            return (new VolumeCalculator_Result(this));
        }

        #endregion
    }

    class VolumeCalculatorToolException : CogException
    {
        public string msg;

        public VolumeCalculatorToolException() { }

        public VolumeCalculatorToolException(string srcMsg)
        {
            this.msg = srcMsg;
        }

        private VolumeCalculatorToolException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Returns null when the parameterless constructor was used.
        /// </summary>
        public override string Message
        {
            get { return (msg); }
        }
    }
}
