using System;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis
{
    /// <summary>
    /// 测量数据结构
    /// 涉及此结构在指令间传递的指令，需要格外注意属性和所派生的基类
    /// ResultDataSystemBase的实现
    /// 
    /// </summary>
    [Serializable]
    public class FAIData
    {
        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 数据名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Decides whether measured and standard values keep their numeric CustomValue when read
        /// from XML.
        /// </summary>
        public bool IsNumber { get; set; }
        /// <summary>
        /// 是否启动公差判断
        /// </summary>
        public bool EnabledForJudgement { get; set; }

        /// <summary>
        /// 输出实例实测值
        /// </summary>
        public object MeasuredValue_o { get; set; }
        /// <summary>
        /// 输出实例基准值
        /// </summary>
        public object StandardValue_o { get; set; }
        /// <summary>
        /// 输出实例上公差
        /// </summary>
        public object UpperToleranceValue_o { get; set; }
        /// <summary>
        /// 输出实例下公差
        /// </summary>
        public object DownToleranceValue_o { get; set; }
        /// <summary>
        /// 判定结果
        /// </summary>
        public bool JudgementResult { get; set; }
        /// <summary>
        /// 判定结果（文本：OK NG N/A）
        /// </summary>
        public string JudgementResultStr { get; set; }
        /// <summary>
        /// 差值
        /// Measured_o-Standard_o
        /// </summary>
        public double DiffrenceValue { get; set; }
        /// <summary>
        /// 计算值
        /// </summary>
        public object CaculatedValue { get; set; }
    }
}
