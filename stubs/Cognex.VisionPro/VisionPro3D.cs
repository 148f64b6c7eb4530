// Stand-in for the outside vision library (Cognex.VisionPro3D): 3D vectors, matrices, linear
// transforms and planes holding their values, written from their callers.
using System;
using System.Collections.Generic;
using Cognex.VisionPro.Exceptions;

namespace Cognex.VisionPro3D
{
    /// <summary>A transform between 3D spaces.</summary>
    public interface ICog3DTransform
    {
        ICog3DTransform CopyBase();
    }

    [Serializable]
    public class Cog3DVect3
    {
        public Cog3DVect3()
        {
        }

        public Cog3DVect3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public double Norm() => Math.Sqrt(X * X + Y * Y + Z * Z);

        public double ComputeDotProduct(Cog3DVect3 other) => X * other.X + Y * other.Y + Z * other.Z;
    }

    /// <summary>A 3x3 matrix given row after row.</summary>
    [Serializable]
    public class Cog3DMatrix3x3
    {
        private readonly double[,] _m = new double[3, 3];

        public Cog3DMatrix3x3() : this(1, 0, 0, 0, 1, 0, 0, 0, 1)
        {
        }

        public Cog3DMatrix3x3(double m00, double m01, double m02, double m10, double m11, double m12, double m20, double m21, double m22)
        {
            _m[0, 0] = m00; _m[0, 1] = m01; _m[0, 2] = m02;
            _m[1, 0] = m10; _m[1, 1] = m11; _m[1, 2] = m12;
            _m[2, 0] = m20; _m[2, 1] = m21; _m[2, 2] = m22;
        }

        public double GetElement(int row, int column) => _m[row, column];

        public double Determinant =>
            _m[0, 0] * (_m[1, 1] * _m[2, 2] - _m[1, 2] * _m[2, 1])
            - _m[0, 1] * (_m[1, 0] * _m[2, 2] - _m[1, 2] * _m[2, 0])
            + _m[0, 2] * (_m[1, 0] * _m[2, 1] - _m[1, 1] * _m[2, 0]);

        /// <summary>Lengths of the three columns: the scale along each axis.</summary>
        public double ScaleX => Column(0);
        public double ScaleY => Column(1);
        public double ScaleZ => Column(2);

        private double Column(int c) => Math.Sqrt(_m[0, c] * _m[0, c] + _m[1, c] * _m[1, c] + _m[2, c] * _m[2, c]);

        internal Cog3DMatrix3x3 Times(Cog3DMatrix3x3 o)
        {
            var r = new double[3, 3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    r[i, j] = _m[i, 0] * o._m[0, j] + _m[i, 1] * o._m[1, j] + _m[i, 2] * o._m[2, j];
            return new Cog3DMatrix3x3(r[0, 0], r[0, 1], r[0, 2], r[1, 0], r[1, 1], r[1, 2], r[2, 0], r[2, 1], r[2, 2]);
        }

        internal Cog3DVect3 Times(Cog3DVect3 v)
        {
            return new Cog3DVect3(_m[0, 0] * v.X + _m[0, 1] * v.Y + _m[0, 2] * v.Z,
                _m[1, 0] * v.X + _m[1, 1] * v.Y + _m[1, 2] * v.Z,
                _m[2, 0] * v.X + _m[2, 1] * v.Y + _m[2, 2] * v.Z);
        }

        internal Cog3DMatrix3x3 Inverse()
        {
            double d = Determinant;
            if (d == 0) throw new CogException("The matrix cannot be inverted.");
            return new Cog3DMatrix3x3(
                (_m[1, 1] * _m[2, 2] - _m[1, 2] * _m[2, 1]) / d, (_m[0, 2] * _m[2, 1] - _m[0, 1] * _m[2, 2]) / d, (_m[0, 1] * _m[1, 2] - _m[0, 2] * _m[1, 1]) / d,
                (_m[1, 2] * _m[2, 0] - _m[1, 0] * _m[2, 2]) / d, (_m[0, 0] * _m[2, 2] - _m[0, 2] * _m[2, 0]) / d, (_m[0, 2] * _m[1, 0] - _m[0, 0] * _m[1, 2]) / d,
                (_m[1, 0] * _m[2, 1] - _m[1, 1] * _m[2, 0]) / d, (_m[0, 1] * _m[2, 0] - _m[0, 0] * _m[2, 1]) / d, (_m[0, 0] * _m[1, 1] - _m[0, 1] * _m[1, 0]) / d);
        }
    }

    /// <summary>p' = Matrix * p + Translation.</summary>
    [Serializable]
    public class Cog3DTransformLinear : ICog3DTransform
    {
        private readonly Cog3DMatrix3x3 _matrix;

        public Cog3DTransformLinear() : this(new Cog3DMatrix3x3(), new Cog3DVect3())
        {
        }

        public Cog3DTransformLinear(Cog3DMatrix3x3 matrix, Cog3DVect3 translation)
        {
            _matrix = matrix;
            Translation = translation;
        }

