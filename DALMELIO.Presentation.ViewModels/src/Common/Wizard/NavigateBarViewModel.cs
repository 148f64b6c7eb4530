/*
 * A wizard driven by a navigation bar whose steps can be clicked to jump to them. In Queue mode,
 * the default, a click can only go to a step whose Index is not greater than CurrentIndex; Direct
 * mode allows any step.
 */
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace DALMELIO.Presentation.ViewModels.Common.Wizard
{
    public enum StepSwitchMode
    {
        /// <summary>
        /// 队列模式,需要按步骤切换
        /// </summary>
        Queue,
        Direct
    }
    public abstract class NavigateBarViewModel<T> : WizardViewModel<T> where T : NavigateBarItemViewModel
    {
        protected abstract void InitializeItems();

        public NavigateBarViewModel(string name) : base(name)
        {
            StepSwitchMode = StepSwitchMode.Queue;
            SwitchCurrentStepCommand = new ButtonCommand("SwitchCurrentStep", OnSwitchCurrentStepCommandExecuted);
        }

        public StepSwitchMode StepSwitchMode { get; set; }

        public ICommand SwitchCurrentStepCommand { get; }

        protected virtual void OnGoCurrent(T item)
        {
            // The clicked item's position in the list is used, not its Index. An item that is not
            // in Items gives -1 and is ignored.
            var index = Items.IndexOf(item);
            if (index >= 0 && index < Items.Count)
            {
                OnGoCurrent(index);
            }
        }

        public void OnSwitchCurrentStepCommandExecuted(object obj)
        {
            if (obj is T item)
            {
                if (StepSwitchMode == StepSwitchMode.Queue)
                {
                    // Example: with CurrentIndex 2, a step with Index 3 gives 2 >= 2 and is
                    // refused, while a step with Index 2 gives 1 >= 2 and is allowed.
                    if (item.Index - 1 >= CurrentIndex)
                    {
                        return;
                    }
                }
                OnGoCurrent(item);
            }
        }
    }
}
