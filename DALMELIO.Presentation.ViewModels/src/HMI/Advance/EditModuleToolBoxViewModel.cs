/*
 * Fills the module-editing toolbox from the shared atom tool groups, skipping the Auto, Signal and
 * Module groups. It also keeps the loop-related atoms out of the Logic group. Those atoms are
 * taken out of the shared Logic list only while its group view model is created, then put back at
 * their old positions.
 */
using System.Collections.Generic;
using DALMELIO.Presentation.ViewModels.AtomToolBox;
using DALMELIO.Models.Base.Specific;
namespace DALMELIO.Presentation.ViewModels.HMI.Advance
{
    public class EditModuleToolBoxViewModel : AtomToolBoxViewModel
    {
        protected override void Reload()
        {
            // Names of the Logic atoms that this toolbox leaves out.
            var loopAtoms = new List<string> { "WhileStart", "WhileEnd", "Queue", "Summary" };
            foreach (var toolInfo in ToolBoxService.AtomTools)
            {
                if (toolInfo.Name.Equals("Auto") || toolInfo.Name.Equals("Signal") || toolInfo.Name.Equals("Module"))
                {
                    continue;
                }
                // These lists are fresh for each group, so for any group other than Logic the
                // restore loop below does nothing.
                var removedItems = new List<ToolInfo>();
                var removedIndexes = new List<int>();
                if (toolInfo.Name.Equals("Logic"))
                {
                    foreach (var logic in toolInfo.Items)
                    {
                        if (loopAtoms.Contains(logic.Name))
                        {
                            removedItems.Add(logic);
                            // Indexes are recorded before anything is removed, in ascending order,
                            // so reinserting in the same order rebuilds the layout: [A,
                            // WhileStart, B, WhileEnd] gives indexes 1 and 3, removal leaves [A,
                            // B], and inserting at 1 then at 3 restores the original list.
                            removedIndexes.Add(toolInfo.Items.IndexOf(logic));
                        }
                    }
                    foreach (var removedItem in removedItems)
                    {
                        // This removes the items from the service's own Logic entry; they are put
                        // back once the group has been built so the shared list stays intact.
                        toolInfo.Items.Remove(removedItem);
                    }
                }
                Add(new GroupToolViewModel(toolInfo, $"AtomsGroup.{toolInfo.Name}"));
                for (var i = 0; i < removedItems.Count; i++)
                {
                    toolInfo.Items.Insert(removedIndexes[i], removedItems[i]);
                }
            }
        }
    }
}
