using DALMELIO.Core.Geometry;
using Xunit;

namespace DALMELIO.Core.Tests
{
    public class TransformTests
    {
        private const int Digits = 9;

        private static VPTransform Rigid(double angle, double dx, double dy)
        {
            var t = VPTransform.Identity;
            t.Rotate(angle);
            t.Translate(dx, dy);
            return t;
        }

        [Fact]
        public void PointMappedThroughComposedTransformComesBackThroughItsInverse()
        {
            var first = Rigid(30, 10, -5);
            var second = VPTransform.Identity;
            second.SetMatrixByComponents(3, 4, 2, 0.5, 15, 25);
            var composed = first * second;

            var mapped = new VPPoint(7, 11).Transform(composed);
            // Composition applies the left transform first.
            var stepwise = new VPPoint(7, 11).Transform(first).Transform(second);
            Assert.Equal(stepwise.X, mapped.X, Digits);
            Assert.Equal(stepwise.Y, mapped.Y, Digits);

            var inverse = composed.Clone();
            inverse.Invert();
            var back = mapped.Transform(inverse);
            Assert.Equal(7, back.X, Digits);
            Assert.Equal(11, back.Y, Digits);
        }

        [Fact]
        public void RigidTransformKeepsSizesAndTurnsAngles()
        {
            var t = Rigid(40, 100, 50);

            var circle = new VPCircle(10, 20, 6).Transform(t);
            Assert.Equal(6, circle.Radius, Digits);
            t.Transform(10, 20, out double cx, out double cy);
            Assert.Equal(cx, circle.CenterX, Digits);
            Assert.Equal(cy, circle.CenterY, Digits);

            var rect = new VPRectAffine(0, 0, 30, 12, 10).Transform(t);
            Assert.Equal(30, rect.Width, Digits);
            Assert.Equal(12, rect.Height, Digits);
            Assert.Equal(50, rect.Rotation, Digits);
            Assert.Equal(0, rect.Skew, Digits);
        }

        [Fact]
        public void ComponentsReadBackAndVectorsIgnoreTranslation()
        {
            var t = VPTransform.Identity;
            t.SetMatrixByComponents(5, 6, 2, 3, 30, 45);
            Assert.Equal(2, t.ScaleX, Digits);
            Assert.Equal(3, t.ScaleY, Digits);
            Assert.Equal(30, t.RotationX, Digits);
            Assert.Equal(45, t.RotationY, Digits);
            Assert.Equal(5, t.OffsetX, Digits);

            var v = t.Transform(new VPVector(1, 0));
            Assert.Equal(2, v.GetLength(), Digits);
            Assert.Equal(30, v.Rotation, Digits);

            var copy = new VPTransform();
            copy.Parse(t.ToArray());
            Assert.Equal(t.ToArray(), copy.ToArray());
        }

        [Fact]
        public void SingularTransformCannotBeInverted()
        {
            var t = VPTransform.Identity;
            t.SetMatrixByComponents(0, 0, 0, 1, 0, 0);
            Assert.Throws<System.InvalidOperationException>(() => t.Invert());
        }

        [Fact]
        public void Transform3DComposesAndInverts()
        {
            var scale = new VPTransform3D(2, 0, 0, 0, 0, 3, 0, 0, 0, 0, 4, 0, 1, 2, 3, 1);
            var shift = VPTransform3D.Identity;
            shift.Translate(new VPVector3D(-5, 5, 10));
            var composed = scale * shift;

            var p = composed.Transform(new VPPoint3D(1, 1, 1));
            Assert.Equal(2 + 1 - 5, p.X, Digits);
            Assert.Equal(3 + 2 + 5, p.Y, Digits);
            Assert.Equal(4 + 3 + 10, p.Z, Digits);
            // A vector is scaled but not moved.
            Assert.Equal(4, composed.Transform(new VPVector3D(0, 0, 1)).Z, Digits);

            var inverse = composed.Clone();
            inverse.Invert();
            var back = inverse.Transform(p);
            Assert.Equal(1, back.X, Digits);
            Assert.Equal(1, back.Y, Digits);
            Assert.Equal(1, back.Z, Digits);

            var copy = VPTransform3D.Identity;
            copy.Deserialize(composed.Serialize());
            Assert.Equal(composed.ToArray(), copy.ToArray());
        }
    }
}
