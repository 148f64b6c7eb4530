// Stand-in for the outside vision library (Cognex.VisionPro): its constants, interfaces, events,
// records, serializer and small helpers, written from their callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;

namespace Cognex.VisionPro
{
    public enum CogToolResultConstants
    {
        Accept,
        Warning,
        Reject,
        Error
    }

    /// <summary>
    /// Serialization categories. A field marked with a category is saved only when the save asks
    /// for that category; All asks for every one.
    /// </summary>
    [Flags]
    public enum CogSerializationOptionsConstants
    {
        Minimum = 0,
        ExcludeFromToolState = 0x1,
        None = Minimum,
        InputImages = 0x100,
        DisplayOnlyNoCache = 0x200,
        CloneOnly = 0x400,
        All = ExcludeFromToolState | InputImages | DisplayOnlyNoCache | CloneOnly,
        AllButGenericDataDictionary = All,
        IncludeShortcutBuilders = 0x8000,
        ClearName = 0x800,
        Ignore = 0x1000,
        ManuallySerialized = 0x2000,
        UseBase64Encoding = 0x4000
    }

    [Flags]
    public enum CogRecordUsageConstants
    {
        Configuration = 0x1,
        Input = 0x2,
        InputImage = 0x4,
        Result = 0x8,
        ResultGraphics = 0x10,
        Graphics = 0x20,
        Diagnostic = 0x40,
        Diagnostics = Diagnostic,
        LastRunDiagnostic = 0x80,
        VisualizationOnly = 0x100,
        WorkingGraphic = 0x200,
        Bitmap = 0x400,
        PrimaryBitmap = 0x800,
        Diagram = 0x1000,
        Operand = 0x2000,
        View = 0x4000,
        DisplayMask = 0x8000
    }

    [Flags]
    public enum CogCopyShapeConstants
    {
        None = 0,
        GeometryOnly = 0x1,
        PreserveColor = 0x2,
        All = GeometryOnly | PreserveColor
    }

    /// <summary>Colours, valued as 0x00BBGGRR (blue in the high byte).</summary>
    public enum CogColorConstants
    {
        Black = 0x000000,
        White = 0xFFFFFF,
        Red = 0x0000FF,
        Green = 0x00FF00,
        DarkGreen = 0x008000,
        Blue = 0xFF0000,
        Yellow = 0x00FFFF,
        Orange = 0x00A5FF,
        Magenta = 0xFF00FF,
        Cyan = 0xFFFF00
    }

    public enum CogGraphicLineStyleConstants
    {
        Normal,
        Solid = Normal,
        Dash,
        Dot,
        DashDot,
        DashDotDot
    }

    public enum CogImageCopyModeConstants
    {
        CopyPixels,
        SharePixels
    }

    public enum CogImageDataModeConstants
    {
        Read,
        Write,
        ReadWrite
    }

    [Flags]
    public enum CogPointMarkerDOFConstants
    {
        None = 0,
        Position = 0x1,
        All = Position
    }

    public enum CogPointMarkerGraphicTypeConstants
    {
        Cross,
        Crosshair,
        CrossLine,
        Plus,
        PlusLine,
        Pixel,
        X,
        XPlusCircle,
        OpenCircle,
        StarFilled,
        Position,
        RectCenter,
        Aiming
    }

    [Flags]
    public enum CogLineSegmentDOFConstants
    {
        None = 0,
        Position = 0x1,
        Rotation = 0x2,
        Length = 0x4,
        All = Position | Rotation | Length
    }

    public enum CogLineSegmentAdornmentConstants
    {
        None,
        Arrow,
        ArrowOut,
        Arrowhead,
        OneSidedArrow,
        ShortArrow
    }

    public enum CogLineAdornmentConstants
    {
        None,
        Arrow,
        Both,
        CoordinateAxes,
        Cross,
        Crossbar,
        ScribbleWidth2,
        TailStartEnds
    }

    public enum CogCoordinateAxesEndPointAdornmentConstants
    {
        None,
        Arrow,
        DotDotArrow,
        Square,
        Triangle
    }

    public enum CogGraphicLabelAlignmentConstants
    {
        Default,
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BaseLeft,
        BaseCenter,
        BaseRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    [Flags]
    public enum CogGraphicDOFConstants
    {
        None = 0,
        Position = 0x1,
        All = Position
    }

