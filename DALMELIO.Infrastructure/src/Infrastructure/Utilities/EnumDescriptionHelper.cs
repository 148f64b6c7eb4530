using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using DALMELIO.Core.Utilities;

namespace DALMELIO.Infrastructure.Utilities
{
    /// <summary>
    /// This class is to work with the Description custom attribute for enum types
    /// </summary>
    public static class EnumDescriptionHelper
    {
        #region Methods
        /// <summary>
        /// This method is to get translater description from an enum type
        /// </summary>
        /// <param name="en"></param>
        /// <returns></returns>
        public static string GetTranslaterDescription(this Enum en)
        {
            Validator.CheckArgumentNotNull(en, nameof(en));
            // For a value that matches no single named member (such as a combined flags value or
            // an undefined number), ToString yields digits or a comma list, so the lookup finds no
            // member and the plain ToString text is returned.
            var memInfo = en.GetType().GetMember(en.ToString());
            if (memInfo.Length > 0)
            {
                var attrs = memInfo[0].GetCustomAttributes(typeof(TranslaterDescriptionAttribute), false);
                if (attrs.Length > 0)
                {
                    return ((TranslaterDescriptionAttribute)attrs[0]).TranslaterDescription;
                }
            }

            // With no attribute, the member name is used as the label.
            return en.ToString();
        }
        /// <summary>
        /// This method is to get description from an enum type
        /// </summary>
        /// <param name="en"></param>
        /// <returns></returns>
        public static string GetDescription(this Enum en)
        {
            Validator.CheckArgumentNotNull(en, nameof(en));
            var memInfo = en.GetType().GetMember(en.ToString());
            if (memInfo.Length > 0)
            {
                var attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs.Length > 0)
                {
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }

            return en.ToString();
        }

        /// <summary>
        /// This method is to parse string value to enum type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="description"></param>
        /// <param name="result"></param>
        /// <param name="comparisonType"></param>
        /// <returns></returns>
        public static bool TryParseDescription<T>(string description, out T result, StringComparison comparisonType = StringComparison.Ordinal)
        {
            // On failure the caller gets default(T), the zero value, even when zero is not a
            // defined member.
            result = default(T);
            // Values are checked in the order Enum.GetValues returns them, so when two members
            // share a description the first one wins. A member without a Description attribute is
            // matched by its name.
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                // If T is not an enum type, Enum.GetValues throws before this point, so the cast
                // always yields an Enum here.
                if (string.Equals(GetDescription((object)value as Enum), description, comparisonType))
                {
                    result = value;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This methods is to parse string value to enum type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="description"></param>
        /// <param name="comparisonType"></param>
        /// <returns></returns>
        public static T ParseDescription<T>(string description, StringComparison comparisonType = StringComparison.Ordinal)
        {
            T result;
            if (!TryParseDescription(description, out result, comparisonType))
            {
                // A null or unmatched description ends up here; the bad text is passed as the
                // actual value so it shows in the exception message.
                throw new ArgumentOutOfRangeException(nameof(description), description, null);
            }
            return result;
        }
        #endregion
    }
}
