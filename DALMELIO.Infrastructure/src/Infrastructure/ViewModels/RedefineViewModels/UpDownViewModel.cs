/*
 * Up/down parameter control that maps an index to a text in Values and keeps that text in
 * DisplayValue. Local index writes pass through OnIndexChanging, which accepts -1 up to
 * Values.Count - 1. Adapter-routed writes are blocked with a status message when
 * ReadonlyWithoutDisplay is on. UpdateValue pushes text and index in from outside.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Utilities;
using System.Linq.Expressions;

namespace DALMELIO.Infrastructure.ViewModels.RedefineViewModels
{
    public class UpDownViewModel : NamedViewModelBase
    {
        public IReadableList<string> Values { get; private set; }

        private string _displayValue;

        private bool _readonlyWithoutDisplay;

        public string DisplayValue
        {
            get
            {
                // While read-only, the getter hides the stored text without clearing it, so
                // turning the flag off shows the text again.
                if (ReadonlyWithoutDisplay)
                {
                    return string.Empty;
                }
                return _displayValue;

            }
            set
            {
                if (!string.Equals(_displayValue, value))
                {
                    _displayValue = value;
                    RaisePropertyChanged(() => DisplayValue);
                }
            }
        }

        public UpDownViewModel(string name) : base(name)
        {
        }

        public override void UpdateValues(params string[] displayValues)
        {
            base.UpdateValues(displayValues);
            // Replacing Values does not recompute DisplayValue; the text changes on the next index
            // change or UpdateValue call.
            Values = new NotificationList<string>(displayValues);
        }

        public override void UpdateValue(string displayValue, int index)
        {
            base.UpdateValue(displayValue, index);
            // The caller's text is used as given, so it can differ from Values[index].
            DisplayValue = displayValue;
        }

        protected override void OnIndexChangingToAdapter(int index)
        {
            if (ReadonlyWithoutDisplay)
            {
                // Instead of forwarding, shows the translated "KeyNotAvailable" text on the
                // IStatusInfoDisplay service and leaves the index as it was.
                ServiceManager.Instance.GetService<IStatusInfoDisplay>().StatusText =
                    TranslateHelper.Translate("KeyNotAvailable");
                return;
            }

            base.OnIndexChangingToAdapter(index);
        }

        protected override void OnIndexChanging(int index)
        {
            // Without Values, no index is stored and the text is cleared.
            if (Values == null)
            {
                DisplayValue = string.Empty;
                return;
            }

            // Example with three values: -1 clears the text, 2 shows Values[2], and 3 is ignored
            // with no notification. DisplayValue is set even when the base skips an unchanged
            // index.
            if (index >= -1 && index < Values.Count)
            {
                base.OnIndexChanging(index);

                if (index == -1)
                {
                    DisplayValue = string.Empty;
                    return;
                }

                DisplayValue = Values[index];
            }
        }

        public bool ReadonlyWithoutDisplay
        {
            get
            {
                return _readonlyWithoutDisplay;
            }

            set
            {
                if (_readonlyWithoutDisplay != value)
                {
                    _readonlyWithoutDisplay = value;
                    // Raises DisplayValue rather than its own name, so bindings re-read the masked
                    // or restored text.
                    RaisePropertyChanged(() => DisplayValue);
                }
            }
        }
    }
}
