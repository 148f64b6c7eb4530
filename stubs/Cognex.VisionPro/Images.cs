// Stand-in for the outside vision library (Cognex.VisionPro): images holding their size and pixels,
// their coordinate spaces and the 2D linear transform, written from their callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro3D;

namespace Cognex.VisionPro
{
    public interface ICogImage : ICogVisionData
    {
        int Width { get; }
        int Height { get; }
        string SelectedSpaceName { get; set; }
        CogCoordinateSpaceTree CoordinateSpaceTree { get; set; }
        ICogTransform2D PixelFromRootTransform { get; set; }
        ICogImage CopyBase(CogImageCopyModeConstants mode);
        ICogTransform2D GetTransform(string outputSpaceName, string inputSpaceName);
        Bitmap ToBitmap();
    }

    public interface ICogTransform2D
    {
        void MapPoint(double mapperX, double mapperY, out double mappedX, out double mappedY);
        ICogTransform2D InvertBase();
        ICogTransform2D ComposeBase(ICogTransform2D inner);
        ICogTransform2D CopyBase();
    }

    public interface ICogImage8PixelMemory : IDisposable
    {
        IntPtr Scan0 { get; }
        /// <summary>Bytes from one row to the next.</summary>
        int Stride { get; }
        int Width { get; }
        int Height { get; }
    }

    public interface ICogImage16PixelMemory : IDisposable
    {
        IntPtr Scan0 { get; }
        /// <summary>Pixels (16-bit values) from one row to the next.</summary>
        int Stride { get; }
        int Width { get; }
        int Height { get; }
    }

    /// <summary>One 8-bit pixel plane.</summary>
    public interface ICogImage8Root
    {
        int Width { get; }
        int Height { get; }
        void GetRawPixelMemory(CogImageDataModeConstants mode, int x, int y, int width, int height, out ICogImage8PixelMemory pixelMemory);
    }

    /// <summary>
    /// x' = xx*x + xy*y + tx, y' = yx*x + yy*y + ty, kept as scalings and rotations of the two
    /// axes: X axis = ScalingX*(cos RotationX, sin RotationX), Y axis = ScalingY*(-sin RotationY, cos RotationY).
    /// </summary>
    [Serializable]
    public class CogTransform2DLinear : ICogTransform2D
    {
        private double _sx = 1, _sy = 1, _rx, _ry, _tx, _ty;

        public double TranslationX { get => _tx; set => _tx = value; }
        public double TranslationY { get => _ty; set => _ty = value; }

        public double Scaling
        {
            get => Math.Sqrt(_sx * _sy);
            set { double aspect = Aspect; _sx = value / Math.Sqrt(aspect); _sy = value * Math.Sqrt(aspect); }
        }

        public double Aspect
        {
            get => _sy / _sx;
            set { double scaling = Scaling; _sx = scaling / Math.Sqrt(value); _sy = scaling * Math.Sqrt(value); }
        }

        public double Rotation
        {
            get => _rx;
            set { double skew = Skew; _rx = value; _ry = value + skew; }
        }

        public double Skew
        {
            get => _ry - _rx;
            set => _ry = _rx + value;
        }

        public void SetScalingsRotationsTranslation(double scalingX, double scalingY, double rotationX, double rotationY, double translationX, double translationY)
        {
            _sx = scalingX;
            _sy = scalingY;
            _rx = rotationX;
            _ry = rotationY;
            _tx = translationX;
            _ty = translationY;
        }

        public void GetMatrixElementsTranslation(out double xx, out double xy, out double yx, out double yy, out double tx, out double ty)
        {
            xx = _sx * Math.Cos(_rx);
            yx = _sx * Math.Sin(_rx);
            xy = -_sy * Math.Sin(_ry);
            yy = _sy * Math.Cos(_ry);
            tx = _tx;
            ty = _ty;
        }

