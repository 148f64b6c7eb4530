/*
 * Edits and summarises a string-combine operation inside a string tool, whose parameter is an
 * ordered list of constant strings and referenced values joined with a separator. The parameter
 * list is edited on a clone in a modal dialog and copied back only when the edit is accepted.
 * After each edit, reference check or rename, a readable summary is rebuilt in which each part's
 * source is named and the parts are joined with " + ". When the operation is deleted, every
 * reference it holds is released and all of its parameters are removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    public class StringOperationCombineItemViewModel : StringOperationItemViewModel
    {
        private string _editDescription;
        /// <summary>
        /// Shown as the summary while the parameter list is empty.
        /// </summary>
        private static readonly string ClickEditParameters = "String.Combine.ClickEditParameters";
        /// <summary>
        /// Bound text that summarises the combine parameters; the setter raises change notification
        /// so the view refreshes after each rebuild.
        /// </summary>
        public string EditDescription
        {
            get
            {
                return _editDescription;
            }
            set
            {
                _editDescription = value;
                RaisePropertyChanged(nameof(EditDescription));
            }
        }

        public ButtonCommand EditParametersCommand { get; }

        public StringOperationCombineItemViewModel(AtomSettingStringToolViewModel parent, IStringOperationItem stringOperationItem) : base(parent, stringOperationItem)
        {
            // The summary is built once here so a freshly loaded item shows its parts before any
            // edit.
            EditParametersCommand = new ButtonCommand(nameof(EditParametersCommand), OnEditParameterExecuted, null);
            UpdateEditDescription();
        }

        /// <summary>
        /// Re-checks typed values that name another operation after the base reference update, then
        /// rebuilds the summary.
        /// </summary>
        public override void UpdateRef()
        {
            base.UpdateRef();
            // Iterates over a copy of the parameter list.
            List<IParameterItem> paramsCopy = ((StringCombineParameter)StringOperationItem.OperationParameter).Parameters.ToList();
            foreach (IParameterItem parameterItem in paramsCopy)
            {
                ConvertableParameterItem item = parameterItem as ConvertableParameterItem;
                if (item != null) 
                {
                    // Only typed, non-reference values containing "@" are treated as the name of
                    // another operation in the same tool.
                    if (!item.RefItem.IsReferenceMode && !string.IsNullOrEmpty(item.RefItem.CustomValue) && item.RefItem.CustomValue.Contains("@")) 
                    {
                        var source = Parent.StringToolAtomSetting.Items.FirstOrDefault(x => x.Name == item.RefItem.CustomValue);
                        // A value may only name an operation that comes earlier: with this item at
                        // Sequence 2, a source at Sequence 3 or 2 is cleared and one at Sequence 1
                        // is kept.
                        if (source != null && source.Sequence >= Sequence)
                        {
                            item.RefItem.CustomValue = string.Empty;
                        }

                        // A name that matches no operation is cleared too.
                        if(source == null)
                        {
                            item.RefItem.CustomValue = string.Empty;
                        }
                    }
                }      
            }
            UpdateEditDescription();
        }

        /// <summary>
        /// Runs the parameter dialog on a clone, so the stored parameter changes only when the edit
        /// is accepted.
        /// </summary>
        private void OnEditParameterExecuted(object obj)
        {
            StringCombineParameter combine = (StringCombineParameter)StringOperationItem.OperationParameter;            
            StringCombineParameter copyTo = combine.Clone();
            StringOperationCombineEditParametersViewModel editParam = new StringOperationCombineEditParametersViewModel(this, copyTo);
            bool? result = ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.StringToolCombineParamEditWindow, editParam);
            // Outside live mode the dialog result is dropped after a message, and the summary is
            // not rebuilt.
            if (ServiceManager.Instance.GetService<IZalnovioService>().Status != RunningStatus.LiveMode)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Atom.StringTool.CombineParamEditWindow.Title", "Atom.StringTool.CombineParamEditWindow.DotSave");
                editParam.Clean();
                return;
            }
            // Accepting copies the clone back; the separator value is assigned again after
            // CopyFrom.
            if (result == true)
            {
                combine.CopyFrom(copyTo);
                combine.Separator.Value = copyTo.Separator.Value;
            }
            else if (result == false)
            {
                // Cancelling resets the clone from the stored parameter.
                copyTo.CopyFrom(combine);
            }
            else if(result == null)
            {
                // A null result asks the user Yes/No; Yes commits the clone like an accept, and No
                // reverts it like a cancel.
                var check = ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Atom.StringTool.CombineParamEditWindow.Title", "Atom.StringTool.CombineParamEditWindow.Info", Core.Enums.MessageBoxButtonEnum.YesNo);
                if (check == Core.Enums.MessageBoxResultExtend.Yes)
                {
                    combine.CopyFrom(copyTo);
                    combine.Separator.Value = copyTo.Separator.Value;
                }
                else
                {
                    copyTo.CopyFrom(combine);
                }
            }
            // The dialog view model is cleaned on every path that reaches here, then the summary
            // is rebuilt from the stored parameter.
            editParam.Clean();
            UpdateEditDescription();
        }

        /// <summary>
        /// Builds EditDescription from the parameters in Sequence order, falling back to
        /// ClickEditParameters when there are none.
        /// </summary>
        private void UpdateEditDescription()
        {
            StringCombineParameter combine = (StringCombineParameter)StringOperationItem.OperationParameter;
            var disp = ClickEditParameters;
            if (combine.Parameters.Count > 0)
            {
                // Sorting by Sequence means that parameters stored as Sequence 2, 0, 1 with
                // displays C, A, B give "A + B + C".
                var valueList = combine.Parameters.OrderBy(x => x.Sequence).ToList();
                StringBuilder builder = new StringBuilder();
                var desp = GetDisp(valueList[0]);
                builder.Append(desp.ToString());
                // Parts that resolve to an empty string still get their separator, so displays A,
                // empty, C give "A +  + C".
                for (int i = 1; i < valueList.Count(); i++)
                {
                    desp = GetDisp(valueList[i]);
                    builder.Append(" + "+desp);
                }
                disp = builder.ToString();
            }
  
            EditDescription = disp;
        }

        /// <summary>
        /// Returns the display text of one parameter: a translated constant label, a "source.item"
        /// name for a resolved reference, the typed value otherwise, and empty for null or other
        /// kinds.
        /// </summary>
        private string GetDisp(IParameterItem parameterItem)
        {
            if (parameterItem == null)
            {
                return string.Empty;
            }
            if(parameterItem is ConstStringParameter constStringParameter)
            {
                // The constant's value is matched by its string form against the shared
                // ConstStrings table; a value with no match shows as empty.
                ConstStringValueInfo matched = StringCombineParameter.ConstStrings.FirstOrDefault(x => x.Value == (constStringParameter.Value)?.ToString());
                if (matched == null)
                {
                    return string.Empty;
                }
                return matched.DisplayValue.ToString().Translate();
            }
            if(parameterItem is ConvertableParameterItem convertableParameterItem)
            {
                RefItem<string> refItem = convertableParameterItem.RefItem;
                // An empty id means the item holds no resolvable reference, so the typed
                // CustomValue is shown.
                var sourceId = Parent.StringToolAtomSetting.GetReference(refItem);
                if (!string.IsNullOrEmpty(sourceId))
                {
                    string itemName = ServiceManager.Instance.GetService<IReferencedDataService>().Items.Where(x => x.Id == sourceId)?.FirstOrDefault()?.Name;
                    var flowService = ServiceManager.Instance.GetService<IFlowPageService>();
                    if (!string.IsNullOrEmpty(itemName) && flowService != null)
                    {
                        var owerFlow = flowService.FlowPageSet.GetOwnerPage(Parent.StringToolAtom);
                        // The owner id is the first two '_'-separated segments of the source id:
                        // "X_Y_Z" gives "X_Y", and an id with no '_' leaves target empty.
                        var ids = sourceId.Split('_').ToList();
                        string target = "";
                        if(ids.Count>1)
                        {
                            target = ids[0] + "_" + ids[1];
                        }
                        // The owner's id type picks how the owner is named; any case that finds no
                        // owner falls through to the typed value.
                        IdType source = IDHelper.GetIdType(target);
                        switch (source)
                        {
                            // An atom source shows as the owner atom's display name, looked up in
                            // the flow page that owns this tool atom, followed by the item name.
                            case IdType.Atom:
                                IAtom atom = owerFlow.Atoms.FirstOrDefault(x => x.Id == target);
                                if (atom != null && !string.IsNullOrEmpty(atom.DisplayName))
                                {
                                    return atom.DisplayName + "." + itemName;
                                }
                                break;
                            // A variable source shows only the variable's own name.
                            case IdType.Variable:
                                IVariableItem variable = ServiceManager.Instance.GetService<IVariableService>().Items.FirstOrDefault(x => x.Id == target);
                                if (variable != null && !string.IsNullOrEmpty(variable.Name))
                                {
                                    return variable.Name ?? "";
                                }
                                break;
                            // A recipe source is looked up through the parent id taken from the
                            // full source id, and shows as recipe name plus item name.
                            case IdType.Recipe:
                                if (IDHelper.ExtractParentId(sourceId, out string recipeRoutineId))
                                {
                                    var recipe = ServiceManager.Instance.GetService<IRecipeService>().Templates.FirstOrDefault(x => x.Id == recipeRoutineId);
                                    if (recipe != null)
                                    {
                                        var recipItem = recipe.Items.FirstOrDefault(x => x.Id == sourceId);
                                        if (recipItem != null)
                                        {
                                            return recipe.Name + "." + recipItem.Name;
                                        }
                                    }
                                }
                                break;
                            // Both algorithm flow kinds are named by the flow that owns this tool
                            // atom, not by the source id.
                            case IdType.AlgoFlow:
                            case IdType.AlgoFlowVar:
                                IAlgoCntrFlowService algOCntrFlowService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
                                IAlgoFlow flow = algOCntrFlowService.GetOwnerFlow(Parent.StringToolAtom);
                                if (flow != null)
                                {
                                    return algOCntrFlowService.GetFlowDisplayName(flow) + "." + itemName;
                                }
                                break;
                            // Inside a group page the group atom's display name is the prefix;
                            // elsewhere a translated label is built, using the second id segment
                            // when the id has more than two segments.
                            case IdType.GroupInput:
                                if(owerFlow is GroupFlowPage group)
                                {
                                    var groupAtom = group.AtomGroupBelongto;
                                    if(groupAtom != null && !string.IsNullOrEmpty(groupAtom.DisplayName))
                                    {
                                        return groupAtom.DisplayName + "."+itemName;
                                    }
                                }
                                else
                                {
                                    var idSplit = sourceId.Split('_');
                                    if(idSplit.Count()>2)
                                    {
                                        return "Module.ModuleIdoc".Translate() + "_" + idSplit[1] + "_" + "Atom.GroupModule.InputSettingWindow.Title".Translate() + "." + itemName;
                                    }
                                    else
                                    {
                                        return "Module.ModuleIdoc".Translate() + "_LossId" + "_" + "Atom.GroupModule.InputSettingWindow.Title".Translate() + "." + itemName;
                                    }
                                }        
                                break;
                            // System variables need no lookup and always get the translated
                            // system-variable prefix.
                            case IdType.SystemVariable:
                                return "RefItemControl.SystemVariables".Translate() + "." + itemName;
                            default:
                                break;
                        }
                    }
                }
                // Reached when no reference id is set, or when the source item or owner name could
                // not be resolved.
                return refItem.CustomValue ?? string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// After the base handling, rewrites every convertible parameter whose value equals the old
        /// output name, then rebuilds the summary.
        /// </summary>
        public override void OnOtherOutputNameChanged(NameChangeArgs changeArgs)
        {
            base.OnOtherOutputNameChanged(changeArgs);
            StringCombineParameter combine = (StringCombineParameter)StringOperationItem.OperationParameter;
            foreach (var parameter in combine.Parameters)
            {
                var convertableItem = parameter as ConvertableParameterItem;
                if(convertableItem != null && convertableItem.Value != null && convertableItem.Value.ToString() == changeArgs.OldName)
                {
                    convertableItem.Value = changeArgs.NewName;
                }    
            }
            UpdateEditDescription();
        }

        /// <summary>
        /// Releases each convertible parameter's reference from the tool setting before removing
        /// that parameter from the combine.
        /// </summary>
        public override void Ondeleted()
        {
            StringCombineParameter combine = (StringCombineParameter)StringOperationItem.OperationParameter;
            // The loop runs over a copy because combine.Remove changes the parameter list being
            // read.
            var combineParamCopy = combine.Parameters.Select(x => x).ToList();
            foreach(var param in combineParamCopy)
            {
                var convertParam = param as ConvertableParameterItem;
                if(convertParam != null)
                {
                    Parent.StringToolAtomSetting.RemoveReference(convertParam.RefItem);
                }
                combine.Remove(param);
            }
            combineParamCopy.Clear();
        }
    }
}
