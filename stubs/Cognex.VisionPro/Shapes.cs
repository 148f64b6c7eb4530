// Stand-in for the outside vision library (Cognex.VisionPro): the graphic shapes, holding their
// geometry and display settings, and the graphic collections, written from their callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using Cognex.VisionPro.Implementation;

namespace Cognex.VisionPro
{
    public interface ICogGraphic
    {
        CogColorConstants Color { get; set; }
        string SelectedSpaceName { get; set; }
    }

    public interface ICogGraphicInteractive : ICogGraphic
    {
        bool Interactive { get; set; }
        string TipText { get; set; }
        CogColorConstants SelectedColor { get; set; }
        int LineWidthInScreenPixels { get; set; }
        int SelectedLineWidthInScreenPixels { get; set; }
        bool Selected { get; set; }
        event CogChangedEventHandler Changed;
    }

    /// <summary>A graphic that may belong to another one (a shape inside a composite shape); "$" as its space means its parent's space.</summary>
    public interface ICogGraphicParentChild : ICogGraphic
    {
        ICogGraphicParentChild Parent { get; }
    }

    /// <summary>A shape that can be mapped through a transform into another space.</summary>
    public interface ICogShape : ICogGraphic
    {
        ICogShape Map(ICogTransform2D transform, CogCopyShapeConstants what);
    }

    /// <summary>A region of an image that a tool works inside.</summary>
    public interface ICogRegion : ICogGraphicInteractive, ICogShape
    {
        new ICogRegion Map(ICogTransform2D transform, CogCopyShapeConstants what);
        CogRectangle EnclosingRectangle(CogCopyShapeConstants what);
        void FitToImage(ICogImage image, double fractionX, double fractionY);
    }

    /// <summary>Display settings and events shared by every interactive shape.</summary>
    [Serializable]
    public abstract class CogGraphicInteractive : CogSerializableChangedEventBase, ICogGraphicInteractive, ICogGraphicParentChild, ICogShape, ICloneable
    {
        public const long SfGeometry = 0x1;
        public const long SfDisplay = 0x2;

        /// <summary>Raised when the user stops dragging the shape on a display (this stand-in's display does not drag).</summary>
        [field: NonSerialized]
        public event CogDraggingStoppedEventHandler DraggingStopped;

        protected CogGraphicInteractive()
        {
        }

        protected CogGraphicInteractive(CogGraphicInteractive other)
        {
            CopyDisplay(other);
        }

        protected CogGraphicInteractive(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public CogColorConstants Color { get; set; } = CogColorConstants.Green;
        public CogColorConstants SelectedColor { get; set; } = CogColorConstants.Cyan;
        public CogColorConstants DragColor { get; set; } = CogColorConstants.Cyan;
        public CogGraphicLineStyleConstants LineStyle { get; set; }
        public CogGraphicLineStyleConstants DragLineStyle { get; set; } = CogGraphicLineStyleConstants.Dash;
        public int LineWidthInScreenPixels { get; set; } = 1;
        public int SelectedLineWidthInScreenPixels { get; set; } = 1;
        public bool Interactive { get; set; }

        public const long SfSelected = 0x80;
        private bool _selected;

        /// <summary>Whether the shape is selected on its display; a change raises Changed with SfSelected.</summary>
        public bool Selected
        {
            get => _selected;
            set
            {
                if (_selected == value) return;
                _selected = value;
                OnChanged(SfSelected);
            }
        }
        public bool Visible { get; set; } = true;
        public string TipText { get; set; } = "";
        public string SelectedSpaceName { get; set; } = ".";
        public ICogGraphicParentChild Parent { get; internal set; }

        /// <summary>A copy of the shape in the space the transform maps into.</summary>
        public virtual ICogShape Map(ICogTransform2D transform, CogCopyShapeConstants what)
        {
            throw new Exceptions.CogException(GetType().Name + " cannot be mapped.");
        }

        protected static CogTransform2DLinear Linear(ICogTransform2D transform)
        {
            return transform as CogTransform2DLinear ?? throw new Exceptions.CogException("Only linear transforms map shapes.");
        }

        /// <summary>The axis-aligned rectangle around the given points.</summary>
        protected CogRectangle Enclosing(CogCopyShapeConstants what, params (double X, double Y)[] points)
        {
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (var p in points)
            {
                minX = Math.Min(minX, p.X); maxX = Math.Max(maxX, p.X);
                minY = Math.Min(minY, p.Y); maxY = Math.Max(maxY, p.Y);
            }
            var rect = new CogRectangle();
            rect.SetXYWidthHeight(minX, minY, maxX - minX, maxY - minY);
            return CopyAs(rect, what);
        }

        protected void GeometryChanged()
        {
            OnChanged(SfGeometry);
        }

        internal void CopyDisplayFrom(CogGraphicInteractive other) => CopyDisplay(other);

        protected void CopyDisplay(CogGraphicInteractive other)
        {
            Color = other.Color;
            SelectedColor = other.SelectedColor;
            DragColor = other.DragColor;
            LineStyle = other.LineStyle;
            DragLineStyle = other.DragLineStyle;
            LineWidthInScreenPixels = other.LineWidthInScreenPixels;
            SelectedLineWidthInScreenPixels = other.SelectedLineWidthInScreenPixels;
            Interactive = other.Interactive;
            TipText = other.TipText;
            SelectedSpaceName = other.SelectedSpaceName;
        }

        /// <summary>The copy keeps the geometry, and the display settings only where asked.</summary>
        protected T CopyAs<T>(T copy, CogCopyShapeConstants what) where T : CogGraphicInteractive
        {
            if ((what & CogCopyShapeConstants.PreserveColor) != 0 || what == CogCopyShapeConstants.All)
                copy.CopyDisplay(this);
            else
                copy.SelectedSpaceName = SelectedSpaceName;
            return copy;
        }

        public object Clone()
        {
            return MemberwiseCloneShape();
        }

        protected abstract CogGraphicInteractive MemberwiseCloneShape();

        /// <summary>Places the shape inside the image, shrunk to the given fractions of its size.</summary>
        public void FitToImage(ICogImage image, double fractionX, double fractionY)
        {
            if (image == null) return;
            FitTo(image.Width / 2.0, image.Height / 2.0, image.Width * fractionX, image.Height * fractionY);
            GeometryChanged();
        }

        protected virtual void FitTo(double centerX, double centerY, double width, double height)
        {
        }
    }