        public void SetMatrixElementsTranslation(double xx, double xy, double yx, double yy, double tx, double ty)
        {
            _sx = Math.Sqrt(xx * xx + yx * yx);
            _rx = Math.Atan2(yx, xx);
            _sy = Math.Sqrt(xy * xy + yy * yy);
            _ry = Math.Atan2(-xy, yy);
            _tx = tx;
            _ty = ty;
        }

        public double ScalingX => Math.Sqrt(MatrixXX * MatrixXX + MatrixYX * MatrixYX);
        public double ScalingY => Math.Sqrt(MatrixXY * MatrixXY + MatrixYY * MatrixYY);
        private double MatrixXX { get { GetMatrixElementsTranslation(out double v, out _, out _, out _, out _, out _); return v; } }
        private double MatrixXY { get { GetMatrixElementsTranslation(out _, out double v, out _, out _, out _, out _); return v; } }
        private double MatrixYX { get { GetMatrixElementsTranslation(out _, out _, out double v, out _, out _, out _); return v; } }
        private double MatrixYY { get { GetMatrixElementsTranslation(out _, out _, out _, out double v, out _, out _); return v; } }

        public CogTransform2DLinear Copy()
        {
            var copy = new CogTransform2DLinear();
            copy.SetScalingsRotationsTranslation(_sx, _sy, _rx, _ry, _tx, _ty);
            return copy;
        }

        /// <summary>Maps a displacement: the linear part only, no translation.</summary>
        public void MapVector(double vx, double vy, out double mappedX, out double mappedY)
        {
            GetMatrixElementsTranslation(out double xx, out double xy, out double yx, out double yy, out _, out _);
            mappedX = xx * vx + xy * vy;
            mappedY = yx * vx + yy * vy;
        }

        /// <summary>Maps a direction angle (radians) through the linear part.</summary>
        public double MapAngle(double angle)
        {
            MapVector(Math.Cos(angle), Math.Sin(angle), out double x, out double y);
            return Math.Atan2(y, x);
        }

        public void MapPoint(double mapperX, double mapperY, out double mappedX, out double mappedY)
        {
            GetMatrixElementsTranslation(out double xx, out double xy, out double yx, out double yy, out double tx, out double ty);
            mappedX = xx * mapperX + xy * mapperY + tx;
            mappedY = yx * mapperX + yy * mapperY + ty;
        }

        public CogTransform2DLinear Invert()
        {
            GetMatrixElementsTranslation(out double xx, out double xy, out double yx, out double yy, out double tx, out double ty);
            double det = xx * yy - xy * yx;
            if (det == 0) throw new CogException("The transform cannot be inverted.");
            double ixx = yy / det, ixy = -xy / det, iyx = -yx / det, iyy = xx / det;
            var inverse = new CogTransform2DLinear();
            inverse.SetMatrixElementsTranslation(ixx, ixy, iyx, iyy, -(ixx * tx + ixy * ty), -(iyx * tx + iyy * ty));
            return inverse;
        }

        public ICogTransform2D InvertBase() => Invert();

        public ICogTransform2D ComposeBase(ICogTransform2D inner) => Compose((CogTransform2DLinear)inner);

        public ICogTransform2D CopyBase() => Copy();

        /// <summary>a * b maps by b first, then by a.</summary>
        public static CogTransform2DLinear operator *(CogTransform2DLinear a, CogTransform2DLinear b) => a.Compose(b);

        /// <summary>This transform applied after the other one.</summary>
        public CogTransform2DLinear Compose(CogTransform2DLinear other)
        {
            GetMatrixElementsTranslation(out double axx, out double axy, out double ayx, out double ayy, out double atx, out double aty);
            other.GetMatrixElementsTranslation(out double bxx, out double bxy, out double byx, out double byy, out double btx, out double bty);
            var result = new CogTransform2DLinear();
            result.SetMatrixElementsTranslation(axx * bxx + axy * byx, axx * bxy + axy * byy, ayx * bxx + ayy * byx, ayx * bxy + ayy * byy,
                axx * btx + axy * bty + atx, ayx * btx + ayy * bty + aty);
            return result;
        }
    }

