/*
 * Base for a named, typed data value with fixed and other-item flags, stored as attributes of an
 * XML DataItem element. Changes made through Rename, ChangeType and SetValue are reported through
 * DataItemChanged. Type names are converted to and from Type objects by the ITypeService taken
 * from ServiceManager, so that service must be registered before Serialize or Deserialize runs.
 * The value itself is not written to XML. Deserialize and ChangeType instead reset it to a default
 * for the type through ResetValue, which goes through SetValue. Ids made of underscore-separated
 * parts can be split into a parent part and a two-part sub id.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;

namespace DALMELIO.Services.Zalnovio
{
    /// <summary>
    /// 数据项的通用类。
    /// </summary>
    public abstract class DataItem : IDataItem
    {
        public const string SegDataItem = "DataItem";
        private const string SegId = "Id";
        private const string SegName = "Name";
        private const string SegType = "Type";
        private const string SegIsFixed = "IsFixed";
        private const string SegIsOtherItem = "IsOtherItem";
        private const string SegDisplayName = "DisplayName";

        /// <summary>
        /// Backing field for DisplayName; a blank value makes the getter fall back to Name.
        /// </summary>
        private string _displayName = string.Empty;

        private string _name = string.Empty;

        public DataItem()
        {
        }

        /// <summary>
        /// Type is assigned before the value because ResetValue picks the default from it. A
        /// non-null value is stored directly, with no event. A null value goes through ResetValue,
        /// so the item starts at the type's default.
        /// </summary>
        public DataItem(string id, string name, Type type, object value)
        {
            Id = id;
            Name = name;
            Type = type;
            if (value != null)
            {
                Value = value;
            }
            else
            {
                ResetValue();
            }
        }

        public string Id { get; private set; }

        /// <summary>
        /// 变量名称。
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            // Setting Name also overwrites the display name, so a custom DisplayName must be set
            // after Name.
            set
            {
                _name = value;
                _displayName = value;
            }
        }

        public string DisplayName
        {
            get
            {
                // A null, empty or whitespace display name falls back to Name.
                if (string.IsNullOrWhiteSpace(_displayName))
                {
                    return Name;
                }
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        /// <summary>
        /// 数据项的类型。<see cref="ITypeService"/>的GetType和GetTypeName方法可以获取注册了的类型及其名称，如果要获取其它类型的名称，请调用<see cref="DataItemSetting.RegisterType(Type)" />自行注册后获取。
        /// </summary>
        public Type Type { get; protected set; } = null;

        /// <summary>
        /// 数据项的值。
        /// </summary>
        public object Value { get; protected set; }

        /// <summary>
        /// 判断是否禁止用户随意更改的项，如果为true则在UI上通常显示为灰色禁止编辑。构造此类实例后，可随时更改此属性。
        /// </summary>
        public bool IsFixed { get; protected set; }

        /// <summary>
        /// 判断是否从其它机台复制过来的数据项，如果为true则为其它机台的项，不会被当前机台使用（其它机台的项或多于当前机台所需）。
        /// </summary>
        public bool IsOtherItem { get; protected set; }

        /// <summary>
        /// Value is not written, so a round trip through Deserialize restores the type's default
        /// rather than the stored value.
        /// </summary>
        public virtual XElement Serialize()
        {
            var ele = new XElement(SegDataItem);
            ele.SetAttributeValue(SegId, Id);
            ele.SetAttributeValue(SegName, Name);
            ele.SetAttributeValue(SegDisplayName, DisplayName);
            var service = ServiceManager.Instance.GetService<ITypeService>();
            ele.SetAttributeValue(SegType, service.GetTypeName(Type));
            ele.SetAttributeValue(SegIsFixed, IsFixed);
            ele.SetAttributeValue(SegIsOtherItem, IsOtherItem);
            return ele;
        }

        /// <summary>
        /// 通过XML节点反序列化。
        /// </summary>
        /// <param name="ele">反序列化的XML</param>
        /// <exception cref="Exception">无法查找到指定的类型时将抛出异常。</exception>
        public virtual void Deserialize(XElement ele)
        {
            Id = ele.GetAttributeValue(SegId, (string)null);
            // Name is read before DisplayName because the Name setter overwrites the display name.
            // A missing DisplayName attribute becomes null, and the getter then falls back to
            // Name.
            Name = ele.GetAttributeValue(SegName, string.Empty);
            DisplayName = ele.GetAttributeValue(SegDisplayName, (string)null);
            IsFixed = ele.GetAttributeValue(SegIsFixed, false);
            IsOtherItem = ele.GetAttributeValue(SegIsOtherItem, false);
            // Any failure while resolving the type is rethrown as a new Exception. Its message
            // joins the translated texts, the item name and the raw Type attribute.
            try
            {
                var service = ServiceManager.Instance.GetService<ITypeService>();
                Type = service.GetType(ele.GetAttributeValue(SegType, (string)null));
                ResetValue();
            }
            catch
            {
                throw new Exception(TranslateHelper.Translate("FailedToLoadDataItem") + "(" + Name + "): " + TranslateHelper.Translate("CannotFindType") + "(" + ele.GetAttributeValue(SegType, (string)null) + ")");
            }
        }

        /// <summary>
        /// 重命名数据项。
        /// </summary>
        /// <param name="newName">新名称。</param>
        public virtual void Rename(string newName)
        {
            // Renamed is raised with the old and new names even when they are equal. The display
            // name follows the new name through the Name setter.
            var value = Name;
            Name = newName;
            NotifyDataItemChanged(this, DataItemChangeMode.Renamed, value, newName);
        }

        /// <summary>
        /// 改变数据项的类型。
        /// </summary>
        /// <param name="newType">新类型。<see cref="ITypeService"/>的GetType和GetTypeName方法可以获取注册了的类型及其名称，如果要获取其它类型的名称，请调用<see cref="DataItemSetting.RegisterType(Type)" />自行注册后获取。</param>
        public virtual void ChangeType(Type newType)
        {
            // The value is reset only when the type really changes, so its ValueChanged
            // notification comes before TypeChanged. TypeChanged is raised in every case, even for
            // the same type.
            var type = Type;
            Type = newType;
            if (type != newType)
            {
                ResetValue();
            }
            NotifyDataItemChanged(this, DataItemChangeMode.TypeChanged, type, newType);
        }

        /// <summary>
        /// 设置数据项的值。
        /// </summary>
        /// <param name="value">准备设置到数据项的值。</param>
        public virtual bool SetValue(object value, bool isManual = false)
        {
            var oldValue = Value;
            // No type check is made and the result is always true. Every call raises a ValueChanged
            // event, including those made by ResetValue.
            Value = value;
            NotifyDataItemChanged(this, DataItemChangeMode.ValueChanged, oldValue, Value);
            return true;
        }

        public virtual object GetValue()
        {
            return Value;
        }

        public void SetId(string id)
        {
            Id = id;
        }

        public virtual string GetParentId()
        {
            // Drops the last two underscore parts, so "A_B_C_D" gives "A_B". With a single part,
            // Take gets -1 and the result is an empty string.
            var splitId = Id.Split('_');
            return string.Join("_", splitId.Take(splitId.Length - 2).ToArray());
        }

        public virtual string GetSubId()
        {
            // Keeps the last two parts, so "A_B_C_D" gives "C_D". With a single part "X", Skip(-1)
            // keeps everything and the result is "X".
            var splitId = Id.Split('_');
            return string.Join("_", splitId.Skip(splitId.Length - 2).ToArray());
        }

        /// <summary>
        /// 将Value的值重置为默认值。
        /// </summary>
        public virtual void ResetValue()
        {
            // Strings reset to empty and char to a backslash. Other value types reset to their
            // zero default via Activator.CreateInstance, and reference types to null. A null Type
            // throws at IsValueType and is swallowed, leaving Value unchanged. Exceptions from
            // DataItemChanged handlers are swallowed too.
            try
            {
                if (Type == typeof(string))
                {
                    SetValue(string.Empty);
                }
                else if (Type == typeof(char))
                {
                    SetValue('\\');
                }
                else if (Type.IsValueType)
                {
                    SetValue(Activator.CreateInstance(Type));
                }
                else if (Type == typeof(double))
                {
                    SetValue(double.NaN);
                }
                else
                {
                    SetValue(null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The source argument, not this instance, becomes both the event sender and the source in
        /// the event args.
        /// </summary>
        public void NotifyDataItemChanged(IDataItem source, DataItemChangeMode changeMode, object oldValue, object newValue)
        {
            DataItemChanged?.Invoke(source, new DataItemEventArgs(source, changeMode, oldValue, newValue));
        }

        /// <summary>
        /// 写用户操作日志
        /// </summary>
        protected void WriteUserOperationLog(string module, string mode, object oldValue, object newValue)
        {
            // Logs under the item's current Name and needs an ILoggerService registered with
            // ServiceManager.
            var logger = ServiceManager.Instance.GetService<ILoggerService>();
            logger.OperationLog.WriteLog(module, mode, Name, oldValue, newValue);
        }

        /// <inheritdoc />
        public event EventHandler<DataItemEventArgs> DataItemChanged;
    }
}