    [Serializable]
    public class CogPointMarker : CogGraphicInteractive
    {
        private double _x, _y;

        public CogPointMarker()
        {
        }

        public CogPointMarker(CogPointMarker other) : base(other)
        {
            _x = other._x;
            _y = other._y;
            Rotation = other.Rotation;
            GraphicType = other.GraphicType;
            GraphicDOFEnable = other.GraphicDOFEnable;
            SizeInScreenPixels = other.SizeInScreenPixels;
        }

        protected CogPointMarker(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public double X { get => _x; set { _x = value; GeometryChanged(); } }
        public double Y { get => _y; set { _y = value; GeometryChanged(); } }
        public double Rotation { get; set; }
        public CogPointMarkerGraphicTypeConstants GraphicType { get; set; }
        public CogPointMarkerDOFConstants GraphicDOFEnable { get; set; }
        public int SizeInScreenPixels { get; set; } = 5;

        protected override CogGraphicInteractive MemberwiseCloneShape() => new CogPointMarker(this);

        public override ICogShape Map(ICogTransform2D transform, CogCopyShapeConstants what)
        {
            transform.MapPoint(_x, _y, out double x, out double y);
            var copy = new CogPointMarker(this) { _x = x, _y = y };
            if ((what & CogCopyShapeConstants.PreserveColor) == 0 && what != CogCopyShapeConstants.All) copy.Color = CogColorConstants.Green;
            return copy;
        }

        protected override void FitTo(double centerX, double centerY, double width, double height)
        {
            _x = centerX;
            _y = centerY;
        }
    }

    [Serializable]
    public class CogLine : CogGraphicInteractive
    {
        private double _x, _y, _rotation;

        public CogLine()
        {
        }

        public CogLine(CogLine other) : base(other)
        {
            _x = other._x;
            _y = other._y;
            _rotation = other._rotation;
            GraphicDOFEnable = other.GraphicDOFEnable;
        }

        protected CogLine(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public double X { get => _x; set { _x = value; GeometryChanged(); } }
        public double Y { get => _y; set { _y = value; GeometryChanged(); } }
        public double Rotation { get => _rotation; set { _rotation = value; GeometryChanged(); } }
        public CogLineDOFConstants GraphicDOFEnable { get; set; }
        public CogGraphicDOFConstants GraphicDOFEnableBase { get; set; }
        public CogLineAdornmentConstants Adornment { get; set; }

        public void SetXYRotation(double x, double y, double rotation)
        {
            _x = x;
            _y = y;
            _rotation = rotation;
            GeometryChanged();
        }

        public void GetXYRotation(out double x, out double y, out double rotation)
        {
            x = _x;
            y = _y;
            rotation = _rotation;
        }

        public void SetFromStartXYEndXY(double startX, double startY, double endX, double endY)
        {
            SetXYRotation(startX, startY, Math.Atan2(endY - startY, endX - startX));
        }

        public CogLine Copy(CogCopyShapeConstants what = CogCopyShapeConstants.All)
        {
            return CopyAs(new CogLine { _x = _x, _y = _y, _rotation = _rotation }, what);
        }

        public CogLine MapLinear(CogTransform2DLinear transform, CogCopyShapeConstants what)
        {
            transform.MapPoint(_x, _y, out double x0, out double y0);
            transform.MapPoint(_x + Math.Cos(_rotation), _y + Math.Sin(_rotation), out double x1, out double y1);
            var line = Copy(what);
            line.SetFromStartXYEndXY(x0, y0, x1, y1);
            return line;
        }

        public override ICogShape Map(ICogTransform2D transform, CogCopyShapeConstants what)
        {
            transform.MapPoint(_x, _y, out double x0, out double y0);
            transform.MapPoint(_x + Math.Cos(_rotation), _y + Math.Sin(_rotation), out double x1, out double y1);
            var line = Copy(what);
            line.SetFromStartXYEndXY(x0, y0, x1, y1);
            return line;
        }

        protected override CogGraphicInteractive MemberwiseCloneShape() => new CogLine(this);

        protected override void FitTo(double centerX, double centerY, double width, double height)
        {
            _x = centerX;
            _y = centerY;
        }
    }

    [Serializable]
    public class CogLineSegment : CogGraphicInteractive
    {
        private double _startX, _startY, _endX, _endY;

        public CogLineSegment()
        {
            _endX = 100;
        }

        public CogLineSegment(CogLineSegment other) : base(other)
        {
            _startX = other._startX;
            _startY = other._startY;
            _endX = other._endX;
            _endY = other._endY;
            GraphicDOFEnable = other.GraphicDOFEnable;
            EndPointAdornment = other.EndPointAdornment;
        }

