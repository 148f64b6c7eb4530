/*
 * Stores a calculator atom's expressions, rounding options and named numeric reference parameters,
 * and evaluates the expression held in CalcExpression. Serialize and Deserialize turn this state
 * into a Setting element with a RefParameters child holding one element per parameter.
 * TryCalculate resolves each parameter's current value through the owning atom's setting and wraps
 * every parameter name in the expression in brackets, using positions from MatchParamaterNames. It
 * then hands the rewritten text and the values to the registered ICalcExpressionService. Changes
 * to the parameter list are raised again as RefParametersChanged, and a successful evaluation
 * raises ValueChanged.
 */
using System.Collections.Generic;
using System;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using System.Linq;
using DALMELIO.Core;
using System.Text.RegularExpressions;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Calculator
{
    public class CalculatorSetting : ISerialize
    {
        #region 
        private const string SegSetting = "Setting";
        private const string SegExpression = "Expression";
        private const string SegCalcExpression = "CalcExpression";
        private const string SegDecimalDigit = "DecimalDigit";
        private const string SegEnableDecimalDigit = "EnableDecimalDigit";
        private const string SegRefParameters = "RefParameters";

        private const string RefParameterRrefix = "@arg";
        #endregion

        private AtomBase _atom;
        
        private string _expression=string.Empty;
        private string _calcExpression = string.Empty;
        /// <summary>
        /// Defaults to 3 for a new setting, but Deserialize falls back to 0 when the attribute is
        /// missing.
        /// </summary>
        private int _decimalDigit = 3;
        private bool _enableDecimalDigit = false;

        private NotificationList<RefParameter> _refParameters;
   
        public event CollectionChangedEventHandler<RefParameter> RefParametersChanged;
        public event EventHandler<double> ValueChanged;

        #region PROP
        public AtomBase Atom
        {
            get { return _atom; }
        }

        public IReadableList<RefParameter> RefParameters => _refParameters;

        public string Expression { get => _expression; set => _expression = value; }

        public string CalcExpression { get => _calcExpression; set => _calcExpression = value; }

        public int DecimalDigit { get => _decimalDigit; set => _decimalDigit = value; }

        public bool EnableDecimalDigit { get => _enableDecimalDigit; set => _enableDecimalDigit = value; }
        #endregion

        #region CONS
        public CalculatorSetting(AtomBase atom)
        {
            _atom = atom;
            // The list reports every change to OnRefParametersChanged, which forwards it to
            // RefParametersChanged subscribers.
            _refParameters = new NotificationList<RefParameter>(OnRefParametersChanged, 4);
        }

        #endregion


        public XElement Serialize()
        {
            XElement ele = new XElement(SegSetting);
            ele.SetAttributeValue(SegExpression, _expression);
            ele.SetAttributeValue(SegCalcExpression, _calcExpression);
            ele.SetAttributeValue(SegDecimalDigit, _decimalDigit);
            ele.SetAttributeValue(SegEnableDecimalDigit, _enableDecimalDigit);
            // REF PARM
            XElement xeleps = new XElement(SegRefParameters);
            ele.Add(xeleps);
            foreach (var item in _refParameters)
            {
                xeleps.Add(item.Serialize());
            }
            return ele;
        }

        public void Deserialize(XElement ele)
        {
            // The list is emptied first so that loading replaces the current parameters instead of
            // adding to them.
            _refParameters.Clear();
            // A missing attribute leaves the expression null rather than the empty string a new
            // instance starts with; TryCalculate treats both the same way.
            _expression = XmlHelper.GetAttributeValue(ele, SegExpression, (string)null);
            _calcExpression = XmlHelper.GetAttributeValue(ele, SegCalcExpression, (string)null);
            _decimalDigit = XmlHelper.GetAttributeValue(ele, SegDecimalDigit, 0);
            _enableDecimalDigit = XmlHelper.GetAttributeValue(ele, SegEnableDecimalDigit, false);
            // The element must have a RefParameters child, because Element returns null when it is
            // absent and the loop would then throw.
            foreach (var item in ele.Element(SegRefParameters).Elements())
            {
                // Each parameter is built with this atom, so its constructor first creates a fresh
                // reference item, which Deserialize then fills in.
                RefParameter rp = new RefParameter(_atom);
                rp.Deserialize(item);
                _refParameters.Add(rp);
            }
        }

        public CalculatorSetting Clone()
        {
            // The clone is tied to the same atom, and its parameter list raises events to the
            // clone's own subscribers.
            CalculatorSetting setting =new CalculatorSetting(_atom);
            setting.Expression = _expression;
            setting.CalcExpression = _calcExpression;
            setting.EnableDecimalDigit = _enableDecimalDigit;
            setting.DecimalDigit = _decimalDigit;
            foreach (var rp in _refParameters)
            {
                // Reference sources are copied through the atom setting's CloneRefItem rather than
                // shared. A result that is not a RefItem<double> becomes null because of the as
                // cast.
                setting._refParameters.Add(new RefParameter(_atom)
                {
                    Name = rp.Name, 
                    RefSource = _atom.Setting.CloneRefItem(rp.RefSource, true) as DALMELIO.Models.Base.Specific.Procedure.RefItem<double>
                });
            }
            return setting;
        }

        public void AddRefParameter()
        {
            var refParm = new RefParameter(_atom);

            int index = 0;
            // With Count names present, at most Count of the candidates 1..Count+1 can be taken.
            // For @arg1 and @arg2 the loop checks 1 and 2 (both taken) and stops at 3.
            while (index <= _refParameters.Count())
            {
                index++;
                if (!_refParameters.Any(parm =>
                {
                    return parm.Name.Equals(string.Format("{0}{1}", RefParameterRrefix, index));
                }))
                {
                    break;
                }
            }
            refParm.Name = string.Format("{0}{1}", RefParameterRrefix, index);
            _refParameters.Add(refParm);
        }

       

        /// <summary>
        /// Returns true with value NaN when there is no expression. It returns false when the
        /// result does not parse as a double or when any step throws, because every exception is
        /// caught.
        /// </summary>
        public bool TryCalculate(out double value)
        {
            value = double.NaN;
            if (!string.IsNullOrEmpty(_calcExpression))
            {
                try
                {
                    var calcService = ServiceManager.Instance.GetService<ICalcExpressionService>();

                    var refParms = new Dictionary<string, object>();
                    foreach (var refParm in RefParameters)
                    {
                        // Dictionary.Add throws on a duplicate key. Two parameters with the same
                        // name, or a parameter named "PI", therefore end up in the catch and
                        // return false.
                        refParms.Add(refParm.Name, _atom.Setting.GetReferencedData(refParm.RefSource));
                    }
                    // PI is always supplied, so expressions can use it without a reference
                    // parameter.
                    refParms.Add("PI", Math.PI);

                    
                    // Matches are sorted by start position because the rewrite below relies on
                    // left-to-right order.
                    var matchParmnames = MatchParamaterNames(_calcExpression).OrderBy(p => p.Key);
                   
                    string newExp = _calcExpression;
                    for (int i = 0; i < matchParmnames.Count(); i++)
                    {
                        var parmn = matchParmnames.ElementAt(i);
                        // Each earlier wrap adds two bracket characters, so the i-th match has
                        // moved right by 2*i. For example, "@arg1+@arg2" matches at 0 and 6: the
                        // first becomes "[@arg1]+@arg2", and the second now starts at 6+2=8,
                        // giving "[@arg1]+[@arg2]".
                        newExp = newExp.Remove(parmn.Key + i * 2, parmn.Value.Length).Insert(parmn.Key + i * 2, "[" + parmn.Value + "]");
                    }


                    // The service result is turned into text and parsed, so any result that is not
                    // numeric gives false.
                    if (double.TryParse(calcService.Evaluate(newExp, refParms).ToString(), out value))
                    {
                        ValueChanged?.Invoke(this, value);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {

                    return false;
                }
            }
            else
            {
                return true;
            }
        }

      




        public Dictionary<int, string> MatchParamaterNames(string expression)
        {
            var ds = new Dictionary<int, string>();
            foreach (var name in RefParameters.Select(p => p.Name).OrderByDescending(n => n.Length))
            {
                // Each name is used directly as a regular expression pattern.
                MatchCollection ms = new Regex(name).Matches(expression);
                if (ms != null)
                {
                    foreach (Match item in ms)
                    {
                        if (!ds.Any(p => item.Index >= p.Key && item.Index + item.Length <= p.Key + p.Value.Length))
                        {
                            ds.Add(item.Index, item.Value);
                        }
                    }
                }
            }
            return ds;
        }

     

        /// <summary>
        /// The parameter's reference is released in the atom setting before the parameter leaves
        /// the list. An unknown name does nothing.
        /// </summary>
        public void RemoveRefParameter(string parmName)
        {
            var parm = _refParameters.FirstOrDefault(p => p.Name.Equals(parmName));
            if (parm != null)
            {
                if (parm.RefSource != null)
                {
                    _atom.Setting.RemoveReference(parm.RefSource);
                }
                _refParameters.Remove(parm);
            }

        }

        /// <summary>
        /// Unlike RemoveRefParameter, this empties the list without calling RemoveReference for the
        /// parameters' sources.
        /// </summary>
        public void ClearRefParameter()
        {
            _refParameters.Clear();
        }

        #region SUB_METHOD
        /// <summary>
        /// Passes the list's change on with this setting as the sender.
        /// </summary>
        private void OnRefParametersChanged(object sender, CollectionChangedArgs<RefParameter> e)
        {
            RefParametersChanged?.Invoke(this,e);
        }

        
        #endregion
    }
}
