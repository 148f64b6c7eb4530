/*
 * Implements a switch-like atom that compares one referenced input value against a list of
 * constant strings and outputs the data referenced by the first matching case. Settings live in an
 * AtomSettingCaseSelect that is created with a back reference to this atom and holds the case
 * items. Validate reports every problem it finds as a build message, while DoRun repeats the
 * empty-list check, reads the input, walks the cases in order and falls back to the default
 * reference when none match.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio.Procedure.Diagram.Design.Attributes;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting
{
    [AtomDescription(
   AtomIconType.DefaultCustomIconCase,
   "CaseSelectAtom_Description"
    )]
    public class AtomCaseSelect : AtomBase
    {
        #region Props

        public AtomSettingCaseSelect MySetting { get; set; }
        #endregion
        /// <summary>
        /// Builds a fresh atom and lets the base DoClone fill it from this one, so clones share the
        /// type but not the instance.
        /// </summary>
        public override IAtom Clone()
        {
            var atom = new AtomCaseSelect();
            this.DoClone(atom);
            return atom;
        }

        /// <summary>
        /// Setting and MySetting point to one object, so base validation and the typed access below
        /// see the same references and case list.
        /// </summary>
        protected override void CreateSetting()
        {
            MySetting = new AtomSettingCaseSelect(this);
            Setting = MySetting;
        }

        /// <summary>
        /// Dereferences MySetting, so the setting must exist before this runs; the single "Result"
        /// output is typed with ReturnValueType and starts empty.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem("Result", false, MySetting.ReturnValueType);
            ChangeOutputValueByName("Result", null);
        }

        /// <summary>
        /// 获取原子可选类型
        /// </summary>
        /// <returns></returns>
        public IList<Type> GetMatchedTypes()
        {
            // Returns a new list of 14 types on every call, so a caller may change it without
            // affecting later calls.
            return new List<Type>() { typeof(double), typeof(int), typeof(Int16), typeof(UInt16), typeof(uint), typeof(float), typeof(string), typeof(byte), typeof(bool), typeof(decimal), typeof(long), typeof(ulong), typeof(char), typeof(Enum) };
        }

        /// <summary>
        /// Checks do not stop at the first failure: each one clears the result and adds its own
        /// coded message, so one build shows all problems.
        /// </summary>
        public override bool Validate()
        {
            var result = base.Validate();
            if (MySetting.CaseSelectCompareItems.Count == 0)
            {
                AppendBuildMessage("0x00430741", Translate("CollectionEmpty"), InfoType.Error);
                result = false;
            }
            if (!Setting.ValidateRefItem(MySetting.InputValueRef))
            {
                result = false;
                AppendBuildMessage("0x00430742", $"{DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.CaseSelect.Current")} { DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.RefItem.Invalid")}", InfoType.Error);
            }
            if (!Setting.ValidateRefItem(MySetting.DefaultOutputValueRef))
            {
                result = false;
                AppendBuildMessage("0x00430743", $"{DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.CaseSelect.Default")} { DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.RefItem.Invalid")}", InfoType.Error);
            }

            foreach (var item in MySetting.CaseSelectCompareItems)
            {
                // A case with no constant is reported and skipped with continue, so its return
                // reference is not also checked.
                if (item.ConstValue == string.Empty || item.ConstValue == null)
                {
                    result = false;
                    // The number shown is IndexOf plus one, a 1-based position: the third case
                    // reports 3.
                    AppendBuildMessage("0x00430744", $"{string.Format(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.CaseSelect.ConstValueNull"), MySetting.CaseSelectCompareItems.IndexOf(item) + 1)}", InfoType.Error);
                    continue;
                }
                if (!Setting.ValidateRefItem(item.CompareToValueRef.Item))
                {
                    result = false;
                    AppendBuildMessage("0x00430745", $"{string.Format(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.CaseSelect.ItemReturnValueNull"), MySetting.CaseSelectCompareItems.IndexOf(item) + 1)}", InfoType.Error);
                }
            }
            return result;
        }

        protected override AtomStatus DoRun()
        {
            // The same check as in Validate is repeated because run does not depend on a prior
            // successful build.
            if (MySetting.CaseSelectCompareItems.Count == 0)
            {
                SetErrorInfo("0x00430741", Translate("CollectionEmpty"));
                return AtomStatus.Error;
            }
            var inputdata = MySetting.GetReferencedData(MySetting.InputValueRef);
            // This null check comes before the loop because CompareTo calls GetType on the value
            // it receives.
            if (inputdata == null)
            {
                SetErrorInfo("0x00430746", Translate(SegInputDataIsNull));
                return AtomStatus.Error;
            }
            // First match wins in list order: with cases "1" and "2" and an int input of 2, the
            // first fails, the second matches, and its data becomes Result.
            foreach (var item in MySetting.CaseSelectCompareItems)
            {
                if (item.CompareTo(inputdata))
                {
                    var resultData = item.GetReturnData();
                    ChangeOutputValueByName("Result", resultData);
                    // A match returns OK here without calling base.DoRun; only the no-match path
                    // below reaches it.
                    return AtomStatus.OK;
                }
            }
            //没有匹配的选项则传出默认值
            ChangeOutputValueByName("Result", MySetting.GetReferencedData(MySetting.DefaultOutputValueRef));
            return base.DoRun();
        }

    }
}