    /// <summary>
    /// The named coordinate spaces of an image. Every space is given by the transform from its own
    /// coordinates to the root space; a name that was never added (the image's own "#", "@", ".",
    /// ...) is the root space itself, as this stand-in keeps no calibration.
    /// </summary>
    [Serializable]
    public class CogCoordinateSpaceTree
    {
        public const string RootName = "#";

        private readonly Dictionary<string, CogTransform2DLinear> _spaces = new Dictionary<string, CogTransform2DLinear>();
        private readonly List<string> _names = new List<string>();
        private readonly Dictionary<string, string> _parents = new Dictionary<string, string>();

        public CogCoordinateSpaceTree()
        {
        }

        /// <summary>A copy of the other tree's spaces.</summary>
        public CogCoordinateSpaceTree(CogCoordinateSpaceTree other)
        {
            foreach (string n in other._names)
            {
                _names.Add(n);
                _spaces[n] = other._spaces[n];
                if (other._parents.TryGetValue(n, out var p)) _parents[n] = p;
            }
        }

        /// <summary>Adds a space under the parent, replacing one of the same name.</summary>
        public void AddSpace(string name, string parentName, ICogTransform2D transform, bool copy)
        {
            AddSpace(name, parentName, transform, copy, CogAddSpaceConstants.ReplaceDuplicate);
        }

        /// <summary>Adds a space under the parent; the transform maps the new space's coordinates into the parent's.</summary>
        public void AddSpace(string name, string parentName, ICogTransform2D transform, bool copy, CogAddSpaceConstants mode)
        {
            var linear = transform as CogTransform2DLinear ?? new CogTransform2DLinear();
            var toRoot = ToRoot(parentName).Compose(linear);
            if (_spaces.ContainsKey(name) && mode != CogAddSpaceConstants.ReplaceDuplicate)
                throw new CogException("The space " + name + " already exists.");
            if (!_spaces.ContainsKey(name)) _names.Add(name);
            _spaces[name] = toRoot;
            _parents[name] = parentName == null ? "" : parentName.Substring(parentName.LastIndexOf('/') + 1);
        }

        /// <summary>Removes the space and every space added below it.</summary>
        public void DeleteSubtree(string spaceName)
        {
            string last = spaceName.Substring(spaceName.LastIndexOf('/') + 1);
            foreach (string child in _names.FindAll(n => _parents.TryGetValue(n, out var p) && p == last))
                DeleteSubtree(child);
            _spaces.Remove(last);
            _parents.Remove(last);
            _names.Remove(last);
        }

        public CogStringCollection AllChildNames(string spaceName, CogSpaceTreePathnameConstants pathnames, bool includeSelf)
        {
            var names = new CogStringCollection();
            if (includeSelf) names.Add(spaceName);
            foreach (string n in _names) names.Add(n);
            return names;
        }

        public CogStringCollection FindNames(string path)
        {
            var names = new CogStringCollection();
            string last = path.Substring(path.LastIndexOf('/') + 1);
            foreach (string n in _names)
                if (n == path || n == last) names.Add(n);
            return names;
        }

        internal CogTransform2DLinear ToRoot(string spaceName)
        {
            if (spaceName != null)
            {
                string last = spaceName.Substring(spaceName.LastIndexOf('/') + 1);
                if (_spaces.TryGetValue(spaceName, out var t) || _spaces.TryGetValue(last, out t)) return t;
            }
            return new CogTransform2DLinear();
        }

        /// <summary>Maps coordinates of the input space into the output space.</summary>
        internal CogTransform2DLinear GetTransform(string outputSpaceName, string inputSpaceName)
        {
            return ToRoot(outputSpaceName).Invert().Compose(ToRoot(inputSpaceName));
        }

        internal CogCoordinateSpaceTree Copy()
        {
            var copy = new CogCoordinateSpaceTree();
            foreach (string n in _names)
            {
                copy._names.Add(n);
                copy._spaces[n] = _spaces[n];
                if (_parents.TryGetValue(n, out var p)) copy._parents[n] = p;
            }
            return copy;
        }
    }

