/*
 * Stores the training settings for the line search in one native parameter structure and exposes
 * them in three ways. TrainParams copies a whole structure in, the TrainParam_ properties read and
 * write single fields, and DoSerialize and DoDeserialize save each field as an XML attribute under
 * the Seg names above. The two switches are integers in the structure and are shown to callers as
 * booleans. On load, any missing attribute falls back to zero, so a saved element must carry every
 * field for its values to round-trip.
 */
using WelmeFen;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;

namespace DALMELIO.PowerLine
{
    /// <summary>
    /// 直线提取训练参数
    /// </summary>
    public class PowerLineTrainParameter : VPToolParameterBase
    {
        #region 区域相关的参数

        /// <summary>
        /// 搜索窗口的起始X。
        /// </summary>
        public const string SegStartPX = "StartPointX";
        /// <summary>
        /// 搜索窗口的起始Y。
        /// </summary>
        public const string SegStartPY = "StartPointY";
        /// <summary>
        /// 搜索窗口的结束X。
        /// </summary>
        public const string SegEndPX = "EndPointX";
        /// <summary>
        /// 搜索窗口的结束Y。
        /// </summary>
        public const string SegEndPY = "EndPointY";
        /// <summary>
        /// 搜索窗口内部的一组用于搜索边缘的卡尺的数量。
        /// </summary>
        public const string SegCaliperNumber = "CaliperNumber";
        /// <summary>
        /// 在每个搜索卡尺内指定搜索边缘点集的长度。
        /// </summary>
        public const string SegSearchLength = "SearchLength";
        /// <summary>
        /// 指定用于投影数据的卡尺长度。
        /// 如果此参数的值大于1，则该工具会创建许多子卡尺，并把这些子卡尺的数据进行投影，最后用于搜索边缘。
        /// 这样可以有效降低数据噪声影响搜索的结果。
        /// </summary>
        public const string SegProjectionLength = "ProjectionLength";
        /// <summary>
        /// 指定沿着搜索方向的边缘类型。 
        /// </summary>
        public const string SegEdgeTransation = "EdgeTransation";
        /// <summary>
        /// 指定用于数据平滑的平滑窗口的大小。需要是单数。
        /// </summary>
        public const string SegSmoothSize = "SmoothSize";
        /// <summary>
        /// 指定ROI是否自动重定位。如果图像方向发生了变化，ROI也需要根据这个变化而做出相应的调整。
        /// </summary>
        public const string SegAutoRelocate = "AutoRelocate";

        /// <summary>
        /// 指定是否自动调整卡尺参数
        /// </summary>
        public const string SegAutoCaliper = "AutoCaliper";

        #endregion

        /// <summary>
        /// The single copy of the training values. Every property and both serialization methods
        /// read or write its fields.
        /// </summary>
        private WelmeFen.DalreNo_Structure_EasyLine_ModelParam _trainParam;

        public PowerLineTrainParameter()
        {
            _trainParam = new DalreNo_Structure_EasyLine_ModelParam();
        }


        /// <summary>
        /// 搜索直线训练的参数。
        /// </summary>
        public DalreNo_Structure_EasyLine_ModelParam TrainParams
        {
            get { return _trainParam; }
            // The setter copies the listed fields one by one from value into the held structure
            // instead of replacing it. Any field of the structure not named here keeps its
            // previous value.
            set
            {
                _trainParam.RoiStartPoint.X = value.RoiStartPoint.X;
                _trainParam.RoiStartPoint.Y = value.RoiStartPoint.Y;
                _trainParam.RoiEndPoint.X = value.RoiEndPoint.X;
                _trainParam.RoiEndPoint.Y = value.RoiEndPoint.Y;
                _trainParam.CaliperNumber = value.CaliperNumber;
                _trainParam.SearchLength = value.SearchLength;
                _trainParam.ProjectionLength = value.ProjectionLength;
                _trainParam.EdgeTransition = value.EdgeTransition;
                _trainParam.SmoothSize = value.SmoothSize;
                _trainParam.AutoRelocateRoi = value.AutoRelocateRoi;
                _trainParam.AutoCaliperParameters = value.AutoCaliperParameters;
            }
        }
        /// <summary>
        /// 指定沿着搜索方向的边缘类型。 
        /// </summary>
        public DalreNo_Enum_CaliperTool_SingleEdgeTransition TrainParam_EdgeTransation
        {
            get { return _trainParam.EdgeTransition; }
            set { _trainParam.EdgeTransition = value; }
        }
        /// <summary>
        /// 指定ROI是否自动重定位。如果图像方向发生了变化，ROI也需要根据这个变化而做出相应的调整。
        /// </summary>
        public bool TrainParam_AutoRelocate
        {
            // Any nonzero AutoRelocateRoi counts as enabled; for example, a stored 2 reads as
            // true.
            get
            {
                if (_trainParam.AutoRelocateRoi == 0) return false;
                else return true;
            }
            // Writes back only 1 or 0, so a stored 2 that reads as true becomes 1 once it is set
            // again.
            set
            {
                if (value == true) _trainParam.AutoRelocateRoi = 1;
                else _trainParam.AutoRelocateRoi = 0;
            }
        }