    [Flags]
    public enum CogGraphicLabelDOFConstants
    {
        None = 0,
        Position = 0x1,
        All = Position
    }

    [Flags]
    public enum CogLineDOFConstants
    {
        None = 0,
        Position = 0x1,
        Rotation = 0x2,
        All = Position | Rotation
    }

    [Flags]
    public enum CogRectangleDOFConstants
    {
        None = 0,
        Position = 0x1,
        Size = 0x2,
        All = Position | Size
    }

    [Flags]
    public enum CogRectangleAffineDOFConstants
    {
        None = 0,
        Position = 0x1,
        Size = 0x2,
        Rotation = 0x4,
        Skew = 0x8,
        All = Position | Size | Rotation | Skew
    }

    [Flags]
    public enum CogCircleDOFConstants
    {
        None = 0,
        Position = 0x1,
        Size = 0x2,
        All = Position | Size
    }

    [Flags]
    public enum CogCircularArcDOFConstants
    {
        None = 0,
        Position = 0x1,
        Size = 0x2,
        Span = 0x4,
        All = Position | Size | Span
    }

    [Flags]
    public enum CogEllipseDOFConstants
    {
        None = 0,
        Position = 0x1,
        Size = 0x2,
        All = Position | Size
    }

    [Flags]
    public enum CogCoordinateAxesDOFConstants
    {
        None = 0,
        Position = 0x1,
        Rotation = 0x2,
        All = Position | Rotation
    }

    public enum CogPolygonFillConstants
    {
        DoNotFill,
        Fill
    }

    public static class CogEllipseRingSelectedSpaceConstants
    {
        public const string PixelAlignedRaw = "@";
    }

    public enum CogSpaceTreePathnameConstants
    {
        Absolute,
        RouteLongName,
        RelativePath,
        RelativeToSpace,
        ZeroOrMoreSpaceModifiers,
        All
    }

    public enum CogAddSpaceConstants
    {
        ReplaceDuplicate,
        Append,
        OutputOnly,
        Static
    }

    /// <summary>Names of the coordinate spaces every image has.</summary>
    public static class CogImageSpaceConstants
    {
        public const string Base = "#";
        public const string Raw = "@";
        public const string RawPixelSpace = "@";
        public const string Internal = ".";
        public const string CalibratedImageSpace = "#";
    }

    public static class CogImageCoordinateSpaceConstants
    {
        public const string Raw = "@";
    }

    public static class CogCoordinateAxesConstants
    {
        public const string Root = "#";
        public const string Image = "@";
    }

    public delegate void CogChangedEventHandler(object sender, CogChangedEventArgs e);

    public delegate void CogDraggingStoppedEventHandler(object sender, CogDraggingEventArgs e);

    /// <summary>Says which state flags of an object changed.</summary>
    public class CogChangedEventArgs : EventArgs
    {
        public CogChangedEventArgs(long stateFlags)
        {
            StateFlags = stateFlags;
        }

        public long StateFlags { get; }

        /// <summary>Names of the state flags set, as the sender's Sf constants name them.</summary>
        public string[] GetStateFlagNames(object sender)
        {
            var names = new List<string>();
            if (sender == null) return names.ToArray();
            foreach (var f in sender.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy))
            {
                if (f.IsLiteral && f.FieldType == typeof(long) && f.Name.StartsWith("Sf") && (StateFlags & (long)f.GetRawConstantValue()) != 0)
                    names.Add(f.Name);
            }
            return names.ToArray();
        }
    }

    /// <summary>Sent when the user stops dragging an interactive graphic.</summary>
    public class CogDraggingEventArgs : EventArgs
    {
        public CogDraggingEventArgs(ICogGraphicInteractive dragGraphic)
        {
            DragGraphic = dragGraphic;
        }

        public ICogGraphicInteractive DragGraphic { get; }
    }

    public interface ICogObject
    {
    }

    public interface ICogTool : ICogObject
    {
        string Name { get; set; }
        void Run();
        ICogRunStatus RunStatus { get; }
        ICogRecord CreateLastRunRecord();
        ICogRecord CreateCurrentRecord();
    }

    public interface ICogRunStatus
    {
        CogToolResultConstants Result { get; }
        string Message { get; }
        double ProcessingTime { get; }
        double TotalTime { get; }
        Exception Exception { get; }
    }

