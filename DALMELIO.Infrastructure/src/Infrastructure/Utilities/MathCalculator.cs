/*
 * Parses arithmetic formula strings into trees of IExpression nodes and evaluates them against an
 * array of float inputs. Calculate and IsValidFormula both go through Parse, which caches each
 * successfully parsed tree by its formula text, so a formula is parsed once and then evaluated
 * many times with different values. The nested Parser reads the text by recursive descent and
 * builds BinaryOperation, Negate, Constant, Variable and Function nodes; Function hands its
 * argument text to fresh Parser instances. Errors in parsing or evaluation surface as exceptions,
 * which the two public methods catch, print to the console and turn into false or NaN.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;

using System.Text.RegularExpressions;
using DALMELIO.Core.Utilities;

namespace DALMELIO.Infrastructure.Utilities
{
    public class MathCalculator
    {
        #region Fields (1) 

        /// <summary>
        /// Each thread that reads Instance gets its own calculator, and so its own expression
        /// cache.
        /// </summary>
        [ThreadStatic]
        private static MathCalculator _instance;

        /// <summary>
        /// Keys are the exact formula text, so "x+1" and "x + 1" are cached separately. Entries are
        /// never removed. A formula that fails to parse is not stored, because Parse throws before
        /// the assignment.
        /// </summary>
        private readonly Dictionary<string, IExpression> _storedExpressions =
            new Dictionary<string, IExpression>();

        #endregion Fields 

        #region Properties (1) 

        /// <summary>
        /// Created lazily on first access within each thread.
        /// </summary>
        public static MathCalculator Instance { get { return _instance ?? (_instance = new MathCalculator()); } }

        #endregion Properties 

        #region Methods (3) 

        // Public Methods (2) 

        public bool IsValidFormula(string formula)
        {
            var result = false;
            // Null, empty or whitespace-only formulas return false without being parsed.
            if (!string.IsNullOrWhiteSpace(formula))
            {
                try
                {
                    // On success the parsed tree stays in the cache, so a later Calculate of the
                    // same text on this thread skips parsing. The exception message is printed and
                    // swallowed.
                    Parse(formula);
                    result = true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("{0}", ex.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns NaN when any input is NaN or when parsing or evaluation throws. For example,
        /// Calculate("x*y", new[] { 2f, 3f }) returns 6.
        /// </summary>
        public float Calculate(string formula, float[] values)
        {
            var result = float.NaN;
            // A null array is allowed. Formulas without variables still evaluate. A Variable node
            // reads args.Length on null, which throws NullReferenceException; that is caught and
            // the result is NaN. Any NaN element skips parsing altogether.
            if (values == null || values.All(x => !float.IsNaN(x)))
            {
                try
                {
                    // Extra values are ignored. If a formula refers to an index past the end of
                    // values, Variable throws and the result is NaN.
                    result = Parse(formula).Eval(values);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("{0}", ex.Message);
                }
            }

            return result;
        }

        // Private Methods (1) 

        private IExpression Parse(string s)
        {
            IExpression expression = null;
            // Only a cache miss builds a new Parser. A null formula makes TryGetValue throw, which
            // Calculate catches.
            if (!_storedExpressions.TryGetValue(s, out expression))
            {
                expression = new Parser().Parse(s);
                _storedExpressions[s] = expression;
            }

            return expression;
        }

        #endregion Methods 

        #region Classes (8) 

        // Nested Classes (8) 

        private class BinaryOperation : IExpression
        {
            #region Fields (3) 

            private IExpression _left;

            private Func<float, float, float> _operation;

            private IExpression _right;

            #endregion Fields 

            #region Constructors (1) 

            /// <summary>
            /// The operator is turned into a delegate once, at build time. Eval evaluates the left
            /// operand before the right.
            /// </summary>
            public BinaryOperation(char operation, IExpression left, IExpression right)
            {
                _left = left;
                _right = right;

                switch (operation)
                {
                    case '+':
                        _operation = (a, b) => a + b;
                        break;

                    case '-':
                        _operation = (a, b) => a - b;
                        break;

                    case '*':
                        _operation = (a, b) => a * b;
                        break;

                    case '/':
                        // Only a literal divisor is checked, including "(0)", since parentheses
                        // return the inner Constant itself. A divisor computed at evaluation time
                        // follows float rules: with x = 1, "1/(x-x)" gives positive infinity.
                        var constant = right as Constant;
                        if (constant != null && constant.Eval(null).AlmostEquals(0, 1e-6f))
                        {
                            throw new ArgumentException("Invalid argument: Divisor should not be zero");
                        }

                        _operation = (a, b) => a / b;
                        break;

                    case '^':
                        // Math.Pow works in double; the result is narrowed back to float.
                        _operation = Pow;
                        break;

                    default:
                        throw new ArgumentException("Invalid operation " + operation);
                }
            }

            #endregion Constructors 

            #region Methods (2) 

            // Private Methods (1) 

            private static float Pow(float a, float b) { return (float)Math.Pow(a, b); }


            // Public Methods (1) 

            public float Eval(float[] args) { return _operation(_left.Eval(args), _right.Eval(args)); }

            #endregion Methods 
        }


        private class Constant : IExpression
        {
            #region Fields (1) 

            private float _value;

            #endregion Fields 

            #region Constructors (1) 

            public Constant(string text)
            {
                // Uses the invariant culture, so the decimal separator is always '.', matching the
                // regex in ParseFactor.
                if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _value))
                {
                    throw new ArgumentException(String.Format("'{0}' is not a valid number", text));
                }
            }

            #endregion Constructors 

            #region Methods (1) 

            // Public Methods (1) 

            public float Eval(float[] args) { return _value; }

            #endregion Methods 
        }

        private class Negate : IExpression
        {
            #region Fields (1) 

            private IExpression _param;

            #endregion Fields 

            #region Constructors (1) 

            /// <summary>
            /// Unary minus; Eval negates the value of the wrapped node.
            /// </summary>
            public Negate(IExpression param) { _param = param; }

            #endregion Constructors 

            #region Methods (1) 

            // Public Methods (1) 

            public float Eval(float[] args) { return -_param.Eval(args); }

            #endregion Methods 
        }

        /// <summary>
        /// Recursive-descent parser. ParseExpression handles + and -, ParseTerm handles * / ^,
        /// ParseCaret handles chained ^, and ParseFactor handles signs, functions, variables,
        /// parentheses, braces and numbers. pos and text are per-parse state, so one instance must
        /// not run two parses at once; Function creates new Parser objects for its arguments for
        /// this reason.
        /// </summary>
        private class Parser
        {
            #region Fields (2) 

            private int pos;

            private String text;

            #endregion Fields 

            #region Methods (6) 

            // Private Methods (6) 

            private IExpression CreateVariable(int n)
            {
                // Consumes exactly one letter, so "xy" leaves 'y' behind and later fails in
                // RequireEndOfText.
                pos++;
                SkipWhiteSpace();
                return new Variable(n);
            }


            // Public Methods (1) 

            public IExpression Parse(String text)
            {
                try
                {
                    // Resetting pos and text lets one instance be reused for another whole parse.
                    pos = 0;
                    this.text = text;
                    var result = ParseExpression();
                    RequireEndOfText();
                    return result;
                }
                catch (Exception ex)
                {
                    // Every failure is rewrapped with the full text and the current pos. A failure
                    // inside a function argument is wrapped once by the inner parser, with a
                    // position relative to the argument, and again here.
                    throw new ArgumentException(String.Format("MathConverter: error parsing expression '{0}'. {1} at position {2}",
                        text, ex.Message, pos), ex);
                }
            }

            /// <summary>
            /// Left-associative: "5-2-1" builds (5-2)-1 and gives 2.
            /// </summary>
            private IExpression ParseExpression()
            {
                var left = ParseTerm();
                while (true)
                {
                    if (pos >= text.Length)
                    {
                        return left;
                    }

                    char c = text[pos];
                    if (c != '+' && c != '-')
                    {
                        // Any other character ends the expression. The caller decides whether that
                        // is valid: ')' inside parentheses, or an error from RequireEndOfText at
                        // top level.
                        break;
                    }

                    pos++;
                    // The right side is a whole term, so * / ^ bind tighter than + and -.
                    IExpression right = ParseTerm();
                    left = new BinaryOperation(c, left, right);
                }

                return left;
            }

            private IExpression ParseFactor()
            {
                // Leading whitespace is skipped here, and each branch below skips trailing
                // whitespace, so spaces around operators are accepted.
                SkipWhiteSpace();
                if (pos >= text.Length)
                {
                    throw new ArgumentException("Unexpected end of text");
                }

                char c = text[pos];

                if (c == '+')
                {
                    pos++;
                    // Unary plus is dropped; repeated signs recurse, so "--x" becomes
                    // Negate(Negate(x)).
                    return ParseFactor();
                }
                else if (c == '-')
                {
                    pos++;
                    // The sign applies to one factor only. In "-2^2", ParseTerm sees Negate(2)
                    // before '^', so the result is 4.
                    return new Negate(ParseFactor());
                }

                // Functions are tried before single letters, so "abs(x)" is not read as variable
                // 'a' followed by junk.
                IExpression func = ParseFunction();
                if (func != null)
                {
                    return func;
                }
                else if (c == 'x' || c == 'a')
                {
                    // Letters x/a, y/b, z/c and t/d name indexes 0 to 3, the same as {0} to {3}.
                    return CreateVariable(0);
                }
                else if (c == 'y' || c == 'b')
                {
                    return CreateVariable(1);
                }
                else if (c == 'z' || c == 'c')
                {
                    return CreateVariable(2);
                }
                else if (c == 't' || c == 'd')
                {
                    return CreateVariable(3);
                }
                else if (c == '(')
                {
                    // Parenthesised sub-expression; Require throws "Expected ')'" if the closing
                    // bracket is missing.
                    pos++;
                    IExpression result = ParseExpression();
                    SkipWhiteSpace();
                    Require(')');
                    SkipWhiteSpace();
                    return result;
                }
                else if (c == '{')
                {
                    pos++;
                    // "{n}" refers to any non-negative index n, so more than four inputs can be
                    // used.
                    int n = text.IndexOf('}', pos);
                    if (n < 0)
                    {
                        // Steps back so the error position points at the '{'.
                        pos--;
                        throw new ArgumentException("Unmatched '{'");
                    }
                    if (n == pos)
                    {
                        throw new ArgumentException("Missing parameter index after '{'");
                    }

                    // The Variable(string) constructor rejects non-integers and negatives, such as
                    // "{x}" or "{-1}".
                    var variable = new Variable(text.Substring(pos, n - pos).Trim());
                    pos = n + 1;
                    SkipWhiteSpace();
                    return variable;
                }
                else
                {
                    // Accepts "12", "12.", ".5" and "1.25"; there is no exponent or sign. "1e3"
                    // yields Constant 1 and then fails on 'e'.
                    var match = Regex.Match(text.Substring(pos), @"^(\d+\.?\d*|\d*\.?\d+)");
                    if (match.Success)
                    {
                        pos += match.Length;
                        SkipWhiteSpace();
                        return new Constant(match.Value);
                    }
                }

                // Reached for any other character, for example 'q' or a stray ')'.
                throw new ArgumentException(String.Format("Unexpeted character '{0}'",
                    c));
            }

            private IExpression ParseFunction()
            {
                // A function needs two lowercase letters followed by at least one more character.
                // The name is everything from pos up to the next '(' found from pos+2 onward.
                if (Char.IsLower(text[pos]) && pos + 2 < text.Length && Char.IsLower(text[pos + 1]))
                {
                    var found = text.IndexOf('(', pos + 2);
                    if (found >= pos + 2)
                    {
                        var name = text.Substring(pos, found - pos);
                        // The stack depth tracks nesting from the opening '('. The ')' that
                        // arrives at depth one closes the call. If none does, null is returned and
                        // ParseFactor tries the other forms.
                        var stack = new Stack<char>();
                        for (int i = found; i < text.Length; ++i)
                        {
                            if (text[i] == '(')
                            {
                                stack.Push(text[i]);
                            }
                            else if (text[i] == ')')
                            {
                                if (stack.Count > 1)
                                {
                                    stack.Pop();
                                }
                                else if (stack.Count == 1)
                                {
                                    // The raw argument text goes to Function, which parses it
                                    // separately. Parsing here resumes after the closing ')'.
                                    var paramString = text.Substring(found + 1, i - found - 1);
                                    pos = i + 1;
                                    SkipWhiteSpace();
                                    return new Function(name, paramString);
                                }
                            }
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// After '*' or '/', the right side comes from ParseCaret, so "2*3^2" gives 2*9 = 18. A
            /// '^' directly after a factor takes only one factor, so "2^3*4" gives 8*4 = 32.
            /// Chained '^' groups left to right, so "2^3^2" gives 64.
            /// </summary>
            private IExpression ParseTerm()
            {
                var left = ParseFactor();
                while (true)
                {
                    if (pos >= text.Length)
                    {
                        return left;
                    }

                    char c = text[pos];
                    if (c == '*' || c == '/')
                    {
                        pos++;
                        IExpression right = ParseCaret();
                        left = new BinaryOperation(c, left, right);
                    }
                    else if (c == '^')
                    {
                        pos++;
                        IExpression right = ParseFactor();
                        left = new BinaryOperation(c, left, right);
                    }
                    else
                    {
                        break;
                    }
                }
                return left;
            }

            private IExpression ParseCaret()
            {
                // Gathers a factor and any '^' chain that follows it, left to right, as the right
                // operand of * or /.
                var left = ParseFactor();
                while (true)
                {
                    if (pos >= text.Length)
                    {
                        return left;
                    }

                    char c = text[pos];
                    if (c == '^')
                    {
                        pos++;
                        IExpression right = ParseFactor();
                        left = new BinaryOperation(c, left, right);
                    }
                    else
                    {
                        break;
                    }
                }
                return left;
            }

            private void Require(char c)
            {
                // Consumes c or throws; reaching the end of the text counts as a mismatch.
                if (pos >= text.Length || text[pos] != c)
                {
                    throw new ArgumentException("Expected '" + c + "'");
                }
                pos++;
            }


            private void RequireEndOfText()
            {
                // Rejects anything left after a full expression; "1)" fails on the ')'.
                if (pos != text.Length)
                {
                    throw new ArgumentException("Unexpected character '" + text[pos] + "'");
                }
            }

            private void SkipWhiteSpace()
            {
                while (pos < text.Length && Char.IsWhiteSpace(text[pos]))
                {
                    pos++;
                }
            }

            #endregion Methods 
        }

        /// <summary>
        /// Reads one position of the args array passed to Eval.
        /// </summary>
        private class Variable : IExpression
        {
            #region Fields (1) 

            private int _index;

            #endregion Fields 

            #region Constructors (2) 

            public Variable(string text)
            {
                // Rejects text that is not an integer, and negative indexes.
                if (!Int32.TryParse(text, out _index) || _index < 0)
                {
                    throw new ArgumentException(String.Format("'{0}' is not a valid parameter index",
                                                              text));
                }
            }

            public Variable(int n) { _index = n; }

            #endregion Constructors 

            #region Methods (1) 

            // Public Methods (1) 

            public float Eval(float[] args)
            {
                // An index past the end throws; Calculate catches this and returns NaN.
                if (_index >= args.Length)
                {
                    throw new ArgumentException(String.Format(
                        "MathConverter: parameter index {0} is out of range. {1} parameter(s) supplied",
                        _index, args.Length));
                }

                return args[_index];
            }

            #endregion Methods 
        }

        /// <summary>
        /// A named call such as sin(x) or max(a,b,c). Its arguments are parsed into expressions
        /// when the node is built. It is evaluated either by a local static method or by a
        /// System.Math method found through reflection.
        /// </summary>
        private class Function : IExpression
        {
            #region Fields (8) 

            /// <summary>
            /// Names that need the two-double overload when their System.Math method is looked up.
            /// </summary>
            private static readonly IList<string> _binaryMathFunctions;

            private static Dictionary<string, Func<float[], float>> _customFunctions;

            private static Dictionary<string, Func<string, IList<IExpression>>>
                _functionsParamsParser;

            private readonly IList<IExpression> _parameters;

            private readonly Func<string, IList<IExpression>> _validateParamMethod;

            private readonly System.Reflection.MethodInfo _mathMethod;

            private readonly Func<float[], float> _customMethod;

            private readonly bool _isCustomFunction;

            #endregion Fields 

            #region Constructors (1) 

            static Function()
            {
                _binaryMathFunctions = new List<string>()
                {
                    "pow",
                    "log",
                };

                _functionsParamsParser = new Dictionary<string, Func<string, 
                    IList<IExpression>>>();
                // Arity rules: the names here take one argument, pow and log take exactly two, max
                // and min take two or more, and avg takes one or more.
                _functionsParamsParser["sin"] = 
                _functionsParamsParser["cos"] =
                _functionsParamsParser["tan"] =
                _functionsParamsParser["atan"] =
                _functionsParamsParser["sqrt"] =
                _functionsParamsParser["exp"] =
                _functionsParamsParser["abs"] = ParseSingleParam;
                _functionsParamsParser["pow"] =
                _functionsParamsParser["log"] = ParseDoubleParams;
                _functionsParamsParser["ln"] = ParseSingleParam;
                _functionsParamsParser["max"] =
                _functionsParamsParser["min"] = ParseMultiParams;
                _functionsParamsParser["avg"] = ParseAtLeastOneParam;

                // Names listed here use the local methods below. The remaining names (sqrt, exp,
                // abs, pow, log) resolve to System.Math.
                _customFunctions = new Dictionary<string, Func<float[], float>>();
                _customFunctions["ln"] = Ln;
                _customFunctions["max"] = Max;
                _customFunctions["min"] = Min;
                _customFunctions["avg"] = Avg;
                _customFunctions["sin"] = Sin;
                _customFunctions["cos"] = Cos;
                _customFunctions["tan"] = Tan;
                _customFunctions["atan"] = Atan;
            }

            public Function(string name, string paramsString)
            {
                // A name must be registered in the arity table even when it is a custom function.
                if (!_functionsParamsParser.ContainsKey(name))
                {
                    throw new ArgumentException("Invalid operation '" + name + "'");
                }

                // An empty argument list such as "sin()" is rejected before any lookup.
                if (string.IsNullOrEmpty(paramsString))
                {
                    throw new ArgumentException("Invalid parameters");
                }

                if (_customFunctions.ContainsKey(name))
                {
                    _isCustomFunction = true;
                    _customMethod = _customFunctions[name];
                }
                else
                {
                    // Capitalises the name, so "sqrt" becomes Math.Sqrt. "log" with two doubles
                    // binds Math.Log(a, newBase), so log(8,2) gives 3.
                    var methodName = char.ToUpperInvariant(name[0]) + name.Substring(1);
                    var paramTypes = new Type[] { typeof(double) };
                    if (_binaryMathFunctions.Contains(name))
                    {
                        paramTypes = new Type[] { typeof(double), typeof(double) };
                    }

                    var binder = default(System.Reflection.Binder);
                    var modifiers = default(System.Reflection.ParameterModifier[]);
                    _mathMethod = typeof(Math).GetMethod(methodName, 
                        System.Reflection.BindingFlags.Static | 
                        System.Reflection.BindingFlags.Public, binder, paramTypes, 
                        modifiers);
                    // GetMethod returns null when no public static method matches the name and
                    // parameter types.
                    if (_mathMethod == null)
                    {
                        throw new ArgumentException("Invalid operation '" + name + "'");
                    }
                }

                _validateParamMethod = _functionsParamsParser[name];
                // Arguments are parsed now, so their errors surface while the outer formula is
                // parsed, not when it is evaluated.
                _parameters = _validateParamMethod(paramsString);
            }

            #endregion Constructors 

            #region Methods (11) 

            // Private Methods (9) 

            private static IList<IExpression> ParseSingleParam(string paramString)
            {
                // The text is not split on commas: "sin(1,2)" fails on the ','.
                var parser = new Parser();
                var expression = parser.Parse(paramString);
                return new List<IExpression> { expression };
            }

            private static IList<IExpression> ParseDoubleParams(string paramString)
            {
                var parameters = GetParametersFrom(paramString);

                // pow and log need exactly two arguments.
                if (parameters.Count != 2)
                {
                    throw new ArgumentException("'" + paramString + "' doesn't contain two valid parameters.");
                }

                return ParseParameter(parameters);
            }

            private static IList<IExpression> ParseAtLeastOneParam(string paramString)
            {
                var parameters = GetParametersFrom(paramString);

                // Any non-empty split passes; an empty piece fails later, when it is parsed.
                if (parameters.Count == 0)
                {
                    throw new ArgumentException("'" + paramString + "' doesn't contain valid parameter.");
                }

                return ParseParameter(parameters);
            }

            private static IList<IExpression> ParseMultiParams(string paramString)
            {
                var parameters = GetParametersFrom(paramString);

                // max and min need at least two arguments, so "max(3)" is rejected.
                if (parameters.Count < 2)
                {
                    throw new ArgumentException("'" + paramString + "' doesn't contain multi valid parameters.");
                }

                return ParseParameter(parameters);
            }

            private static List<IExpression> ParseParameter(IList<string> parameters)
            {
                var expressions = new List<IExpression>();
                foreach (var param in parameters)
                {
                    // A fresh Parser per argument keeps the outer parser's pos and text intact.
                    // Indexes in arguments refer to the same args array passed to the outer Eval.
                    var parser = new Parser();
                    var expression = parser.Parse(param);
                    expressions.Add(expression);
                }

                return expressions;
            }

            /// <summary>
            /// Splits on commas that are not inside parentheses. For " x, pow(y,2), 3" it yields "
            /// x", " pow(y,2)" and " 3"; each piece keeps its spaces, which the parser skips.
            /// </summary>
            private static List<string> GetParametersFrom(string paramString)
            {
                if (paramString == null)
                {
                    throw new ArgumentNullException("paramString");
                }

                var result = new List<string>();

                int firstCommaPos = paramString.IndexOf(',');
                int firstParenthesePos = paramString.IndexOf('(');

                // A comma before the first '(' ends the first argument; the rest is split
                // recursively.
                if (firstCommaPos >= 0 && firstParenthesePos > firstCommaPos)
                {
                    result.Add(paramString.Substring(0, firstCommaPos));
                    result.AddRange(GetParametersFrom(paramString.Substring(firstCommaPos + 1)));
                }
                else if (paramString.Contains("("))
                {
                    var stack = new Stack<char>();
                    for (int i = 0; i < paramString.Length; i++)
                    {
                        var c = paramString[i];
                        if (c == '(')
                        {
                            stack.Push(paramString[i]);
                        }
                        else if (c == ')')
                        {
                            // A ')' with no open '(' before it makes the text invalid.
                            if (stack.Count == 0)
                            {
                                throw new ArgumentException("'" + paramString + "' doesn't a valid paramstring");
                            }
                            else
                            {
                                stack.Pop();
                                if (stack.Count == 0)
                                {
                                    // Parentheses wrapping the whole text are removed and the
                                    // inside is split again.
                                    if (paramString[0] == '(' && i + 1 == paramString.Length)
                                    {
                                        //was begin and end parentheses, e.g. rm({xm}+{ym} -1)
                                        paramString = paramString.Substring(1, paramString.Length - 2);

                                        result.AddRange(GetParametersFrom(paramString));
                                        break;
                                    }
                                    else
                                    {
                                        // After the first balanced group, the next comma, if any,
                                        // ends this argument and the rest is split recursively.
                                        var nextCommaStart = paramString.IndexOf(',', (i + 1));
                                        if (nextCommaStart > 0)
                                        {
                                            result.Add(paramString.Substring(0, nextCommaStart));
                                            var restParams = paramString.Substring(nextCommaStart + 1);
                                            result.AddRange(GetParametersFrom(restParams));
                                        }
                                        else
                                        {
                                            // No comma after the group, so the whole remaining
                                            // text is one argument, for example "(a)+b".
                                            result.Add(paramString);
                                        }

                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without parentheses a plain split is enough. "1,,2" yields an empty piece,
                    // which later fails with "Unexpected end of text".
                    result = paramString.Split(',').ToList();
                }
                return result;
            }

            
            /// <summary>
            /// The argument passes through NumericTools.ToRadians before Math.Sin and Math.Cos;
            /// Atan passes its result through NumericTools.ToDegrees.
            /// </summary>
            private static float Sin(float[] parameters) { return (float)Math.Sin(NumericTools.ToRadians(parameters[0])); }
            private static float Cos(float[] parameters) { return (float)Math.Cos(NumericTools.ToRadians(parameters[0])); }
            private static float Tan(float[] parameters) 
            {
                // Finds the odd multiple of 90 nearest on the far side of zero. For 45: n = 0,
                // which is even, so n becomes 1 and v = 90, not close, so tan is computed. For 90:
                // n = 1, v = 90, so NaN. For -90: n = -1, and -1 % 2 is -1, so n stays, v = -90,
                // so NaN. For 180: n = 2 becomes 3, v = 270, so tan is computed.
                int n = ((int)(parameters[0]/90));
                if(n%2==0)
                {
                    n = parameters[0]<0? n-1: n+1;
                }
                var v = n * 90f;
                if (parameters[0].AlmostEquals(v, 1e-6f))
                {
                    return float.NaN;
                }

                return (float)Math.Tan(NumericTools.ToRadians(parameters[0])); }
            private static float Atan(float[] parameters) { return (float)NumericTools.ToDegrees(Math.Atan(parameters[0])); }
            /// <summary>
            /// Natural log: Math.Log returns negative infinity for 0 and NaN for negative input.
            /// </summary>
            private static float Ln(float[] parameters) { return (float)Math.Log(parameters[0]); }
            /// <summary>
            /// The arity rules ensure at least one value, so Max, Min and Average do not see an
            /// empty array.
            /// </summary>
            private static float Max(float[] parameters) { return parameters.Max(); }
            private static float Min(float[] parameters) { return parameters.Min(); }
            private static float Avg(float[] parameters) { return parameters.Average(); }


            // Public Methods (1) 

            public float Eval(float[] args)
            {
                var parameters = new float[_parameters.Count];
                for (int i = 0; i < _parameters.Count; ++i)
                {
                    // All arguments are evaluated first, against the same inputs as the whole
                    // formula.
                    parameters[i] = _parameters[i].Eval(args);
                }

                var result = float.NaN;
                if (_isCustomFunction)
                {
                    result = _customMethod(parameters);
                }
                else
                {
                    var fRes = double.NaN;
                    // Reflected functions always have one or two arguments, since only single- and
                    // two-argument names reach reflection. The double result is narrowed to float.
                    if (parameters.Length == 1)
                    {
                        fRes = (double)_mathMethod.Invoke(null, new object[] { parameters[0] });
                    }
                    else if (parameters.Length >= 2)
                    {
                        fRes = (double)_mathMethod.Invoke(null, new object[] { parameters[0],
                            parameters[1] });
                    }

                    result = (float)fRes;
                }
                return result;
            }

            #endregion Methods 
        }

        /// <summary>
        /// A parsed node. Eval reads the positional inputs and never changes the node, so a cached
        /// tree can be evaluated many times.
        /// </summary>
        public interface IExpression
        {
            #region Methods (1) 

            // Public Methods (1) 

            float Eval(float[] args);

            #endregion Methods 
        }

        #endregion Classes 
    }
}
