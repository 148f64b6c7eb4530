/*
 * A step-by-step wizard over a collection of view models that shows only the current step. Setting
 * CurrentIndex clamps it into the list, selects and shows that item through OnGoCurrent, and
 * refreshes the Previous and Next commands. Next calls the current step's OnNext and advances, or
 * closes the flow chart window on the last step; Previous calls OnPrevious and steps back.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using System;

namespace DALMELIO.Presentation.ViewModels.Common
{
    /// <summary>
    /// 向导类型ViewModel
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class WizardViewModel<T> : CollectionViewModel<T> , IWizardViewModel where T:ViewModel
    {
        /// <summary>
        /// -1 means no step is selected. It stays -1 while the collection is empty.
        /// </summary>
        private int _currentIndex = -1;
        int IWizardViewModel.Count
        {
            get
            {
                return Count;
            }
        }
        public int CurrentIndex {
            get
            {
                return _currentIndex;
            }
            set
            {
                if (_currentIndex != value)
                {
                    // The index is clamped into range: with 3 items, 7 becomes 2 and -5 becomes 0,
                    // and an empty list always gives -1.
                    if (Count == 0)
                    {
                        _currentIndex = -1;
                    }
                    else
                    {
                        var index = Math.Max(0, Math.Min(Count - 1, value));
                        _currentIndex = index;
                    }
                    // OnGoCurrent writes the same value back to CurrentIndex, which the inequality
                    // check turns into a no-op.
                    OnGoCurrent(_currentIndex);
                    OnCurrentIndexChanged();
                    RaisePropertyChanged(nameof(CurrentIndex));
                }
            }
        }

        /// <summary>
        /// 编辑模式
        /// </summary>
        public bool IsEditMode { get; set; } = true;

        /// <summary>
        /// 上一个IWizardItemViewModel命令
        /// </summary>
        public ButtonCommand PreviousCommand { get; }

        /// <summary>
        /// 下一个IWizardItemViewModel命令
        /// </summary>
        public ButtonCommand NextCommand { get; }

        public WizardViewModel(string name) : base(name)
        {
            PreviousCommand = new ButtonCommand("Wizard.Previous", OnPreviousCommandExecuted, OnCanPreviousCommandExecuted);
            NextCommand = new ButtonCommand("Wizard.Next", OnNextCommandExecuted, OnCanNextCommandExecuted);
        }

        protected virtual bool OnCanNextCommandExecuted(object arg)
        {
            // Next is always enabled. On the last step, or when there are no steps, its label
            // switches to Finish and running it closes the window.
            var value = Count > 0 && CurrentIndex < Count - 1;
            NextCommand.Description = value ? "Wizard.Next" : "Wizard.Finish";
            return true;
        }

        /// <summary>
        /// 下一个IWizardItemViewModel命令执行
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void OnNextCommandExecuted(object obj)
        {
            if (Count > 0 && CurrentIndex < Count - 1)
            {
                // The step being left is told first, and the bound is checked again before the
                // move.
                if (CurrentIndex != -1 && Items[CurrentIndex] is IWizardItemViewModel item)
                {
                    item.OnNext();
                }
                var index = CurrentIndex + 1;
                if (index >= Count)
                {
                    return;
                }
                CurrentIndex = index;
            }
            else
            {
                // This is the Finish action, reached on the last step or when the list is empty.
                var wndService = ServiceManager.Instance.GetService<Models.Base.Specific.IWindowPopupService>();
                wndService.CloseWindow(Models.Base.Specific.Enums.WindowType.FlowChart);
            }
        }

        /// <summary>
        /// 上一个IWizardItemViewModel命令执行条件
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        protected virtual bool OnCanPreviousCommandExecuted(object arg)
        {
            var value = Count > 0 && CurrentIndex > 0;
            // On the first step Previous is hidden as well as disabled.
            PreviousCommand.IsVisible = value;
            return value;
        }

        /// <summary>
        /// 上一个IWizardItemViewModel命令执行
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void OnPreviousCommandExecuted(object obj)
        {
            
            // The current step's OnPrevious runs before the index check, so it is called even on
            // the first step, where no move follows.
            if (CurrentIndex != -1 && Items[CurrentIndex] is IWizardItemViewModel item)
            {
                item.OnPrevious();
            }
            var index = CurrentIndex - 1;
            if (index < 0)
            {
                return;
            }
            CurrentIndex = index;
        }

        protected virtual void OnGoCurrent(int index)
        {
            if (index >= 0 && index < Count)
            {
                // Only the selected item is visible; all others are hidden.
                SelectedItem = Items[index];
                foreach (var item in Items)
                {
                    item.IsVisible = item.Equals(SelectedItem);
                }
                CurrentIndex = index;
            }
            // Runs even for an out-of-range index, so the command states are always re-queried.
            UpdateState();
        }

        protected virtual void UpdateState()
        {
            // Re-querying can-execute reruns the handlers above, which update the Next label and
            // the visibility of Previous.
            PreviousCommand.RaiseCanExecuteChanged();
            NextCommand.RaiseCanExecuteChanged();
        }

        protected virtual void OnCurrentIndexChanged()
        {
            
        }
    }
}
