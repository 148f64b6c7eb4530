/*
 * Writes values into a flow's local variables. Each configured pair names a target variable and a
 * source reference, and at run time the source's current value is stored into the target. Validate
 * runs at build time and checks three things: that the atom sits inside an algorithm container,
 * that each target id exists in the first local variable group of the owning flow, and that each
 * source is valid and type-compatible with its target. DoRun resolves the owning flow again and
 * writes the pairs in list order, stopping at the first unknown target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.AlgorithmCntr.Models.Atoms.Supports;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Core.Serialization;

namespace DALMELIO.AlgorithmCntr.Models.Atoms
{
    /// <summary>
    /// 写变量
    /// </summary>
    internal class AtomAlgoWriteVariable : AtomBase
    {
        /// <summary>
        /// Typed view of the setting. CreateSetting assigns the same instance to the base Setting
        /// property, so after that call setting and Setting are one object.
        /// </summary>
        public AtomSettingAlgoWriteVariable setting { get; set; }

        /// <summary>
        /// The flow that holds this atom, assigned by Validate inside an algorithm container and
        /// again by DoRun, since a flow run by a child-flow runner is not validated when the container builds.
        /// </summary>
        public AlgoFlowTree CurrentAlgoFlowTree { get; private set; }

        /// <summary>
        /// Creates an empty atom of the same type and leaves the copying of state to DoClone.
        /// </summary>
        public override IAtom Clone()
        {
            AtomAlgoWriteVariable result = new AtomAlgoWriteVariable();
            DoClone(result);

            return result;
        }

        protected override void CreateSetting()
        {
            setting = new AtomSettingAlgoWriteVariable();
            Setting = setting;
        }

        /// <summary>
        /// 当输入参数设置有变化时，重新验证数据
        /// </summary>
        public override bool Validate()
        {
            // The base result is kept and can only be lowered below, so a base failure still fails
            // validation. Outside an algorithm container the base result is discarded and false is
            // returned without a message.
            bool result = base.Validate();
            // 是否存在算法流程内
            var algoService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            if (algoService.AtomIsInAlgoCntr(this))
            {
                // 获取算法控制器流程树实例
                CurrentAlgoFlowTree = algoService.GetOwnerFlow(this) as AlgoFlowTree;
                // 获取算法控制器流程树的局部变量
                AlgoFlowVariableGroup algoFlowVariableGroup = CurrentAlgoFlowTree.FlowTreeLocalVariableItems.First();
                if (setting.Items.Count() == 0)
                {
                    AppendBuildMessage("0x00410C00", TranslateHelper.Translate("Atom.WriteVariable.NoSetting"), InfoType.Warning);
                    result = false;
                }
                else
                {
                    // Every item is checked even after a failure, so each bad row gets its own
                    // message. The shown index is one-based, so Items[2] is reported as [3].
                    for (int i = 0; i < setting.Items.Count; i++)
                    {
                        // Either reference check clears this flag, so the type check runs only
                        // when both the target and the source are valid. That also guarantees
                        // FirstOrDefault below finds the variable.
                        bool nextStep = true;
                        var item = setting.Items[i];
                        // 检查写入变量选择的id是否存在
                        string varId = setting.GetReference(item.Var);
                        if (string.IsNullOrEmpty(varId) || !algoFlowVariableGroup.Items.Any(x => x.Id == varId))
                        {
                            AppendBuildMessage("0x00410C01", $"\"{TranslateHelper.Translate("Atom.WriteVariable.Variable")}[" +
                                $"{i + 1}]\"{TranslateHelper.Translate("Atom.RefItem.Invalid")}", InfoType.Warning);
                            result = false;
                            nextStep = false;
                        }

                        if (!setting.ValidateRefItem(item.Source))
                        {
                            AppendBuildMessage("0x00410C02", $"\"{TranslateHelper.Translate("Atom.WriteVariable.Value")}[" +
                                $"{i + 1}]\"{TranslateHelper.Translate("Atom.RefItem.Invalid")}", InfoType.Warning);
                            result = false;
                            nextStep = false;
                        }

                        if (nextStep)
                        {
                            var variableItemValue = algoFlowVariableGroup.Items.FirstOrDefault(x => x.Id == varId);

                            // Narrows the source to the target's type and revalidates it. The
                            // narrowed list stays on the source afterwards. An object-typed target
                            // skips the check, so any source may be written to it.
                            item.Source.CompatibleTypes = new List<Type> { variableItemValue.Type };

                            if(variableItemValue.Type != typeof(Object) && !setting.ValidateRefItem(item.Source))
                            {
                                AppendBuildMessage("0x00410C03", $"\"{TranslateHelper.Translate("Atom.WriteVariable.Variable")}[" +
                                $"{i + 1}]\"{TranslateHelper.Translate("Atom.WriteVariable.VariableTypeNoMatched")}", InfoType.Warning);
                                result = false;
                            }
                            
                        }
                    }
                }
                return result;
            }
            else
            {
                return false;
            }
            
        }

        protected override AtomStatus DoRun()
        {            
            // With no items the atom passes without looking up the flow.
            if (setting.Items.Any())
            {
                // 获取算法控制器流程树的局部变量
                CurrentAlgoFlowTree = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetOwnerFlow(this) as AlgoFlowTree;
                AlgoFlowVariableGroup algoFlowVariableGroup = CurrentAlgoFlowTree.FlowTreeLocalVariableItems.First();
                for (int i = 0; i < setting.Items.Count; i++)
                {
                    var item = setting.Items[i];
                    // 获取选择的变量
                    string varId = setting.GetReference(item.Var);
                    // Only the target id is rechecked here; source validity and type are left to
                    // Validate. An unknown target fails the atom at that row, and rows before it
                    // have already been written.
                    if (string.IsNullOrEmpty(varId) || !algoFlowVariableGroup.Items.Any(x => x.Id == varId))
                    {
                        AppendBuildMessage("0x00410C01", $"\"{TranslateHelper.Translate("Atom.WriteVariable.Variable")}[" +
                            $"{i + 1}]\"{TranslateHelper.Translate("Atom.RefItem.Invalid")}", InfoType.Warning);
                        return AtomStatus.Fail;
                    }

                    // The value is read through the base Setting, which is the same object as
                    // setting, and passed to SetValue with no conversion done here.
                    var refValue = Setting.GetReferencedData(item.Source);
                    // 获取写入变量
                    var variableItemValue = algoFlowVariableGroup.Items.FirstOrDefault(x => x.Id == varId);                    
                    variableItemValue.SetValue(refValue);
                }
            }
            return AtomStatus.Pass;
        }
    }
}