        protected CogLineSegment(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public double StartX { get => _startX; set { _startX = value; GeometryChanged(); } }
        public double StartY { get => _startY; set { _startY = value; GeometryChanged(); } }
        public double EndX { get => _endX; set { _endX = value; GeometryChanged(); } }
        public double EndY { get => _endY; set { _endY = value; GeometryChanged(); } }
        public double Length => Math.Sqrt((_endX - _startX) * (_endX - _startX) + (_endY - _startY) * (_endY - _startY));
        public double Rotation => Math.Atan2(_endY - _startY, _endX - _startX);
        public double MidpointX => (_startX + _endX) / 2;
        public double MidpointY => (_startY + _endY) / 2;
        public CogLineSegmentDOFConstants GraphicDOFEnable { get; set; }
        public CogLineSegmentAdornmentConstants EndPointAdornment { get; set; }
        public CogLineSegmentAdornmentConstants StartPointAdornment { get; set; }
        public CogGraphicDOFConstants GraphicDOFEnableBase { get; set; }

        public void SetStartEnd(double startX, double startY, double endX, double endY)
        {
            _startX = startX;
            _startY = startY;
            _endX = endX;
            _endY = endY;
            GeometryChanged();
        }

        /// <summary>The line through the segment, pointing from start to end.</summary>
        public CogLine CreateLine()
        {
            var line = new CogLine { SelectedSpaceName = SelectedSpaceName };
            line.SetFromStartXYEndXY(_startX, _startY, _endX, _endY);
            return line;
        }

        public CogLineSegment Copy(CogCopyShapeConstants what = CogCopyShapeConstants.All)
        {
            return CopyAs(new CogLineSegment { _startX = _startX, _startY = _startY, _endX = _endX, _endY = _endY }, what);
        }

        public ICogGraphic CopyBase(CogCopyShapeConstants what)
        {
            return Copy(what);
        }

        public CogLineSegment MapLinear(CogTransform2DLinear transform, CogCopyShapeConstants what)
        {
            return (CogLineSegment)Map(transform, what);
        }

        public override ICogShape Map(ICogTransform2D transform, CogCopyShapeConstants what)
        {
            transform.MapPoint(_startX, _startY, out double x0, out double y0);
            transform.MapPoint(_endX, _endY, out double x1, out double y1);
            var segment = Copy(what);
            segment.SetStartEnd(x0, y0, x1, y1);
            return segment;
        }

        protected override CogGraphicInteractive MemberwiseCloneShape() => new CogLineSegment(this);

        protected override void FitTo(double centerX, double centerY, double width, double height)
        {
            _startX = centerX - width / 2;
            _endX = centerX + width / 2;
            _startY = _endY = centerY;
        }
    }

    [Serializable]
    public class CogRectangle : CogGraphicInteractive, ICogRegion
    {
        private double _x, _y, _width = 100, _height = 100;

        public CogRectangle()
        {
        }

        public CogRectangle(CogRectangle other) : base(other)
        {
            _x = other._x;
            _y = other._y;
            _width = other._width;
            _height = other._height;
            GraphicDOFEnable = other.GraphicDOFEnable;
        }

        protected CogRectangle(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public double X { get => _x; set { _x = value; GeometryChanged(); } }
        public double Y { get => _y; set { _y = value; GeometryChanged(); } }
        public double Width { get => _width; set { _width = value; GeometryChanged(); } }
        public double Height { get => _height; set { _height = value; GeometryChanged(); } }
        public double CenterX => _x + _width / 2;
        public double CenterY => _y + _height / 2;
        public CogRectangleDOFConstants GraphicDOFEnable { get; set; }

        /// <summary>The space the rectangle's own coordinates are given in.</summary>
        public string CoordinateSpaceName => SelectedSpaceName;

        public void SetXYWidthHeight(double x, double y, double width, double height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
            GeometryChanged();
        }

        public void SetCenterWidthHeight(double centerX, double centerY, double width, double height)
        {
            SetXYWidthHeight(centerX - width / 2, centerY - height / 2, width, height);
        }

        public CogRectangle Copy(CogCopyShapeConstants what = CogCopyShapeConstants.All)
        {
            return CopyAs(new CogRectangle { _x = _x, _y = _y, _width = _width, _height = _height }, what);
        }

        public override ICogShape Map(ICogTransform2D transform, CogCopyShapeConstants what)
        {
            var affine = new CogRectangleAffine();
            affine.SetCenterLengthsRotationSkew(_x + _width / 2, _y + _height / 2, _width, _height, 0, 0);
            affine.SelectedSpaceName = SelectedSpaceName;
            return affine.Map(transform, what);
        }

        ICogRegion ICogRegion.Map(ICogTransform2D transform, CogCopyShapeConstants what) => (ICogRegion)Map(transform, what);

        public CogRectangle EnclosingRectangle(CogCopyShapeConstants what) => Copy(what);

        protected override CogGraphicInteractive MemberwiseCloneShape() => new CogRectangle(this);

        protected override void FitTo(double centerX, double centerY, double width, double height)
        {
            _x = centerX - width / 2;
            _y = centerY - height / 2;
            _width = width;
            _height = height;
        }
    }

    /// <summary>A rotated and skewed rectangle given by its center, side lengths, rotation and skew.</summary>
    [Serializable]
    public class CogRectangleAffine : CogGraphicInteractive, ICogRegion
    {
        private double _centerX, _centerY, _sideX = 100, _sideY = 100, _rotation, _skew;

        public CogRectangleAffine()
        {
        }

        public CogRectangleAffine(CogRectangleAffine other) : base(other)
        {
            _centerX = other._centerX;
            _centerY = other._centerY;
            _sideX = other._sideX;
            _sideY = other._sideY;
            _rotation = other._rotation;
            _skew = other._skew;
            GraphicDOFEnable = other.GraphicDOFEnable;
        }

