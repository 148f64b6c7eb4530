/*
 * Wraps one ConditionLogicItem for editing: its logic operator is exposed as a string chosen from
 * the enum names, and each of its two operands gets a reference-picker view model built from the
 * owning atom and its setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms
{
    public class ConditionLogicItemViewModel
    {
        public ConditionLogicItem Item { get; set; }

        public DALMELIO.Presentation.ViewModels.Common.Reference.AtomRefItemControlViewModel RefItemAViewModel { get; set; }

        public DALMELIO.Presentation.ViewModels.Common.Reference.AtomRefItemControlViewModel RefItemBViewModel { get; set; }

        public IAtom MyAtom { get;private set; }

        public IAtomInputSetting MySetting { get; private set; }

        /// <summary>
        /// Every name of the ConditionLogics enum, in declaration order, used as the choices for
        /// MyConditionLogic.
        /// </summary>
        public List<string> ConditionLogicsList { get; set; } = Enum.GetNames(typeof(ConditionLogics)).ToList();

        public string MyConditionLogic
        {
            get { return Item.MyConditionLogic.ToString(); }
            // Parses the chosen name back to the enum; Enum.Parse throws if the text is not one of
            // the names in ConditionLogicsList.
            set { Item.MyConditionLogic = (ConditionLogics)Enum.Parse(typeof(ConditionLogics), value); }
        }

        public ConditionLogicItemViewModel(IAtom atom, ConditionLogicItem item)
        {
            Item = item;
            MyAtom = atom;
            MySetting = atom.Setting;
            // Both pickers share the atom and its setting cast to IInputSetting, and each receives
            // a null flow page; A edits RefItemA and B edits RefItemB.
            RefItemAViewModel = new DALMELIO.Presentation.ViewModels.Common.Reference.AtomRefItemControlViewModel(MyAtom, (IInputSetting)MySetting, Item.RefItemA, null);
            RefItemBViewModel = new DALMELIO.Presentation.ViewModels.Common.Reference.AtomRefItemControlViewModel(MyAtom, (IInputSetting)MySetting, Item.RefItemB, null);
        }
    }
}
