using BelreTra.Common.Params;
using System.Runtime.InteropServices;

namespace BelreTra.SmartPredict.Params
{
	/// <summary>
	/// smartPredictApi处理输入参数
	/// </summary>
	public class BradadexSmartPredictProcessParamEx
	{
		/// <summary>
		/// 输入图像
		/// </summary>
		public BradadexImage img = null;

        /// <summary>
        /// 输入图像流程图link的层名(可以是多条)
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public BradadexSmartPredictGraphBase[] pGraph;

		/// <summary>
		/// 输入掩膜ROI
		/// </summary>
		public BradadexMaskRoiEx maskRoi;

		/// <summary>
		/// 保留30个整数
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
		public int[] reserved;
	}
}
