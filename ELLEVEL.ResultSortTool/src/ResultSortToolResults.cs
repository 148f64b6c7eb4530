/*
 * ResultSortToolResults is the output object that ResultSortPoints.Execute fills: the sorted (X,
 * Y, R) list, four text forms of it, and a message whose empty value marks success. Its properties
 * are plain fields with no change notification. Clone goes through the copy constructor, which
 * assigns each field to a new instance. Tuple is a separate value struct holding X, Y and
 * Rotation.
 */
using System;
using System.Collections.Generic;

namespace ELLEVEL
{
    /// <summary>
    /// Value struct pairing a position with a rotation; the constructor sets all three
    /// auto-properties.
    /// </summary>
    public struct Tuple
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Rotation { get; set; }

        public Tuple(double x, double y, double rotation)
        {
            X = x;
            Y = y;
            Rotation = rotation;
        }
    }

    //CogObjectResults系列接口里最终调用的序列化类
    //这里是继承ICloneable，表示这个序列化类支持复制功能
    [Serializable]
    public class ResultSortToolResults : Cognex.VisionPro.Implementation.CogSerializableObjectBase, ICloneable      
    {      
        //像素单位
        private List<System.Tuple<double, double,double>> _resultPoints;
        /// <summary>
        /// X, Y and R values each joined with ';', plus the combined X,Y,R form; all four are
        /// written by Execute after sorting.
        /// </summary>
        private string _resultPointsStringX;
        private string _resultPointsStringY;
        private string _resultPointsStringR;
        private string _resultPointsString;
        //统计数据
        private string _msg;
        /// <summary>
        /// 无参构造函数
        /// </summary>
        public ResultSortToolResults() : base()
        {         
        }
        /// <summary>
        /// 复杂Clone，结果集各种赋值操作其实是用推理出来的那个强制类型的ICloneable接口调用Clone来实现深拷贝的，所以如果有引用类型的数据成员就得实现Clone重写，有值类型的就不用重写。
        /// </summary>
        /// <param name="other">需要对象</param>
        public ResultSortToolResults(ResultSortToolResults other)
        {
            // Fields are assigned directly, so the copy refers to the same Points list as the
            // source; strings cannot be altered in place.
            _resultPoints = other._resultPoints;
            _resultPointsStringX = other._resultPointsStringX;
            _resultPointsStringY = other._resultPointsStringY;
            _resultPointsStringR = other._resultPointsStringR;
            _resultPointsString = other._resultPointsString;
            _msg = other._msg;
        }
        /// <summary>
        /// 赋值显示函数
        /// </summary>
        /// <param name="resultPoints">坐标集</param>
        /// <param name="resultPointsStringX">实际坐标集X</param>
        /// <param name="resultPointsStringY">实际坐标集Y</param>
        /// <param name="resultPointsStringR">实际坐标集R</param>
        /// <param name="resultPointsString">实际坐标集</param>
        /// <param name="message"></param>
        public ResultSortToolResults(List<System.Tuple<double, double, double>> resultPoints, string resultPointsStringX, string resultPointsStringY, string resultPointsStringR, string resultPointsString, string message)
        {
            // Stores the arguments as given, including the list reference; Execute does not use
            // this constructor and sets the properties one by one instead.
            _resultPoints = resultPoints;
            _resultPointsStringX = resultPointsStringX;
            _resultPointsStringY= resultPointsStringY;
            _resultPointsStringR = resultPointsStringR;
            _resultPointsString = resultPointsString;
            _msg = message;
        }
        /// <summary>
        /// 反序列化构造函数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private ResultSortToolResults(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The setters here and below store values as given, with no validation or change event;
        /// null is accepted.
        /// </summary>
        public List<System.Tuple<double, double, double>> Points
        {
            get
            {
                return _resultPoints;
            }
            set
            {
                _resultPoints = value;
            }
        }

        public string PointsStringX
        {
            get
            {
                return _resultPointsStringX;
            }
            set
            {
                _resultPointsStringX = value;
            }
        }

        public string PointsStringY
        {
            get
            {
                return _resultPointsStringY;
            }
            set
            {
                _resultPointsStringY = value;
            }
        }

        public string PointsStringR
        {
            get
            {
                return _resultPointsStringR;
            }
            set
            {
                _resultPointsStringR = value;
            }
        }

        public string PointsString
        {
            get
            {
                return _resultPointsString;
            }
            set
            {
                _resultPointsString = value;
            }
        }

        /// <summary>
        /// Empty on success, otherwise the reason the run failed; InternalRun compares it with ""
        /// to choose Accept or Error.
        /// </summary>
        public string Message
        {
            get
            {
                return _msg;
            }
            set
            {
                _msg = value;
            }
        }

        /// <summary>
        /// 需要继承ICloneable接口
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {         
            // Because the copy constructor assigns fields directly, the clone shares its Points
            // list with this object.
            return new ResultSortToolResults(this);
        }
    }
}
