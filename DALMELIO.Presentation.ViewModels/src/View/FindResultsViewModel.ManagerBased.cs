/*
 * Find-results panel: it holds the search state (working page, busy flag, display text, count) and
 * starts searches through FindResultManager. Find searches only the working child page; FindAll
 * searches every child page of the flow page set. Searching is done by the manager. Here the panel
 * only builds the pages and atoms to search and filters the list of results by Condition.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.FindResult;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.View
{
    public class FindResultsViewModel : ViewExplorerViewModelBase<FindResultItemViewModel>
    {
        private IFlowPage _workingChildPage = null;
        private bool _isBusy = false;
        private string _displayText;
        private int _findedCount = 0;

        public FindResultsViewModel(string name) : base(name)
        {

        }

        #region Property

        /// <summary>
        /// Must be assigned before Find or FindAll is called, because both use it without a null
        /// check.
        /// </summary>
        public IFindResultManager FindResultManager { get; set; }

        /// <summary>
        /// Setting the same page again raises no change notification.
        /// </summary>
        public IFlowPage WorkingChildPage
        {
            get => this._workingChildPage;
            set
            {
                if (this._workingChildPage != value)
                {
                    this._workingChildPage = value;
                    this.RaisePropertyChanged(nameof(this.WorkingChildPage));
                }
            }
        }

        public bool IsBusy
        {
            get => this._isBusy;
            set
            {
                if (this._isBusy != value)
                {
                    this._isBusy = value;
                    this.RaisePropertyChanged(nameof(this.IsBusy));
                }
            }
        }

        public string DisplayText
        {
            get => this._displayText;
            set
            {
                if (this._displayText != value)
                {
                    this._displayText = value;
                    this.RaisePropertyChanged(nameof(this.DisplayText));
                }
            }
        }

        public int FindedCount
        {
            get => this._findedCount;
            set
            {
                if (this._findedCount != value)
                {
                    this._findedCount = value;
                    this.RaisePropertyChanged(nameof(this.FindedCount));
                }
            }
        }

        #endregion Property

        /// <summary>
        /// The base check runs first and can reject the item. An empty Condition then accepts
        /// everything. Otherwise the match ignores case: with Condition "motor", an item whose
        /// AtomName is "MotorStart" matches, because both sides are compared in upper case.
        /// </summary>
        public override bool IsMatchCondition(object obj)
        {
            if (!base.IsMatchCondition(obj))
                return false;

            if (string.IsNullOrEmpty(this.Condition))
                return true;

            // The five fields are read without a null check, so an item must be a
            // FindResultItemViewModel with all five strings set.
            var item = obj as FindResultItemViewModel;
            return item.GroupName.ToUpper().Contains(this.Condition.ToUpper()) ||
                    item.ChildPageName.ToUpper().Contains(this.Condition.ToUpper()) ||
                    item.AtomName.ToUpper().Contains(this.Condition.ToUpper()) ||
                    item.DataItemName.ToUpper().Contains(this.Condition.ToUpper()) ||
                    item.Message.ToUpper().Contains(this.Condition.ToUpper());

        }

        /// <summary>
        /// Does nothing when no working page is set; otherwise it sends that one page together with
        /// its atom list to the manager.
        /// </summary>
        public void Find()
        {
            if (this.WorkingChildPage != null)
            {
                var loadAtoms = new KeyValuePair<IFlowPage, IList<IAtom>>(this.WorkingChildPage, this.WorkingChildPage.Atoms);
                this.FindResultManager.StartFindTask(loadAtoms, null);
            }
        }

        public void FindAll()
        {

            // Builds one page-and-atoms pair for each child page, in the order of ChildPages, and
            // sends them all in a single search task.
            var loadAtoms = Core.ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.ChildPages.Select(cp => new KeyValuePair<IFlowPage, IList<IAtom>>(cp, cp.Atoms)).ToList();
            this.FindResultManager.StartFindTask(loadAtoms, null);

        }

        /// <summary>
        /// Adds nothing to the base behavior.
        /// </summary>
        protected override void OnConditionChanged()
        {
            base.OnConditionChanged();
        }
    }
}
