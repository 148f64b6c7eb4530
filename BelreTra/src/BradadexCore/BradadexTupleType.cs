namespace BradadexCore
{
	/// <summary>
	/// 元组中数据的基本类型
	/// </summary>
	public enum BradadexTupleType		//torch支持的基本数据类型说明
	{
		/// <summary>
		/// EMPTY is 0x1F, which is STRING|DOUBLE|INTEGER|MIXED|HANDLE, so it cannot be told apart
		/// from a combination of those flags.
		/// </summary>
		EMPTY = 0x1F,  // `     					//最小最大 不支持接口int.MinValue, int.MaxValue | 支持转换类型: 无
		INTEGER = 1,   // `torch.int32/torch.int`	//最小最大 -2147483648, 2147483647 | 支持转换类型: 无
		/// <summary>
		/// LONG is 0x81, which also sets the INTEGER bit, so flag tests against INTEGER match LONG
		/// as well.
		/// </summary>
		LONG = 0x81, // `	torch.int64/torch.long`	//最小最大 -9223372036854775808, 9223372036854775807 | 支持转换类型: 转成doble后可能精度会有损失
		DOUBLE = 2, //`	torch.float64/torch.double`//最小最大 -1.7976931348623157E+308, 1.7976931348623157E+308 | 支持转换类型: 转成int
		STRING = 4,  //	BradadexTupleInternal构造依据	//不定长
		HANDLE = 0x10, //	BradadexTupleInternal构造依据	//不定长
		MIXED = 8//	BradadexTupleInternal构造依据	//不定长
	}
}
