/*
 * Holds the result list of the find panel and runs searches through ISearchService. Four check
 * flags choose the search kind, and only the first one set is used. Each search clears the list,
 * builds its items in a temporary collection and adds them in one batch. It then switches the view
 * explorer to tab 3. SearchByVariable runs the reference search for a given variable, and
 * BringIntoView points the diagram designer at a result's atom.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;

namespace DALMELIO.Presentation.ViewModels.View
{
    /// <summary>
    /// Items are FindResutItemViewModel entries. The filter applies to Result, Description and
    /// AtomType.
    /// </summary>
    public class FindResultsViewModel : ViewExplorerViewModelBase<FindResutItemViewModel>, IBringIntoView
    {
        /// <summary>
        /// Atom search is the default, so a search works even before the user picks a mode.
        /// </summary>
        private bool _isAtomChecked = true;
        /// <summary>
        /// Initializes a new instance of the <see cref="FindResultsViewModel"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public FindResultsViewModel(string name)
            : base(name)
        {
            // The Search command can run only while Condition is not empty.
            SearchCommand = new Command("Search", OnSearch, OnCanSearchCommandExecuted);
            BringIntoViewCommand = new Command("BringIntoView", BringIntoView);
        }

        private bool OnCanSearchCommandExecuted(object arg)
        {
            return !string.IsNullOrEmpty(Condition);
        }

        #region Overrides

        /// <summary>
        /// CanExecute is re-evaluated each time Condition changes, so the Search button turns on
        /// and off as the text is edited.
        /// </summary>
        protected override void OnConditionChanged()
        {
            base.OnConditionChanged();
            SearchCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Define Properties

        /// <summary>
        /// The four flags are independent booleans, and nothing here keeps them exclusive. When
        /// several are true, OnSearch takes the first in the order Atom, Reference, PinAddress,
        /// AtomType.
        /// </summary>
        public bool IsAtomChecked
        {
            get => _isAtomChecked;
            set
            {
                if (_isAtomChecked != value)
                {
                    _isAtomChecked = value;
                    RaisePropertyChanged("IsAtomChecked");
                }
            }
        }

        private bool _isRefrenceChecked = false;
        public bool IsRefrenceChecked
        {
            get => _isRefrenceChecked;
            set
            {
                if (_isRefrenceChecked != value)
                {
                    _isRefrenceChecked = value;
                    RaisePropertyChanged("IsRefrenceChecked");
                }
            }
        }

        private bool _isPinAddressChecked = false;
        public bool IsPinAddressChecked
        {
            get => _isPinAddressChecked;
            set
            {
                if (_isPinAddressChecked != value)
                {
                    _isPinAddressChecked = value;
                    RaisePropertyChanged("IsPinAddressChecked");
                }
            }
        }

        private bool _isAtomTypeChecked = false;
        public bool IsAtomTypeChecked
        {
            get => _isAtomTypeChecked;
            set
            {
                if (_isAtomTypeChecked != value)
                {
                    _isAtomTypeChecked = value;
                    RaisePropertyChanged("IsAtomTypeChecked");
                }
            }
        }

        public Command SearchCommand
        { get; }

        public ICommand BringIntoViewCommand { get; set; }


        #endregion

        #region Define Methods

        /// <summary>
        /// The match is case-insensitive on Result, Description or AtomType. For example, the
        /// filter "gate" matches an AtomType of "AND Gate". An empty filter accepts everything.
        /// </summary>
        public override bool IsMatchCondition(object obj)
        {
            if (string.IsNullOrEmpty(FilterCondition))
            {
                return true;
            }
            else
            {
                var target = obj as FindResutItemViewModel;
                if (target != null)
                {
                    string nameUpper = FilterCondition.ToUpper();
                    return target.Result.ToUpper().Contains(nameUpper)
                       || target.Description.ToUpper().Contains(nameUpper)
                       || target.AtomType.ToUpper().Contains(nameUpper);
                }
                return false;
            }

        }

        /// <summary>
        /// Search the atoms in the main page which references to the special variable.
        /// </summary>
        /// <param name="variable"></param>
        public void SearchByVariable(IVariableItem variable)
        {
            // A null variable returns early without clearing, so the previous results stay
            // visible.
            if (variable == null)
            {
                return;
            }
            Clear();
            var service = ServiceManager.Instance.GetService<ISearchService>();
            // Items are collected in a separate collection first and then added with a single
            // AddRange call.
            ObservableCollection<FindResutItemViewModel> temp = new ObservableCollection<FindResutItemViewModel>();
            // Each result's Info is cast to IVariableItem to build the description, which is the
            // translated "reference" label followed by the variable name.
            foreach (var atomSearchInfo in service.SearchRefVariableAtoms(variable.Name))
            {
                temp.Add(new FindResutItemViewModel(atomSearchInfo.Source)
                {
                    Result = atomSearchInfo.Source.DisplayName,
                    AtomType = TranslateHelper.GetTranslation(atomSearchInfo.Source.Tool.Key),
                    Description = TranslateHelper.GetTranslation("View.FindResults.Refrence") + " " + (atomSearchInfo.Info as IVariableItem).Name
                });
            }
            this.AddRange(temp);
            var vm = ServiceManager.Instance.GetService<IRealTimeInteropService>().ViewExplorerViewModel as ViewExplorerViewModel;
            if (vm != null)
            {
                // Index 3 is the tab of the find results.
                vm.SelectedIndex = 3;
            }
        }
        protected virtual void OnSearch(object obj)
        {
            // The list is cleared before the Condition check. A search with an empty condition
            // therefore leaves the list empty.
            Clear();
            if (!string.IsNullOrEmpty(Condition))
            {
                ObservableCollection<FindResutItemViewModel> temp = new ObservableCollection<FindResutItemViewModel>();
                var service = ServiceManager.Instance.GetService<ISearchService>();
                // Only one branch runs. When no flag is set, nothing is searched, but the tab
                // still switches.
                if (IsAtomChecked)
                {
                    foreach (var atomSearchInfo in service.SearchAtoms(Condition))
                    {
                        temp.Add(new FindResutItemViewModel(atomSearchInfo.Source) { Result = atomSearchInfo.Source.DisplayName, 
                            AtomType = TranslateHelper.GetTranslation(atomSearchInfo.Source.Tool.Key), Description = string.Empty });
                    }
                }
                else if (IsRefrenceChecked)
                {
                    // Only reference results carry a description, which is the translated label
                    // plus the variable name.
                    foreach (var atomSearchInfo in service.SearchRefVariableAtoms(Condition))
                    {
                        temp.Add(new FindResutItemViewModel(atomSearchInfo.Source) { 
                            Result = atomSearchInfo.Source.DisplayName, 
                            AtomType = TranslateHelper.GetTranslation(atomSearchInfo.Source.Tool.Key),  
                            Description = TranslateHelper.GetTranslation("View.FindResults.Refrence") + " " + (atomSearchInfo.Info as IVariableItem).Name});
                    }
                }
                else if (IsPinAddressChecked)
                {
                    foreach (var atomSearchInfo in service.SearchPinsAtoms(Condition))
                    {
                        temp.Add(new FindResutItemViewModel(atomSearchInfo.Source) { 
                            Result = atomSearchInfo.Source.DisplayName, 
                            AtomType = TranslateHelper.GetTranslation(atomSearchInfo.Source.Tool.Key), 
                            Description = string.Empty });
                    }
                }
                else if (this.IsAtomTypeChecked)
                {
                    foreach (var atomSearchInfo in service.SearchAtomTypeAtoms(Condition))
                    {
                        temp.Add(new FindResutItemViewModel(atomSearchInfo.Source) { 
                            Result = atomSearchInfo.Source.DisplayName,
                            AtomType = TranslateHelper.GetTranslation(atomSearchInfo.Source.Tool.Key), 
                            Description = string.Empty });
                    }
                }
                this.AddRange(temp);
                var vm = ServiceManager.Instance.GetService<IRealTimeInteropService>().ViewExplorerViewModel as ViewExplorerViewModel;
                if (vm != null)
                {
                    vm.SelectedIndex = 3;
                }
            }
        }
        /// <summary>
        /// This is a simpler form of the error list's navigation. For a group page, the group is
        /// selected and the atom is set as the inner target. Otherwise the designer switches to the
        /// main page. In both cases FitAtom is the item's own atom.
        /// </summary>
        protected virtual void OnBringIntoView(object obj)
        {
            var item = obj as FindResutItemViewModel;
            if (item != null)
            {
                var diagramService = ServiceManager.Instance.GetService<IDiagramDesignerService>();
                var flowService = ServiceManager.Instance.GetService<IFlowPageService>();
                var flowSet = flowService.FlowPageSet;

                // There is no algorithm-flow case here. Any other owner page falls through to the
                // main-page branch.
                if (flowSet.GetOwnerPage(item.Atom) is IGroupFlowPage)
                {
                    var targetAtom = flowSet.MainPage.Atoms.FirstOrDefault(a =>
                    {
                        var group = a as IAtomGroup;
                        return group != null && group.GetGroupFlowPage().Atoms.Contains(item.Atom);
                    });
                    //Set Target to FitAtom Property
                    var targetGroup = targetAtom as IAtomGroup;
                    if (targetGroup != null)
                    {
                        diagramService.CurrentAtomGroup = targetGroup;
                        diagramService.GroupInnerFitAtom = item.Atom;
                    }
                }
                else
                {
                    ServiceManager.Instance.GetService<IMainPageService>().SwitchToMianPage();
                }
                diagramService.FitAtom = item.Atom;
            }
        }
        #endregion

        #region ICommand methods

        /// <summary>
        /// The command entry point forwards to the virtual OnBringIntoView so subclasses can change
        /// the navigation.
        /// </summary>
        public void BringIntoView(object item)
        {
            this.OnBringIntoView(item);
        }
        #endregion
    }
}
