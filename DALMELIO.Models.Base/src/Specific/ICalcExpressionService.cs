/*
 * Evaluates an expression string against a dictionary of named parameter values and returns an
 * object.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Models.Base.Parameters;

namespace DALMELIO.Models.Base.Specific
{ 
    public interface ICalcExpressionService
    {
        Object Evaluate(string expression, Dictionary<string, Object> parameters);
    }
}
