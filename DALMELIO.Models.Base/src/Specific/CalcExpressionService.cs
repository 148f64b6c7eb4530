using System;
using System.Collections.Generic;
using NCalc;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Evaluates the calculator's expressions with NCalc: parameters are written in brackets, such
    /// as "[@arg1]*2", or by plain name, such as "PI". Besides NCalc's functions it knows the
    /// calculator's one-argument Log (natural logarithm), Deg and Rad. An expression that does not
    /// parse or evaluate throws.
    /// </summary>
    public class CalcExpressionService : ICalcExpressionService
    {
        public object Evaluate(string expression, Dictionary<string, object> parameters)
        {
            var calc = new Expression(expression);
            foreach (var parameter in parameters)
            {
                calc.Parameters[parameter.Key] = parameter.Value;
            }
            calc.Functions["Log"] = data => data.Count == 1
                ? Math.Log(Convert.ToDouble(data.Evaluate(0)))
                : Math.Log(Convert.ToDouble(data.Evaluate(0)), Convert.ToDouble(data.Evaluate(1)));
            calc.Functions["Deg"] = data => Convert.ToDouble(data.Evaluate(0)) * 180 / Math.PI;
            calc.Functions["Rad"] = data => Convert.ToDouble(data.Evaluate(0)) * Math.PI / 180;
            return calc.Evaluate();
        }
    }
}
