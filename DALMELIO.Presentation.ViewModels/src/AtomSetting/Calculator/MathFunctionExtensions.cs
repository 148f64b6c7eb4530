/*
 * Reads MathFunctionAttribute from a MathFunction member through reflection. Each method finds the
 * enum field by the member's name and returns the attribute's Completion or MethodName, or the
 * member name itself when the attribute is absent.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.Calculator
{
    using System.Reflection;

    public static class MathFunctionExtensions
    {
        /// <summary>
        /// 获取方法枚举的补全
        /// </summary>
        public static string GetCompletion(this MathFunction value)
        {
            // Looks up the public static field that backs this enum member, matched by its
            // ToString name.
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());
            if(fi.IsDefined(typeof(MathFunctionAttribute),true))
            {
                MathFunctionAttribute attribute = (MathFunctionAttribute)fi.GetCustomAttribute(typeof(MathFunctionAttribute), true);

                return attribute.Completion;
            }
            else
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// 获取方法枚举的方法名
        /// </summary>
        public static string GetMethodName(this MathFunction value)
        {
            // Same lookup as GetCompletion, returning MethodName instead of Completion.
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());
            if (fi.IsDefined(typeof(MathFunctionAttribute), true))
            {
                MathFunctionAttribute attribute = (MathFunctionAttribute)fi.GetCustomAttribute(typeof(MathFunctionAttribute), true);

                return attribute.MethodName;
            }
            else
            {
                return value.ToString();
            }
        }
    }
}
