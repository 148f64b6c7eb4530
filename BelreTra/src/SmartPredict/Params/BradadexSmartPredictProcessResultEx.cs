using BelreTra.Common.Params;
using System.Collections.Generic;

namespace BelreTra.SmartPredict.Params
{
	/// <summary>
	/// smartPredictApi处理返回结果
	/// </summary>
	public class BradadexSmartPredictProcessResultEx
	{
		/// <summary>
		/// 目标数目
		/// </summary>
		public int numObject = 0;

		/// <summary>
		/// 目标属性集
		/// </summary>
		public List<BradadexSmartPredictObjProperty> ObjPropertyS;

		/// <summary>
		/// 输出对象索引分割图
		/// </summary>
		public BradadexImage pIndexImg = null;

        /// <summary>
        /// 结果类型
        /// </summary>
        public EBradadexSmartPredictResultType resultType;
	}
}