        protected CogRectangleAffine(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public double CenterX { get => _centerX; set { _centerX = value; GeometryChanged(); } }
        public double CenterY { get => _centerY; set { _centerY = value; GeometryChanged(); } }
        public double SideXLength { get => _sideX; set { _sideX = value; GeometryChanged(); } }
        public double SideYLength { get => _sideY; set { _sideY = value; GeometryChanged(); } }
        public double Rotation { get => _rotation; set { _rotation = value; GeometryChanged(); } }
        public double Skew { get => _skew; set { _skew = value; GeometryChanged(); } }
        public CogRectangleAffineDOFConstants GraphicDOFEnable { get; set; }

        // The X side runs along Rotation, the Y side along Rotation + 90 degrees + Skew.
        private double Ux => Math.Cos(_rotation) * _sideX;
        private double Uy => Math.Sin(_rotation) * _sideX;
        private double Vx => -Math.Sin(_rotation + _skew) * _sideY;
        private double Vy => Math.Cos(_rotation + _skew) * _sideY;

        public double CornerOriginX => _centerX - (Ux + Vx) / 2;
        public double CornerOriginY => _centerY - (Uy + Vy) / 2;
        public double CornerXX => CornerOriginX + Ux;
        public double CornerXY => CornerOriginY + Uy;
        public double CornerYX => CornerOriginX + Vx;
        public double CornerYY => CornerOriginY + Vy;
        public double CornerOppositeX => CornerOriginX + Ux + Vx;
        public double CornerOppositeY => CornerOriginY + Uy + Vy;

        /// <summary>Graphics attached to the rectangle (its labels).</summary>
        public CogGraphicChildren Children { get; } = new CogGraphicChildren();

        public void SetCenterLengthsRotationSkew(double centerX, double centerY, double sideXLength, double sideYLength, double rotation, double skew)
        {
            _centerX = centerX;
            _centerY = centerY;
            _sideX = sideXLength;
            _sideY = sideYLength;
            _rotation = rotation;
            _skew = skew;
            GeometryChanged();
        }

        public CogRectangleAffine Copy(CogCopyShapeConstants what = CogCopyShapeConstants.All)
        {
            var copy = new CogRectangleAffine();
            copy.SetCenterLengthsRotationSkew(_centerX, _centerY, _sideX, _sideY, _rotation, _skew);
            return CopyAs(copy, what);
        }

        public CogRectangleAffine MapLinear(CogTransform2DLinear transform, CogCopyShapeConstants what)
        {
            transform.MapPoint(CornerOriginX, CornerOriginY, out double ox, out double oy);
            transform.MapPoint(CornerXX, CornerXY, out double xx, out double xy);
            transform.MapPoint(CornerYX, CornerYY, out double yx, out double yy);
            double rotation = Math.Atan2(xy - oy, xx - ox);
            double skew = Math.Atan2(-(yx - ox), yy - oy) - rotation;
            var copy = Copy(what);
            copy.SetCenterLengthsRotationSkew((xx + yx) / 2, (xy + yy) / 2,
                Math.Sqrt((xx - ox) * (xx - ox) + (xy - oy) * (xy - oy)),
                Math.Sqrt((yx - ox) * (yx - ox) + (yy - oy) * (yy - oy)), rotation, skew);
            return copy;
        }

        public override ICogShape Map(ICogTransform2D transform, CogCopyShapeConstants what) => MapLinear(Linear(transform), what);

        ICogRegion ICogRegion.Map(ICogTransform2D transform, CogCopyShapeConstants what) => (ICogRegion)Map(transform, what);

        public CogRectangle EnclosingRectangle(CogCopyShapeConstants what) => Enclosing(what,
            (CornerOriginX, CornerOriginY), (CornerXX, CornerXY), (CornerYX, CornerYY), (CornerXX + CornerYX - CornerOriginX, CornerXY + CornerYY - CornerOriginY));

        protected override CogGraphicInteractive MemberwiseCloneShape() => new CogRectangleAffine(this);

        protected override void FitTo(double centerX, double centerY, double width, double height)
        {
            _centerX = centerX;
            _centerY = centerY;
            _sideX = width;
            _sideY = height;
        }
    }

    [Serializable]
    public class CogCircle : CogGraphicInteractive, ICogRegion
    {
        private double _centerX, _centerY, _radius = 50;

        public CogCircle()
        {
        }

        public CogCircle(CogCircle other) : base(other)
        {
            _centerX = other._centerX;
            _centerY = other._centerY;
            _radius = other._radius;
            GraphicDOFEnable = other.GraphicDOFEnable;
        }

        protected CogCircle(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public double CenterX { get => _centerX; set { _centerX = value; GeometryChanged(); } }
        public double CenterY { get => _centerY; set { _centerY = value; GeometryChanged(); } }
        public double Radius { get => _radius; set { _radius = value; GeometryChanged(); } }
        public CogCircleDOFConstants GraphicDOFEnable { get; set; }

        public CogCircle Copy(CogCopyShapeConstants what = CogCopyShapeConstants.All)
        {
            return CopyAs(new CogCircle { _centerX = _centerX, _centerY = _centerY, _radius = _radius }, what);
        }

        /// <summary>A circle under a linear transform becomes an ellipse.</summary>
        public CogEllipse MapLinear(CogTransform2DLinear transform, CogCopyShapeConstants what)
        {
            var ellipse = new CogEllipse();
            ellipse.SetCenterRadiiRotation(_centerX, _centerY, _radius, _radius, 0);
            return ellipse.MapLinear(transform, what);
        }

        public override ICogShape Map(ICogTransform2D transform, CogCopyShapeConstants what) => MapLinear(Linear(transform), what);

        ICogRegion ICogRegion.Map(ICogTransform2D transform, CogCopyShapeConstants what) => (ICogRegion)Map(transform, what);

        public CogRectangle EnclosingRectangle(CogCopyShapeConstants what) => Enclosing(what, (_centerX - _radius, _centerY - _radius), (_centerX + _radius, _centerY + _radius));

        protected override CogGraphicInteractive MemberwiseCloneShape() => new CogCircle(this);

        protected override void FitTo(double centerX, double centerY, double width, double height)
        {
            _centerX = centerX;
            _centerY = centerY;
            _radius = Math.Min(width, height) / 2;
        }
    }

