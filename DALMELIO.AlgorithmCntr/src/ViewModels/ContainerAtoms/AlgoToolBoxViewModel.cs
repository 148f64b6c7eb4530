/*
 * Atom toolbox for the algorithm editor. Reload builds one group of tools per entry in
 * ToolBoxService.AtomAlgorithmTools and skips the entry named "Auto". A double-click command
 * passes its parameter straight to the ItemDoubleClicked event. Cleanup clears every group before
 * the base class runs its own cleanup.
 */
using System;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms
{
    public class AlgoToolBoxViewModel : ToolBoxViewModelBase
    {
        public ICommand ItemDoubleClickCommand { get; set; }

        /// <summary>
        /// Raised with the command parameter unchanged; subscribers decide what to do with the
        /// clicked tool.
        /// </summary>
        public event EventHandler<object> ItemDoubleClicked;

        public AlgoToolBoxViewModel() : base("AtomToolBox")
        {
            ItemDoubleClickCommand = new Command("ItemDoubleClick", ItemDoubleClick);
        }

        private string _search = string.Empty;
        public string Search
        {
            get { return _search; }
            // Notifies only when the text actually changes, so assigning the same string raises no
            // event.
            set
            {
                if (_search != value)
                {
                    _search = value;
                    RaisePropertyChanged(nameof(Search));
                }
            }
        }

        protected override void Reload()
        {
            foreach (var toolInfo in ToolBoxService.AtomAlgorithmTools)
            {
                // The entry named "Auto" is left out, so it never becomes a group; every other
                // name is used with an "AtomsGroup." prefix, for example "AtomsGroup.Logic".
                if (toolInfo.Name.Equals("Auto"))
                {
                    continue;
                }
                else
                {
                    Add(new GroupToolViewModel(toolInfo, "AtomsGroup." + toolInfo.Name));
                }
            }
        }

        private void ItemDoubleClick(object obj)
        {
            ItemDoubleClicked?.Invoke(this, obj);
        }

        /// <summary>
        /// For each group, every tool is cleaned, then the group is emptied and cleaned;
        /// base.OnClean runs only after all groups are done.
        /// </summary>
        protected override void OnClean()
        {
            foreach (var item in Items)
            {
                foreach (var tool in item.Items) { tool.Clean(); }
                item.Clear();
                item.Clean();
            }
            base.OnClean();
        }
    }
}
