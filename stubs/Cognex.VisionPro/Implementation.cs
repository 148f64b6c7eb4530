// Stand-in for the outside vision library (Cognex.VisionPro.Implementation): the serializable and
// tool base classes, records and the tool attributes, written from their callers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;

namespace Cognex.VisionPro.Implementation
{
    /// <summary>
    /// Base of every serializable object: saves and restores all its fields (of every class in the
    /// hierarchy) by reflection, leaving out the fields whose CogSerializationOptions category the
    /// caller did not ask for.
    /// </summary>
    [Serializable]
    public class CogSerializableObjectBase : ISerializable
    {
        public CogSerializableObjectBase()
        {
        }

        protected CogSerializableObjectBase(SerializationInfo info, StreamingContext context)
        {
            foreach (FieldInfo f in SerializedFields(GetType()))
            {
                try
                {
                    f.SetValue(this, info.GetValue(Key(f), f.FieldType));
                }
                catch (SerializationException)
                {
                    // Not saved (left out by the options): the field keeps its initial value.
                }
            }
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            CogSerializationOptionsConstants options = context.Context is CogSerializationOptionsConstants o ? o : CogSerializationOptionsConstants.All;
            bool cloning = (context.State & StreamingContextStates.Clone) != 0;
            foreach (FieldInfo f in SerializedFields(GetType()))
            {
                if (Included(f, options, cloning))
                    info.AddValue(Key(f), f.GetValue(this), f.FieldType);
            }
        }

        private static bool Included(FieldInfo f, CogSerializationOptionsConstants options, bool cloning)
        {
            var a = (CogSerializationOptionsAttribute)Attribute.GetCustomAttribute(f, typeof(CogSerializationOptionsAttribute));
            if (a == null) return true;
            var flags = a.Options;
            if ((flags & (CogSerializationOptionsConstants.Ignore | CogSerializationOptionsConstants.ManuallySerialized)) != 0) return false;
            if ((flags & CogSerializationOptionsConstants.CloneOnly) != 0 && cloning) return true;
            var categories = flags & CogSerializationOptionsConstants.All;
            return categories == 0 || (categories & options) != 0;
        }