    [Serializable]
    public class CogEllipse : CogGraphicInteractive, ICogRegion
    {
        private double _centerX, _centerY, _radiusX = 50, _radiusY = 50, _rotation;

        public CogEllipse()
        {
        }

        protected CogEllipse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public double CenterX { get => _centerX; set { _centerX = value; GeometryChanged(); } }
        public double CenterY { get => _centerY; set { _centerY = value; GeometryChanged(); } }
        public double RadiusX { get => _radiusX; set { _radiusX = value; GeometryChanged(); } }
        public double RadiusY { get => _radiusY; set { _radiusY = value; GeometryChanged(); } }
        public double Rotation { get => _rotation; set { _rotation = value; GeometryChanged(); } }
        public CogEllipseDOFConstants GraphicDOFEnable { get; set; }

        public void SetCenterRadiiRotation(double centerX, double centerY, double radiusX, double radiusY, double rotation)
        {
            _centerX = centerX;
            _centerY = centerY;
            _radiusX = radiusX;
            _radiusY = radiusY;
            _rotation = rotation;
            GeometryChanged();
        }

        public CogEllipse Copy(CogCopyShapeConstants what = CogCopyShapeConstants.All)
        {
            var copy = new CogEllipse();
            copy.SetCenterRadiiRotation(_centerX, _centerY, _radiusX, _radiusY, _rotation);
            return CopyAs(copy, what);
        }

        /// <summary>Maps the center and the two semi-axis ends (a skewing transform keeps only an approximation).</summary>
        public CogEllipse MapLinear(CogTransform2DLinear transform, CogCopyShapeConstants what)
        {
            transform.MapPoint(_centerX, _centerY, out double cx, out double cy);
            transform.MapPoint(_centerX + _radiusX * Math.Cos(_rotation), _centerY + _radiusX * Math.Sin(_rotation), out double ax, out double ay);
            transform.MapPoint(_centerX - _radiusY * Math.Sin(_rotation), _centerY + _radiusY * Math.Cos(_rotation), out double bx, out double by);
            var copy = Copy(what);
            copy.SetCenterRadiiRotation(cx, cy, Math.Sqrt((ax - cx) * (ax - cx) + (ay - cy) * (ay - cy)),
                Math.Sqrt((bx - cx) * (bx - cx) + (by - cy) * (by - cy)), Math.Atan2(ay - cy, ax - cx));
            return copy;
        }

        public override ICogShape Map(ICogTransform2D transform, CogCopyShapeConstants what) => MapLinear(Linear(transform), what);

        ICogRegion ICogRegion.Map(ICogTransform2D transform, CogCopyShapeConstants what) => (ICogRegion)Map(transform, what);

        public CogRectangle EnclosingRectangle(CogCopyShapeConstants what)
        {
            double c = Math.Cos(_rotation), s = Math.Sin(_rotation);
            double hx = Math.Sqrt(_radiusX * _radiusX * c * c + _radiusY * _radiusY * s * s);
            double hy = Math.Sqrt(_radiusX * _radiusX * s * s + _radiusY * _radiusY * c * c);
            return Enclosing(what, (_centerX - hx, _centerY - hy), (_centerX + hx, _centerY + hy));
        }

        protected override CogGraphicInteractive MemberwiseCloneShape() => Copy(CogCopyShapeConstants.All);
    }

    [Serializable]
    public class CogCircularArc : CogGraphicInteractive
    {
        private double _centerX, _centerY, _radius = 50, _angleStart, _angleSpan = Math.PI;

        public CogCircularArc()
        {
        }

        protected CogCircularArc(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public double CenterX { get => _centerX; set { _centerX = value; GeometryChanged(); } }
        public double CenterY { get => _centerY; set { _centerY = value; GeometryChanged(); } }
        public double Radius { get => _radius; set { _radius = value; GeometryChanged(); } }
        public double AngleStart { get => _angleStart; set { _angleStart = value; GeometryChanged(); } }
        public double AngleSpan { get => _angleSpan; set { _angleSpan = value; GeometryChanged(); } }
        public double StartX => _centerX + _radius * Math.Cos(_angleStart);
        public double StartY => _centerY + _radius * Math.Sin(_angleStart);
        public double EndX => _centerX + _radius * Math.Cos(_angleStart + _angleSpan);
        public double EndY => _centerY + _radius * Math.Sin(_angleStart + _angleSpan);
        public double MidpointX => _centerX + _radius * Math.Cos(_angleStart + _angleSpan / 2);
        public double MidpointY => _centerY + _radius * Math.Sin(_angleStart + _angleSpan / 2);
        public CogCircularArcDOFConstants GraphicDOFEnable { get; set; }
        public double ArcLength => Math.Abs(_radius * _angleSpan);

        /// <summary>The arc in the space the transform maps into: an elliptical arc, whose radii are the scalings of the radius along the transform's axes.</summary>
        public CogEllipticalArc MapLinear(CogTransform2DLinear transform, CogCopyShapeConstants what)
        {
            transform.MapPoint(_centerX, _centerY, out double cx, out double cy);
            transform.MapPoint(StartX, StartY, out double sx, out double sy);
            return CopyAs(new CogEllipticalArc
            {
                CenterX = cx,
                CenterY = cy,
                RadiusX = _radius * transform.ScalingX,
                RadiusY = _radius * transform.ScalingY,
                Rotation = transform.Rotation,
                AngleStart = Math.Atan2(sy - cy, sx - cx) - transform.Rotation,
                AngleSpan = IsMirror(transform) ? -_angleSpan : _angleSpan
            }, what);
        }

        private static bool IsMirror(CogTransform2DLinear t)
        {
            t.GetMatrixElementsTranslation(out double xx, out double xy, out double yx, out double yy, out _, out _);
            return xx * yy - xy * yx < 0;
        }

        public override ICogShape Map(ICogTransform2D transform, CogCopyShapeConstants what) => MapLinear(Linear(transform), what);

        public CogCircularArc Copy(CogCopyShapeConstants what = CogCopyShapeConstants.All)
        {
            return CopyAs(new CogCircularArc { _centerX = _centerX, _centerY = _centerY, _radius = _radius, _angleStart = _angleStart, _angleSpan = _angleSpan }, what);
        }

        protected override CogGraphicInteractive MemberwiseCloneShape() => Copy(CogCopyShapeConstants.All);
    }