    /// <summary>Pixels of one plane, kept row after row, pinned when their address is asked for.</summary>
    [Serializable]
    public abstract class CogImageBase<T> : ICogImage where T : struct
    {
        protected int _width, _height;
        protected T[] _pixels;
        private CogCoordinateSpaceTree _tree = new CogCoordinateSpaceTree();
        [NonSerialized]
        private GCHandle _pin;

        protected CogImageBase(int width, int height)
        {
            if (width < 0 || height < 0) throw new CogException("Image size must not be negative.");
            _width = width;
            _height = height;
            _pixels = new T[width * height];
        }

        ~CogImageBase()
        {
            if (_pin.IsAllocated) _pin.Free();
        }

        public int Width => _width;
        public int Height => _height;
        public string SelectedSpaceName { get; set; } = ".";
        public CogCoordinateSpaceTree CoordinateSpaceTree { get => _tree; set => _tree = value ?? new CogCoordinateSpaceTree(); }

        /// <summary>Maps root-space coordinates to pixels; held with the image.</summary>
        public ICogTransform2D PixelFromRootTransform { get; set; } = new CogTransform2DLinear();

        public T GetPixel(int x, int y) => _pixels[y * _width + x];

        public void SetPixel(int x, int y, T value) => _pixels[y * _width + x] = value;

        /// <summary>Gives the image a new size; its pixels are cleared.</summary>
        public void Allocate(int width, int height)
        {
            if (width < 0 || height < 0) throw new CogException("Image size must not be negative.");
            if (_pin.IsAllocated) _pin.Free();
            _width = width;
            _height = height;
            _pixels = new T[width * height];
        }

        public ICogTransform2D GetTransform(string outputSpaceName, string inputSpaceName)
        {
            return _tree.GetTransform(outputSpaceName, inputSpaceName);
        }

        public abstract ICogImage CopyBase(CogImageCopyModeConstants mode);

        public abstract Bitmap ToBitmap();

        protected TImage CopyInto<TImage>(TImage copy, CogImageCopyModeConstants mode) where TImage : CogImageBase<T>
        {
            copy._pixels = mode == CogImageCopyModeConstants.CopyPixels ? (T[])_pixels.Clone() : _pixels;
            copy._tree = _tree.Copy();
            copy.SelectedSpaceName = SelectedSpaceName;
            return copy;
        }

        /// <summary>Address of pixel (x, y); the pixels stay pinned for the life of the image.</summary>
        protected IntPtr Address(int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || width < 0 || height < 0 || x + width > _width || y + height > _height)
                throw new CogException("The requested area is outside the image.");
            if (!_pin.IsAllocated) _pin = GCHandle.Alloc(_pixels, GCHandleType.Pinned);
            return Marshal.UnsafeAddrOfPinnedArrayElement(_pixels, y * _width + x);
        }

