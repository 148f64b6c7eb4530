/*
 * ResultSortPoints holds the sort settings (input kind, X or Y as the primary key, ascending or
 * descending) and sorts in Execute. Execute first checks a license feature, then reads X, Y and
 * angle from the selected input into a list of triples, orders the list with a weighted
 * comparison, and fills a ResultSortToolResults with the list and four joined strings. Problems
 * the caller must react to are reported through Message rather than exceptions, and an empty
 * Message means success. Setters raise their change flag only when the value changes, and Clone
 * copies the three settings into a new instance.
 */
using Algorithm.License;
using Cognex.VisionPro;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.PMAlign;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Security.Policy;

namespace ELLEVEL
{
    //CogObjectResults系列接口里最终调用的序列化类
    //这里是继承ICloneable，表示这个序列化类支持复制功能
    [Serializable]
    public class ResultSortPoints : Cognex.VisionPro.Implementation.CogSerializableChangedEventBase, ICloneable
    {
        /// <summary>
        /// 这里是定义的输入连边类型
        /// </summary>
        private int _InputType;

        /// <summary>
        /// 这里是定义的输入连边类型
        /// </summary>
        public const long SfInputType = 0x1;


        /// <summary>
        /// 是否按X排序
        /// </summary>
        private bool _IsSortX;

        /// <summary>
        /// 这里是Operator相关的定义及初始化
        /// 鉴权功能开关  模块号581
        /// </summary>
        private int FeatureCode = 581;

        /// <summary>
        /// 鉴权服务
        /// </summary>
        LicenseService LicenseManager = LicenseService.Instance;

        /// <summary>
        /// 是否按X排序
        /// </summary>
        public const long SfIsSortX = 0x2;

        /// <summary>
        /// 是否升序
        /// </summary>
        private bool _IsAscending;

        /// <summary>
        /// 是否升序
        /// </summary>
        public const long SfIsAscending = 0x4;

        // 记录下一个位标志
        protected const long SfNextSf = 0x8;



        /// <summary>
        /// 无参构造数，初始化对象的基本信息
        /// </summary>
        public ResultSortPoints()
            : base()
        {
            // Defaults: blob input, X as the primary key, ascending order.
            _InputType = 0;
            _IsSortX = true;
            _IsAscending = true;
        }

        /// <summary>
        /// 拷贝构造函数，为了实现深拷贝
        /// </summary>
        /// <param name="other"></param>
        public ResultSortPoints(ResultSortPoints other)
        {
            // Only the three settings are copied; FeatureCode and the license service come from
            // the field initializers.
            _InputType = other._InputType;
            _IsSortX = other._IsSortX;
            _IsAscending = other._IsAscending;
        }

        /// <summary>
        /// 反序列化构造
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private ResultSortPoints(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// 输入类型：0 Blob，1 PMAlign，2 PowerPat
        /// </summary>
        public int InputType
        {
            get
            {
                return _InputType;
            }
            set
            {
                // Any int is accepted; a value other than 0, 1 or 2 matches no case in Execute,
                // leaves the list empty and ends with the empty-input message.
                if (!_InputType.Equals(value))
                {
                    _InputType = value;
                    OnChanged(SfInputType);
                }
            }
        }

        /// <summary>
        /// 是否以X为主排序
        /// </summary>
        public bool IsSortX
        {
            get
            {
                return _IsSortX;
            }
            set
            {
                // The flag is raised only on a real change, unlike the record-enable setters of
                // the tool.
                if (!_IsSortX.Equals(value))
                {
                    _IsSortX = value;
                    OnChanged(SfIsSortX);
                }
            }
        }

        /// <summary>
        /// 是否升序排列
        /// </summary>
        public bool IsAscending
        {
            get
            {
                return _IsAscending;
            }
            set
            {
                // Same change rule, raising SfIsAscending.
                if (!_IsAscending.Equals(value))
                {
                    _IsAscending = value;
                    OnChanged(SfIsAscending);
                }
            }
        }



        /// <summary>
        /// 工具类深拷贝
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new ResultSortPoints(this);
        }

