/*
 * A 3D point geometry with X, Y, Z and a display mode that writes itself as XML attributes, clones
 * itself and maps through a 3D transform. Missing attributes read back as zero coordinates and
 * Cross mode.
 */
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Serialization;
using System.Xml.Linq;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 3D 点
    /// </summary>
    public class VPPoint3D : VPGeometry3D
    {
        public VPPoint3D()
        {
            X = 0;
            Y = 0;
            Z = 0;
        }

        public VPPoint3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public virtual double X { get; set; }
        public virtual double Y { get; set; }
        public virtual double Z { get; set; }

        public DALMELIO.Core.Geometry.PointMode Mode { get; set; }
        public const string SegMode = "Mode";
        public const string SegX = "X";
        public const string SegY = "Y";
        public const string SegZ = "Z";

        protected override void DoSerialize(ref XElement xml)
        {
            xml.SetAttributeValue(SegX, X);
            xml.SetAttributeValue(SegY, Y);
            xml.SetAttributeValue(SegZ, Z);
            xml.SetAttributeValue(SegMode, Mode);
        }

        protected override void DoDeserialize(XElement xml)
        {
            X = xml.GetAttributeValue(SegX, 0d);
            Y = xml.GetAttributeValue(SegY, 0d);
            Z = xml.GetAttributeValue(SegZ, 0d);
            Mode = xml.GetAttributeValue(SegMode, DALMELIO.Core.Geometry.PointMode.Cross);
        }

        public override string ToString()
        {
            return $"({X:F3},{Y:F3}),{Z:F3}";
        }

        protected override VPGeometry3D DoClone()
        {
            // Copies the coordinates only, so Mode is left at its default.
            return new VPPoint3D(X, Y, Z);
        }

        public VPPoint3D Transform(VPTransform3D transform)
        {
            // The clone carries only the coordinates, so the transformed coordinates are copied
            // onto it and Mode is restored from this point. The object that transform.Transform
            // returns is read here but is not itself returned.
            VPPoint3D pointR = Clone() as VPPoint3D;
            VPPoint3D point = transform.Transform(this);
            pointR.X = point.X;
            pointR.Y = point.Y;
            pointR.Z = point.Z;
            pointR.Mode = this.Mode;
            return pointR;
        }
    }
}
