/*
 * Evaluates a numeric expression held by a CalculatorSetting and publishes the result as a double
 * Value and an int Floor. CreateSetting builds the CalculatorSetting before the
 * AtomNumericExpressionSetting because the latter's constructor reads it, so both share one
 * calculator state. Validate checks each referenced parameter, and DoRun reports a translated
 * expression error when calculation fails.
 */
using System;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Calculator;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting
{
    public class AtomNumericExpression : AtomBase
    {
        private const string SegOutputValue = "Value";
        private const string SegOutputValueDisplayName = "Value";
        private const string SegOutputFloor = "Floor";
        private const string SegOutputFloorDisplayName = "Floor";

        public AtomNumericExpression() : base()
        { }

        /// <summary>
        /// Assigned only in CreateSetting.
        /// </summary>
        public CalculatorSetting CalculatorSetting
        {
            get; private set;
        }

        public override IAtom Clone()
        {
            var clone = new AtomNumericExpression();
            DoClone(clone);
            return clone;
        }

        protected override void CreateSetting()
        {
            CalculatorSetting = new CalculatorSetting(this);
            Setting = new AtomNumericExpressionSetting(this);
        }

        /// <summary>
        /// Adds one build message per referenced parameter whose source is invalid, on top of base
        /// validation.
        /// </summary>
        public override bool Validate()
        {
            var rvl = base.Validate();

            foreach (var refParam in CalculatorSetting.RefParameters)
            {
                if (!Setting.ValidateRefItem(refParam.RefSource))
                {
                    AppendBuildMessage("0x00430771", "\"" + refParam.Name + "\"" + TranslateHelper.GetTranslation("Atom.RefItem.Invalid"));
                    rvl = false;
                }
            }

            return rvl;
        }

        /// <summary>
        /// On success, writes both outputs and the NoError code. On failure, writes an error code
        /// and a translated message and returns FATAL_ERROR.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            double output = Double.NaN;

            var t = CalculatorSetting.TryCalculate(out output);
            if (t)
            {
                //double类型的表达式的值
                OutputItems.SetValueByName(SegOutputValue, output);
                // Math.Floor rounds toward negative infinity before the cast: 3.7 gives 3 and -3.2
                // gives -4.
                OutputItems.SetValueByName(SegOutputFloor, (int)Math.Floor(output));
                CommonResultItems.SetValueByName(SegErrorCode, (int)E_AtomRunningErrorCode.NoError);
                return AtomStatus.COMPLETED;
            }
            else
            {
                CommonResultItems.SetValueByName(SegErrorCode, (int)E_AtomRunningErrorCode.ImageIsNull);
                CommonResultItems.SetValueByName(SegErrorMessage, TranslateHelper.GetTranslation("Atom.Calculator.ExpressionError"));
                  
                return AtomStatus.FATAL_ERROR;
            }
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(SegOutputValue, true, typeof(double), SegOutputValueDisplayName);
            AddOutputItem(SegOutputFloor, true, typeof(int), SegOutputFloorDisplayName);
        }
    }
}