    public interface ICogRecord
    {
        string RecordKey { get; }
        Type ContentType { get; }
        CogRecordUsageConstants RecordUsage { get; }
        object Content { get; set; }
        bool ContentMutable { get; }
        string Annotation { get; }
        CogRecords SubRecords { get; }
    }

    /// <summary>A list of records, in order, also found by key.</summary>
    public interface ICogRecords : IEnumerable<ICogRecord>, ICollection
    {
        new int Count { get; }
        ICogRecord this[int index] { get; }
        ICogRecord this[string recordKey] { get; }
        bool ContainsKey(string recordKey);
        void Add(ICogRecord record);
        void Remove(string recordKey);
        void Clear();
    }

    /// <summary>The sub-records of a record, in order, also found by key.</summary>
    [Serializable]
    public class CogRecords : ICogRecords
    {
        private readonly List<ICogRecord> _records = new List<ICogRecord>();

        public int Count => _records.Count;

        public ICogRecord this[int index] => _records[index];

        public ICogRecord this[string recordKey] => _records.Find(r => r.RecordKey == recordKey);

        public bool ContainsKey(string recordKey) => _records.Exists(r => r.RecordKey == recordKey);

        public void Add(ICogRecord record)
        {
            _records.Add(record);
        }

        public void Remove(string recordKey)
        {
            _records.RemoveAll(r => r.RecordKey == recordKey);
        }

        public void Clear()
        {
            _records.Clear();
        }

        public IEnumerator<ICogRecord> GetEnumerator() => _records.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _records.GetEnumerator();

        void ICollection.CopyTo(Array array, int index) => ((ICollection)_records).CopyTo(array, index);

        bool ICollection.IsSynchronized => false;

        object ICollection.SyncRoot => ((ICollection)_records).SyncRoot;
    }

    /// <summary>A list of names.</summary>
    [Serializable]
    public class CogStringCollection : IEnumerable<string>
    {
        private readonly List<string> _items = new List<string>();

        public int Count => _items.Count;

        public string this[int index] => _items[index];

        public void Add(string item)
        {
            _items.Add(item);
        }

        public IEnumerator<string> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    /// <summary>Data a vision tool works on (images are vision data).</summary>
    public interface ICogVisionData
    {
    }

    /// <summary>Named values kept with an object (a tool's user data).</summary>
    [Serializable]
    public class CogDictionary : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> _items = new Dictionary<string, object>();
        private readonly List<string> _keys = new List<string>();

        public int Count => _keys.Count;
        public IList<string> Keys => _keys.AsReadOnly();

        public object this[string key]
        {
            get => _items[key];
            set
            {
                if (!_items.ContainsKey(key)) _keys.Add(key);
                _items[key] = value;
            }
        }

        public bool Contains(string key) => _items.ContainsKey(key);

        public void Add(string key, object value)
        {
            _items.Add(key, value);
            _keys.Add(key);
        }

        public void Remove(string key)
        {
            if (_items.Remove(key)) _keys.Remove(key);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            foreach (string k in _keys) yield return new KeyValuePair<string, object>(k, _items[k]);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CogCollectionInsertEventArgs : EventArgs
    {
        public CogCollectionInsertEventArgs(int index, object value)
        {
            Index = index;
            Value = value;
        }

        public int Index { get; }
        public object Value { get; }
    }

    public class CogCollectionRemoveEventArgs : EventArgs
    {
        public CogCollectionRemoveEventArgs(int index, object value)
        {
            Index = index;
            Value = value;
        }

        public int Index { get; }
        public object Value { get; }
    }

    public class CogCollectionMoveEventArgs : EventArgs
    {
        public CogCollectionMoveEventArgs(int fromIndex, int toIndex)
        {
            FromIndex = fromIndex;
            ToIndex = toIndex;
        }

        public int FromIndex { get; }
        public int ToIndex { get; }
    }

    /// <summary>Sent before a value changes; a handler sets Cancel to keep the old value.</summary>
    public class CogCancelChangingEventArgs<T> : EventArgs
    {
        public CogCancelChangingEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; }
        public T NewValue { get; }
        public bool Cancel { get; set; }
    }

    /// <summary>Saves objects to streams and loads them back with the formatter the caller names.</summary>
    public static class CogSerializer
    {
        public static void SaveObjectToStream(object obj, Stream stream, Type formatterType, CogSerializationOptionsConstants options)
        {
            Formatter(formatterType, options, StreamingContextStates.File).Serialize(stream, obj);
        }

