/*
 * Holds the output of a checkerboard calibration: two 3x3 transforms, the source and corrected
 * images, the RMS error, a few settings echoed back, and three point lists.
 * CheckerBoardTool.Calibrate fills it from native results. DoSerialize and DoDeserialize store it
 * as XML on top of the base result fields. The matrices go through SaveTransformArray and
 * LoadTransformArray, which map the nine cells to named attributes. Transform_Img2Calibed is not
 * stored itself but rebuilt from its array on load.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool.Calibration
{
    /// <summary>
    /// 标定结果
    /// </summary>
    public class CheckerBoardResult : VPToolResultOutputBase
    {
        /// <summary>
        /// Names of attributes and child elements in the XML form of the result.
        /// </summary>
        private const string SegTransformImg2CalibedArray = "TransformImg2CalibedArray";
        private const string SegTransformSrc2DstArray = "TransformSrc2DstArray";
        private const string SegCalibedImg = "CalibedImg";
        private const string SegSrcImg = "SrcImg";
        private const string SegRMS = "RMS";
        private const string SegCodeSkipInBoard = "CodeSkipInBoard";
        private const string SegPointDist = "PointDist";
        private const string SegMapType = "MapType";
        private const string SegImgPoints = "ImgPoints";
        private const string SegBoardPoints = "BoardPoints";
        private const string SegCorrectedImagePoints = "CorrectedImagePoints";
        private const string SegTransformImg2Calibed = "TransformImg2Calibed";
        /// <summary>
        /// 去畸变（仿射）变换的实现
        /// </summary>
        public double[,] Transform_Img2Calibed_Array { get; set; } = new double[3, 3];

        /// <summary>
        /// 去畸变（透视）变换的实现
        /// </summary>
        public VPTransform Transform_Img2Calibed { get; set; }

        /// <summary>
        /// 图像坐标系到DMC标定平面的投影变换
        /// </summary>
        public double[,] Transform_Src2Dst_Array { get; set; } = new double[3, 3];

        /// <summary>
        /// 校正完成的图像
        /// </summary>
        public IVPImage CalibedImg { get; set; }

        /// <summary>
        /// 标定使用的输入图像
        /// </summary>
        public IVPImage SrcImg { get; set; }

        /// <summary>
        /// Filled from the native result's Rms field in Calibrate and stored as an attribute.
        /// </summary>
        public double RMS { get; set; }

        public int CodeSkipInBoard { get; set; } = 10;

        public double PointDist { get; set; } = 1;

        /// <summary>
        /// Starts as Perspective, but DoDeserialize falls back to Affine when the attribute is
        /// missing.
        /// </summary>
        public CheckerBoardMapType MapType { get; set; } = CheckerBoardMapType.Perspective;

        /// <summary>
        /// 用于标定的图像中的特征点
        /// </summary>
        public List<VPPoint> ImgPoints { get; set; } = new List<VPPoint>();

        /// <summary>
        /// 标定板中对应的特征点
        /// </summary>
        public List<VPPoint> BoardPoints { get; set; } = new List<VPPoint>();

        /// <summary>
        /// 校正后的图像中的特征点
        /// </summary>
        public List<VPPoint> CorrectedImagePoints { get; set; } = new List<VPPoint>();

        /// <summary>
        /// The point lists are not cleared here, so reading into an instance that already holds
        /// points appends to them. The ImgPoints, BoardPoints and CorrectedImagePoints elements
        /// must all exist, because Elements() is called on them without a null check.
        /// </summary>
        protected override void DoDeserialize(XElement element)
        {
            base.DoDeserialize(element);
            this.RMS = XmlHelper.GetAttributeValue<double>(element, SegRMS, 0);
            this.CodeSkipInBoard = XmlHelper.GetAttributeValue<int>(element, SegCodeSkipInBoard, 0);
            this.PointDist = XmlHelper.GetAttributeValue<double>(element, SegPointDist, 0);
            this.MapType = XmlHelper.GetAttributeValue<CheckerBoardMapType>(element, SegMapType, CheckerBoardMapType.Affine);
            // The array is filled in place, so it must already be 3x3, as the property initializer
            // or Calibrate leaves it.
            this.LoadTransformArray(element.Element(SegTransformImg2CalibedArray), this.Transform_Img2Calibed_Array);
            // Rebuilds the affine transform from the top two rows, choosing the same cells
            // Calibrate uses: [0,0], [0,1], [1,0] and [1,1] for the linear part and [0,2], [1,2]
            // for the translation. The bottom row does not affect it.
            this.Transform_Img2Calibed = new VPTransform(this.Transform_Img2Calibed_Array[0, 0], this.Transform_Img2Calibed_Array[0, 1], this.Transform_Img2Calibed_Array[1, 0], this.Transform_Img2Calibed_Array[1, 1], this.Transform_Img2Calibed_Array[0, 2], this.Transform_Img2Calibed_Array[1, 2]);
            this.LoadTransformArray(element.Element(SegTransformSrc2DstArray), this.Transform_Src2Dst_Array);
            // Both images are optional. Each is stored inside a wrapper element, and that
            // wrapper's child named Image is passed to VPImage.Create.
            if (element.Element(SegCalibedImg) != null)
            {
                this.CalibedImg = VPImage.Create(element.Element(SegCalibedImg).Element("Image"));
            }
            if (element.Element(SegSrcImg) != null)
            {
                this.SrcImg = VPImage.Create(element.Element(SegSrcImg).Element("Image"));
            }
            foreach (var point in element.Element(SegImgPoints).Elements())
            {
                VPPoint vpPoint = new VPPoint();
                vpPoint.Deserialize(point);
                this.ImgPoints.Add(vpPoint);
            }
            foreach (var point in element.Element(SegBoardPoints).Elements())
            {
                VPPoint vpPoint = new VPPoint();
                vpPoint.Deserialize(point);
                this.BoardPoints.Add(vpPoint);
            }
            foreach (var point in element.Element(SegCorrectedImagePoints).Elements())
            {
                VPPoint vpPoint = new VPPoint();
                vpPoint.Deserialize(point);
                this.CorrectedImagePoints.Add(vpPoint);
            }
        }

        protected override void DoSerialize(XElement element)
        {
            // Writes the base fields first, then the point lists, the two matrices and any images,
            // and the scalar attributes last. DoDeserialize looks everything up by name, so this
            // order does not matter for reading.
            base.DoSerialize(element);
            var imgPointEle = new XElement(SegImgPoints);
            foreach (var point in this.ImgPoints)
            {
                imgPointEle.Add(point.Serialize());
            }
            element.Add(imgPointEle);
            var boardPointEle = new XElement(SegBoardPoints);
            foreach (var point in this.BoardPoints)
            {
                boardPointEle.Add(point.Serialize());
            }
            element.Add(boardPointEle);
            var correctedImagePointEle = new XElement(SegCorrectedImagePoints);
            foreach (var point in this.CorrectedImagePoints)
            {
                correctedImagePointEle.Add(point.Serialize());
            }
            element.Add(correctedImagePointEle);
            var transformImg2CalbedArrayEle = new XElement(SegTransformImg2CalibedArray);
            this.SaveTransformArray(transformImg2CalbedArrayEle, this.Transform_Img2Calibed_Array);
            element.Add(transformImg2CalbedArrayEle);
            var transSrc2DstArrayEle = new XElement(SegTransformSrc2DstArray);
            this.SaveTransformArray(transSrc2DstArrayEle, this.Transform_Src2Dst_Array);
            element.Add(transSrc2DstArrayEle);
            // A null image writes no wrapper element, and DoDeserialize then leaves that property
            // unset.
            if (this.CalibedImg != null)
            {
                var imgEle = new XElement(SegCalibedImg);
                element.Add(imgEle);
                imgEle.Add(this.CalibedImg.Serialize());
            }
            if (this.SrcImg != null)
            {
                var imgEle = new XElement(SegSrcImg);
                element.Add(imgEle);
                imgEle.Add(this.SrcImg.Serialize());
            }
            element.SetAttributeValue(SegRMS, this.RMS);
            element.SetAttributeValue(SegCodeSkipInBoard, this.CodeSkipInBoard);
            element.SetAttributeValue(SegPointDist, this.PointDist);
            element.SetAttributeValue(SegMapType, this.MapType);
        }

        /// <summary>
        /// Writes the nine cells as attributes: the first row as R00, R01, Tx, the second as R10,
        /// R11, Ty and the third as Px, Py, Pz. An array whose total length is not nine writes
        /// nothing, so the element is added without attributes.
        /// </summary>
        private void SaveTransformArray(XElement ele, double[,] arr)
        {
            if (arr.Length != 9)
                return;
            ele.SetAttributeValue("R00", arr[0, 0]);
            ele.SetAttributeValue("R01", arr[0, 1]);
            ele.SetAttributeValue("Tx", arr[0, 2]);
            ele.SetAttributeValue("R10", arr[1, 0]);
            ele.SetAttributeValue("R11", arr[1, 1]);
            ele.SetAttributeValue("Ty", arr[1, 2]);
            ele.SetAttributeValue("Px", arr[2, 0]);
            ele.SetAttributeValue("Py", arr[2, 1]);
            ele.SetAttributeValue("Pz", arr[2, 2]);
        }
        /// <summary>
        /// Reverses SaveTransformArray by attribute name and gives 0 for any cell whose attribute
        /// is missing. The target array must allow indices up to [2,2].
        /// </summary>
        private void LoadTransformArray(XElement ele, double[,] arr)
        {
            arr[0, 0] = XmlHelper.GetAttributeValue<double>(ele, "R00", 0);
            arr[0, 1] = XmlHelper.GetAttributeValue<double>(ele, "R01", 0);
            arr[0, 2] = XmlHelper.GetAttributeValue<double>(ele, "Tx", 0);
            arr[1, 0] = XmlHelper.GetAttributeValue<double>(ele, "R10", 0);
            arr[1, 1] = XmlHelper.GetAttributeValue<double>(ele, "R11", 0);
            arr[1, 2] = XmlHelper.GetAttributeValue<double>(ele, "Ty", 0);
            arr[2, 0] = XmlHelper.GetAttributeValue<double>(ele, "Px", 0);
            arr[2, 1] = XmlHelper.GetAttributeValue<double>(ele, "Py", 0);
            arr[2, 2] = XmlHelper.GetAttributeValue<double>(ele, "Pz", 0);
        }
    }
}
