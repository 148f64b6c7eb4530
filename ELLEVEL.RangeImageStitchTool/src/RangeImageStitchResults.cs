/*
 * Holds the output of a range-image stitch: the stitched 16-bit range image and a text message,
 * both exposed as read/write properties. Clone builds a new instance through the copy constructor,
 * so clones share the same image object.
 */
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro;
using System;
using System.Runtime.Serialization;
using MathNet.Numerics.LinearAlgebra;

namespace ELLEVEL
{
    [Serializable]
    public class RangeImageStitchResults : CogSerializableObjectBase, ICloneable
    {
        String _msg;

        CogImage16Range _cogsticthImage16Range;


        /// <summary>
        /// 默认构造函数
        /// </summary>
        public RangeImageStitchResults()
        {

        }



        /// <summary>
        /// 复制构造函数
        /// </summary>
        public RangeImageStitchResults(RangeImageStitchResults other)
        {
            // Only the reference is copied, not the pixels, so a change to the image through one
            // instance shows in the other.
            _cogsticthImage16Range = other._cogsticthImage16Range;
            _msg = other._msg;
        }


        /// <summary>
        /// The matrix argument is not stored; only the image and the message are kept.
        /// </summary>
        public RangeImageStitchResults(CogImage16Range cogImage16Range1, Matrix<double> matrix, string message)
        {
            _cogsticthImage16Range = cogImage16Range1;
            _msg = message;
        }



        private RangeImageStitchResults(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }

        /// <summary>
        /// 拼接后图像
        /// </summary>
        public CogImage16Range OutputStitchImage
        {
            get { return _cogsticthImage16Range; }
            set { _cogsticthImage16Range = value; }
        }


        public string Message
        {
            get { return _msg; }
            set { _msg = value; }
        }





        public object Clone()
        {
            // A shallow copy: the clone and this instance share one image object.
            return new RangeImageStitchResults(this);
        }
    }

}