        /// <summary>
        /// 核心处理逻辑
        /// </summary>
        /// <param name="PMAlignResults">输入项PMAlign结果集</param>
        /// <param name="BlobResults">输入项blob结果集</param>
        public ResultSortToolResults Execute(CogPMAlignResults PMAlignResults, CogBlobResults BlobResults,PowerPat_Results powerPatResults)
        {
            ResultSortToolResults result = new ResultSortToolResults();
           
            List<System.Tuple<double, double, double>> resultPoints = new List<System.Tuple<double, double, double>>();
            // Checked before any input is read; unless GetFeatureData for FeatureCode returns
            // exactly 1, the method returns with only the not-authorized message set, leaving
            // Points and all strings null.
            if (1 != LicenseManager.GetFeatureData(FeatureCode))
            {
                string msg;
                msg = "此功能未授权";
                result.Message = msg;
                return result;
            }
            try
            {
                // Rejects the call only when all three inputs are null; if some input is present
                // but the one chosen by InputType is null, the matching case reports it instead.
                if ((PMAlignResults == null) && (BlobResults == null)&&(powerPatResults==null))
                {
                    
                    result.Message = "请正确配置输入项";
                    return result;
                }

                switch (InputType)
                {
                    //CogBlopResults
                    case 0:
                        if (BlobResults != null)
                        {
                            for (int i = 0; i < BlobResults.GetBlobs().Count; i++)
                            {
                                // Each blob gives its centre of mass as X and Y and its Angle as
                                // R; GetBlobs() is called again on each access.
                                resultPoints.Add(new System.Tuple<double, double, double>(BlobResults.GetBlobs()[i].CenterOfMassX, BlobResults.GetBlobs()[i].CenterOfMassY, BlobResults.GetBlobs()[i].Angle));
                            }
                        }
                        else
                        {
                            result.Message = "Blob数据为空";
                            return result;
                        }                          
                        break;
                    //CogPMAlignResults
                    case 1:
                        if (PMAlignResults != null)
                        {
                            for (int i = 0; i < PMAlignResults.Count; i++)
                            {
                                // Each match gives its pose translation as X and Y and its
                                // Rotation as R.
                                resultPoints.Add(new System.Tuple<double, double, double>(PMAlignResults[i].GetPose().TranslationX, PMAlignResults[i].GetPose().TranslationY, PMAlignResults[i].GetPose().Rotation));
                            }
                        }
                        else
                        {
                            result.Message = "PMAlign数据为空";
                            return result;
                        }                                                   
                        break;
                    case 2:
                        if (powerPatResults != null)
                        {
                            // The count is read from Items while elements are read through the
                            // results indexer; each gives PointX, PointY and PointRad.
                            for (int i = 0; i < powerPatResults.Items.Count; i++)
                            {
                                resultPoints.Add(new System.Tuple<double, double, double>(powerPatResults[i].PointX, powerPatResults[i].PointY, powerPatResults[i].PointRad));
                            }
                        }
                        else
                        {
                            result.Message = "PowerPat数据为空";
                            return result;
                        }
                        break;
                }
                // A selected input with zero entries reaches the else branch and returns the
                // empty-input message with Points left null.
                if (resultPoints != null && resultPoints.Count > 0)
                {
                    if (IsSortX && IsAscending)
                    {
                        // Double.CompareTo yields -1, 0 or 1 here, so doubling the X term lets it
                        // outweigh the Y term and Y only breaks ties on X. Example: a=(1,5),
                        // b=(2,0): X gives -1*2=-2, Y gives +1, sum -1, so a comes first despite
                        // its larger Y.
                        resultPoints.Sort((x, y) => x.Item1.CompareTo(y.Item1) * 2 + x.Item2.CompareTo(y.Item2));
                    }
                    else if (!IsSortX && IsAscending)
                    {
                        // Same scheme with the weight moved to Y, so Y is the primary key and X
                        // breaks ties.
                        resultPoints.Sort((x, y) => x.Item1.CompareTo(y.Item1) + x.Item2.CompareTo(y.Item2) * 2);
                    }
                    else if (IsSortX && !IsAscending)
                    {
                        // Negating the whole sum reverses the order: for a=(1,5), b=(2,0) the
                        // result becomes +1, so b comes first, and ties on X are ordered by
                        // descending Y.
                        resultPoints.Sort((x, y) => -(x.Item1.CompareTo(y.Item1) * 2 + x.Item2.CompareTo(y.Item2)));
                    }
                    else
                    {
                        // Descending order with Y as the primary key.
                        resultPoints.Sort((x, y) => -(x.Item1.CompareTo(y.Item1) + x.Item2.CompareTo(y.Item2) * 2));
                    }
                   
                    // Points holds the same list instance that was just sorted, not a copy.
                    result.Points = resultPoints;

                    // x, y and w collect X, Y and R separated by ';'; z collects each point as
                    // X,Y,R with points separated by ';'. For (1.5,2,0) and (3,4,0.5), with a
                    // current culture that uses a dot, PointsStringX becomes "1.5;3" and
                    // PointsString "1.5,2,0;3,4,0.5" once the trailing separator is cut.
                    string x = "";
                    string y = "";
                    string w = "";
                    string z = "";
                    foreach (System.Tuple<double, double, double> item in resultPoints)
                    {
                        x = x + item.Item1.ToString() + ";";
                        y = y + item.Item2.ToString() + ";";
                        w = w + item.Item3.ToString() + ";";
                        z = z + item.Item1.ToString(CultureInfo.InvariantCulture) + ",";
                        z = z + item.Item2.ToString(CultureInfo.InvariantCulture) + ",";
                        z = z + item.Item3.ToString(CultureInfo.InvariantCulture) + ";";
                    }

                    // Each string ends with one separator, which is removed here. This is safe
                    // because the count check guarantees at least one point. ToString uses the
                    // current culture for X, Y and R; the combined string uses the invariant
                    // culture, so its decimal marks cannot collide with the comma separator.
                    result.PointsStringX = x.Substring(0, x.Length - 1);
                    result.PointsStringY = y.Substring(0, y.Length - 1);
                    result.PointsStringR = w.Substring(0, w.Length - 1);
                    result.PointsString = z.Substring(0, z.Length - 1);
                    // The empty message is the success signal that InternalRun maps to Accept.
                    result.Message = "";

                }
                else
                {
                    result.Message = "输入数据为空";
                }
                return result;
            }
            catch (Cognex.VisionPro.Exceptions.CogException ex)
            {
                // CogException and its subclasses are passed on to the caller without wrapping.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other exception becomes a ResultSortToolException, itself a CogException,
                // keeping only the original message text.
                throw new ResultSortToolException(ex.Message);
            }
        }
    }
}
