/*
 * Holds one parameter of a reference geometry. RefItemBase stores an Id, a custom value of a fixed
 * Type, the list of source types it may be bound to and a reference-mode flag, and it raises
 * RefItemChanged with old and new values when these are set. RefItem<T> fixes Type to T, exposes a
 * typed CustomValue, and writes or reads the item as a single RefItem element with Type, Id,
 * IsReferenceMode and CustomValue attributes. CreateInstance builds a RefItem<T> for a type known
 * only at run time. The type name round-trips through the ITypeService obtained from
 * ServiceManager, so both writing and reading need that service.
 */
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;


namespace DALMELIO.Models.Base.Specific.Procedure
{
    public abstract class RefItemBase : ISerialize, IRefItem
    {
        /// <summary>
        /// SegRefItem is public because the geometry classes look up the RefItem child element by
        /// this name.
        /// </summary>
        public const string SegRefItem = "RefItem";
        public const string SegType = "Type";
        protected const string SegId = "Id";
        protected const string SegCustomValue = "CustomValue";
        public const string SegIsReferenceMode = "IsReferenceMode";

        private object _customValue;

        /// <summary>
        /// String, char, bool, the numeric types and byte, each with its one-dimensional array,
        /// plus ValueType itself.
        /// </summary>
        public static readonly List<Type> BaseTypes = new List<Type>{
            typeof(string), typeof(char), typeof(string[]), typeof(Boolean), typeof(Boolean[]),
            typeof(double), typeof(double[]), typeof(ValueType), typeof(Int16), typeof(Int16[]),
            typeof(UInt16), typeof(UInt16[]), typeof(Int32), typeof(Int32[]), typeof(UInt32),
            typeof(UInt32[]), typeof(Int64), typeof(Int64[]), typeof(UInt64), typeof(UInt64[]),
            typeof(Single), typeof(Single[]), typeof(byte), typeof(byte[])
        };
        private IList<Type> _compatibleTypes;
        private bool _isReferenceMode;

        public abstract Type Type { get; }

        public object CustomValue
        {
            get
            {
                return _customValue;
            }
            set
            {
                // A non-null value of another type is converted to Type with Convert.ChangeType in
                // the current culture, so setting int 5 on a RefItem<double> stores 5.0. A value
                // without IConvertible throws InvalidCastException, and an unparsable string
                // throws FormatException. Null, and values already assignable to Type, are stored
                // as given.
                if (value != null && value.GetType() != Type && !Type.IsAssignableFrom(value.GetType()))
                {
                    _customValue = Convert.ChangeType(value, Type);
                    return;
                }

                object oldValue = _customValue;
                _customValue = value;
                // Subscribers receive the previous value and the new one. The null-conditional
                // call lets this run when nothing is subscribed.
                RefItemChanged?.Invoke(this, new RefItemEventArgs(this, RefItemChangeMode.CustomValue, oldValue, _customValue));
            }
        }
        public string Id { get; protected set; }
        public IList<Type> CompatibleTypes
        {
            get => _compatibleTypes;
            set
            {
                var oldValue = _compatibleTypes;
                _compatibleTypes = value;
                RefItemChanged?.Invoke(this, new RefItemEventArgs(this, RefItemChangeMode.CompatibleTypes, oldValue, _compatibleTypes));
            }
        }
        public bool IsReferenceMode
        {
            get => _isReferenceMode;
            set
            {
                var oldValue = _isReferenceMode;
                _isReferenceMode = value;
                RefItemChanged?.Invoke(this, new RefItemEventArgs(this, RefItemChangeMode.IsReferenceMode, oldValue, _isReferenceMode));
            }
        }

        internal static RefItemBase CreateInstance(string id, Type type)
        {
            // Builds RefItem<type> by reflection and calls its string constructor, so the new item
            // gets the given Id and default(type) as its custom value.
            Type createType = typeof(RefItem<>).MakeGenericType(new Type[] { type });
            return Activator.CreateInstance(createType, id) as RefItemBase;
        }

        protected RefItemBase() { }

        public abstract XElement Serialize();

        public abstract void Deserialize(XElement ele);
        public event EventHandler<RefItemEventArgs> RefItemChanged;
    }

    public class RefItem<T> : RefItemBase
    {
        /// <summary>
        /// Leaves Id and CustomValue null. For a value-type T, reading the typed CustomValue throws
        /// NullReferenceException until a value is set.
        /// </summary>
        public RefItem() { }

        public RefItem(string id)
        {
            Id = id;
            // Starts value types at their zero value so the typed getter can unbox them; for
            // reference types this stays null.
            CustomValue = default(T);
        }

        public override Type Type => typeof(T);

        /// <summary>
        /// Hides the object property. The getter unboxes, and the setter goes through the base
        /// conversion and change event.
        /// </summary>
        public new T CustomValue { get => (T)base.CustomValue; set => base.CustomValue = value; }

        public override XElement Serialize()
        {
            XElement xml = new XElement(SegRefItem);
            ITypeService typeService = ServiceManager.Instance.GetService<ITypeService>();
            xml.SetAttributeValue(SegType, typeService.GetTypeName(typeof(T)));
            xml.SetAttributeValue(SegId, Id);
            xml.SetAttributeValue(SegIsReferenceMode, IsReferenceMode);
            // The value is written only for types with a scalar TypeCode, so arrays and other
            // objects keep no custom value in the XML.
            if (CustomValue != null && IsBasicType(typeof(T)))
            {
                xml.SetAttributeValue(SegCustomValue, CustomValue);
            }
            return xml;
        }

        public override void Deserialize(XElement ele)
        {
            // The element's type name must resolve to exactly T, or VPException is thrown. A
            // missing Type or Id attribute throws NullReferenceException instead.
            Type type = ServiceManager.Instance.GetService<ITypeService>().GetType(ele.Attribute(SegType).Value);
            if (type == null || type != typeof(T))
            {
                throw new VPException(string.Format("Inconsistent type:\"{0}\" is required, but get \"{1}\" in xml", typeof(T).Name, type));
            }

            Id = ele.Attribute(SegId).Value;
            // Defaults to false when the attribute is absent. These setters raise RefItemChanged
            // just like any later change.
            IsReferenceMode = XmlHelper.GetAttributeValue(ele, SegIsReferenceMode, false);
            XAttribute custom = ele.Attribute(SegCustomValue);
            if (custom != null && custom.Value != null && IsBasicType(typeof(T)))
            {
                // Parsed with the invariant culture, so "2.5" becomes 2.5 whatever the machine's
                // decimal separator.
                CustomValue = (T)Convert.ChangeType(custom.Value, typeof(T), CultureInfo.InvariantCulture);
            }
        }

        private bool IsBasicType(Type type)
        {
            // For example, int and string give true, while int[] and other classes report
            // TypeCode.Object and give false.
            TypeCode typeCode = Type.GetTypeCode(type);
            return typeCode != TypeCode.Object && typeCode != TypeCode.Empty && typeCode != TypeCode.DBNull;
        }
    }
}
