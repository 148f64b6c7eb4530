/*
 * Holds the output of one stitching run: an image and a message. Images given through the setter
 * and both image-taking constructors are stored as pixel copies. The default constructor starts
 * with an empty grey image, so OutputImage is not null. Clone copies the image through the copy
 * constructor but not the message.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Cognex.VisionPro;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro.Implementation;

namespace ELLEVEL
{
	[Serializable]
	public class ImagesStitch_Results : CogSerializableObjectBase, ICloneable
	{
        private Cognex.VisionPro.ICogImage _outputImage;
        private string _msg;
		public ImagesStitch_Results()
		{
            _outputImage = new CogImage8Grey();
        }

		public ImagesStitch_Results(ImagesStitch_Results other)
		{
            _outputImage = other._outputImage.CopyBase(CogImageCopyModeConstants.CopyPixels);
        }

        public ImagesStitch_Results(CogImage8Grey img, string message)
        {
            _outputImage = img.Copy(CogImageCopyModeConstants.CopyPixels);
            _msg = message;
        }

		#region Serialization

		private ImagesStitch_Results(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

        public Cognex.VisionPro.ICogImage OutputImage
        {
            get { return _outputImage; }
            // Stores a pixel copy rather than the caller's image, so later changes to the passed
            // image do not reach the results.
            set { _outputImage = value.CopyBase(CogImageCopyModeConstants.CopyPixels); }
        }

        public string Message
        {
            get { return _msg; }
            set { _msg = value; }
        }

        #endregion Serialization

        #region ICloneable Members

        public object Clone()
		{
			return new ImagesStitch_Results(this);
		}

		#endregion ICloneable Members
    } // class ImagesStitch_Results : CogSerializableObjectBase, ICloneable
} // namespace ELLEVEL
