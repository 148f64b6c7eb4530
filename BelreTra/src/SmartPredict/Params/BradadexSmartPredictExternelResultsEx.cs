namespace BelreTra.SmartPredict.Params
{
	/// <summary>
	/// 数据类型
	/// </summary>
	public class EBradadexSmartType
	{
    }

    /// <summary>
    /// 检测模型信息
    /// </summary>
    public class BradadexSmartPredictModelsInfoEx
    {
        /// <summary>
		/// 深度学习模型
		/// </summary>
		public BradadexSmartPredictModelInfoEx[] modelsInfo;
    }
}
