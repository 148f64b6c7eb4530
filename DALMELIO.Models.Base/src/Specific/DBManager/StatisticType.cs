/*
 * Marks each StatisticType member with three flags (whether it takes a source, whether it takes a
 * condition, and whether it is saved to the database) and reads them back by reflection. Each
 * extension finds the enum field whose name matches the value's ToString, fetches the
 * StatisticTypeAttribute on it and returns one flag.
 */
using System;
using System.Reflection;

namespace DALMELIO.Models.Base.Specific.DBManager
{
    /// <summary>
    /// 统计项
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StatisticTypeAttribute : Attribute
    {
        /// <summary>
        /// 统计源
        /// </summary>
        public bool HasSource
        {
            get;
            set;
        }
        /// <summary>
        /// 统计的条件
        /// </summary>
        public bool HasCondition
        {
            get;
            set;
        }
        /// <summary>
        /// 是否保存数据库
        /// </summary>
        public bool IsSaveDB
        {
            get;
            set;
        }
        /// <summary>
        /// isSaveDB defaults to true, so a member marked [StatisticType(true, false)] has a source,
        /// has no condition and is saved.
        /// </summary>
        public StatisticTypeAttribute(bool hasSource, bool hasCondition,bool isSaveDB = true)
        {
            HasSource = hasSource;
            HasCondition = hasCondition;
            IsSaveDB = isSaveDB;
        }
    }

    public static class StatisticTypeExtension
    {
        public static bool GetHasSource(this StatisticType statisticType)
        {
            // The field is found by the name ToString gives, so the value must be a named member
            // of the enum. The reflection lookup runs again on every call.
            var fi = statisticType.GetType().GetField(statisticType.ToString());

            if (fi.IsDefined(typeof(StatisticTypeAttribute), true))
            {
                var attr = fi.GetCustomAttribute(typeof(StatisticTypeAttribute), true) as StatisticTypeAttribute;
                if (attr != null)
                    return attr.HasSource;
            }
            // A member without the attribute reads as false for all three flags, including
            // IsSaveDB, whose attribute default is true.
            return false;
        }
        public static bool GetHasCondition(this StatisticType statisticType)
        {
            var fi = statisticType.GetType().GetField(statisticType.ToString());

            if (fi.IsDefined(typeof(StatisticTypeAttribute), true))
            {
                var attr = fi.GetCustomAttribute(typeof(StatisticTypeAttribute), true) as StatisticTypeAttribute;
                if (attr != null)
                    return attr.HasCondition;
            }
            return false;
        }
        public static bool GetIsSaveDB(this StatisticType statisticType)
        {
            var fi = statisticType.GetType().GetField(statisticType.ToString());

            if (fi.IsDefined(typeof(StatisticTypeAttribute), true))
            {
                var attr = fi.GetCustomAttribute(typeof(StatisticTypeAttribute), true) as StatisticTypeAttribute;
                if (attr != null)
                    return attr.IsSaveDB;
            }
            return false;
        }
    }
}
