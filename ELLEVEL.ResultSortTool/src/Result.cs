/*
 * ResultSortTool is a VisionPro tool that takes blob, PMAlign or PowerPat match results through
 * its input terminals and hands them to the ResultSortPoints held in Operator, which turns them
 * into a sorted point list. A run goes from InternalRun to Operator.Execute, and the returned
 * ResultSortToolResults is stored in Result, whose Points feed the output terminal. Each setter
 * raises OnChanged with its own bit flag so the framework can tell which property changed. The
 * copy constructor clones each non-null input, the result and the operator through their Clone
 * methods. ResultSortToolException carries the message of any non-VisionPro exception thrown
 * inside Execute, as a CogException.
 */
using Algorithm.License;
using Cognex.VisionPro;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.PMAlign;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ELLEVEL
{
    /// <summary>
    /// 结果排序工具
    /// </summary>
    [Serializable]
    [CogDefaultToolInputTerminal(0, "PMAlignResults", "PMAlignResults")]
    [CogDefaultToolInputTerminal(1, "BlobResults", "BolbResults")]
    [CogDefaultToolInputTerminal(2, "PowerPatResults", "PowerPatResults")]
    [CogDefaultToolOutputTerminal(0, "OutputPoints", "Result.Points")]
    [Editor(typeof(ResultSortToolEditV2), typeof(Control))]
    [DesignerCategory("")]
     public class ResultSortTool : CogToolBase
    {
        //machingtool 识别的对象
        [CogSerializationOptions((CogSerializationOptionsConstants)256)]
        private CogPMAlignResults _PMAlignResults;
        /// <summary>
        /// Blob input, bound to the "BlobResults" terminal through the BolbResults property;
        /// Execute reads it only when Operator.InputType is 0.
        /// </summary>
        private CogBlobResults _BlobResults;
        /// <summary>
        /// PowerPat input; Execute reads it only when Operator.InputType is 2.
        /// </summary>
        private PowerPat_Results _PowerPatResults;

        /// <summary>
        /// Change flags passed to OnChanged by the matching setters; each is a distinct single bit
        /// from 0x40 to 0x1000, so several can be combined in one mask.
        /// </summary>
        public const long SfPMAlignResults = 0x40;
        public const long SfBlobResults = 0x80;
        public const long SfPowerPatResults = 0x100;
        public const long SfResult = 0x200;
        public const long SfOperator = 0x400;
        public const long SfCurrentRunRecordEnable = 0x800;
        public const long SfLastRunRecordEnable = 0x1000;
        // 记录下一个位标志
        protected const long SfNextSf = 0x2000;

        /// <summary>
        /// Starts as an empty result, so Result is non-null before the first run; InternalRun
        /// replaces it with the object Execute returns.
        /// </summary>
        private ResultSortToolResults _Result = new ResultSortToolResults();
        /// <summary>
        /// Holds the sort settings and the sorting logic; a new instance sorts blob input by X,
        /// ascending, as set in the ResultSortPoints constructor.
        /// </summary>
        private ResultSortPoints _operator = new ResultSortPoints();

        #region >ICogObject

        /// <summary>
        /// 构造函数，基本参数初始化
        /// </summary>
        public ResultSortTool()
            : base()
        {
            // Sets the base-class record-enable values that the CurrentRunRecordEnable and
            // LastRunRecordEnable properties cast to their enum types.
            CurrentRecordEnable_ = 3;
            LastRunRecordEnable_ = 1;
        }

        /// <summary>
        /// 拷贝对象的所有参数设置
        /// </summary>
        /// <param name="otherTool">被拷贝的对象</param>
        public ResultSortTool(ResultSortTool otherTool) : base(otherTool)
        {
            // Each field is cloned only when the source holds a value, so a null input stays null
            // in the copy; _Result and _operator keep the fresh instances from their field
            // initializers if the source's are null.
            if(otherTool._PMAlignResults != null) _PMAlignResults = (CogPMAlignResults)((ICloneable)otherTool._PMAlignResults).Clone();
            if(otherTool._BlobResults != null) _BlobResults = (CogBlobResults)((ICloneable)otherTool._BlobResults).Clone();
            if(otherTool._PowerPatResults != null) _PowerPatResults = (PowerPat_Results)((ICloneable)otherTool._PowerPatResults).Clone();
            if (otherTool._Result != null) _Result = (ResultSortToolResults)otherTool._Result.Clone();
            if (otherTool._operator != null) _operator = (ResultSortPoints)otherTool._operator.Clone();
        }

        /// <summary>
        /// 反序列化构造
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private ResultSortTool(System.Runtime.Serialization.SerializationInfo info,
           System.Runtime.Serialization.StreamingContext context)
           : base(info, context)
        {
        }

        /// <summary>
        /// 动态生成对象
        /// </summary>
        /// <returns></returns>
        protected override object Clone()
        {
            // 使用对象的拷贝构造函数
            return new ResultSortTool(this);
        }
        #endregion

        #region >布局方式
        /// <summary>
        /// 运行时时记录布局连接
        /// </summary>
        public CreatResultSortLastRunRecordConstants LastRunRecordEnable
        {
            get
            {
                return (CreatResultSortLastRunRecordConstants)LastRunRecordEnable_;
            }
            set
            {
                // The enum is stored as its integer value, and SfLastRunRecordEnable is raised on
                // every set, with no check for an unchanged value.
                LastRunRecordEnable_ = (int)value;
                base.OnChanged(SfLastRunRecordEnable);
            }
        }

        /// <summary>
        /// VPP编辑时参数布局连接
        /// </summary>
        public CreatResultSortCurrentRunRecordConstants CurrentRunRecordEnable
        {
            get
            {
                return (CreatResultSortCurrentRunRecordConstants)CurrentRecordEnable_;
            }
            set
            {
                // As above, every set raises SfCurrentRunRecordEnable, whether or not the value
                // changed.
                CurrentRecordEnable_ = (int)value;
                base.OnChanged(SfCurrentRunRecordEnable);
            }
        }


        #endregion

        #region >入参           
        public CogBlobResults BolbResults
        {
            get
            {
                return _BlobResults;
            }
            set
            {
                // Assigns and raises SfBlobResults only when the field is null or the new value
                // does not compare equal; setting null over a non-null value still goes through
                // because Equals(null) is false.
                if (_BlobResults == null || !_BlobResults.Equals(value))
                {
                    _BlobResults = value;
                    base.OnChanged(SfBlobResults);
                }
            }
        }
        public CogPMAlignResults PMAlignResults
        {
            get
            {
                return _PMAlignResults;
            }
            set
            {
                // Same change rule as the blob setter, raising SfPMAlignResults.
                if (_PMAlignResults == null || !_PMAlignResults.Equals(value))
                {
                    _PMAlignResults = value;
                    base.OnChanged(SfPMAlignResults);
                }
            }
        }
        public PowerPat_Results PowerPatResults
        {
            get
            {
                return _PowerPatResults;
            }
            set
            {
                // Same change rule, raising SfPowerPatResults.
                if (_PowerPatResults == null || !_PowerPatResults.Equals(value))
                {
                    _PowerPatResults = value;
                    base.OnChanged(SfPowerPatResults);
                }
            }
        }
        #endregion

    #region >出参
        /// <summary>
        /// 工具运行得到的结果集
        /// </summary>
        public ResultSortToolResults Result
        {
            get
            {
                return _Result;
            }
            set
            {
                // InternalRun assigns through this setter, so each new result object raises
                // SfResult before the separate OnChanged call that follows it.
                if (_Result == null || !_Result.Equals(value))
                {
                    _Result = value;
                    base.OnChanged(SfResult);
                }
            }
        }
        /// <summary>
        /// 排序操作参数
        /// </summary>
        public ResultSortPoints Operator
        {
            get
            {
                return _operator;
            }
            set
            {
                // Replacing the operator swaps all sort settings at once and raises SfOperator.
                if (_operator == null || !_operator.Equals(value))
                {
                    _operator = value;
                    base.OnChanged(SfOperator);
                }
            }
        }
        #endregion

        #region >操作记录
        /// <summary>
        /// 编辑时记录布局重现
        /// </summary>
        /// <param name="newRecord"></param>
        /// <param name="mycurrentRecordEnable"></param>
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {

        }
        /// <summary>
        /// 运行时记录布局重现
        /// </summary>
        /// <param name="newRecord"></param>
        /// <param name="lastRunRecordEnable"></param>
        /// <param name="lastRunRecordDiagEnable"></param>
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {

        }
        #endregion

        /// <summary>
        /// 工具处理入口
        /// </summary> 
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            // Execute returns a result on every handled path, including unlicensed, missing and
            // empty input, and throws only when an exception occurs; the run outcome therefore
            // depends on the message alone.
            Result = _operator.Execute(_PMAlignResults,_BlobResults,PowerPatResults);
            OnChanged(2L);
            // The message goes back to the framework through the ref parameter.
            message = Result.Message;
            // An empty message marks success and maps to Accept; any other text, such as the
            // missing-input message, yields Error.
            return Result.Message == "" ? CogToolResultConstants.Accept : CogToolResultConstants.Error;
        }
    }

    /// <summary>
    /// 自定义异常类
    /// </summary>
    internal class ResultSortToolException : CogException
    {
        /// <summary>
        /// Holds the text returned by Message; it stays null when the parameterless constructor is
        /// used.
        /// </summary>
        public string msg;
        /// <summary>
        /// 无参构造
        /// </summary>
        public ResultSortToolException() { }

        /// <summary>
        /// 有参构造
        /// </summary>
        /// <param name="srcMsg"></param>
        public ResultSortToolException(string srcMsg)
        {

            msg = srcMsg;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private ResultSortToolException(System.Runtime.Serialization.SerializationInfo info,
           System.Runtime.Serialization.StreamingContext context)
           : base(info, context)
        {
        }
        /// <summary>
        /// 重写Message
        /// </summary>
        public override string Message
        {
            get
            {
                // Message returns msg instead of the base message, so callers see the text given
                // to the string constructor.
                return msg;
            }
        }
    }

}
