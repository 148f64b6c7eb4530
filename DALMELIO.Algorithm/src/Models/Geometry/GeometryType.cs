using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Models.Geometry
{

	/// <summary>
	/// Stored in the XML by name, so renaming a member breaks saved settings.
	/// </summary>
	public enum GeometryType
	{
		//点
		Point,

		//线段
		Segment,
		//直线
		Line,
		//圆
		Circle,
		//椭圆
		Ellipse,
	}

}