        private static string Key(FieldInfo f)
        {
            return f.DeclaringType.FullName + "+" + f.Name;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
                }
            }
        }
    }

    /// <summary>A serializable object that raises Changed with the state flags of what changed.</summary>
    [Serializable]
    public class CogSerializableChangedEventBase : CogSerializableObjectBase
    {
        [field: NonSerialized]
        public event CogChangedEventHandler Changed;

        public CogSerializableChangedEventBase()
        {
        }

        protected CogSerializableChangedEventBase(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        protected virtual void OnChanged(long stateFlags)
        {
            OnChanged(new CogChangedEventArgs(stateFlags));
        }

        protected virtual void OnChanged(CogChangedEventArgs e)
        {
            Changed?.Invoke(this, e);
        }
    }

    /// <summary>
    /// Base of every tool: Run() calls the tool's own InternalRun, keeps the result in RunStatus,
    /// builds the last-run record and raises Changed.
    /// </summary>
    [Serializable]
    public abstract class CogToolBase : CogSerializableChangedEventBase, ICogTool, ICloneable, IDisposable
    {
        public const long SfName = 0x1;
        public const long SfRunStatus = 0x2;
        public const long SfCreateCurrentRecord = 0x4;
        public const long SfCreateLastRunRecord = 0x8;

        // Bits choosing what the current and last-run records hold; callers also set them directly.
        public int CurrentRecordEnable_;
        public int LastRunRecordEnable_;
        public int LastRunRecordDiagEnable_;
        private string _name = "";
        private CogRunStatus _runStatus = new CogRunStatus();
        private CogDictionary _userData = new CogDictionary();
        private CogDataBindingCollection _dataBindings = new CogDataBindingCollection();
        [NonSerialized]
        private ICogRecord _lastRunRecord;

        protected CogToolBase()
        {
            _name = GetType().Name;
        }

        protected CogToolBase(CogToolBase other)
        {
            _name = other._name;
            CurrentRecordEnable_ = other.CurrentRecordEnable_;
            LastRunRecordEnable_ = other.LastRunRecordEnable_;
            LastRunRecordDiagEnable_ = other.LastRunRecordDiagEnable_;
        }

        protected CogToolBase(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    OnChanged(SfName);
                }
            }
        }

        public ICogRunStatus RunStatus => _runStatus;

        /// <summary>Values kept with the tool by its users.</summary>
        public CogDictionary UserData => _userData;

        /// <summary>Where the tool's inputs come from when a tool block runs it.</summary>
        public CogDataBindingCollection DataBindings => _dataBindings;

        public ICogRecord LastRunRecord => _lastRunRecord;

        public ICogRecord CreateCurrentRecord()
        {
            var record = new CogRecord(Name, GetType(), CogRecordUsageConstants.Configuration, false, this, Name);
            InternalCreateCurrentRecord(record, CurrentRecordEnable_);
            return record;
        }

        public ICogRecord CreateLastRunRecord()
        {
            var record = new CogRecord(Name, GetType(), CogRecordUsageConstants.Result, false, this, Name);
            InternalCreateLastRunRecord(record, LastRunRecordEnable_, LastRunRecordDiagEnable_);
            return record;
        }

        public void Run()
        {
            var watch = Stopwatch.StartNew();
            string message = "";
            CogToolResultConstants result;
            Exception error = null;
            try
            {
                result = InternalRun(ref message);
            }
            catch (Exception ex)
            {
                result = CogToolResultConstants.Error;
                message = ex.Message;
                error = ex;
            }
            _runStatus = new CogRunStatus(result, message, watch.Elapsed.TotalMilliseconds, error);
            _lastRunRecord = CreateLastRunRecord();
            OnChanged(SfRunStatus | SfCreateLastRunRecord);
        }

        protected abstract CogToolResultConstants InternalRun(ref string message);

        protected virtual void InternalCreateCurrentRecord(ICogRecord newRecord, int currentRecordEnable)
        {
        }

        protected virtual void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
        }

        protected abstract object Clone();

        object ICloneable.Clone()
        {
            return Clone();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>A value copied into DestinationPath from SourcePath of Source when a tool block runs.</summary>
    [Serializable]
    public class CogDataBinding
    {
        public CogDataBinding(string destinationPath, object source, string sourcePath)
        {
            DestinationPath = destinationPath;
            Source = source;
            SourcePath = sourcePath;
        }

        public string DestinationPath { get; }
        public object Source { get; }
        public string SourcePath { get; }
    }

    [Serializable]
    public class CogDataBindingCollection : List<CogDataBinding>
    {
        public void Add(string destinationPath, object source, string sourcePath)
        {
            Add(new CogDataBinding(destinationPath, source, sourcePath));
        }
    }

    /// <summary>Result of the last run of a tool.</summary>
    [Serializable]
    public class CogRunStatus : ICogRunStatus
    {
        public CogRunStatus()
        {
            Result = CogToolResultConstants.Error;
            Message = "";
        }

        public CogRunStatus(CogToolResultConstants result, string message, double processingTime, Exception exception)
        {
            Result = result;
            Message = message;
            ProcessingTime = processingTime;
            Exception = exception;
        }

        public CogToolResultConstants Result { get; }
        public string Message { get; }
        public double ProcessingTime { get; }

        /// <summary>The run's whole time in milliseconds (the tools here spend it all processing).</summary>
        public double TotalTime => ProcessingTime;
        public Exception Exception { get; }
    }

    /// <summary>One node of a record tree: named content with its type, usage and sub-records.</summary>
    [Serializable]
    public class CogRecord : ICogRecord
    {
        public CogRecord(string recordKey, Type contentType, CogRecordUsageConstants usage, bool contentInteractive, object content, string annotation)
        {
            RecordKey = recordKey;
            ContentType = contentType;
            RecordUsage = usage;
            ContentInteractive = contentInteractive;
            Content = content;
            Annotation = annotation;
            SubRecords = new CogRecords();
        }

        public string RecordKey { get; set; }
        public Type ContentType { get; set; }
        public CogRecordUsageConstants RecordUsage { get; set; }
        public bool ContentInteractive { get; set; }
        public object Content { get; set; }
        public bool ContentMutable => ContentInteractive;
        public string Annotation { get; set; }
        public CogRecords SubRecords { get; }
    }

    /// <summary>Attribute naming a tool property shown as a default input terminal.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CogDefaultToolInputTerminalAttribute : Attribute
    {
        public CogDefaultToolInputTerminalAttribute(int index, string name, string path)
        {
            Index = index;
            Name = name;
            Path = path;
        }

        public int Index { get; }
        public string Name { get; }
        public string Path { get; }
    }

    /// <summary>Attribute naming a tool property shown as a default output terminal.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CogDefaultToolOutputTerminalAttribute : Attribute
    {
        public CogDefaultToolOutputTerminalAttribute(int index, string name, string path)
        {
            Index = index;
            Name = name;
            Path = path;
        }

        public int Index { get; }
        public string Name { get; }
        public string Path { get; }
    }

    /// <summary>Marks a field with the serialization category it belongs to.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CogSerializationOptionsAttribute : Attribute
    {
        public CogSerializationOptionsAttribute(CogSerializationOptionsConstants options)
        {
            Options = options;
        }

        public CogSerializationOptionsConstants Options { get; }
    }

    /// <summary>Names and texts shared by the library's tools.</summary>
    public static class CogCommon
    {
        public const string PixelCoordSpaceName = "#";

        /// <summary>Texts for record names; this stand-in ships none, so each name reads as its key.</summary>
        public static class Resource
        {
            public static ResourceManager ResourceManager { get; } = new KeyResourceManager();

            private sealed class KeyResourceManager : ResourceManager
            {
                public override string GetString(string name)
                {
                    return name;
                }
            }
        }
    }
}
