namespace DALMELIO.Presentation.ViewModels.AtomSetting.Calculator
{
    /// <summary>
    /// Keys of the calculator: values below 25 are on the keypad, from 25 up in the popup
    /// (see FunctionFactory). The attribute gives the text a key inserts and the name shown on it.
    /// </summary>
    public enum MathFunction
    {
        [MathFunction("+", "+")] Add = 0,
        [MathFunction("-", "-")] Subtract,
        [MathFunction("*", "×")] Multiply,
        [MathFunction("/", "÷")] Divide,
        [MathFunction("(", "(")] LeftBracket,
        [MathFunction(")", ")")] RightBracket,
        [MathFunction(",", ",")] Comma,
        [MathFunction("", "←")] Delete,
        [MathFunction("", "C")] Clear,
        [MathFunction("Sin()", "sin")] Sin,
        [MathFunction("Cos()", "cos")] Cos,
        [MathFunction("Tan()", "tan")] Tan,
        [MathFunction("Asin()", "asin")] Asin,
        [MathFunction("Acos()", "acos")] Acos,
        [MathFunction("Atan()", "atan")] Atan,
        [MathFunction("Sqrt()", "√")] Sqrt,
        [MathFunction("Pow(,)", "pow")] Pow,
        [MathFunction("Abs()", "abs")] Abs,
        [MathFunction("Log()", "ln")] Log,
        [MathFunction("Exp()", "exp")] Exp,
        [MathFunction("PI", "π")] PI,

        [MathFunction("Max(,)", "max")] Max = 25,
        [MathFunction("Min(,)", "min")] Min,
        [MathFunction("Round(,)", "round")] Round,
        [MathFunction("Deg()", "deg")] Deg,
        [MathFunction("Rad()", "rad")] Rad,
    }
}
