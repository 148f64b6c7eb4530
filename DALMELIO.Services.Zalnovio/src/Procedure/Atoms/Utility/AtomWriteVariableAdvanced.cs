/*
 * Writes values into named variables of the variable service. Each configured item pairs a
 * referenced variable name with a referenced value, and both are resolved when the step runs.
 * Items are written in list order, and the first missing variable or refused write stops the step
 * with NG and an error message. Validate warns when the list is empty and checks both references
 * of every item.
 */
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomWriteVariableAdvanced : AtomBase
    {
        /// <summary>
        /// Looked up once in the constructor; Clone goes through the constructor, so each copy does
        /// its own lookup.
        /// </summary>
        IVariableService _variableService;

        public AtomWriteVariableAdvanced()
        {
            _variableService = ServiceManager.Instance.GetService<IVariableService>();
        }

        public override IAtom Clone()
        {
            AtomWriteVariableAdvanced atom = new AtomWriteVariableAdvanced();
            DoClone(atom);
            return atom;
        }

        public override bool Validate()
        {
            bool res = base.Validate();
            var setting = Setting as AtomWriteVariableAdvancedSetting;
            if (!setting.Items.Any())
            {
                // An empty list is only a warning, yet validation still fails.
                AppendBuildMessage("", TranslateHelper.Translate("Atom.WriteVariable.NoSetting"), InfoType.Warning);
                res = false;
            }
            else
            {
                foreach (var varItem in setting.Items)
                {
                    if (!setting.ValidateRefItem(varItem.VarName))
                    {
                        Translate("VariableNameNotConfig");
                        AppendBuildMessage("0x00410C01", null, InfoType.Error);
                        res = false;
                    }
                    if (!setting.ValidateRefItem(varItem.Value))
                    {
                        Translate("VariableValueNotConfig");
                        AppendBuildMessage("0x00410C02", null, InfoType.Error);
                        res = false;
                    }
                }
            }

            return res;
        }
        protected override AtomStatus DoRun()
        {
            AtomWriteVariableAdvancedSetting setting = Setting as AtomWriteVariableAdvancedSetting;
            foreach (var varItem in setting.Items)
            {
                var varName = setting.GetReferencedData<string>(varItem.VarName);
                // The first variable with exactly this name is used; names are compared
                // case-sensitively.
                var variableItem = _variableService.Items.FirstOrDefault(i => i.Name == varName);
                if (variableItem != null)
                {
                    var varValue = setting.GetReferencedData<object>(varItem.Value);
                    // Items written before a failure keep their new values; nothing is rolled
                    // back.
                    if (!variableItem.SetValue(varValue))
                    {
                        CommonResultItems.SetValueByName(SegErrorMessage, Translate("SetVariableFailed") + ": " + varName + ", " + varValue);
                        return AtomStatus.NG;
                    }
                }
                else
                {
                    CommonResultItems.SetValueByName(SegErrorMessage, Translate("VariableNotFound") + ": " + varName);
                    return AtomStatus.NG;
                }
            }

            return AtomStatus.OK;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomWriteVariableAdvancedSetting();
        }
    }
}
