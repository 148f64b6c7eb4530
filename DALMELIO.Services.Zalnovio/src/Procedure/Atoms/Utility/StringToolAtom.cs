/*
 * Runs an ordered list of string operations, held by its setting, as one procedure step. Validate
 * checks at build time that the list is not empty and that each item's parameter references are
 * valid. DoRun executes the items in ascending Sequence and publishes the result of each item
 * marked as output under that item's name. It stops at the first item that does not report OK or
 * that throws; the thrown case is logged and reported the same way. Each failure writes an error
 * to the running log, sets the error message and a false run result, and returns Error.
 */
using System;
using System.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class StringToolAtom : AtomBase
    {
        public override IAtom Clone()
        {
            StringToolAtom retCloneObject = new StringToolAtom();
            DoClone(retCloneObject);
            return retCloneObject;
        }
        protected override void CreateSetting()
        {
            // The setting is built with a reference to this atom.
            Setting = new StringTool.StringToolAtomSetting(this);
        }
        public override bool Validate()
        {
            bool valid = base.Validate();
            var setting = Setting as StringTool.StringToolAtomSetting;
            if (!setting.Items.Any())
            {
                // The message is formatted with this atom's display name.
                var message = string.Format(TranslateHelper.Translate("Atom.LogicalTool.NoItems"), DisplayName);
                AppendBuildMessage("0x00430045", message, InfoType.Error);
                valid = false;
            }

            foreach (var item in setting.Items)
            {
                // Each failing item adds its own error message that names the item.
                var isOk= item.ValidateParametersRefItem();
                if (!isOk)
                {
                    AppendBuildMessage("0x00430046", $"\"{item.Name}\" {TranslateHelper.Translate("Atom.RefItem.Invalid")}", InfoType.Error);
                }
            }
            return valid;
        }
        protected override AtomStatus DoRun()
        {
            var setting = (StringTool.StringToolAtomSetting)Setting;
            // An empty list is reported as a run error rather than finishing with Done.
            if (!setting.Items.Any())
            {
                var message = TranslateHelper.Translate("Atom.StringTool.RunError.EmptyCollection");
                CommonResultItems.SetValueByName(SegErrorMessage, message);
                CommonResultItems.SetValueByName(SegRunResult, false);
                return AtomStatus.Error;
            }

            try
            {
                // Ordering by Sequence fixes execution order regardless of list order. Items with
                // equal Sequence keep their list order because OrderBy is stable.
                foreach (var item in setting.Items.OrderBy(x=>x.Sequence))
                {
                    object itemResult = item.Execute();
                    // Result is read after Execute. Any value other than OK ends the run, and
                    // outputs set by earlier items stay in place.
                    if (item.Result != StringOperationResultEnum.OK)
                    {
                        // The message combines the translated method name, the item name and the
                        // translated result.
                        var message = string.Format(
                            TranslateHelper.Translate("Atom.StringTool.RunError.Shell"),
                            TranslateHelper.Translate($"StringTool.Method.{item.Method}"),
                            item.Name,
                            TranslateHelper.Translate("StringOperationResult."+item.Result.ToString()));
                        RunningLog.WriteError(VPModule.Lib_Algorithm, this.Owner, "0x00430041", message);
                        CommonResultItems.SetValueByName(SegErrorMessage, message);
                        CommonResultItems.SetValueByName(SegRunResult, false);
                        return AtomStatus.Error;
                    }

                    if (item.IsOutput)
                    {
                        // The item name is used as the output key.
                        OutputItems.SetValueByName(item.Name, itemResult);
                    }
                }
            }
            catch (Exception ex)
            {
                // No item is known here, so the method and name slots are left empty and the
                // exception text fills the result slot.
                var message = string.Format(
                                TranslateHelper.Translate("Atom.StringTool.RunError.Shell"),
                                "",
                                "",
                                ex.Message);
                RunningLog.WriteError(VPModule.Lib_Algorithm, this.Owner, "0x00430042", message ?? "");
                CommonResultItems.SetValueByName(SegErrorMessage, message);
                CommonResultItems.SetValueByName(SegRunResult, false);
                return AtomStatus.Error;
            }

            
            // Reached only after every item has reported OK.
            return AtomStatus.Done;
        }
    }
}