        public Cog3DVect3 Translation { get; }

        public Cog3DMatrix3x3 GetMatrix() => _matrix;

        public Cog3DVect3 MapPoint(Cog3DVect3 p)
        {
            var m = _matrix.Times(p);
            return new Cog3DVect3(m.X + Translation.X, m.Y + Translation.Y, m.Z + Translation.Z);
        }

        public ICog3DTransform CopyBase() => Compose(new Cog3DTransformLinear());

        public Cog3DTransformLinear Inverse() => Invert();

        public Cog3DTransformLinear Invert()
        {
            var inverse = _matrix.Inverse();
            var t = inverse.Times(Translation);
            return new Cog3DTransformLinear(inverse, new Cog3DVect3(-t.X, -t.Y, -t.Z));
        }

        /// <summary>This transform applied after the other one.</summary>
        public Cog3DTransformLinear Compose(Cog3DTransformLinear other)
        {
            return new Cog3DTransformLinear(_matrix.Times(other._matrix), MapPoint(other.Translation));
        }
    }

    /// <summary>The plane of points p with Normal . p = Offset.</summary>
    [Serializable]
    public class Cog3DPlane : ICloneable
    {
        public Cog3DPlane() : this(new Cog3DVect3(0, 0, 1), 0)
        {
        }

        public Cog3DPlane(Cog3DVect3 normal, double offset)
        {
            Normal = normal;
            Offset = offset;
        }

        public Cog3DVect3 Normal { get; }
        public double Offset { get; }

        /// <summary>Angle between the normal and the Z axis.</summary>
        public double GetTilt()
        {
            return Math.Acos(Math.Min(1, Math.Abs(Normal.Z) / Normal.Norm()));
        }

        /// <summary>Direction of the normal within the XY plane.</summary>
        public double GetRotation()
        {
            return Math.Atan2(Normal.Y, Normal.X);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// Named 3D spaces of a range image. The raw pixel space ("@") reaches the root through the
    /// image's own transform; a name never added is the root itself.
    /// </summary>
    [Serializable]
    public class Cog3DCoordinateSpaceTree
    {
        private readonly Dictionary<string, Cog3DTransformLinear> _spaces = new Dictionary<string, Cog3DTransformLinear>();
        private readonly Dictionary<string, string> _parents = new Dictionary<string, string>();

        /// <summary>Adds a space under the parent; the transform maps the new space's coordinates into the parent's.</summary>
        public Cog3DCoordinateSpaceTree()
        {
        }

        public Cog3DCoordinateSpaceTree(Cog3DCoordinateSpaceTree other)
        {
            foreach (var kv in other._spaces)
            {
                _spaces[kv.Key] = kv.Value;
                _parents[kv.Key] = other._parents[kv.Key];
            }
        }

        public void AddSpace(string name, string parentName, ICog3DTransform transform, Cognex.VisionPro.CogAddSpaceConstants mode)
        {
            AddSpace(name, parentName, (Cog3DTransformLinear)transform, mode);
        }

        public void AddSpace(string name, string parentName, Cog3DTransformLinear transform, Cognex.VisionPro.CogAddSpaceConstants mode)
        {
            if (_spaces.ContainsKey(name) && mode != Cognex.VisionPro.CogAddSpaceConstants.ReplaceDuplicate)
                throw new CogException("The space " + name + " already exists.");
            _spaces[name] = transform;
            _parents[name] = parentName;
        }

        internal Cog3DTransformLinear ToRoot(string name, Cog3DTransformLinear pixelToRoot)
        {
            string last = name == null ? "" : name.Substring(name.LastIndexOf('/') + 1);
            if (_spaces.TryGetValue(last, out var t))
                return ToRoot(_parents[last], pixelToRoot).Compose(t);
            return last == "@" ? pixelToRoot : new Cog3DTransformLinear();
        }

        public Cognex.VisionPro.CogStringCollection AllChildNames(string spaceName, Cognex.VisionPro.CogSpaceTreePathnameConstants pathnames, bool includeSelf)
        {
            var names = new Cognex.VisionPro.CogStringCollection();
            if (includeSelf) names.Add(spaceName);
            foreach (var n in _spaces.Keys) names.Add(n);
            return names;
        }

        internal Cog3DCoordinateSpaceTree Copy()
        {
            var copy = new Cog3DCoordinateSpaceTree();
            foreach (var kv in _spaces)
            {
                copy._spaces[kv.Key] = kv.Value;
                copy._parents[kv.Key] = _parents[kv.Key];
            }
            return copy;
        }
    }

    /// <summary>Thrown when a 3D fit finds no solution.</summary>
    [Serializable]
    public class FitException : CogException
    {
        public FitException(string message) : base(message)
        {
        }
    }
}

namespace Cognex.VisionPro3D.Internal
{
    // The callers import this namespace but use nothing in it.
    internal static class NamespaceMarker
    {
    }
}
