/*
 * Runs a user-written C# expression as a procedure step. The setting compiles the expression into
 * an in-memory class whose Execute method takes a name-to-value dictionary. This atom creates an
 * instance of that class, passes the current parameter values and writes the result to its single
 * output. Validate compiles and checks every parameter reference, while DoRun compiles only when
 * the last compile did not succeed. The output is declared as object, and each result replaces
 * that type with its own runtime type.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomCSExpression : AtomBase
    {
        /// <summary>
        /// Name of the only output item, used when it is created and each time a result or null is
        /// written to it.
        /// </summary>
        private const string OutputValueName = "Value";

        public override IAtom Clone()
        {
            AtomCSExpression atom = new AtomCSExpression();
            DoClone(atom);
            return atom;
        }

        protected override void CreateSetting()
        {
            var setting = new AtomSettingCSExpression();
            Setting = setting;
            AddOutputItem(OutputValueName, true, typeof(object), null, false);
        }

        public override bool Validate()
        {
            var res = base.Validate();
            var setting = Setting as AtomSettingCSExpression;
            // The code is compiled at every validation, so a compile error is reported whatever
            // the state, and the parameter types compiled in follow the current references.
            {
                string complieOutInfo;
                var result = setting.CompileCode(out complieOutInfo);
                if (result == ExpressionTextState.CompileError)
                {
                    var des = string.Format(TranslateHelper.Translate("ErrorList.Build.CSExpressionComplieError"), DisplayName) + " : " + complieOutInfo;
                    AppendBuildMessage("0x00430151", des, InfoType.Error);
                    res = false;
                }
            }

            // Each parameter's reference is checked on its own, so every invalid one gets its own
            // message naming it.
            foreach (var refItem in setting.CSExpressionParameterItems)
            {
                if (!Setting.ValidateRefItem(refItem.Item))
                {
                    res = false;
                    AppendBuildMessage("0x00430153", "\"" + refItem.Name + "\" " + TranslateHelper.Translate("Atom.RefItem.Invalid"), InfoType.Error);
                }
            }

            return res;
        }

        protected override AtomStatus DoRun()
        {
            var setting = Setting as AtomSettingCSExpression;
            try
            {
                // The code is compiled before the run unless its last compile succeeded, which
                // keeps ScriptType in step with the current text.
                if (setting.CodeState != ExpressionTextState.Normal)
                {
                    string complieOutInfo;
                    var result = setting.CompileCode(out complieOutInfo);
                    if (result == ExpressionTextState.CompileError)
                    {
                        SetErrorInfo("0x00430151", complieOutInfo);
                        return AtomStatus.NG;
                    }
                }
                return RunExpression(setting);

            }
            catch (Exception ex)
            {
                SetErrorInfo("0x00430152", ex.ToString());
                return AtomStatus.NG;
            }
        }

        public AtomStatus RunExpression(AtomSettingCSExpression setting)
        {
            try
            {
                // A null ScriptType makes this call throw, which ends in the catch below with
                // status NG.
                object functionInstance = Activator.CreateInstance(setting.ScriptType);
                IDictionary<string, object> functionInputParams = setting.GenerateParametersDict();

                // Execute is bound at run time through dynamic; the dictionary keys are the
                // parameter names that the generated code reads.
                object value = ((dynamic)functionInstance).Execute(functionInputParams);

                var outputItem = OutputItems.GetItemByName(OutputValueName);
                // A null result has no type, so this call throws and the catch below clears the
                // output.
                ChangeOutputItemType(outputItem.Id, value.GetType());
                outputItem.SetValue(value);
                return AtomStatus.OK;
            }
            catch (Exception ex)
            {
                // Clearing the output stops a value from an earlier run from standing after a
                // failure.
                OutputItems.GetItemByName(OutputValueName).SetValue(null);
                SetErrorInfo("0x00430152", ex.ToString());
                return AtomStatus.NG;
            }
        }
    }
}
