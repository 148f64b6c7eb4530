/*
 * Builds the module editor's toolbox from the shared atom tool list. Reload adds one group for
 * each tool category except Auto, Signal and Module. In the Logic category it leaves out the tools
 * named in _dontAllowLogicKeys and then puts them back into the shared list.
 */
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.AtomToolBox;

namespace DALMELIO.Presentation.ViewModels.Recipe
{
    public class PopupGroupAtomToolBoxViewModel : AtomToolBoxViewModel
    {
        /// <summary>
        /// Lists the tool names hidden from the Logic group of this toolbox; List.Contains matches
        /// them exactly and case-sensitively.
        /// </summary>
        List<string> _dontAllowLogicKeys = new List<string>()
        {
            "WhileStart","WhileEnd","Queue","Summary",
        };

        protected override void Reload()
        {
            foreach (var toolInfo in ToolBoxService.AtomTools)
            {
                if (!toolInfo.Name.Equals("Auto")
                    && !toolInfo.Name.Equals("Signal")
                    && !toolInfo.Name.Equals("Module"))
                {
                    var removedToolInfs = new List<ToolInfo>();
                    var removedIndexes = new List<int>();
                    if (toolInfo.Name.Equals("Logic"))
                    {
                        foreach (var tool in toolInfo.Items)
                        {
                            if (_dontAllowLogicKeys.Contains(tool.Name))
                            {
                                removedToolInfs.Add(tool);
                                // Positions are recorded before any removal and in ascending
                                // order, so inserting in the same order puts each item back at its
                                // original index. For example, items at 2 and 5 are inserted at 2
                                // and then at 5.
                                removedIndexes.Add(toolInfo.Items.IndexOf(tool));
                            }
                        }
                        // Items are collected first and removed afterwards because removing inside
                        // the foreach would invalidate the enumerator; the removal changes the
                        // shared ToolInfo item list, so they are put back once the group is built.
                        foreach (var removedItem in removedToolInfs)
                            toolInfo.Items.Remove(removedItem);
                    }
                    // The group is built while the excluded items are out of the list, and its
                    // label key is "AtomsGroup." followed by the category name.
                    Add(new GroupToolViewModel(toolInfo, "AtomsGroup." + toolInfo.Name));
                    for (var i = 0; i < removedToolInfs.Count; i++)
                        toolInfo.Items.Insert(removedIndexes[i], removedToolInfs[i]);
                }
            }
        }

        public PopupGroupAtomToolBoxViewModel()
        {
        }
    }
}
