/*
 * Runs a configured list of logical operation items as one procedure step and publishes their
 * boolean results. CreateSetting installs an AtomLogicalOperationToolSetting, which Validate and
 * DoRun then cast back from Setting to reach the items. Validate adds build errors for an empty
 * list or an invalid item. DoRun executes the items, writes the results of output items, and
 * records any failure in CommonResultItems.
 */
using System;
using System.Linq;

using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.Collections;

using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    /// <summary>
    /// 逻辑运算指令
    /// </summary>
    public class AtomLogicalOperation : AtomBase
    {
        public override IAtom Clone()
        {
            // DoClone copies the base state into the new instance.
            var clone = new AtomLogicalOperation();
            this.DoClone(clone);
            return clone;
        }

        public override bool Validate()
        {
            // The base result is kept, and the checks below can only turn it to false.
            bool rslt = base.Validate();

            // Relies on CreateSetting having assigned this setting type.
            var setting = this.Setting as AtomLogicalOperationToolSetting;
            // An empty item list is an error. Only the first invalid item is reported.
            if (!setting.Items.Any())
            {
                this.AppendBuildMessage("0x00430721", TranslateHelper.Translate(@"Atom.LogicalTool.NoItems", true, false), InfoType.Error);
                rslt = false;
            }
            else
            {
                foreach (var itm in setting.Items)
                {
                    if (!itm.CheckValid())
                    {
                        // The message is the translated text followed by the failing item's name.
                        string message = $"{TranslateHelper.Translate(@"Atom.LogicalTool.NoConfig", true, false)}: {itm.Name}";
                        this.AppendBuildMessage("0x00430722", message, InfoType.Error);
                        rslt = false;
                        break;
                    }
                }
            }

            return rslt;
        }

        protected override void CreateSetting()
        {
            this.Setting = new AtomLogicalOperationToolSetting(this);
        }

        protected override AtomStatus DoRun()
        {
            // A direct cast, so a setting of any other type throws here and is caught below.
            AtomLogicalOperationToolSetting setting = (AtomLogicalOperationToolSetting)this.Setting;
            try
            {
                // Items run in Sequence order. The first failure stops the run, and outputs of
                // items that came earlier stay set.
                var items = setting.Items.OrderBy(x => x.Sequence);
                foreach (var item in items)
                {
                    // The return value is not enough. Item.Result decides success or failure.
                    bool opRslt = item.Execute();
                    if (item.Result != StringOperationResultEnum.OK)
                    {
                        // For an item named A, the message reads "Execute A Failed:" followed by
                        // the Result enum name.
                        string rMsg = $"Execute {item.Name} Failed:{item.Result}";
                        this.CommonResultItems.SetValueByName(SegErrorMessage, rMsg);
                        this.CommonResultItems.SetValueByName(SegRunResult, false);
                        return AtomStatus.RunFailed;
                    }

                    if (item.IsOutput)
                    {
                        // Only items marked as output publish their bool, under the item name.
                        this.OutputItems.SetValueByName(item.Name, opRslt);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from ordering, executing or writing outputs ends here, so the run
                // fails with only the exception message stored while the log gets the full
                // exception.
                string stexcept = "LogicalToolAtom Run Failed :" + ex.Message;
                Logger.WriteLineError($"Run LogicalToolAtom Failed.Ex:{ex}");
                this.CommonResultItems.SetValueByName(SegErrorMessage, stexcept);
                this.CommonResultItems.SetValueByName(SegRunResult, false);
                return AtomStatus.RunFailed;
            }
            // Also reached with an empty item list, because only Validate reports that case.
            return AtomStatus.RunSuccessed;
        }
    }
}
