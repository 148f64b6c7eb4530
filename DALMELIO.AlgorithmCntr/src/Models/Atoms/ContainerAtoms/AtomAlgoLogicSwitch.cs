/*
 * A switch container atom that at run time reads its referenced input value, turns it into a
 * string and picks the case item whose CaseValue equals it. If there is no match, it picks the
 * default case item. It runs that case's child atom and copies the case's referenced outputs onto
 * its own outputs of the same names. Each case is a child atom made through the atom factory and
 * tracked as a CaseItem in the setting, and AddCase and RemoveCase keep the two in step. Clone
 * copies the child atoms into the current paste-target flow and then copies the case items, with
 * the setting's isOnClone flag set for the duration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    public class AtomAlgoLogicSwitch : ContainerAtomBase
    {
        /// <summary>
        /// Same object as Setting; CreateSetting assigns both.
        /// </summary>
        public AtomAlgoLogicSwitchSetting mysetting { get; set; }

        public AtomAlgoLogicCase SelectedCaseAtom { get; set; }

        private const string segInputValue = "InputValue";
        public const string segCaseDefault = "default"; //缺省Case保留名字
        public const string segCaseBoolTrue = "True";
        public const string segCaseBoolFalse = "False";

        /// <summary>
        /// isOnClone is set on the source setting while copying and is reset only when copying
        /// returns normally. The case items are copied after ExternCopyAtoms so that the clone's
        /// child atoms exist when the items are parsed.
        /// </summary>
        public override IAtom Clone()
        {
            mysetting.isOnClone = true;

            var baseClone = new AtomAlgoLogicSwitch();
            DoClone(baseClone);

            IAlgoFlow currentflow = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentPastTargetFlow;
            AtomContainerObjectExtern.ExternCopyAtoms(this, baseClone, currentflow);

            XElement caseItemsNodes = mysetting.CopyCaseItems(baseClone.mysetting);//可能导致Case前台显示多余条目消失

            baseClone.mysetting.PaseCaseItems(caseItemsNodes);
        
            mysetting.isOnClone = false;
            return baseClone;
        }

        /// <summary>
        /// Only case items whose case atom is enabled have their output references checked.
        /// </summary>
        public override bool Validate()
        {
            bool rst = true;

            //Switch Input Value
            if (mysetting.RefSources.ContainsKey(mysetting.SwitchInputValue.Id))
                rst &= ValidateRefSource(mysetting.RefSources[mysetting.SwitchInputValue.Id]);

            //SwitchCase input items
            foreach (var item in mysetting.SwitchSelectedOutputItems)
            {
                if (item.IsCaseAtomEnabled)
                {
                    foreach (var caseoutput in item.OutputItems)
                    {
                        if (mysetting.RefSources.ContainsKey(caseoutput.Id))
                        {
                            rst &= ValidateRefSource(mysetting.RefSources[caseoutput.Id]);
                        }
                    }
                }
            }

            // The non-short-circuit & makes every reference and base.Validate run even after an
            // earlier failure.
            return rst & base.Validate();
        }

        protected override void CreateSetting()
        {
            mysetting = new AtomAlgoLogicSwitchSetting(this);
            Setting = mysetting;
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            // After each run, this output holds the switch input's string form, whether or not a
            // case matched.
            this.AddOutputItem(segInputValue, false, typeof(string), segInputValue);
        }

        /// <summary>
        /// Switch forward insert a default case, and Can not be deleted.
        /// </summary>
        public void AddDefaultCase() 
        {
            CaseItem caseItem = this.AddCase(segCaseDefault, true);
            mysetting.DefaultCaseItem = caseItem;//Each switch contains one and only one default case.
        }

        /// <summary>
        /// The owning flow supplies the new ID and sequence. The case atom is made from the
        /// "Auto.AlgoCase" tool at position (0, 0), appended as the last child, and named with a
        /// value made unique among the existing case values.
        /// </summary>
        public CaseItem AddCase(string value, bool isDefault = false)
        {
            //创建case
            var factory = ServiceManager.Instance.GetService<IAtomFactoryManager>();

            ToolInfo tbItem;
            
            string newId;
            int newSequenceCalling;

            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetOwnerFlow(this).GenerateIDAndSequence(out newId, out newSequenceCalling);

            tbItem = ServiceManager.Instance.GetService<IToolBoxService>().GetToolInfo("Auto.AlgoCase");

            IAtom newCase = factory.Create(tbItem, 0, 0, newId, newSequenceCalling);
            if (newCase == null)
            {
                throw new Exception($"Can not create atom {tbItem}");
            }

            //创建Rootatom的子原子
            this.InsertAtoms(this.Childs.Count, new List<IAtom>() { newCase });

            //case 重命名

            string newItemCaseValueName = GenerateUniqueName(value, mysetting.SwitchSelectedOutputItems.Select(x => x.CaseValue).ToList());
            newCase.CustomizedName = newItemCaseValueName ?? "";

            //创建case输出条目
            return mysetting.AddCaseItem(newCase, newItemCaseValueName, isDefault);
        }

        /// <summary>
        /// Only names of the form "&lt;base&gt;_&lt;digits&gt;" count. Example: names {"A", "A_1",
        /// "A_x"} with base "A" match only "A_1", giving "A_2". Names {"A"} alone give "A_1".
        /// </summary>
        private string GenerateUniqueName(string baseName, List<string> names)
        {
            if (!names.Contains(baseName))
            {
                return baseName;
            }
            else
            {
                Regex re = new Regex("^" + Regex.Escape(baseName) + @"_(\d+)$");

                int maxNum = names
                    .Where(name => re.IsMatch(name))
                    .Select(name => re.Match(name).Groups[1].Value)
                    .Select(int.Parse)
                    .DefaultIfEmpty(0)
                    .Max();

                return $"{baseName}_{maxNum + 1}";
            }
        }

        /// <summary>
        /// The child atom is removed before its CaseItem, which is found by CaseAtomId.
        /// </summary>
        public void RemoveCase(CaseItem caseItem)
        {
            this.RemoveAtoms(new List<IAtom>() { caseItem.MyCaseAtom });
            mysetting.RemoveCaseItem(caseItem.CaseAtomId);
        }

        /// <summary>
        /// 自定义Switch操作，主要调用选中的Case操作
        /// </summary>
        /// <returns></returns>
        protected override AtomStatus DoRun()
        {
            //获取switch输入值，到out value
            var myset = (AtomAlgoLogicSwitchSetting)Setting;

            // A null reference result fails the run before any output changes.
            object inputValueObj = myset.GetReferencedData(myset.SwitchInputValue);
            if (inputValueObj == null)
            {
                //报警，没有输入值
                SetErrorInfo("0x00D00018", "", null);
                return AtomStatus.FAILED;
            }

            string inputValueStr = inputValueObj.ToString();
            ChangeOutputValueByName(segInputValue, inputValueStr);

            //获取Case输出值
            var caseItem = myset.SwitchSelectedOutputItems.FirstOrDefault(x => x.CaseValue == inputValueStr);
            AtomAlgoLogicCase castAtom = null;
            CaseItem selectedCaseItem = null;

            if (caseItem != null)//switch上的case匹配
            {
                castAtom = Childs.FirstOrDefault(x => x.Id == caseItem.CaseAtomId) as AtomAlgoLogicCase;
                selectedCaseItem = caseItem;
            }
            else
            {
                // DefaultCaseItem must be set, as AddDefaultCase does; if its child atom is not
                // found, castAtom stays null and the run returns FAILED.
                castAtom = Childs.FirstOrDefault(x => x.Id == myset.DefaultCaseItem.CaseAtomId) as AtomAlgoLogicCase; // 运行默认case
                selectedCaseItem = myset.DefaultCaseItem;
            }
            
            //运行case atom，里面需要可以通过循环改变Caseatom的Enable状态运行
            if (castAtom != null)
            {
                if (castAtom.IsEnabled)
                {
                    // When the case fails, error info is still set, its outputs are still copied
                    // out, and the case's own status is returned.
                    castAtom.Run(false, false);

                    AtomStatus rst_caseatom = castAtom.Status;
                    if (rst_caseatom != AtomStatus.SUCCESS)
                    {
                        SetErrorInfo("0x00D00019", castAtom.CommonResultItems.GetValueByName("ErrorMessage").ToString(), null);
                    }

                    //复制输出值到 switch外面的输出值
                    foreach (var output in selectedCaseItem.OutputItems)
                    {
                        object value = selectedCaseItem.MyCaseAtom.Setting.GetReferencedData(output);
                        ChangeOutputValueByName(output.Name, value);
                    }

                    return rst_caseatom;
                }

                // A disabled case gives SUCCESS without copying case outputs; only InputValue was
                // updated.
                return AtomStatus.SUCCESS;
            }

            return AtomStatus.FAILED;
        }
    }
}
