/*
 * Holds one step's index, title, ConfigStatus and whether a further step follows, raising a change
 * notification only when a value actually changes.
 */
namespace DALMELIO.Presentation.ViewModels.MPA
{
    using System;
    using DALMELIO.Core;
    using DALMELIO.Core.Interfaces;
    using DALMELIO.Services.Zalnovio.MPA;
    using DALMELIO.Infrastructure.ViewModels;

    public class StepItemViewModel : ViewModel
    {
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                if (_index != value)
                {
                    _index = value;
                    // The property names are passed as string literals, so renaming a property
                    // also requires updating its literal, or bindings stop receiving updates.
                    this.RaisePropertyChanged("Index");
                }
            }
        }

        private int _index;

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    this.RaisePropertyChanged("Title");
                }
            }
        }

        private string _title;

        public ConfigStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    this.RaisePropertyChanged("Status");
                }
            }
        }

        private ConfigStatus _status;

        public bool HasNextStep
        {
            get
            {
                return _hasNextStep;
            }
            set
            {
                if (_hasNextStep != value)
                {
                    _hasNextStep = value;
                    // Its value is kept exactly as assigned and is not derived from Index.
                    this.RaisePropertyChanged("HasNextStep");
                }
            }
        }

        private bool _hasNextStep;
    }
}
