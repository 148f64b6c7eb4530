/*
 * Lets an HMI editor item pick its atom from a searchable list. The constructor reads a
 * comma-separated list of allowed tool names from the app settings, collects every atom on the
 * flow's child pages whose tool name is in that list, and preselects the one whose Id matches the
 * item's AtomID. Choosing another entry writes its AtomId back to the item.
 * UpdateSelectAtomVMItems rebuilds the list and keeps the current choice by Id.
 */
using System;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.HMI.Tools.Advance;
using System.Linq;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core.Enums;
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DALMELIO.Presentation.ViewModels.HMI.Advance
{
    public class HMIAtomEditorItemViewModel : ViewModel
    {
        IFlowPageService _flowPageService;

        /// <summary>
        /// Names are matched exactly: a setting of "A,B" allows tools named A and B, but an entry "
        /// B" with a leading space would not match B.
        /// </summary>
        List<string> _canFilterAtomNames = new List<string>();

        public HMIAtomEditorItemViewModel(HMIAtomEditorItem item)
        {
            CurrentItem = item;
            _canFilterAtomNames = ResourceManager.AppSettings("HMIAtomSettingWindow", "AllowWindow", "").Split(',').ToList();

            _flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();
            var atoms = FilterAtoms();
            // When no atom matches, FirstOrDefault gives null and IndexOf returns -1, which is
            // passed on as the starting index.
            var index = atoms.IndexOf(atoms.FirstOrDefault(a => a.AtomId == CurrentItem.AtomID));
            SelectAtomVM = new SearchableElementChoiceHeaderViewModel("", index, atoms, nameof(AtomVM.Name));

            SelectAtomVM.SelectItemChanged += SelectAtomVM_SelectItemChanged;
        }

        public HMIAtomEditorItem CurrentItem { get; private set; }

        public SearchableElementChoiceHeaderViewModel SelectAtomVM { get; private set; }

        public string ItemName
        {
            get => CurrentItem.ItemName;
            set
            {
                // A null name is ignored; any other value, even an unchanged one, is written and
                // raised.
                if (value == null)
                {
                    return;
                }

                CurrentItem.ItemName = value;
                RaisePropertyChanged(nameof(ItemName));
            }
        }
        public string AtomName => CurrentItem?.Atom?.DisplayName;

        /// <summary>
        /// Walks the child pages in order and appends each page's allowed atoms, so the list
        /// follows page order and then atom order within each page.
        /// </summary>
        private ObservableCollection<AtomVM> FilterAtoms()
        {
            ObservableCollection<AtomVM> atoms = new ObservableCollection<AtomVM>();
            _flowPageService.FlowPageSet.ChildPages.ForEach(x =>
            {
                var items = x.Atoms.Where(c => _canFilterAtomNames.Contains(c.Tool.Name)).Select(d => new AtomVM { AtomId = d.Id, Name = d.DisplayName }).ToList();
                atoms.AddRange(items);
            });
            return atoms;
        }

        public void UpdateSelectAtomVMItems()
        {
            var selectedAtomId = (SelectAtomVM.SelectedItem as AtomVM)?.AtomId;
            var items = FilterAtoms(); 
            SelectAtomVM.UpdateItems(items);
            // Reselects by Id rather than by reference because the rebuilt list holds new AtomVM
            // objects; if the atom is gone, the selection becomes null.
            SelectAtomVM.SelectedItem = items.FirstOrDefault(a => a.AtomId == selectedAtomId);
        }

        protected override void OnClean()
        {
            base.OnClean();
            CurrentItem = null;
            SelectAtomVM.SelectItemChanged -= SelectAtomVM_SelectItemChanged;
        }

        private void SelectAtomVM_SelectItemChanged(object sender, EventArgs e)
        {
            // A cleared selection writes null into AtomID.
            CurrentItem.AtomID = (SelectAtomVM.SelectedItem as AtomVM)?.AtomId;
        }
    }

    /// <summary>
    /// Pairs an atom's Id with its display Name for the choice list; FilterAtoms fills only these
    /// two.
    /// </summary>
    public class AtomVM : ElementViewModel<IAtom> 
    {
        public string AtomId { get; set; }
    }
}
