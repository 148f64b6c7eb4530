/*
 * Holds the conditions that filter measured blobs, and writes them to and reads them from XML
 * attributes. Each BlobResultFilterType member carries a BlobResultFilterTypeAttribute that names
 * a value type. CreateFilter reads that type through reflection and builds an
 * EnumBlobResultFilter<T> when it is an enum, or a NumericBlobResultFilter<T> otherwise. The
 * subclasses extend Serialize and Deserialize by calling the base first, so their attributes sit
 * on the same BlobResultFilter element as WhetherFilter, FilterType and Include.
 */
using System;
using System.Reflection;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Algorithm.Wrapper.Tool.Blob
{
    /// <summary>
    /// Placed on BlobResultFilterType members; its Type becomes the generic argument that
    /// CreateFilter closes the filter class over.
    /// </summary>
    public class BlobResultFilterTypeAttribute : Attribute
    {
        public BlobResultFilterTypeAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; set; }
    }

    /// <summary>
	/// 过滤条件 - 基类关系
	/// 输入 - Area,Perimeter,Shape,Scale,ChildNumber,Extent
    ///           InertiaMin,InertiaMax,InertiaX,InertiaY,MedianX,MedianY
    ///           BoundingBoxCenterX,BoundingBoxCenterY,BoundingBoxMinX,BoundingBoxMaxX,BoundingBoxMinY,BoundingBoxMaxY,BoundingBoxWidth,BoundingBoxHeight,BoundingBoxAspect
    ///           PrincipleBoundingBoxCenterX,PrincipleBoundingBoxCenterY,PrincipleBoundingBoxMinX,PrincipleBoundingBoxMaxX,PrincipleBoundingBoxMinY,PrincipleBoundingBoxMaxY,PrincipleBoundingBoxWidth,PrincipleBoundingBoxHeight,PrincipleBoundingBoxAspect
	/// 输出 - 1 有效  0 无效
	/// </summary>
	public abstract class BlobResultFilter : ISerialize
    {
        /// <summary>
        /// Element and attribute names shared by Serialize, Deserialize and CreateFilter; changing
        /// one breaks reading XML written earlier.
        /// </summary>
        public const string SegBlobResultFilter = "BlobResultFilter";
        public const string SegWhetherFilter = "WhetherFilter";
        public const string SegFilterType = "FilterType";
        public const string SegInclude = "Include";

        /// <summary>
        /// 该过滤器是否为过滤之后范围不相交数据
        /// </summary>
        public bool WhetherFilter { get; set; } = true;

        /// <summary>
        /// 是否包含
        /// </summary>
        public bool Include { get; set; } = true;

        /// <summary>
        /// The private setter means FilterType changes only here and in Deserialize.
        /// </summary>
        public BlobResultFilter(BlobResultFilterType filterType)
        {
            FilterType = filterType;
        }

        public BlobResultFilterType FilterType { get; private set; }

        public virtual XElement Serialize()
        {
            XElement element = new XElement(SegBlobResultFilter);
            element.SetAttributeValue(SegWhetherFilter, WhetherFilter);
            element.SetAttributeValue(SegFilterType, FilterType);
            element.SetAttributeValue(SegInclude, Include);
            return element;
        }

        /// <summary>
        /// The defaults passed here are false, while the property initializers are true, so a
        /// filter read from an element that lacks these attributes may not match a newly built one;
        /// FilterType falls back to Area.
        /// </summary>
        public virtual void Deserialize(XElement element)
        {
            WhetherFilter = XmlHelper.GetAttributeValue(element, SegWhetherFilter, false);
            FilterType = XmlHelper.GetAttributeValue(element, SegFilterType, BlobResultFilterType.Area);
            Include = XmlHelper.GetAttributeValue(element, SegInclude, false);
        }

        /// <summary>
        /// 创建过滤条件
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static BlobResultFilter CreateFilter(XElement xml)
        {
            var resultName = XmlHelper.GetAttributeValue(xml, SegFilterType, BlobResultFilterType.Area);
            // GetField finds the enum member by its name; a value that names no member (an int
            // cast to the enum gives a numeric ToString) or a member without the attribute yields
            // null here and a NullReferenceException.
            Type t = resultName.GetType()
                .GetField(resultName.ToString()).GetCustomAttribute<BlobResultFilterTypeAttribute>().Type;
            // For example, a member marked with typeof(double) gives
            // NumericBlobResultFilter<double>, and one marked with an enum type gives
            // EnumBlobResultFilter of that enum.
            if (t.IsEnum)
            {
                // resultName is passed as the only constructor argument, which matches the
                // constructor taking BlobResultFilterType; Deserialize then reads the flags and
                // the typed values from the same element.
                var newInstance = (BlobResultFilter)Activator.CreateInstance(typeof(EnumBlobResultFilter<>).MakeGenericType(t), resultName);
                newInstance.Deserialize(xml);
                return newInstance;
            }
            else
            {
                var newInstance = (BlobResultFilter)Activator.CreateInstance(typeof(NumericBlobResultFilter<>).MakeGenericType(t), resultName);
                newInstance.Deserialize(xml);
                return newInstance;
            }
        }

        /// <summary>
        /// 创建过滤条件
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static BlobResultFilter CreateFilter(BlobResultFilterType type)
        {
            // Uses the same lookup as the XML overload but does not call Deserialize, so the new
            // filter keeps its initial values: both flags true and default(T) for the typed
            // values.
            Type t = type.GetType()
                .GetField(type.ToString()).GetCustomAttribute<BlobResultFilterTypeAttribute>().Type;
            if (t.IsEnum)
            {
                var newInstance = (BlobResultFilter)Activator.CreateInstance(typeof(EnumBlobResultFilter<>).MakeGenericType(t), type);
                return newInstance;
            }
            else
            {
                var newInstance = (BlobResultFilter)Activator.CreateInstance(typeof(NumericBlobResultFilter<>).MakeGenericType(t), type);
                return newInstance;
            }
        }
    }

    /// <summary>
    /// 整型的区域特征过滤条件
    /// 阈值范围 [Min,Max]
    /// </summary>
    public class NumericBlobResultFilter<T> : BlobResultFilter
    {
        /// <summary>
        /// Names of the range bounds; the class summary gives the range as [Min,Max].
        /// </summary>
        public const string SegMinThreshold = "MinThreshold";
        public const string SegMaxThreshold = "MaxThreshold";
        public NumericBlobResultFilter(BlobResultFilterType filterType) : base(filterType)
        {
        }

        /// <summary>
        /// 最小阈值
        /// </summary>
        public T MinThreshold { get; set; }
        /// <summary>
        /// 最大阈值
        /// </summary>
        public T MaxThreshold { get; set; }

        public override XElement Serialize()
        {
            XElement element = base.Serialize();

            element.SetAttributeValue(SegMinThreshold, MinThreshold);
            element.SetAttributeValue(SegMaxThreshold, MaxThreshold);
            return element;
        }

        public override void Deserialize(XElement element)
        {
            base.Deserialize(element);
            // default(T) is the default value when a bound is absent, for example 0 when T is
            // double.
            MinThreshold = XmlHelper.GetAttributeValue(element, SegMinThreshold, default(T));
            MaxThreshold = XmlHelper.GetAttributeValue(element, SegMaxThreshold, default(T));
        }
    }

    /// <summary>
    /// 枚举类型的区域特征过滤条件
    /// </summary>
    public class EnumBlobResultFilter<T> : BlobResultFilter where T : Enum
    {
        public const string SegFilterValue = "FilterValue";

        public EnumBlobResultFilter(BlobResultFilterType filterType) : base(filterType)
        {
        }

        /// <summary>
        /// 枚举值
        /// </summary>
        public T FilterValue { get; set; }

        public override XElement Serialize()
        {
            XElement element = base.Serialize();

            // The enum value is stored as the attribute text.
            element.SetAttributeValue(SegFilterValue, FilterValue);
            return element;
        }

        public override void Deserialize(XElement element)
        {
            base.Deserialize(element);
            // When FilterValue is absent the default argument is default(T), the enum member with
            // underlying value 0.
            FilterValue = XmlHelper.GetAttributeValue(element, SegFilterValue, default(T));
        }
    }
}