    [Serializable]
    public class CogPolygon : CogGraphicInteractive, ICogRegion
    {
        private List<double> _xs = new List<double>();
        private List<double> _ys = new List<double>();

        public CogPolygon()
        {
        }

        protected CogPolygon(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>Setting it drops vertices past the new count or adds vertices at (0, 0).</summary>
        public int NumVertices
        {
            get => _xs.Count;
            set
            {
                while (_xs.Count > value) { _xs.RemoveAt(_xs.Count - 1); _ys.RemoveAt(_ys.Count - 1); }
                while (_xs.Count < value) { _xs.Add(0); _ys.Add(0); }
                GeometryChanged();
            }
        }
        public CogPolygonFillConstants FillMode { get; set; }

        /// <summary>Inserts a vertex before the given index (an index past the end appends).</summary>
        public void AddVertex(double x, double y, int index)
        {
            if (index < 0 || index > _xs.Count) index = _xs.Count;
            _xs.Insert(index, x);
            _ys.Insert(index, y);
            GeometryChanged();
        }

        public double GetVertexX(int index) => _xs[index];
        public double GetVertexY(int index) => _ys[index];

        public void SetVertex(int index, double x, double y)
        {
            _xs[index] = x;
            _ys[index] = y;
            GeometryChanged();
        }

        /// <summary>Distance to the outline, negative for a point inside the polygon.</summary>
        public double DistanceToPoint(double x, double y)
        {
            int n = _xs.Count;
            if (n == 0) return double.MaxValue;
            double best = double.MaxValue;
            bool inside = false;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                double xi = _xs[i], yi = _ys[i], xj = _xs[j], yj = _ys[j];
                if ((yi > y) != (yj > y) && x < (xj - xi) * (y - yi) / (yj - yi) + xi) inside = !inside;
                double dx = xj - xi, dy = yj - yi, len2 = dx * dx + dy * dy;
                double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((x - xi) * dx + (y - yi) * dy) / len2));
                double px = xi + t * dx - x, py = yi + t * dy - y;
                best = Math.Min(best, Math.Sqrt(px * px + py * py));
            }
            return inside ? -best : best;
        }

        public CogRectangle EnclosingRectangle(CogCopyShapeConstants what)
        {
            var rect = new CogRectangle();
            if (_xs.Count > 0)
            {
                double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
                for (int i = 0; i < _xs.Count; i++)
                {
                    minX = Math.Min(minX, _xs[i]);
                    maxX = Math.Max(maxX, _xs[i]);
                    minY = Math.Min(minY, _ys[i]);
                    maxY = Math.Max(maxY, _ys[i]);
                }
                rect.SetXYWidthHeight(minX, minY, maxX - minX, maxY - minY);
            }
            return CopyAs(rect, what);
        }

        public override ICogShape Map(ICogTransform2D transform, CogCopyShapeConstants what)
        {
            var copy = (CogPolygon)MemberwiseCloneShape();
            for (int i = 0; i < _xs.Count; i++)
            {
                transform.MapPoint(_xs[i], _ys[i], out double x, out double y);
                copy._xs[i] = x;
                copy._ys[i] = y;
            }
            return CopyAs(copy, what);
        }

        ICogRegion ICogRegion.Map(ICogTransform2D transform, CogCopyShapeConstants what) => (ICogRegion)Map(transform, what);

        protected override CogGraphicInteractive MemberwiseCloneShape()
        {
            var copy = new CogPolygon { _xs = new List<double>(_xs), _ys = new List<double>(_ys), FillMode = FillMode };
            copy.CopyDisplay(this);
            return copy;
        }
    }

    [Serializable]
    public class CogGraphicLabel : CogGraphicInteractive
    {
        public CogGraphicLabel()
        {
        }

        protected CogGraphicLabel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public double X { get; set; }
        public double Y { get; set; }
        public string Text { get; set; } = "";
        public double Rotation { get; set; }
        public Font Font { get; set; }

        public CogGraphicLabelAlignmentConstants Alignment { get; set; }
        public CogColorConstants BackgroundColor { get; set; } = CogColorConstants.Black;
        public CogColorConstants SelectedBackgroundColor { get; set; } = CogColorConstants.Black;
        public CogGraphicLabelDOFConstants GraphicDOFEnable { get; set; }

        /// <summary>The label moved to where the transform maps its position, turned by the transform's rotation.</summary>
        public CogGraphicLabel MapLinear(CogTransform2DLinear transform, CogCopyShapeConstants what)
        {
            transform.MapPoint(X, Y, out double x, out double y);
            var copy = (CogGraphicLabel)MemberwiseCloneShape();
            copy.X = x;
            copy.Y = y;
            copy.Rotation = Rotation + transform.Rotation;
            if ((what & CogCopyShapeConstants.PreserveColor) == 0 && what != CogCopyShapeConstants.All) copy.Color = CogColorConstants.Green;
            return copy;
        }

