/*
 * Runs a logical-operation item whose parameters are edited in a dialog and summed up as text on a
 * button. The constructor subscribes to the owning operation's DataItemChanged, creates the edit
 * command and builds the first summary, and OnClean unsubscribes. Renames rewrite matching
 * convertible parameter values. GetCustomReferenceVM queues custom parameters that are not
 * references, and UpdateRef later blanks them. The edit command shows a dialog and restores a
 * snapshot if the dialog is not confirmed. Each of these paths ends by rebuilding EditDescription,
 * which joins the parameters' display texts with the operation's Method in Sequence order.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;
using DALMELIO.Models.Base.Specific.Recipe;
using System;
using System.Text;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    public class TextButtonParameterItemViewModel : LogicalOperationItemViewModel
    {
        #region fields
        /// <summary>
        /// Translation key used as the summary when there are no edit parameters.
        /// </summary>
        private const string ClickEditParameters = "Atom.LogicalTool.ClickEditParameters";
        private AtomLogicalOperation _atomLogicalOperation;
        /// <summary>
        /// GetCustomReferenceVM appends to this list on every call, so the same item can be queued
        /// twice. UpdateRef blanks each queued item's CustomValue and then empties the list.
        /// </summary>
        private IList<ConvertableParameterItem> _convertableParameterItems = new List<ConvertableParameterItem>();
        /// <summary>
        /// The constructor replaces this value right away through UpdateEditDescription.
        /// </summary>
        private string _editDescription = "ClickEdit";
        #endregion

        #region properties

        public ButtonCommand EditParametersCommand { get; }

        public string EditDescription
        {
            get { return _editDescription; }
            // Raises the change notification on every set, even when the text has not changed.
            set { _editDescription = value; RaisePropertyChanged("EditDescription"); }
        }
        #endregion

        #region Constructor
        public TextButtonParameterItemViewModel(AtomSettingLogicalOperationViewModel parent, ILogicalOperationItem operationItem)
            : base(parent, operationItem)
        {
            // The operation is kept so that OnClean can detach this same handler. Until then, the
            // subscription keeps this view model reachable from the operation.
            _atomLogicalOperation = parent.AtomLogicalOperation;
            _atomLogicalOperation.DataItemChanged += AtomLogicalOperation_DataItemChanged;
            EditParametersCommand = new ButtonCommand("EditParametersCommand", OnEditParameterExecuted);
            // Builds the summary at once, so the button shows text before any edit.
            UpdateEditDescription();
        }
        #endregion

        #region event handlers
        //atom更新時[更新編輯亮起ref參數用]
        private void AtomLogicalOperation_DataItemChanged(object sender, DataItemEventArgs e)
        {
            // Only renames are handled. A convertible parameter whose value text equals the old
            // name takes the new name: with OldValue "Width" and NewValue "Width2", a value
            // "Width" becomes "Width2".
            if (e.ChangeMode == Models.Base.Specific.DataItemChangeMode.Renamed)
            {
                //判断是否ref
                foreach (var item in ((EditParameterBase)OperationItem.OperationParameter).Parameters)
                {
                    //判断是否same
                    if (item is ConvertableParameterItem parameterItem &&
                        parameterItem.Value != null && parameterItem.Value.ToString() == e.OldValue as string)
                    {
                        // A NewValue that is not a string is stored as null.
                        parameterItem.Value = e.NewValue as string;
                    }
                }
                // The summary is rebuilt on every rename, whether or not a parameter matched.
                UpdateEditDescription();
            }
        }
        #endregion

        #region Interface Method
        public override IList<RefParameterItemFilterViewModel> GetCustomReferenceVM(LogicalOperationItemViewModel operationItemVM)
        {
            IList<RefParameterItemFilterViewModel> list = new List<RefParameterItemFilterViewModel>();
            foreach (var item in ((EditParameterBase)OperationItem.OperationParameter).Parameters)
            {
                if (item is ConvertableParameterItem convertableParameterItem && convertableParameterItem.RefItem.IsReferenceMode == false)
                {
                    if ((string.IsNullOrEmpty(convertableParameterItem.RefItem.CustomValue) == false && convertableParameterItem.RefItem.CustomValue.Contains("@") && operationItemVM.Name == convertableParameterItem.RefItem.CustomValue) ||
                        string.IsNullOrEmpty(convertableParameterItem.RefItem.CustomValue))
                    {
                        _convertableParameterItems.Add(convertableParameterItem);
                    }
                }
            }
            return list;
        }
        #endregion

        #region override Method
        protected override void OnClean()
        {
            base.OnClean();
            // Detaches the handler attached in the constructor. Removing a handler that is no
            // longer attached does nothing.
            _atomLogicalOperation.DataItemChanged -= AtomLogicalOperation_DataItemChanged;
        }

        public override void UpdateRef()
        {
            base.UpdateRef();
            // Blanks CustomValue on each queued item. The queue is then emptied so that a later
            // UpdateRef does not touch these items again, and the summary is refreshed.
            foreach (var item in _convertableParameterItems)
            {
                item.RefItem.CustomValue = string.Empty;
            }
            _convertableParameterItems.Clear();
            UpdateEditDescription();
        }
        #endregion

        #region Command implementation
        private void OnEditParameterExecuted(object obj)
        {
            var editParameterBase = (EditParameterBase)OperationItem.OperationParameter;
            
            // The snapshot is taken before the dialog opens, and the dialog gets the live object
            // rather than the clone, so the snapshot holds the earlier state.
            var editParameterBaseClone = editParameterBase.Clone();
            var editParametersViewModel = new LogicalToolEditParametersViewModel(this, editParameterBase);
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            var messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
            var messageBoxOption = new MessageBoxOption();
            // Relabels the OK button with the "Save" text.
            messageBoxOption.AddButtonOption(new MessageBoxButtonOption(MessageBoxButtonEnum.OK, "Save", true));
            var result = messageBoxService.ShowMessageBoxEx(TranslateHelper.Translate("Recipe.Edit"), editParametersViewModel,
                "Atom.LogicalTool.EditParameters.DataTemplate", MessageBoxButtonEnum.OKCancel, uiService.LastTopWindow, messageBoxOption);
            // On any result other than OK, references held by the edited object are dropped and
            // the snapshot is copied back. On OK, the snapshot's references are dropped instead,
            // so only the object that is kept holds references.
            if (result != MessageBoxResultExtend.OK)
            {
                editParameterBase.RemoveReference();
                editParameterBase.CopyFrom(editParameterBaseClone);
            }
            else
            {
                editParameterBaseClone.RemoveReference();
            }
            // The dialog view model is cleaned after either outcome, then the summary is rebuilt
            // from the parameters that were kept.
            editParametersViewModel.Clean();
            UpdateEditDescription();
        }
        #endregion

        #region others
        private void UpdateEditDescription()
        {
            var editParameterBase = (EditParameterBase)OperationItem.OperationParameter;
            var editDescription = ClickEditParameters;
            if (editParameterBase.Parameters.Count > 0)
            {
                // Text follows Sequence, not list order. With parameters A, B and C and Method
                // AND, the result is "A AND B AND C"; a single parameter gives just its own text.
                var list = editParameterBase.Parameters.OrderBy(x => x.Sequence).ToList();
                StringBuilder stringBuilder = new StringBuilder();
                string disp1 = GetDisp(list[0]);
                stringBuilder.Append(disp1.ToString());
                for (int i = 1; i < list.Count; i++)
                {
                    disp1 = GetDisp(list[i]);
                    stringBuilder.Append($" {Method} {disp1}");
                }
                editDescription = stringBuilder.ToString();
            }

            EditDescription = editDescription;
        }

        private string GetDisp(IParameterItem parameterItem)
        {
            // A null parameter contributes empty text.
            if (parameterItem == null)
            {
                return string.Empty;
            }
            // A constant string is shown by the DisplayValue of the ConstStrings entry whose Value
            // matches its own. A value with no matching entry shows as empty text.
            if (parameterItem is ConstStringParameter constStringParameter)
            {
                var info = StringCombineParameter.ConstStrings.FirstOrDefault(x => x.Value == constStringParameter.Value?.ToString());
                if (info == null)
                {
                    return string.Empty;
                }
                return info.DisplayValue.ToString();
            }

            if (parameterItem is ConvertableParameterItem convertableParameterItem)
            {
                var refItem = convertableParameterItem.RefItem;
                // A convertible item is named after the source its reference resolves to. If any
                // lookup below fails, it falls back to the item's CustomValue, or to empty text
                // when that is null.
                var sourceId = Parent.AtomLogicalToolSetting.GetReference(refItem);
                if (string.IsNullOrEmpty(sourceId) == false)
                {
                    var sourceName = ServiceManager.Instance.GetService<IReferencedDataService>().Items
                        .Where(x => x.Id == sourceId).FirstOrDefault()?.Name;
                    var flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();
                    if (string.IsNullOrEmpty(sourceName) == false && flowPageService != null)
                    {
                        var flowPage = flowPageService.FlowPageSet.GetOwnerPage(Parent.AtomLogicalOperation);
                        // The owner id is the first two underscore-separated parts of the source
                        // id, so "X_1_Y" gives "X_1". An id without an underscore leaves atomId
                        // empty.
                        var split = sourceId.Split('_');
                        string atomId = "";
                        if (split.Length > 1)
                        {
                            atomId = split[0] + "_" + split[1];
                        }
                        // The owner id's type picks how the prefix is found. A case that finds no
                        // name breaks out of the switch and reaches the CustomValue fallback.
                        var idType = IDHelper.GetIdType(atomId);
                        switch (idType)
                        {
                            case IdType.Atom:
                                var atom = flowPage.Atoms.FirstOrDefault(x => x.Id == atomId);
                                if (atom != null && string.IsNullOrEmpty(atom.DisplayName) == false)
                                {
                                    return $"{atom.DisplayName}.{sourceName}";
                                }
                                break;
                            case IdType.Variable:
                                var variableItem = ServiceManager.Instance.GetService<IVariableService>().Items.FirstOrDefault(x => x.Id == atomId);
                                if (variableItem != null && string.IsNullOrEmpty(variableItem.Name) == false)
                                {
                                    return $"{variableItem.Name.ToString()}";
                                }
                                break;
                            case IdType.Recipe:
                                // Recipe lookup uses the full source id: its parent id picks the
                                // template, and the full id picks the item inside it, giving
                                // "Template.Item".
                                if (IDHelper.ExtractParentId(sourceId, out string recipeId))
                                {
                                    var templateItem = ServiceManager.Instance.GetService<IRecipeService>().Templates.FirstOrDefault(x => x.Id == recipeId);
                                    if (templateItem != null)
                                    {
                                        var recipeItem = templateItem.Items.FirstOrDefault(x => x.Id == sourceId);
                                        if (recipeItem != null)
                                        {
                                            return $"{templateItem.Name}.{recipeItem.Name}";
                                        }
                                    }
                                }
                                break;
                            case IdType.AlgoFlow:
                            case IdType.AlgoFlowVar:
                                var algoService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
                                // Algorithm-flow sources are labelled by the flow that owns this
                                // operation, not by atomId.
                                var algoFlow = algoService.GetOwnerFlow(Parent.AtomLogicalOperation);
                                if (algoFlow != null)
                                {
                                    return $"{algoService.GetFlowDisplayName(algoFlow)}.{sourceName}";
                                }
                                break;
                            case IdType.GroupInput:
                                // On a group page, the owning group module's display name is the
                                // prefix. Elsewhere the label is built from translated text: the
                                // second id part is used when the id has more than two parts, and
                                // the literal LossId otherwise. That branch always returns.
                                if (flowPage is GroupFlowPage)
                                {
                                    var atomGroupModule = ((GroupFlowPage)flowPage).AtomGroupBelongto;
                                    if (atomGroupModule != null && string.IsNullOrEmpty(atomGroupModule.DisplayName) == false)
                                    {
                                        return $"{atomGroupModule.DisplayName}.{sourceName}";
                                    }
                                }
                                else
                                {
                                    if (sourceId.Split('_').Count() > 2)
                                    {
                                        return $"{TranslateHelper.Translate("Module.ModuleIdoc")}_{sourceId.Split('_')[1]}_{TranslateHelper.Translate("Atom.GroupModule.InputSettingWindow.Title")}.{sourceName}";
                                    }
                                    return $"{TranslateHelper.Translate("Module.ModuleIdoc")}_LossId_{TranslateHelper.Translate("Atom.GroupModule.InputSettingWindow.Title")}.{sourceName}";
                                }
                                break;
                            case IdType.SystemVariable:
                                // System variables always return, prefixed with the translated
                                // system-variables label.
                                return $"{TranslateHelper.Translate("RefItemControl.SystemVariables")}.{sourceName}";
                        }
                    }
                }

                return refItem.CustomValue ?? string.Empty;
            }

            return string.Empty;
        }
        #endregion
    }
}
