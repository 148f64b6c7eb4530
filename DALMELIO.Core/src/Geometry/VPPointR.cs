/*
 * Extends the 2D point with a rotation angle and a flag for drawing a direction marker.
 * Serialization calls the base first, so X, Y and Mode are written and read before R and
 * ShowDirection. Transform maps the position as a point and the angle as a direction vector.
 * FitToRect replaces the angle with the direction the transform gives the x axis.
 */
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using System.Xml.Linq;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 带旋转角信息的点
    /// </summary>
    public class VPPointR : VPPoint
    {
        public virtual double Rotation { get; set; }

        public bool ShowDirection { get; set; }

        public const string SegRotation = "R";
        public const string SegShowDirection = "ShowDirection";

        public VPPointR()
        {
            Rotation = 0d;
        }

        public VPPointR(double x, double y, double r) : base(x, y)
        {
            Rotation = r;
        }

        protected override void DoSerialize(ref XElement xml)
        {
            base.DoSerialize(ref xml);
            xml.SetAttributeValue(SegRotation, Rotation);
            xml.SetAttributeValue(SegShowDirection, ShowDirection);
        }

        protected override void DoDeserialize(XElement xml)
        {
            base.DoDeserialize(xml);
            Rotation = xml.GetAttributeValue(SegRotation, 0d);
            this.ShowDirection = xml.GetAttributeValue(SegShowDirection, false);
        }

        public override string ToString()
        {
            return $"({X:F3},{Y:F3},{Rotation:F3})";
        }

        protected override VPGeometry DoClone()
        {
            return new VPPointR(X, Y, Rotation) { ShowDirection = this.ShowDirection };
        }

        /// <summary>
        /// Declared with new, so it runs only when called through a VPPointR reference;
        /// TransformAffine routes virtual callers here.
        /// </summary>
        public new VPPointR Transform(VPTransform transform)
        {
            transform.Transform(X, Y, out double x, out double y);
            VPPointR pointR = this.Clone() as VPPointR;//已经做了旋转复制
            pointR.X = x;
            pointR.Y = y;
            // The angle goes through the transform as a direction vector and is read back from the
            // result's Rotation, so only the mapped direction matters, not its length.
            pointR.Rotation = transform.Transform(new VPVector(Rotation)).Rotation;

            return pointR;
        }

        public override VPGeometry TransformAffine(VPTransform transform)
        {
            return this.Transform(transform);
        }

        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            base.FitToRect(rect, transformFormPixel);            
            // The angle of the transformed x axis, because the rectangle itself carries no angle
            // to use.
            Rotation = transformFormPixel.Transform(new VPVector(1, 0)).Rotation;
        }

        public override bool CheckIsValid()
        {
            return !double.IsNaN(Rotation) && base.CheckIsValid();
        }
    }
}
