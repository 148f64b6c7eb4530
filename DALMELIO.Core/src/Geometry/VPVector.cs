using System;
using System.Xml.Linq;

using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 二维的向量
    /// </summary>
    public class VPVector : VPGeometry
    {
        /// <summary>
        /// The constants are the attribute names used in XML, which keeps writing and reading on
        /// the same names.
        /// </summary>
        public const string SegX = nameof(X);

        public const string SegY = nameof(Y);

        /// <summary>
        /// 一个满足条件是（0，0）的默认构造函数
        /// </summary>
        public VPVector()
        {
            X = 0;
            Y = 0;
        }

        /// <summary>
        /// 以angle为自变量
        /// </summary>
        /// <param name="angle"></param>
        public VPVector(double angle)
        {
            // The unit x-axis (1,0) is rotated through VPTransform, so the angle is taken in
            // whatever unit and direction VPTransform.Rotate uses. This is not a direct cos/sin of
            // the argument.
            VPTransform q = VPTransform.Identity;
            q.Rotate(angle);
            VPVector p = q.Transform(new VPVector(1, 0));
            X = p.X;
            Y = p.Y;
        }
        /// <summary>
        /// 传入x,和y的构造函数
        /// </summary>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        public VPVector(double x, double y)
        {
            X = x;
            Y = y;
        }

        #region 属性定义

        /// <summary>
        /// X参数
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Y参数
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// 向量相对于X轴正方向的角度（度）
        /// </summary>
        public double Rotation => AngleBetween(new VPVector(1, 0), this);

        #endregion 属性定义

        #region ToString重载

        /// <summary>
        /// 转换为字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString() => string.Format("({0:F3},{1:F3})", X, Y);

        #endregion ToString重载

        #region XML重写

        protected override void DoSerialize(ref XElement xml)
        {
            // The attribute names come from SegX and SegY, which are nameof(X) and nameof(Y).
            // Renaming either property therefore changes the XML format and breaks reading of
            // files already saved.
            xml.SetAttributeValue(SegX, X);
            xml.SetAttributeValue(SegY, Y);
        }

        protected override void DoDeserialize(XElement xml)
        {
            // A missing attribute falls back to 0, so a partial element loads as a vector on an
            // axis instead of failing.
            X = XmlHelper.GetAttributeValue(xml, SegX, 0d);
            Y = XmlHelper.GetAttributeValue(xml, SegY, 0d);
        }

        #endregion XML重写

        #region 笛卡尔转换为极坐标

        /// <summary>
        /// 求得向量的长度
        /// </summary>
        /// <returns></returns>
        public double GetLength() => Math.Sqrt(X * X + Y * Y);

        /// <summary>
        /// This avoids the square root, so it can compare lengths without the cost of Sqrt. Compare
        /// it only with other squared values.
        /// </summary>
        public double GetLengthSquared() => X * X + Y * Y;

        /// <summary>
        /// 单位化（归一化）
        /// </summary>
        public void Normalize()
        {
            double length = GetLength();
            // A zero vector is left unchanged, so the result is not always unit length. Callers
            // that need a direction must check the length themselves. Dividing here would produce
            // NaN components.
            if (length == 0)
            {
                return;
            }

            // Example: (3,4) has length 5 and becomes (0.6,0.8).
            X /= length;
            Y /= length;
        }

        /// <summary>
        /// 向量叉乘
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static double CrossProduct(VPVector vector1, VPVector vector2) => vector1.X * vector2.Y - vector1.Y * vector2.X;

        /// <summary>
        /// 向量夹角
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static double AngleBetween(VPVector vector1, VPVector vector2)
        {
            // This is the same value as CrossProduct and Determinant. Here it is the sine term
            // scaled by both lengths.
            double s = vector1.X * vector2.Y - vector2.X * vector1.Y;
            double c = vector1.X * vector2.X + vector1.Y * vector2.Y;

            // Atan2(cross, dot) gives a signed angle in (-180, 180]: positive when vector2 lies
            // counterclockwise of vector1. Example: (1,0) to (0,1) gives s=1, c=0, so 90; swapping
            // the arguments gives -90. A zero-length input gives Atan2(0,0) = 0 rather than
            // failing.
            double angle = Math.Atan2(s, c);
            return angle * (180 / Math.PI);
        }

        #endregion 笛卡尔转换为极坐标

        #region 向量运算重载

        /// <summary>
        /// 一元运算符  - 向量（求负向量）
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public static VPVector operator -(VPVector vector) => new VPVector(-vector.X, -vector.Y);

        /// <summary>
        /// 求出负向量
        /// </summary>
        public void Negate()
        {
            X = -X;
            Y = -Y;
        }

        /// <summary>
        /// 二元运算符：向量 + 向量（向量加法）
        /// </summary>
        /// <param name="vector1">加数</param>
        /// <param name="vector2">加数</param>
        /// <returns>返回相加得到的结果</returns>
        public static VPVector operator +(VPVector vector1, VPVector vector2) => new VPVector(vector1.X + vector2.X, vector1.Y + vector2.Y);

        /// <summary>
        /// 求出相加后的结果
        /// </summary>
        /// <param name="vector1">加数</param>
        /// <param name="vector2">加数</param>
        /// <returns></returns>
        public static VPVector Add(VPVector vector1, VPVector vector2) => new VPVector(vector1.X + vector2.X, vector1.Y + vector2.Y);

        /// <summary>
        /// 二元运算符   向量 - 向量（向量减法）在向量中满足减法等式（z1=x1-y1,z2=x2-y2）
        /// </summary>
        /// <param name="vector1">被减数</param>
        /// <param name="vector2">减数</param>
        /// <returns>返回相减得到的结果</returns>
        public static VPVector operator -(VPVector vector1, VPVector vector2) => new VPVector(vector1.X - vector2.X, vector1.Y - vector2.Y);

        /// <summary>
        /// 求出的相减结果
        /// </summary>
        /// <param name="vector1">被减数</param>
        /// <param name="vector2">减数</param>
        /// <returns></returns>
        public static VPVector Subtract(VPVector vector1, VPVector vector2) => new VPVector(vector1.X - vector2.X, vector1.Y - vector2.Y);

        /// <summary>
        /// 二元运算符  向量 + 点（向量增加绘制的位置信息）
        /// </summary>
        /// <param name="vector"> 源向量</param>
        /// <param name="point"> 点坐标位置</param>
        /// <returns>运算得到的结果</returns>
        public static VPPoint operator +(VPVector vector, VPPoint point) => new VPPoint(point.X + vector.X, point.Y + vector.Y);

        /// <summary>
        /// 求出结果
        /// </summary>
        /// <param name="vector"> 源向量</param>
        /// <param name="point"> 点坐标位置</param>
        /// <returns></returns>
        public static VPPoint Add(VPVector vector, VPPoint point) => new VPPoint(point.X + vector.X, point.Y + vector.Y);

        /// <summary>
        /// 二元运算符：向量 * 标量（数量乘法）
        /// </summary>
        /// <param name="vector">一个向量</param>
        /// <param name="scalar">标量</param>
        /// <returns></returns>
        public static VPVector operator *(VPVector vector, double scalar) => new VPVector(vector.X * scalar, vector.Y * scalar);

        /// <summary>
        /// 求出结果
        /// </summary>
        /// <param name="vector">一个向量</param>
        /// <param name="scalar">标量</param>
        /// <returns></returns>
        public static VPVector Multiply(VPVector vector, double scalar) => new VPVector(vector.X * scalar, vector.Y * scalar);

        /// <summary>
        /// 二元运算符：标量 * 向量（数量乘法）
        /// </summary>
        /// <param name="scalar">标量</param>
        /// <param name="vector">向量</param>
        /// <returns></returns>
        public static VPVector operator *(double scalar, VPVector vector) => new VPVector(vector.X * scalar, vector.Y * scalar);

        /// <summary>
        /// 求出结果
        /// </summary>
        /// <param name="scalar">标量</param>
        /// <param name="vector">向量</param>
        /// <returns></returns>
        public static VPVector Multiply(double scalar, VPVector vector) => new VPVector(vector.X * scalar, vector.Y * scalar);

        /// <summary>
        /// 二元运算符：向量除标量
        /// </summary>
        /// <param name="vector">一个向量</param>
        /// <param name="scalar">标量</param>
        /// <returns></returns>
        public static VPVector operator /(VPVector vector, double scalar) => vector * (1 / scalar);

        /// <summary>
        /// 求出相除结果
        /// </summary>
        /// <param name="vector">一个向量</param>
        /// <param name="scalar">标量</param>
        /// <returns></returns>
        public static VPVector Divide(VPVector vector, double scalar) => vector * (1 / scalar);

        /// <summary>
        /// 二元运算符：向量 * 向量（向量点积）
        /// </summary>
        /// <param name="vector1">向量1</param>
        /// <param name="vector2">向量2</param>
        /// <returns></returns>
        public static double operator *(VPVector vector1, VPVector vector2) => vector1.X * vector2.X + vector1.Y * vector2.Y;

        /// <summary>
        /// 求出点积结果
        /// </summary>
        /// <param name="vector1">向量1</param>
        /// <param name="vector2">向量2</param>
        /// <returns></returns>
        public static double Multiply(VPVector vector1, VPVector vector2) => vector1.X * vector2.X + vector1.Y * vector2.Y;

        /// <summary>
        /// 叉积
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static double Determinant(VPVector vector1, VPVector vector2) => vector1.X * vector2.Y - vector1.Y * vector2.X;

        #endregion 向量运算重载

        #region 实现父类方法

        /// <summary>
        /// A new instance is returned, so changes to the clone never affect this vector.
        /// </summary>
        protected override VPGeometry DoClone() => new VPVector(X, Y);

        public VPVector Transform(VPTransform transform) => transform.Transform(this);

        /// <summary>
        /// The vector is passed through VPTransform.Transform itself, so any translation is applied
        /// exactly as that method applies it to a vector.
        /// </summary>
        public override VPGeometry TransformAffine(VPTransform transform) => Transform(transform);

        /// <summary>
        /// Both arguments are ignored. The vector is always reset to the unit x-axis (1,0).
        /// </summary>
        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            X = 1;
            Y = 0;
        }

        /// <summary>
        /// A vector has no position, so it returns an empty rectangle rather than a box around its
        /// end point.
        /// </summary>
        public override VPRect GetBoundingBox() => new VPRect();

        public override bool CheckIsValid() => true;

        #endregion 实现父类方法
    }
}
