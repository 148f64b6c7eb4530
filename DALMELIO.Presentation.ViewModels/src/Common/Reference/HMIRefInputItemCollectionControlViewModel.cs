/*
 * Provides the reference input list for an HMI setting, which has no owning atom. Each item gets
 * this collection as parent and copies its display flags, and every input may point only at atoms
 * on the main flow page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class HMIRefInputItemCollectionControlViewModel : RefInputItemCollectionControlViewModel<HMIRefInputItemControlViewModel>
    {
        /// <summary>
        /// The sources are fixed to manual, atom, variable, recipe and group input; unlike the atom
        /// collections, there is no parameter to change them.
        /// </summary>
        public HMIRefInputItemCollectionControlViewModel(IInputSetting setting, IList<RefInputItem> inputItems, IList<Type> compatibleTypes = null)
            : base(setting, inputItems, compatibleTypes, DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe|DataSource.GroupInput)
        {
            Initialize();
        }
        #region overridden
        protected override HMIRefInputItemControlViewModel CreateRefInputItemControlViewModel(RefInputItem refInputItem)
        {
            // The display flags are copied when the item is built, so later changes on the
            // collection do not reach existing items.
            return new HMIRefInputItemControlViewModel(Setting, refInputItem, this) { ShowSelectType = ShowSelectType, ShowHeader = ShowHeader,IsNameEditable = IsNameEditable, CanSelectType = CanSelectType };
        }
        protected override System.Collections.ObjectModel.ObservableCollection<HMIRefInputItemControlViewModel> CreateRefInputItemControlViewModels()
        {
            return new System.Collections.ObjectModel.ObservableCollection<HMIRefInputItemControlViewModel>(this.InputItems.Select(x => CreateRefInputItemControlViewModel(x)));
        }

        public override IEnumerable<IAtom> GetAvailableAtoms()
        {
            var fpService = ServiceManager.Instance.GetService<IFlowPageService>();
            // Returns the main page's atoms whatever the setting or item. Because a new list is
            // built, callers can change it without altering the page's own collection.
            return new List<IAtom>(fpService.FlowPageSet.MainPage.Atoms);
        }
        #endregion
    }
}
