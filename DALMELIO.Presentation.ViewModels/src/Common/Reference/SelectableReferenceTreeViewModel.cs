/*
 * Builds a searchable tree of referencable items and records which of them the user ticks. The
 * view model rebuilds the root list AtomsOutputs whenever the search text, the search type or the
 * search command changes. It does this with static builders on SelectableReferenceTreeData, which
 * read variables, recipes, system variables, the data-context atom's flow inputs and the outputs
 * of the given atoms. Every node gets the same checked-items list, so ticking or unticking any
 * node anywhere updates that one list. Keyword and type filtering is done per leaf in
 * AddChildNode, and branches left empty are dropped.
 */
using System;
using System.Linq;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using DALMELIO.Core;
using System.Collections.Generic;
using System.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Core.Collections;
using System.Collections.ObjectModel;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class SelectableReferenceTreeViewModel : ViewModel
    {
        /// <summary>
        /// Optional atom whose owning algorithm flow or group page supplies the extra data-context
        /// sections; it may be null, in which case those sections are empty.
        /// </summary>
        private IAtom _dataContextAtomEX;

        /// <summary>
        /// Atoms whose outputs and common results fill the pre-atoms section of the tree.
        /// </summary>
        private IEnumerable<IAtom> _atoms;

        /// <summary>
        /// The caller's list, handed unchanged to every node built, so it collects the ticked nodes
        /// across rebuilds.
        /// </summary>
        private IList<SelectableReferenceTreeData> _checkedItems;

        /// <summary>
        /// Top-level sections of the tree, refilled on every search and emptied again in OnClean.
        /// </summary>
        public ObservableCollection<ReferenceTreeData> AtomsOutputs { get; set; } = new ObservableCollection<ReferenceTreeData>();
        /// <summary>
        /// When non-empty, only items whose Type is listed are shown; listing typeof(object) admits
        /// every type.
        /// </summary>
        private IEnumerable<Type> _filterTypes;
        string _searcText = string.Empty;


        /// <summary>
        /// Every assignment triggers a full rebuild, even when the text is unchanged, and it
        /// happens before the change notification is raised.
        /// </summary>
        public string SearchText { get => _searcText; set { _searcText = value; DoSearch(null); this.RaisePropertyChanged(nameof(SearchText)); } }
        public SearchType SearchType { get; set; }
        public ButtonCommand SearchCommand { get; set; }
        public EnumSettableChoiceHeaderViewModel SearchTypeChoiceVM { get; set; }
        /// <summary>
        /// All fields must be set before the final DoSearch call, because it reads them. SearchText
        /// starts empty, so the first build applies no keyword filter.
        /// </summary>
        public SelectableReferenceTreeViewModel(IEnumerable<IAtom> atoms, ref IList<SelectableReferenceTreeData> checkedItems, IEnumerable<Type> FilterTypes = null, IAtom DataContextAtomEX = null)
        {
            SearchCommand = new ButtonCommand("Search", DoSearch) { Icon = IconEnum.PresentationLoadflow };
            // The chooser reads and writes SearchType through these two delegates. Its
            // SelectItemChanged event, subscribed below, triggers the rebuild.
            SearchTypeChoiceVM = new EnumSettableChoiceHeaderViewModel(nameof(SelectableReferenceTreeViewModel) + "." + nameof(SearchType), typeof(SearchType), x =>
            {
                SearchType = (SearchType)x;

            }, () =>
            {
                return SearchType;
            });
            SearchTypeChoiceVM.SelectItemChanged += SearchTypeChoiceVM_SelectItemChanged; ;

            _dataContextAtomEX = DataContextAtomEX;
            _atoms = atoms;
            _checkedItems = checkedItems;
            _filterTypes = FilterTypes;
            DoSearch(null);
        }

        private void SearchTypeChoiceVM_SelectItemChanged(object sender, System.EventArgs e)
        {
            DoSearch(null);
        }

        /// <summary>
        /// Rebuilds the sections in a fixed order: variables, recipes, system variables, data
        /// context, then pre-atoms. A section is added only if it has children, so a search that
        /// matches nothing in a section hides that whole section.
        /// </summary>
        private void DoSearch(object obj)
        {

            // Children of the old top-level nodes are cleared before the roots are dropped. New
            // nodes are then created, so ticks on old nodes stay in the checked list untouched.
            AtomsOutputs.Foreach(x => x.Children.Clear());
            AtomsOutputs.Clear();

            var varRefsNode = SelectableReferenceTreeData.CreateVarRefItemTree(_atoms, ref _checkedItems, SearchText, SearchType, _filterTypes);
            if (varRefsNode.Children.Count > 0)
            {
                AtomsOutputs.Add(varRefsNode);
            }

            var recipeRefsNode = SelectableReferenceTreeData.CreateRecipeRefItemTree(_atoms, ref _checkedItems, SearchText, SearchType, _filterTypes);
            if (recipeRefsNode.Children.Count > 0)
            {
                AtomsOutputs.Add(recipeRefsNode);
            }

            var systemVarRefsNode = SelectableReferenceTreeData.CreateSystemVarRefItemTree(_atoms, ref _checkedItems, SearchText, SearchType, _filterTypes);
            if (systemVarRefsNode.Children.Count > 0)
            {
                AtomsOutputs.Add(systemVarRefsNode);
            }

            var dataContextAtomRefNode = SelectableReferenceTreeData.CreateDataContextRefItemTree(_dataContextAtomEX, ref _checkedItems, SearchText, SearchType, _filterTypes);
            // Only the list length is checked here, so a data-context set node is added even when
            // filtering left it with no children.
            if (dataContextAtomRefNode != null && dataContextAtomRefNode.Count > 0)
            {
                AtomsOutputs.AddRange(dataContextAtomRefNode);
            }
           
            var preAtomsNode = SelectableReferenceTreeData.CreatePreAtomsRefItemTree(_atoms, ref _checkedItems, SearchText, SearchType, _filterTypes);
            if (preAtomsNode.Children.Count > 0)
            {
                AtomsOutputs.Add(preAtomsNode);
                // The pre-atoms section is the only one opened automatically after a rebuild.
                preAtomsNode.IsExpanded = true;
            }
        }

        /// <summary>
        /// Unsubscribes before cleaning the chooser, so a late selection change cannot start a
        /// rebuild during teardown.
        /// </summary>
        protected override void OnClean()
        {
            SearchTypeChoiceVM.SelectItemChanged -= SearchTypeChoiceVM_SelectItemChanged; ;
            SearchTypeChoiceVM.Clean();
            base.OnClean();
            AtomsOutputs.Foreach(x => x.Children.Clear());
            AtomsOutputs.Clear();
        }

    }

    /// <summary>
    /// Tree node with a checkbox whose state is mirrored in the list shared by every node of one
    /// tree.
    /// </summary>
    public class SelectableReferenceTreeData : ReferenceTreeData
    {
        IList<SelectableReferenceTreeData> CheckedItems;
        public SelectableReferenceTreeData(string id, string name, ReferenceTreeData parent, ReferenceTreeNode node, IconEnum icon, Type type, object value, ref IList<SelectableReferenceTreeData> checkedItems) : base(id, name, parent, node, icon, type, value)
        {
            CheckedItems = checkedItems;
        }

        private bool checkboxVisible = true;
        public bool CheckboxVisible
        {
            get => checkboxVisible;
            set
            {
                checkboxVisible = value;
                RaisePropertyChanged(nameof(CheckboxVisible));
            }
        }

        private bool isChecked;
        /// <summary>
        /// Setting true adds this node to the shared list once, and setting false removes it. The
        /// Contains checks keep repeated assignments from adding duplicates or failing on a missing
        /// entry.
        /// </summary>
        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
                if (isChecked)
                {
                    if (!CheckedItems.Contains(this))
                    {
                        CheckedItems.Add(this);
                    }
                }
                else
                {
                    if (CheckedItems.Contains(this))
                    {
                        CheckedItems.Remove(this);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the Atoms section. Each non-branch atom becomes a node holding its output items
        /// followed by its common result items, and each of these passes AddChildNode filtering. An
        /// atom is kept only if at least one item survives, and the kept atoms are sorted.
        /// </summary>
        public static SelectableReferenceTreeData CreatePreAtomsRefItemTree(IEnumerable<IAtom> preAtoms, ref IList<SelectableReferenceTreeData> checkedItems, string keyWord = "", SearchType searchType = SearchType.AtomName, IEnumerable<Type> FilterTypes = null)
        {
            var atomsNode = new SelectableReferenceTreeData(string.Empty, "RefItemControl.Atoms".Translate(), null, ReferenceTreeNode.FlowPage, IconEnum.StripeChart, null, null, ref checkedItems)
            { CheckboxVisible = false };

            foreach (var preAtom in preAtoms)
            {
                // Branch-node atoms are skipped entirely, so none of their outputs can be
                // referenced from this tree.
                if (preAtom is IAtomBranchNode)
                {
                    continue;
                }
                else
                {
                    // In AtomName mode, steps are filtered here case-insensitively by display name;
                    // AddChildNode later checks the same name again, case-insensitively.
                    if (keyWord != string.Empty && keyWord != null && searchType == SearchType.AtomName)
                    {
                        if (!preAtom.DisplayName.ToLower().Contains(keyWord.ToLower()))
                            continue;
                    }
                    // Atom and set nodes hide their checkbox, so only leaf items can be ticked.
                    var atomNode = new SelectableReferenceTreeData(preAtom.Id, preAtom.DisplayName, atomsNode, ReferenceTreeNode.Atom, IconEnum.Atom, null, null, ref checkedItems) { CheckboxVisible = false };

                    foreach (var output in preAtom.OutputItems.Items)
                    {
                        var outputItemNode = new SelectableReferenceTreeData(output.Id, output.DisplayName, atomNode, ReferenceTreeNode.AtomOutput, IconEnum.FlowChart, output.Type, output.Value, ref checkedItems);
                        AddChildNode(atomNode, output, outputItemNode, keyWord, searchType, FilterTypes);
                    }

                    foreach (var crOutput in preAtom.CommonResultItems.Items)
                    {
                        var crOutputItemNode = new SelectableReferenceTreeData(crOutput.Id, crOutput.DisplayName, atomNode, ReferenceTreeNode.AtomOutput, IconEnum.FlowChart, crOutput.Type, crOutput.Value, ref checkedItems);
                        AddChildNode(atomNode, crOutput, crOutputItemNode, keyWord, searchType, FilterTypes);
                    }

                    if (atomNode.Children.Count > 0)
                    {
                        atomsNode.AddChild(atomNode);
                    }

                }
            }

            atomsNode.SortChildren();
            return atomsNode;
        }

        /// <summary>
        /// Returns zero, one or two set nodes. If the atom sits in an algorithm container, it
        /// returns that flow's inputs (sorted) and its local variables (added in source order).
        /// Otherwise it returns the owning group page's inputs. A null atom, or a page that is not
        /// a GroupFlowPage, gives an empty list.
        /// </summary>
        public static List<SelectableReferenceTreeData> CreateDataContextRefItemTree(IAtom datacontextAtom, ref IList<SelectableReferenceTreeData> checkedItems, string keyWord = "", SearchType searchType = SearchType.AtomName, IEnumerable<Type> FilterTypes = null)
        {
            var nodes = new List<SelectableReferenceTreeData>();

            if (datacontextAtom is not null)
            {
                var algoCntrFlowService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();

                //data context atom是否放在工法容器Flow裡
                if (algoCntrFlowService.AtomIsInAlgoCntr(datacontextAtom))
                {
                    var algoInputsNode = new SelectableReferenceTreeData(string.Empty, "RefItemControl.AlgoFlowInputs".Translate(), null, ReferenceTreeNode.AlgoFlowInputSet, IconEnum.Folder, null, null, ref checkedItems) { CheckboxVisible = false };
                    var ownerFlow = algoCntrFlowService.GetOwnerFlow(datacontextAtom);
                    // In AtomName mode, AddChildNode compares the keyword with this set node's
                    // translated label, not with the item names, so a keyword either keeps every
                    // input or drops every input.
                    var alloInputItems = ownerFlow.GetAlgoInputItems();
                    foreach (var inputItem in alloInputItems)
                    {
                        var algoInputItemNode = new SelectableReferenceTreeData(inputItem.Id, inputItem.DisplayName, algoInputsNode, ReferenceTreeNode.AlgoFlowInput, IconEnum.FlowChart, inputItem.Type, inputItem.Value, ref checkedItems);
                        AddChildNode(algoInputsNode, inputItem, algoInputItemNode, keyWord, searchType, FilterTypes);
                    }

                    algoInputsNode.SortChildren();

                    nodes.Add(algoInputsNode);

                    var algoVariablesNode = new SelectableReferenceTreeData(string.Empty, "RefItemControl.AlgoFlowVariable".Translate(), null, ReferenceTreeNode.AlgoFlowVariableSet, IconEnum.Drawer, null, null, ref checkedItems) { CheckboxVisible = false };

                    var alloVariableItems = ownerFlow.GetAlgoLocalVariables();
                    foreach (var variableItem in alloVariableItems)
                    {
                        var algoVariableItemNode = new SelectableReferenceTreeData(variableItem.Id, variableItem.DisplayName, algoVariablesNode, ReferenceTreeNode.AlgoFlowVariableItem, IconEnum.FlowChart, variableItem.Type, variableItem.Value, ref checkedItems);
                        AddChildNode(algoVariablesNode, variableItem, algoVariableItemNode, keyWord, searchType, FilterTypes);
                    }

                    nodes.Add(algoVariablesNode);
                }
                else
                {
                    //Group內
                    var groupFlowPage = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.GetOwnerPage(datacontextAtom) as GroupFlowPage;


                    if (groupFlowPage is not null)
                    {
                        var groupInputsNode = new SelectableReferenceTreeData(string.Empty, "RefItemControl.GroupInputs".Translate(), null, ReferenceTreeNode.GroupInputSet, IconEnum.Folder, null, null, ref checkedItems) { CheckboxVisible = false };

                        var groupInputItems = groupFlowPage.GetGroupInputItems();
                        foreach (var inputItem in groupInputItems)
                        {
                            // Group inputs reuse the AlgoFlowInput node kind rather than a
                            // group-specific one.
                            var groupInputItemNode = new SelectableReferenceTreeData(inputItem.Id, inputItem.DisplayName, groupInputsNode, ReferenceTreeNode.AlgoFlowInput, IconEnum.FlowChart, inputItem.Type, inputItem.Value, ref checkedItems);
                            AddChildNode(groupInputsNode, inputItem, groupInputItemNode, keyWord, searchType, FilterTypes);
                        }

                        groupInputsNode.SortChildren();

                        nodes.Add(groupInputsNode);
                    }
                }
            }
            return nodes;
        }

        /// <summary>
        /// Builds the Variables section from the variable service's groups; the atoms argument is
        /// not read. Each group keeps its filtered items sorted and appears only if one survives,
        /// and the groups themselves are sorted too. In AtomName mode the keyword is matched
        /// against the group name, so "Motor" keeps every item of a group called "MotorParams".
        /// </summary>
        internal static SelectableReferenceTreeData CreateVarRefItemTree(IEnumerable<IAtom> atoms, ref IList<SelectableReferenceTreeData> checkedItems, string keyWord, SearchType searchType, IEnumerable<Type> FilterTypes)
        {
            var varRefsNode = new SelectableReferenceTreeData(string.Empty, "RefItemControl.Variables".Translate(), null, ReferenceTreeNode.VariableSet, IconEnum.Drawer, null, null, ref checkedItems) { CheckboxVisible = false };
            var variableService = ServiceManager.Instance.GetService<IVariableService>();
            foreach (var group in variableService.Groups)
            {
                var groupNode = new SelectableReferenceTreeData(group.Id, group.Name, varRefsNode, ReferenceTreeNode.VariableGroup, IconEnum.Drawer, null, null, ref checkedItems) { CheckboxVisible = false };
                foreach (var item in group.Items)
                {
                    var itemNode = new SelectableReferenceTreeData(item.Id, item.Name, varRefsNode, ReferenceTreeNode.VariableItem, IconEnum.FlowChart, item.Type, item.Value, ref checkedItems);
                    AddChildNode(groupNode, item, itemNode, keyWord, searchType, FilterTypes);

                }
                groupNode.SortChildren();

                if (groupNode.Children.Count > 0)
                {
                    varRefsNode.AddChild(groupNode);
                }
            }
            varRefsNode.SortChildren();
            return varRefsNode;
        }

        internal static SelectableReferenceTreeData CreateRecipeRefItemTree(IEnumerable<IAtom> atoms, ref IList<SelectableReferenceTreeData> checkedItems, string keyWord, SearchType searchType, IEnumerable<Type> FilterTypes)
        {
            var recipeRefsNode = new SelectableReferenceTreeData(string.Empty, "RefItemControl.Recipes".Translate(), null, ReferenceTreeNode.RecipeSet, IconEnum.Recipe, null, null, ref checkedItems) { CheckboxVisible = false };
            var recipeService = ServiceManager.Instance.GetService<IRecipeService>();
            foreach (var template in recipeService.Templates)
            {
                var templateNode = new SelectableReferenceTreeData(template.Id, template.Name, recipeRefsNode, ReferenceTreeNode.RecipeTemplate, IconEnum.Sewerage, null, null, ref checkedItems) { CheckboxVisible = false };
                foreach (var item in template.Items)
                {
                    // The shown value comes from the activated recipe instance, and the
                    // null-conditionals make it null when no instance is active or the instance
                    // lacks this item id.
                    var itemNode = new SelectableReferenceTreeData(item.Id, item.Name, templateNode, ReferenceTreeNode.RecipeItem, IconEnum.FlowChart, item.Type, template.ActivatedInstance?.GetItemById(item.Id)?.Value, ref checkedItems);
                    AddChildNode(templateNode, item, itemNode, keyWord, searchType, FilterTypes);
                }

                if (templateNode.Children.Count > 0)
                {
                    recipeRefsNode.AddChild(templateNode);
                }
            }
            recipeRefsNode.SortChildren();

            return recipeRefsNode;
        }

        /// <summary>
        /// Sorts system variables into six fixed category nodes by their Group value. Items of any
        /// other group are not placed anywhere. Each category is sorted and added only if
        /// non-empty. The root itself is not sorted, so the categories appear in the order they are
        /// added below.
        /// </summary>
        internal static SelectableReferenceTreeData CreateSystemVarRefItemTree(IEnumerable<IAtom> atoms, ref IList<SelectableReferenceTreeData> checkedItems, string keyWord, SearchType searchType, IEnumerable<Type> FilterTypes)
        {
            var systemVarRefsNode = new SelectableReferenceTreeData(string.Empty, "RefItemControl.SystemVariables".Translate(), null, ReferenceTreeNode.VariableSet, IconEnum.Drawer, null, null, ref checkedItems) { CheckboxVisible = false };

            var dateTimeNode = new SelectableReferenceTreeData(string.Empty, "RefItemControl.SystemVariables.DateTime".Translate(), null, ReferenceTreeNode.VariableSet, IconEnum.Drawer, null, null, ref checkedItems) { CheckboxVisible = false };
            var cpuNode = new SelectableReferenceTreeData(string.Empty, "RefItemControl.SystemVariables.CPU".Translate(), null, ReferenceTreeNode.VariableSet, IconEnum.Drawer, null, null, ref checkedItems) { CheckboxVisible = false };
            var memoryNode = new SelectableReferenceTreeData(string.Empty, "RefItemControl.SystemVariables.Memory".Translate(), null, ReferenceTreeNode.VariableSet, IconEnum.Drawer, null, null, ref checkedItems) { CheckboxVisible = false };
            var accountNode = new SelectableReferenceTreeData(string.Empty, "RefItemControl.SystemVariables.Account".Translate(), null, ReferenceTreeNode.VariableSet, IconEnum.Drawer, null, null, ref checkedItems) { CheckboxVisible = false };
            var zalnovioInfoNode = new SelectableReferenceTreeData(string.Empty, "RefItemControl.SystemVariables.ZALNOVIOInfo".Translate(), null, ReferenceTreeNode.VariableSet, IconEnum.Drawer, null, null, ref checkedItems) { CheckboxVisible = false };
            var runningNode = new SelectableReferenceTreeData(string.Empty, "RefItemControl.SystemVariables.RunningStatus".Translate(), null, ReferenceTreeNode.VariableSet, IconEnum.Drawer, null, null, ref checkedItems) { CheckboxVisible = false };

            var systemVarService = ServiceManager.Instance.GetService<ISystemVariableService>();
            // Each item gets its own node even if filtering later drops it, in which case the node
            // is not attached to the tree.
            foreach (var item in systemVarService.Items)
            {
                var itemNode = new SelectableReferenceTreeData(item.Id, item.Name, systemVarRefsNode, ReferenceTreeNode.VariableItem, IconEnum.FlowChart, item.Type, item.Value, ref checkedItems);
                if (item.Group == SystemVariableItemGroup.DateTime)
                {
                    AddChildNode(dateTimeNode, item, itemNode, keyWord, searchType, FilterTypes);
                }
                else if (item.Group == SystemVariableItemGroup.Cpu)
                {
                    AddChildNode(cpuNode, item, itemNode, keyWord, searchType, FilterTypes);
                }
                else if (item.Group == SystemVariableItemGroup.Memory)
                {
                    AddChildNode(memoryNode, item, itemNode, keyWord, searchType, FilterTypes);
                }
                else if (item.Group == SystemVariableItemGroup.Account)
                {
                    AddChildNode(accountNode, item, itemNode, keyWord, searchType, FilterTypes);
                }
                else if (item.Group == SystemVariableItemGroup.ZalnovioInfo)
                {
                    AddChildNode(zalnovioInfoNode, item, itemNode, keyWord, searchType, FilterTypes);
                }
                else if (item.Group == SystemVariableItemGroup.RunningStatus)
                {
                    AddChildNode(runningNode, item, itemNode, keyWord, searchType, FilterTypes);
                }
            }

            if (dateTimeNode.Children.Count > 0)
            {
                dateTimeNode.SortChildren();
                systemVarRefsNode.AddChild(dateTimeNode);
            }

            if (cpuNode.Children.Count > 0)
            {
                cpuNode.SortChildren();
                systemVarRefsNode.AddChild(cpuNode);
            }

            if (memoryNode.Children.Count > 0)
            {
                memoryNode.SortChildren();
                systemVarRefsNode.AddChild(memoryNode);
            }

            if (accountNode.Children.Count > 0)
            {
                accountNode.SortChildren();
                systemVarRefsNode.AddChild(accountNode);
            }

            if (zalnovioInfoNode.Children.Count > 0)
            {
                zalnovioInfoNode.SortChildren();
                systemVarRefsNode.AddChild(zalnovioInfoNode);
            }

            if (runningNode.Children.Count > 0)
            {
                runningNode.SortChildren();
                systemVarRefsNode.AddChild(runningNode);
            }

            return systemVarRefsNode;
        }

        /// <summary>
        /// Decides whether itemNode becomes a child of atomNode. First comes an optional
        /// case-insensitive keyword test, then an optional type filter, and both must pass.
        /// atomNode may be an atom, a group, a template or a set node, and its Name is what the
        /// keyword is matched against for the "atom" side.
        /// </summary>
        public static void AddChildNode(SelectableReferenceTreeData atomNode, IDataItem item, SelectableReferenceTreeData itemNode, string keyWord = "", SearchType searchType = SearchType.AtomName, IEnumerable<Type> FilterTypes = null)
        {
            // A null or empty keyword skips name matching entirely, and only the type filter
            // applies.
            if (keyWord != string.Empty && keyWord != null)
            {
                var isMatch = false;
                // ALL accepts a match on either name but opens the parent only when the item name
                // matches. For example, keyword "temp" with parent "Oven" and item "TempSensor"
                // passes and opens "Oven", while parent "TempZone" with item "Speed" passes
                // without opening it.
                if (searchType == SearchType.ALL)
                {
                    var isAtomContained = atomNode.Name.ToLower().Contains(keyWord.ToLower());
                    var isOutputContained = item.DisplayName.ToLower().Contains(keyWord.ToLower());
                    isMatch = isAtomContained || isOutputContained;
                    if(isOutputContained)
                    {
                        atomNode.IsExpanded = true;
                    }
                }

                else if (searchType == SearchType.AtomName)
                {
                    isMatch = atomNode.Name.ToLower().Contains(keyWord.ToLower());
                }

                else if (searchType == SearchType.OutputName)
                {
                    isMatch = item.DisplayName.ToLower().Contains(keyWord.ToLower());
                    atomNode.IsExpanded = true;
                }


                // Any other SearchType value leaves isMatch false, which drops every item whenever
                // a keyword is given.
                if (!isMatch)
                {
                    return;
                }
            }

            if (FilterTypes != null && FilterTypes.Count() > 0)
            {
                // Type matching is exact via Contains, and subclasses are not matched. For
                // example, filter {int} rejects an item typed double, while adding typeof(object)
                // to the filter accepts every item.
                if (FilterTypes.Contains(item.Type) || FilterTypes.Contains(typeof(object)))
                {
                    atomNode.AddChild(itemNode);
                }
            }
            else
            {
                atomNode.AddChild(itemNode);
            }
        }
    }
}
