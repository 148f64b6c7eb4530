/*
 * Delegates all serialization of the numeric expression atom's settings to the atom's shared
 * CalculatorSetting, so the saved XML is whatever the calculator writes.
 */
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Calculator;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting
{
    public class AtomNumericExpressionSetting : AtomInputSettingBase
    {
        private CalculatorSetting _calculatorSetting;

        public AtomNumericExpressionSetting(AtomNumericExpression atom) : base()
        {
            // Requires atom.CalculatorSetting to be set already, which
            // AtomNumericExpression.CreateSetting does first.
            _calculatorSetting = atom.CalculatorSetting;
        }

        protected override void DoDeserialize(XElement ele)
        {
            _calculatorSetting.Deserialize(ele);
        }

        protected override XElement DoSerialize()
        {
            return _calculatorSetting.Serialize();
        }
    }
}
