/*
 * Builds a list of reference entries from an input setting and offers a command that asks the
 * setting to clean up invalid references. The constructor turns each entry of Setting.RefSources
 * into a ReferenceInfo. Each entry keeps its item id, description and source id, plus a readable
 * source name from GetFullName. GetFullName picks a lookup by the kind of source id and asks the
 * matching service from ServiceManager. Names are resolved once, at construction, so the list does
 * not follow later changes to the sources or the services.
 */
namespace DALMELIO.Presentation.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using DALMELIO.Core;
    using DALMELIO.Infrastructure.Commands;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Models.Base;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;

    public class DebugReferenceViewModel : ViewModel
    {
        public DebugReferenceViewModel(IInputSetting inputSetting)
        {
            this.Setting = inputSetting;

            // GetFullName reads Setting when it resolves group-input ids, so Setting is assigned
            // before this projection runs.
            this.ReferenceInfos = this.Setting.RefSources.Select(x => new ReferenceInfo(x.Value.ItemId, x.Value.Info, x.Value.SourceId, this.GetFullName(x.Value.SourceId))).ToList();
            this.CleanUpInvalidReferenceCommand = new ButtonCommand("CleanUpInvalidReference", this.OnCleanUpInvalidReferenceCommandExecuted);
        }

        public System.Windows.Input.ICommand CleanUpInvalidReferenceCommand { get; }

        public IInputSetting Setting { get; }

        public List<ReferenceInfo> ReferenceInfos { get; private set; }

        private void OnCleanUpInvalidReferenceCommandExecuted(object obj)
        {
            this.Setting?.CleanUpInvalidReference();
        }

        protected override void OnClean()
        {
            base.OnClean();
        }

        /// <summary>
        /// Picks a lookup by the kind of the id and returns an empty string when the kind has no
        /// case or any lookup step finds nothing. For example, an atom with display name "Mixer"
        /// whose output item is named "Temp" resolves to "Mixer.Temp".
        /// </summary>
        private string GetFullName(string sourceId)
        {
            var result = string.Empty;
            var sourceType = IDHelper.GetIdType(sourceId);
            switch (sourceType)
            {
                case IdType.Atom:
                    // The atom's id is the parent part of the source id; if it cannot be
                    // extracted, the name stays empty.
                    if (IDHelper.ExtractParentId(sourceId, out var atomId))
                    {
                        var flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();
                        IAtom atom = null;
                        // Child pages are searched in order, and the search stops at the first
                        // page holding an atom with that id.
                        foreach (var page in flowPageService.FlowPageSet.ChildPages)
                        {
                            atom = page.Atoms.FirstOrDefault(x => x.Id == atomId);
                            if (atom != null)
                            {
                                break;
                            }
                        }

                        if (atom != null)
                        {
                            // Output items are checked before common result items, so an id found
                            // in both resolves to the output item's name.
                            IDataItem item = atom.OutputItems.GetItemById(sourceId);
                            if (item == null)
                            {
                                item = atom.CommonResultItems.GetItemById(sourceId);
                            }

                            if (item != null)
                            {
                                result = atom.DisplayName + "." + item.Name;
                            }
                        }
                    }
                    break;
                case IdType.Variable:
                    // The first group containing the id wins, and only the variable's own name is
                    // used, with no group prefix.
                    var variableGroup = ServiceManager.Instance.GetService<IVariableService>().Groups.FirstOrDefault(x => x.ContainsById(sourceId));
                    var variable = variableGroup?.GetItemById(sourceId);
                    if (variable != null)
                    {
                        result = variable.Name;
                    }

                    break;
                case IdType.Recipe:
                    // The recipe item is looked up inside the template whose id is the parent part
                    // of the source id, and the name is the template name joined to the item name
                    // by a dot.
                    if (IDHelper.ExtractParentId(sourceId, out var recipeId))
                    {
                        var recipe = ServiceManager.Instance.GetService<IRecipeService>().Templates.FirstOrDefault(x => x.Id == recipeId);
                        if (recipe != null)
                        {
                            var item = recipe.Items.FirstOrDefault(x => x.Id == sourceId);
                            if (item != null)
                            {
                                result = recipe.Name + "." + item.Name;
                            }
                        }
                    }
                    break;
                case IdType.SystemVariable:
                    var systemStatusItem = ServiceManager.Instance.GetService<ISystemVariableService>().GetItemById(sourceId);
                    if (systemStatusItem != null)
                    {
                        result = systemStatusItem.Name;
                    }

                    break;
                case IdType.GroupInput:
                    // Group inputs resolve only when the setting is an AtomSettingGroupModule; for
                    // any other setting the name stays empty.
                    if (this.Setting is AtomSettingGroupModule atomSettingGroupModule)
                    {
                        var moduleItem = atomSettingGroupModule.MyGroupFlowPage.GetGroupInputItems().FirstOrDefault(x => x.Id == sourceId);
                        if (moduleItem != null)
                        {
                            result = moduleItem.Name;
                        }
                    }

                    break;
            }

            return result;
        }
    }

    public class ReferenceInfo
    {
        public ReferenceInfo(string itemId, string description, string sourceId, string sourceName)
        {
            this.ItemId = itemId;
            this.Description = description;
            this.SourceId = sourceId;
            this.SourceName = sourceName;
        }

        public string ItemId { get; private set; }

        public string Description { get; private set; }

        public string SourceId { get; private set; }

        public string SourceName { get; private set; }
    }
}