        /// <summary>
        /// 指定是否自动调整卡尺参数
        /// </summary>
        public bool TrainParam_AutoCaliper
        {
            // Same rule as AutoRelocate: any nonzero AutoCaliperParameters reads as true.
            get
            {
                if (_trainParam.AutoCaliperParameters == 0) return false;
                else return true;
            }
            // Stores 1 for true and 0 for false.
            set
            {
                if (value == true) _trainParam.AutoCaliperParameters = 1;
                else _trainParam.AutoCaliperParameters = 0;
            }
        }

        /// <summary>
        /// 搜索窗口的起始X。
        /// </summary>
        public float TrainParam_RoiStartX
        {
            // Reaches only the X of the ROI start. The start Y and the end point are set through
            // TrainParams or by deserialization.
            get { return _trainParam.RoiStartPoint.X; }
            set { _trainParam.RoiStartPoint.X = value; }
        }
        /// <summary>
        /// 指定用于数据平滑的平滑窗口的大小。需要是单数。
        /// </summary>
        public int TrainParam_SmoothSize
        {
            get { return _trainParam.SmoothSize; }
            set { _trainParam.SmoothSize = value; }
        }
        #region 序列化与反序列化
        /// <summary>
        /// Every field goes out as an attribute. The two switches are written as their raw
        /// integers, and EdgeTransition as the integer value of its enum, which DoDeserialize casts
        /// back.
        /// </summary>
        protected override void DoSerialize(XElement element)
        {
            element.SetAttributeValue(SegStartPX, _trainParam.RoiStartPoint.X);
            element.SetAttributeValue(SegStartPY, _trainParam.RoiStartPoint.Y);
            element.SetAttributeValue(SegEndPX, _trainParam.RoiEndPoint.X);
            element.SetAttributeValue(SegEndPY, _trainParam.RoiEndPoint.Y);
            element.SetAttributeValue(SegCaliperNumber, _trainParam.CaliperNumber);
            element.SetAttributeValue(SegSearchLength, _trainParam.SearchLength);
            element.SetAttributeValue(SegProjectionLength, _trainParam.ProjectionLength);
            element.SetAttributeValue(SegSmoothSize, _trainParam.SmoothSize);
            element.SetAttributeValue(SegAutoRelocate, _trainParam.AutoRelocateRoi);
            element.SetAttributeValue(SegAutoCaliper, _trainParam.AutoCaliperParameters);
            element.SetAttributeValue(SegEdgeTransation, (int)_trainParam.EdgeTransition);
        }

        /// <summary>
        /// A fresh structure is built before reading, so no field survives from earlier state. Each
        /// missing attribute becomes 0 or 0.0f.
        /// </summary>
        protected override void DoDeserialize(XElement element)
        {
            _trainParam = new DalreNo_Structure_EasyLine_ModelParam();
            _trainParam.RoiStartPoint.X = XmlHelper.GetAttributeValue(element, SegStartPX, 0.0f);
            _trainParam.RoiStartPoint.Y = XmlHelper.GetAttributeValue(element, SegStartPY, 0.0f);
            _trainParam.RoiEndPoint.X = XmlHelper.GetAttributeValue(element, SegEndPX, 0.0f);
            _trainParam.RoiEndPoint.Y = XmlHelper.GetAttributeValue(element, SegEndPY, 0.0f);
            _trainParam.CaliperNumber = XmlHelper.GetAttributeValue(element, SegCaliperNumber, 0);
            _trainParam.SearchLength = XmlHelper.GetAttributeValue(element, SegSearchLength, 0.0f);
            _trainParam.ProjectionLength = XmlHelper.GetAttributeValue(element, SegProjectionLength, 0.0f);
            _trainParam.SmoothSize = XmlHelper.GetAttributeValue(element, SegSmoothSize, 0);
            _trainParam.AutoRelocateRoi = XmlHelper.GetAttributeValue(element, SegAutoRelocate, 0);
            _trainParam.AutoCaliperParameters = XmlHelper.GetAttributeValue(element, SegAutoCaliper, 0);
            // The stored integer is cast straight to the enum. A missing attribute gives the
            // member with value 0, and the cast does not check the range, so any integer in the
            // file becomes an enum value.
            _trainParam.EdgeTransition = (DalreNo_Enum_CaliperTool_SingleEdgeTransition)XmlHelper.GetAttributeValue(element, SegEdgeTransation, 0);
        }
        #endregion
    }
}
