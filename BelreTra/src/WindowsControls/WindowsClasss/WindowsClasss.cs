using BelreTra.Common.Params;

namespace BelreTra.WindowsControls.WindowsClasss
{
	/// <summary>
	/// 枚举类型，指出用户按下的鼠标键
	/// </summary>
	public enum EMouseButtons
	{
		/// <summary>
		/// 没有按下鼠标按键。
		/// </summary>
		None = 0,
		/// <summary>
		/// 按下了鼠标左键。
		/// </summary>
		Left = 1,
		/// <summary>
		/// 按下了鼠标中键。
		/// </summary>
		Middle = 2,
		/// <summary>
		/// 按下了鼠标右键。
		/// </summary>
		Right = 4
	}

	/// <summary>
	/// 支持的图形类型，均继承于Gt
	/// </summary>
	public enum EBradadexShapeType
	{
		/// <summary>
		/// 全部
		/// </summary>
		e_ALL = (1 << 28),
		/// <summary>
		/// 文字
		/// </summary>
		e_TEXT = (1 << 0),
		/// <summary>
		/// 点
		/// </summary>
		e_POINT = (1 << 1),
		/// <summary>
		/// 线段
		/// </summary>
		e_SEGMENT = (1 << 2),
		/// <summary>
		/// 圆形
		/// </summary>
		e_CIRCLE = (1 << 3),
		/// <summary>
		/// 椭圆形
		/// </summary>
		e_ELLIPSE = (1 << 4),
		/// <summary>
		/// 矩形
		/// </summary>
		e_RECTANGLE = (1 << 5),
		/// <summary>
		/// 箭头
		/// </summary>
		e_ARROW = (1 << 6),
		/// <summary>
		/// 圆弧扇形
		/// </summary>
		e_ARC = (1 << 11),
		/// <summary>
		/// 区域
		/// </summary>
		e_REGION = (1 << 8),
		/// <summary>
		/// 轮廓
		/// </summary>
		e_CONTOUR = (1 << 9),
		/// <summary>
		/// 十字符号
		/// </summary>
		e_CROSS = (1 << 12),
		/// <summary>
		/// 多边形
		/// </summary>
		e_POLYGON = (1 << 13)
	}
	/// <summary>
	/// 图像像素信息
	/// </summary>
	public struct BradadexImagePixelInfo
	{

		/// <summary>
		/// Nonzero means valid, and color and gray should only be read when colorValid is set.
		/// </summary>
		public byte posValid;    // 点是否有效
		public byte colorValid;  // 颜色是否有效
		public BradadexPoint pos;    // 点坐标
		public uint color;  // 颜色
		public byte gray;   // 灰度
	}


	public struct BradadexImageSize
	{
		public int width;
		public int height;
	}

	public struct BradadexMouseEventArgsInfo
	{
		public EMouseButtons button;
		public int clicks;
		public double x;
		/// <summary>
		/// x and y are in window coordinates and must be converted to image coordinates before use.
		/// </summary>
		public double y;//自定义[现在是wpf坐标，需要转成Image坐标再显示有意义]
		/// <summary>
		/// Wheel step, and it is only meaningful for wheel events.
		/// </summary>
		public int delta;
		public int state;
	}

	public struct BradadexCurrentMouseInfo
	{
		public BradadexPoint point;
		public float scale;
		public BradadexImageSize imgSize;
	}
}