        public static void SaveObjectToStream(object obj, Stream stream, Type formatterType, CogSerializationOptionsConstants options, StreamingContextStates contextStates)
        {
            Formatter(formatterType, options, contextStates).Serialize(stream, obj);
        }

        public static object LoadObjectFromStream(Stream stream, Type formatterType, CogSerializationOptionsConstants options)
        {
            try
            {
                return Formatter(formatterType, options, StreamingContextStates.File).Deserialize(stream);
            }
            catch (SerializationException ex)
            {
                throw new CogException(ex.Message, ex);
            }
        }

        public static object LoadObjectFromStream(Stream stream, Type formatterType)
        {
            return LoadObjectFromStream(stream, formatterType, CogSerializationOptionsConstants.All);
        }

        public static object LoadObjectFromFile(string path)
        {
            using (var stream = File.OpenRead(path))
                return LoadObjectFromStream(stream, typeof(System.Runtime.Serialization.Formatters.Binary.BinaryFormatter), CogSerializationOptionsConstants.All);
        }

        public static void SaveObjectToFile(object obj, string path)
        {
            using (var stream = File.Create(path))
                SaveObjectToStream(obj, stream, typeof(System.Runtime.Serialization.Formatters.Binary.BinaryFormatter), CogSerializationOptionsConstants.All);
        }

        public static object DeepCopyObject(object obj)
        {
            return DeepCopyObject(obj, CogSerializationOptionsConstants.All);
        }

        public static object DeepCopyObject(object obj, CogSerializationOptionsConstants options)
        {
            if (obj == null) return null;
            using (var stream = new MemoryStream())
            {
                var formatter = Formatter(typeof(System.Runtime.Serialization.Formatters.Binary.BinaryFormatter), options, StreamingContextStates.Clone);
                formatter.Serialize(stream, obj);
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }

        private static IFormatter Formatter(Type formatterType, CogSerializationOptionsConstants options, StreamingContextStates state)
        {
            var formatter = (IFormatter)Activator.CreateInstance(formatterType);
            formatter.Context = new StreamingContext(state, options);
            return formatter;
        }
    }

    /// <summary>Angle conversions.</summary>
    public static class CogMisc
    {
        public static double RadToDeg(double radians)
        {
            return radians * 180.0 / Math.PI;
        }

        public static double DegToRad(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }

    /// <summary>Geometry helpers.</summary>
    public static class CogMath
    {
        /// <summary>Distance between two points, and the angle of the line from the first to the second.</summary>
        public static double DistancePointPoint(double x0, double y0, double x1, double y1, out double angle)
        {
            angle = Math.Atan2(y1 - y0, x1 - x0);
            return Math.Sqrt((x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0));
        }

        /// <summary>Distance from the point to the line, and the line's point nearest to it.</summary>
        public static double DistancePointLine(double x, double y, CogLine line, ICogImage image, out double lineX, out double lineY)
        {
            double c = Math.Cos(line.Rotation), s = Math.Sin(line.Rotation);
            double t = (x - line.X) * c + (y - line.Y) * s;
            lineX = line.X + t * c;
            lineY = line.Y + t * s;
            return Math.Sqrt((x - lineX) * (x - lineX) + (y - lineY) * (y - lineY));
        }

        /// <summary>
        /// Intersects two lines given in the image's selected space: one point unless they are
        /// parallel; angle is the angle from the first line to the second.
        /// </summary>
        public static void IntersectLineLine(CogLine lineA, CogLine lineB, ICogImage image, out int numIntersections, out double x, out double y, out double angle)
        {
            double ax = Math.Cos(lineA.Rotation), ay = Math.Sin(lineA.Rotation);
            double bx = Math.Cos(lineB.Rotation), by = Math.Sin(lineB.Rotation);
            angle = lineB.Rotation - lineA.Rotation;
            double det = ax * by - ay * bx;
            if (Math.Abs(det) < 1e-12)
            {
                numIntersections = 0;
                x = y = 0;
                return;
            }
            double t = ((lineB.X - lineA.X) * by - (lineB.Y - lineA.Y) * bx) / det;
            numIntersections = 1;
            x = lineA.X + t * ax;
            y = lineA.Y + t * ay;
        }
    }
}