        protected Bitmap GreyBitmap(Func<T, byte> toByte)
        {
            var bmp = new Bitmap(Math.Max(_width, 1), Math.Max(_height, 1), PixelFormat.Format24bppRgb);
            var data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            var row = new byte[data.Stride];
            for (int y = 0; y < _height; y++)
            {
                for (int x = 0; x < _width; x++)
                    row[3 * x] = row[3 * x + 1] = row[3 * x + 2] = toByte(_pixels[y * _width + x]);
                Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, data.Stride);
            }
            bmp.UnlockBits(data);
            return bmp;
        }

        [Serializable]
        internal class PixelMemory : ICogImage8PixelMemory, ICogImage16PixelMemory
        {
            public PixelMemory(IntPtr scan0, int stride, int width, int height)
            {
                Scan0 = scan0;
                Stride = stride;
                Width = width;
                Height = height;
            }

            public IntPtr Scan0 { get; }
            public int Stride { get; }
            public int Width { get; }
            public int Height { get; }

            /// <summary>Keeps the image whose pixels are pinned alive while the memory is used.</summary>
            internal object Owner { get; set; }

            /// <summary>The pixels stay pinned for the life of their image; nothing to release here.</summary>
            public void Dispose()
            {
            }
        }
    }

    /// <summary>An 8-bit greyscale image.</summary>
    [Serializable]
    public class CogImage8Grey : CogImageBase<byte>
    {
        public CogImage8Grey() : base(0, 0)
        {
        }

        public CogImage8Grey(int width, int height) : base(width, height)
        {
        }

        /// <summary>Takes the bitmap's luminance.</summary>
        public CogImage8Grey(Bitmap bitmap) : base(bitmap.Width, bitmap.Height)
        {
            for (int y = 0; y < _height; y++)
                for (int x = 0; x < _width; x++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    _pixels[y * _width + x] = (byte)Math.Round(0.299 * c.R + 0.587 * c.G + 0.114 * c.B);
                }
        }

        /// <summary>A copy of the other image, pixels and spaces.</summary>
        public CogImage8Grey(CogImage8Grey other) : base(other.Width, other.Height)
        {
            other.CopyInto(this, CogImageCopyModeConstants.CopyPixels);
        }

        internal CogImage8Grey(int width, int height, byte[] pixels) : base(width, height)
        {
            _pixels = pixels;
        }

        public CogImage8Grey Copy(CogImageCopyModeConstants mode = CogImageCopyModeConstants.CopyPixels)
        {
            return CopyInto(new CogImage8Grey(_width, _height), mode);
        }

        public override ICogImage CopyBase(CogImageCopyModeConstants mode) => Copy(mode);

        public ICogImage8PixelMemory Get8GreyPixelMemory(CogImageDataModeConstants mode, int x, int y, int width, int height)
        {
            return new PixelMemory(Address(x, y, width, height), _width, width, height) { Owner = this };
        }

        /// <summary>The image's pixel plane, shared with the image.</summary>
        public void GetRoot(out ICogImage8Root root)
        {
            root = new CogImage8Root(_width, _height, _pixels);
        }

        public override Bitmap ToBitmap() => GreyBitmap(p => p);
    }

    /// <summary>One 8-bit plane taken from an image.</summary>
    [Serializable]
    public class CogImage8Root : ICogImage8Root
    {
        internal CogImage8Root(int width, int height, byte[] pixels)
        {
            Width = width;
            Height = height;
            Pixels = pixels;
        }

        public int Width { get; }
        public int Height { get; }
        internal byte[] Pixels { get; }

        /// <summary>The plane's pixels (shared, pinned while the returned memory's owner lives).</summary>
        public void GetRawPixelMemory(CogImageDataModeConstants mode, int x, int y, int width, int height, out ICogImage8PixelMemory pixelMemory)
        {
            pixelMemory = new CogImage8Grey(Width, Height, Pixels).Get8GreyPixelMemory(mode, x, y, width, height);
        }
    }

    /// <summary>A 16-bit greyscale image.</summary>
    [Serializable]
    public class CogImage16Grey : CogImageBase<short>
    {
        public CogImage16Grey() : base(0, 0)
        {
        }

        public CogImage16Grey(int width, int height) : base(width, height)
        {
        }

        public CogImage16Grey Copy(CogImageCopyModeConstants mode = CogImageCopyModeConstants.CopyPixels)
        {
            return CopyInto(new CogImage16Grey(_width, _height), mode);
        }

        public override ICogImage CopyBase(CogImageCopyModeConstants mode) => Copy(mode);

        public ICogImage16PixelMemory Get16GreyPixelMemory(CogImageDataModeConstants mode, int x, int y, int width, int height)
        {
            return new PixelMemory(Address(x, y, width, height), _width, width, height);
        }

        public override Bitmap ToBitmap() => GreyBitmap(p => (byte)((ushort)p >> 8));
    }

    /// <summary>A colour image of three 8-bit planes.</summary>
    [Serializable]
    public class CogImage24PlanarColor : ICogImage
    {
        private CogImage8Root[] _planes = new CogImage8Root[0];
        private CogCoordinateSpaceTree _tree = new CogCoordinateSpaceTree();

        public CogImage24PlanarColor()
        {
        }

        public CogImage24PlanarColor(int width, int height)
        {
            Allocate(width, height);
        }

        /// <summary>A copy of the other image, pixels and spaces.</summary>
        public CogImage24PlanarColor(CogImage24PlanarColor other)
        {
            var copy = (CogImage24PlanarColor)other.CopyBase(CogImageCopyModeConstants.CopyPixels);
            _planes = copy._planes;
            _tree = copy._tree;
            SelectedSpaceName = copy.SelectedSpaceName;
        }

        public int Width => _planes.Length > 0 ? _planes[0].Width : 0;
        public int Height => _planes.Length > 0 ? _planes[0].Height : 0;
        public string SelectedSpaceName { get; set; } = ".";
        public CogCoordinateSpaceTree CoordinateSpaceTree { get => _tree; set => _tree = value ?? new CogCoordinateSpaceTree(); }
        public ICogTransform2D PixelFromRootTransform { get; set; } = new CogTransform2DLinear();

        /// <summary>Gives the image a new size; its three planes are cleared.</summary>
        public void Allocate(int width, int height)
        {
            _planes = new[] { new CogImage8Root(width, height, new byte[width * height]), new CogImage8Root(width, height, new byte[width * height]), new CogImage8Root(width, height, new byte[width * height]) };
        }

        /// <summary>The memory of the three planes (red, green, blue) inside the window.</summary>
        public void Get24PlanarColorPixelMemory(CogImageDataModeConstants mode, int x, int y, int width, int height,
            out ICogImage8PixelMemory plane0, out ICogImage8PixelMemory plane1, out ICogImage8PixelMemory plane2)
        {
            if (_planes.Length != 3) throw new CogException("The image has no pixels.");
            _planes[0].GetRawPixelMemory(mode, x, y, width, height, out plane0);
            _planes[1].GetRawPixelMemory(mode, x, y, width, height, out plane1);
            _planes[2].GetRawPixelMemory(mode, x, y, width, height, out plane2);
        }

        public void GetPixel(int x, int y, out byte red, out byte green, out byte blue)
        {
            int i = y * Width + x;
            red = _planes[0].Pixels[i];
            green = _planes[1].Pixels[i];
            blue = _planes[2].Pixels[i];
        }

        /// <summary>Takes the three planes (red, green, blue), which must have one size.</summary>
        public void SetRoots(ICogImage8Root plane0, ICogImage8Root plane1, ICogImage8Root plane2)
        {
            var planes = new[] { (CogImage8Root)plane0, (CogImage8Root)plane1, (CogImage8Root)plane2 };
            foreach (var p in planes)
                if (p.Width != planes[0].Width || p.Height != planes[0].Height)
                    throw new CogException("The planes differ in size.");
            _planes = planes;
        }

        public ICogImage CopyBase(CogImageCopyModeConstants mode)
        {
            var copy = new CogImage24PlanarColor { SelectedSpaceName = SelectedSpaceName, _tree = _tree.Copy() };
            copy._planes = Array.ConvertAll(_planes, p => new CogImage8Root(p.Width, p.Height,
                mode == CogImageCopyModeConstants.CopyPixels ? (byte[])p.Pixels.Clone() : p.Pixels));
            return copy;
        }

        public ICogTransform2D GetTransform(string outputSpaceName, string inputSpaceName)
        {
            return _tree.GetTransform(outputSpaceName, inputSpaceName);
        }

        public Bitmap ToBitmap()
        {
            var bmp = new Bitmap(Math.Max(Width, 1), Math.Max(Height, 1), PixelFormat.Format24bppRgb);
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                {
                    int i = y * Width + x;
                    bmp.SetPixel(x, y, Color.FromArgb(_planes[0].Pixels[i], _planes[1].Pixels[i], _planes[2].Pixels[i]));
                }
            return bmp;
        }
    }

    /// <summary>
    /// A range (height) image: 16-bit heights, an 8-bit mask of the valid pixels and the 3D
    /// transform from pixel and height units to the calibrated space.
    /// </summary>
    [Serializable]
    public class CogImage16Range : ICogImage
    {
        private CogImage16Grey _pixels;
        private CogImage8Grey _mask;
        private Cog3DTransformLinear _transform3D;
        private CogCoordinateSpaceTree _tree = new CogCoordinateSpaceTree();

        public CogImage16Range() : this(new CogImage16Grey(), new CogImage8Grey(), new Cog3DTransformLinear())
        {
        }

        /// <summary>A mask of null marks every pixel valid.</summary>
        public CogImage16Range(int width, int height, ICog3DTransform transform3D) : this(new CogImage16Grey(width, height), null, transform3D)
        {
        }

        public CogImage16Range(CogImage16Grey pixels, CogImage8Grey mask, ICog3DTransform transform3D)
        {
            if (mask == null)
            {
                mask = new CogImage8Grey(pixels.Width, pixels.Height);
                for (int y = 0; y < pixels.Height; y++)
                    for (int x = 0; x < pixels.Width; x++) mask.SetPixel(x, y, 255);
            }
            if (mask.Width != pixels.Width || mask.Height != pixels.Height)
                throw new CogException("The mask and the pixels differ in size.");
            _pixels = pixels;
            _mask = mask;
            _transform3D = (Cog3DTransformLinear)transform3D;
        }

        /// <summary>Pixels equal to missingPixelValue are marked invalid in the mask.</summary>
        public CogImage16Range(CogImage16Grey pixels, short missingPixelValue, ICog3DTransform transform3D)
            : this(pixels, new CogImage8Grey(pixels.Width, pixels.Height), transform3D)
        {
            for (int y = 0; y < pixels.Height; y++)
                for (int x = 0; x < pixels.Width; x++)
                    _mask.SetPixel(x, y, pixels.GetPixel(x, y) == missingPixelValue ? (byte)0 : (byte)255);
        }

        public int Width => _pixels.Width;
        public int Height => _pixels.Height;
        public string SelectedSpaceName { get; set; } = ".";
        public CogCoordinateSpaceTree CoordinateSpaceTree { get => _tree; set => _tree = value ?? new CogCoordinateSpaceTree(); }
        public ICogTransform2D PixelFromRootTransform { get; set; } = new CogTransform2DLinear();
        public string SelectedSpaceName3D { get; set; } = "@";

        /// <summary>Maps the 3D root space to pixel and height units; held with the image.</summary>
        public ICog3DTransform PixelFromRootTransform3D { get; set; } = new Cog3DTransformLinear();
        public Cog3DCoordinateSpaceTree CoordinateSpaceTree3D { get; set; } = new Cog3DCoordinateSpaceTree();

        public CogImage16Grey GetPixelData() => _pixels;

        public CogImage8Grey GetMaskData() => _mask;

        public CogImage16Range Copy(CogImageCopyModeConstants mode = CogImageCopyModeConstants.CopyPixels)
        {
            return new CogImage16Range(_pixels.Copy(mode), _mask.Copy(mode), _transform3D)
            {
                SelectedSpaceName = SelectedSpaceName,
                _tree = _tree.Copy(),
                CoordinateSpaceTree3D = CoordinateSpaceTree3D.Copy()
            };
        }

        public ICogImage CopyBase(CogImageCopyModeConstants mode) => Copy(mode);

        public ICogTransform2D GetTransform(string outputSpaceName, string inputSpaceName)
        {
            return _tree.GetTransform(outputSpaceName, inputSpaceName);
        }

        /// <summary>Maps (pixel x, pixel y, height) of the input space into the output space.</summary>
        public Cog3DTransformLinear GetTransform3D(string outputSpaceName, string inputSpaceName)
        {
            return CoordinateSpaceTree3D.ToRoot(outputSpaceName, _transform3D).Invert()
                .Compose(CoordinateSpaceTree3D.ToRoot(inputSpaceName, _transform3D));
        }

        public Bitmap ToBitmap() => _pixels.ToBitmap();
    }
}
