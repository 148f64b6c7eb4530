/*
 * Holds two strings read off MathFunction members by the extension methods: Completion, the text
 * inserted into an expression, and MethodName, the name shown.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.Calculator
{
    using System;

    internal class MathFunctionAttribute: Attribute
    {
        public string Completion { get; set; }

        public string MethodName { get; set; }

        public MathFunctionAttribute(string completion, string methodName)
        {
            Completion = completion;
            MethodName = methodName;
        }
    }
}