        public override ICogShape Map(ICogTransform2D transform, CogCopyShapeConstants what) => MapLinear(Linear(transform), what);

        public void SetXYText(double x, double y, string text)
        {
            X = x;
            Y = y;
            Text = text;
            GeometryChanged();
        }

        protected override CogGraphicInteractive MemberwiseCloneShape()
        {
            var copy = new CogGraphicLabel { X = X, Y = Y, Text = Text, Rotation = Rotation, Font = Font, Alignment = Alignment,
                BackgroundColor = BackgroundColor, SelectedBackgroundColor = SelectedBackgroundColor, GraphicDOFEnable = GraphicDOFEnable };
            copy.CopyDisplay(this);
            return copy;
        }
    }

    [Serializable]
    public class CogCoordinateAxes : CogGraphicInteractive
    {
        private double _originX, _originY, _rotation, _skew, _xAxisLength = 50;

        public CogCoordinateAxes()
        {
        }

        protected CogCoordinateAxes(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public double OriginX { get => _originX; set { _originX = value; GeometryChanged(); } }
        public double OriginY { get => _originY; set { _originY = value; GeometryChanged(); } }
        public double Rotation { get => _rotation; set { _rotation = value; GeometryChanged(); } }
        public double Skew { get => _skew; set { _skew = value; GeometryChanged(); } }
        public double XAxisLength { get => _xAxisLength; set { _xAxisLength = value; GeometryChanged(); } }
        public double DisplayedXAxisLength { get; set; } = 50;
        public CogCoordinateAxesDOFConstants GraphicDOFEnable { get; set; }
        public CogCoordinateAxesEndPointAdornmentConstants XAxisEndPointAdornment { get; set; } = CogCoordinateAxesEndPointAdornmentConstants.Arrow;
        public CogCoordinateAxesEndPointAdornmentConstants YAxisEndPointAdornment { get; set; } = CogCoordinateAxesEndPointAdornmentConstants.Arrow;
        public CogGraphicLabel XAxisLabel { get; private set; } = new CogGraphicLabel { Text = "X" };
        public CogGraphicLabel YAxisLabel { get; private set; } = new CogGraphicLabel { Text = "Y" };

        /// <summary>The axes as a transform: origin, rotation and skew (unit scale).</summary>
        public CogTransform2DLinear Transform
        {
            get
            {
                var t = new CogTransform2DLinear();
                t.SetScalingsRotationsTranslation(1, 1, _rotation, _rotation + _skew, _originX, _originY);
                return t;
            }
            set
            {
                _originX = value.TranslationX;
                _originY = value.TranslationY;
                _rotation = value.Rotation;
                _skew = value.Skew;
                GeometryChanged();
            }
        }

        /// <summary>The origin and the ends of the X and Y axes (XAxisLength long).</summary>
        public void GetOriginCornerXCornerY(out double originX, out double originY, out double cornerXX, out double cornerXY, out double cornerYX, out double cornerYY)
        {
            originX = _originX;
            originY = _originY;
            cornerXX = _originX + _xAxisLength * Math.Cos(_rotation);
            cornerXY = _originY + _xAxisLength * Math.Sin(_rotation);
            cornerYX = _originX - _xAxisLength * Math.Sin(_rotation + _skew);
            cornerYY = _originY + _xAxisLength * Math.Cos(_rotation + _skew);
        }

        public CogCoordinateAxes Copy(CogCopyShapeConstants what = CogCopyShapeConstants.All)
        {
            var copy = new CogCoordinateAxes { _originX = _originX, _originY = _originY, _rotation = _rotation, _skew = _skew, _xAxisLength = _xAxisLength,
                DisplayedXAxisLength = DisplayedXAxisLength, XAxisEndPointAdornment = XAxisEndPointAdornment, YAxisEndPointAdornment = YAxisEndPointAdornment,
                XAxisLabel = (CogGraphicLabel)XAxisLabel.Clone(), YAxisLabel = (CogGraphicLabel)YAxisLabel.Clone() };
            return CopyAs(copy, what);
        }

        protected override CogGraphicInteractive MemberwiseCloneShape() => Copy(CogCopyShapeConstants.All);
    }

    /// <summary>Shows a greyscale image as a coloured overlay at an offset.</summary>
    [Serializable]
    public class CogMaskGraphic : CogGraphicInteractive
    {
        public CogImage8Grey Image { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }

        protected override CogGraphicInteractive MemberwiseCloneShape()
        {
            var copy = new CogMaskGraphic { Image = Image, OffsetX = OffsetX, OffsetY = OffsetY };
            copy.CopyDisplay(this);
            return copy;
        }
    }

    /// <summary>A group of shapes shown as one.</summary>
    [Serializable]
    public class CogCompositeShape : CogGraphicInteractive
    {
        public CogGraphicCollection Shapes { get; } = new CogGraphicCollection();

        protected override CogGraphicInteractive MemberwiseCloneShape()
        {
            var copy = new CogCompositeShape();
            foreach (ICogGraphic g in Shapes) copy.Shapes.Add(g);
            copy.CopyDisplay(this);
            return copy;
        }
    }

    /// <summary>An arc of an ellipse: centre, radii, rotation, start angle and span.</summary>
    [Serializable]
    public class CogEllipticalArc : CogGraphicInteractive
    {
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double RadiusX { get; set; } = 50;
        public double RadiusY { get; set; } = 30;
        public double Rotation { get; set; }
        public double AngleStart { get; set; }
        public double AngleSpan { get; set; } = Math.PI;

