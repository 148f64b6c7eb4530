/*
 * Adds a checked state to the button command. Setting IsChecked to a different value calls the
 * overridable hook, then raises IsCheckedChanged, then sends the property-changed notification, in
 * that order. Setting the same value does nothing. The ApiInfo overrides report "Checked" or
 * "Unchecked" and return a values map with a single "Toggle" key.
 */
using System;
using DALMELIO.Infrastructure.ViewModels;
using System.Collections.Generic;

namespace DALMELIO.Infrastructure.Commands
{
    public class ToggleCommand : ButtonCommand, IIsCheckedAware
    {
        private bool _isChecked;

        public event EventHandler IsCheckedChanged;

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked == value)
                    return;

                _isChecked = value;
                // Subclasses react in this hook before IsCheckedChanged subscribers and bindings
                // are notified.
                OnIsCheckedChanged();
                OnIsCheckedChanged(EventArgs.Empty);
                RaisePropertyChanged(() => IsChecked);
            }
        }

        public ToggleCommand(string id, Action<object> executeMethod, Action<object> postExecuteMethod = null, Func<object, bool> canExecuteMethod = null, string description = null)
            : base(id, executeMethod, postExecuteMethod, canExecuteMethod, description)
        {
        }

        public ToggleCommand(string id, string description = null)
           : base(id, description)
        {
        }

        private void OnIsCheckedChanged(EventArgs e)
        {
            EventHandler handler = IsCheckedChanged;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnIsCheckedChanged()
        {
        }

        public override string GetApiInfoDisplayValue()
        {
            return IsChecked ? $"Checked" : "Unchecked";
        }


        /// <summary>
        /// This map is kept apart from the base class's static map, so toggle commands report
        /// "Toggle" while other commands keep "Click".
        /// </summary>
        static Dictionary<string, object> _staticValuesMap;
        public override Dictionary<string, object> GetApiInfoValuesMap()
        {
           return _staticValuesMap ?? (_staticValuesMap = new Dictionary<string, object>
            {
                {"Toggle", null}
            });
        }
    }
}