        protected override CogGraphicInteractive MemberwiseCloneShape()
        {
            var copy = (CogEllipticalArc)MemberwiseClone();
            copy.CopyDisplay(this);
            return copy;
        }
    }

    /// <summary>A section of a circular ring: the outer circle's centre and radius, the inner radius as RadialScale of it, and the angles.</summary>
    [Serializable]
    public class CogCircularAnnulusSection : CogGraphicInteractive, ICogRegion
    {
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double Radius { get; set; } = 50;
        public double RadialScale { get; set; } = 0.5;
        public double AngleStart { get; set; }
        public double AngleSpan { get; set; } = Math.PI;

        ICogRegion ICogRegion.Map(ICogTransform2D transform, CogCopyShapeConstants what) => (ICogRegion)Map(transform, what);

        public CogRectangle EnclosingRectangle(CogCopyShapeConstants what) => Enclosing(what, (CenterX - Radius, CenterY - Radius), (CenterX + Radius, CenterY + Radius));

        protected override CogGraphicInteractive MemberwiseCloneShape()
        {
            var copy = (CogCircularAnnulusSection)MemberwiseClone();
            copy.CopyDisplay(this);
            return copy;
        }
    }

    /// <summary>A section of an elliptical ring: the outer ellipse, the inner one as RadialScale of it, and the angles.</summary>
    [Serializable]
    public class CogEllipticalAnnulusSection : CogGraphicInteractive, ICogRegion
    {
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double RadiusX { get; set; } = 50;
        public double RadiusY { get; set; } = 30;
        public double Rotation { get; set; }
        public double RadialScale { get; set; } = 0.5;
        public double AngleStart { get; set; }
        public double AngleSpan { get; set; } = Math.PI;

        ICogRegion ICogRegion.Map(ICogTransform2D transform, CogCopyShapeConstants what) => (ICogRegion)Map(transform, what);

        public CogRectangle EnclosingRectangle(CogCopyShapeConstants what)
        {
            double r = Math.Max(RadiusX, RadiusY);
            return Enclosing(what, (CenterX - r, CenterY - r), (CenterX + r, CenterY + r));
        }

        protected override CogGraphicInteractive MemberwiseCloneShape()
        {
            var copy = (CogEllipticalAnnulusSection)MemberwiseClone();
            copy.CopyDisplay(this);
            return copy;
        }
    }

    /// <summary>Walks one segment of a general contour.</summary>
    public class CogGeneralContourLineSegmentIterator
    {
        private readonly CogLineSegment _segment;

        internal CogGeneralContourLineSegmentIterator(CogLineSegment segment)
        {
            _segment = segment;
        }

        public CogLineSegment CreateLineSegment() => _segment.Copy(CogCopyShapeConstants.All);
    }

    public class CogGeneralContourSegmentIterator
    {
        internal CogGeneralContourSegmentIterator(CogLineSegment segment)
        {
            OwnedLineSegmentIterator = new CogGeneralContourLineSegmentIterator(segment);
        }

        public CogGeneralContourLineSegmentIterator OwnedLineSegmentIterator { get; }
    }

    /// <summary>A contour made of line segments, in order.</summary>
    [Serializable]
    public class CogGeneralContour : CogGraphicInteractive
    {
        private List<CogLineSegment> _segments = new List<CogLineSegment>();

        public int SegmentCount => _segments.Count;

        /// <summary>Adds a straight segment from (startX, startY) to (endX, endY).</summary>
        public void AddLineSegment(double startX, double startY, double endX, double endY)
        {
            var segment = new CogLineSegment();
            segment.SetStartEnd(startX, startY, endX, endY);
            segment.CopyDisplayFrom(this);
            _segments.Add(segment);
            GeometryChanged();
        }

        public CogGeneralContourSegmentIterator CreateSegmentIterator(int index) => new CogGeneralContourSegmentIterator(_segments[index]);

        protected override CogGraphicInteractive MemberwiseCloneShape()
        {
            var copy = new CogGeneralContour();
            foreach (var s in _segments) copy._segments.Add(s.Copy(CogCopyShapeConstants.All));
            copy.CopyDisplay(this);
            return copy;
        }
    }

    /// <summary>The graphics attached to a shape; each knows the shape as its parent.</summary>
    [Serializable]
    public class CogGraphicChildren : IEnumerable<ICogGraphicInteractive>
    {
        private readonly List<ICogGraphicInteractive> _items = new List<ICogGraphicInteractive>();

        public int Count => _items.Count;

        public ICogGraphicInteractive this[int index] => _items[index];

        public void Add(ICogGraphicInteractive child) => _items.Add(child);

        public void Remove(ICogGraphicInteractive child) => _items.Remove(child);

        public void Clear() => _items.Clear();

        public IEnumerator<ICogGraphicInteractive> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    /// <summary>An ordered list of graphics.</summary>
    [Serializable]
    public class CogGraphicCollection : IEnumerable
    {
        private readonly List<ICogGraphic> _items = new List<ICogGraphic>();

        public int Count => _items.Count;

        public ICogGraphic this[int index]
        {
            get => _items[index];
            set => _items[index] = value;
        }

        public void Add(ICogGraphic graphic)
        {
            _items.Add(graphic);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    /// <summary>An ordered list of interactive graphics.</summary>
    [Serializable]
    public class CogGraphicInteractiveCollection : IEnumerable<ICogGraphicInteractive>
    {
        private readonly List<ICogGraphicInteractive> _items = new List<ICogGraphicInteractive>();

        public int Count => _items.Count;

        public ICogGraphicInteractive this[int index]
        {
            get => _items[index];
            set => _items[index] = value;
        }

        public void Add(ICogGraphicInteractive graphic)
        {
            _items.Add(graphic);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public IEnumerator<ICogGraphicInteractive> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }
}
