/*
 * Base for one step of a wizard's navigation bar, holding its index, header, tip and a free-form
 * tag. The step listens to the service status so that IsRuntime is re-raised whenever the status
 * changes, and it detaches that handler in OnClean. The wizard calls OnNext and OnPrevious on the
 * current step before it moves; both do nothing unless overridden.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using System;

namespace DALMELIO.Presentation.ViewModels.Common.Wizard
{
    public abstract class NavigateBarItemViewModel : ViewModel, IWizardItemViewModel
    {
        private int _index;
        private string _header;
        private string _tip;
        private Object _tag;

        public NavigateBarItemViewModel()
        {
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService != null)
            {
                // Removing the handler before adding it keeps it from being attached twice to the
                // same service.
                zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
                zalnovioService.StatusChanged += ZalnovioService_StatusChanged;
            }
        }

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                if(_index == value)
                {
                    return;
                }
                _index = value;
                RaisePropertyChanged("Index");
            }
        }
        
        public string Header
        {
            get
            {
                return _header;
            }
            set
            {
                if(_header == value)
                {
                    return;
                }
                _header = value;
                RaisePropertyChanged("Header");
            }
        }

        public string Tip
        {
            get
            {
                // A null, empty or whitespace tip falls back to Header, so a step with only a
                // header still returns tip text.
                if (!string.IsNullOrWhiteSpace(_tip))
                {
                    return _tip;
                }
                return Header;
            }
            set
            {
                if (_tip == value)
                {
                    return;
                }
                _tip = value;
                RaisePropertyChanged("Tip");
            }
        }

        public Object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                // Tag is compared by reference, so an equal but different object is still stored
                // and raised.
                if(_tag == value)
                {
                    return;
                }
                _tag = value;
                RaisePropertyChanged("Tag");
            }
        }

        /// <summary>
        /// 运行态
        /// </summary>
        public bool IsRuntime
        {
            get
            {
                // Every status other than Editing counts as runtime.
                return ServiceManager.Instance.GetService<IZalnovioService>().Status != RunningStatus.Editing;
            }
        }

        public virtual void OnNext()
        {
           
        }

        public virtual void OnPrevious()
        {
            
        }

        protected override void OnClean()
        {
            // Detaches the handler that was attached in the constructor, before the base cleanup
            // runs.
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService != null)
            {
                zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
            }
            base.OnClean();
        }

        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            // Only re-raises IsRuntime so bindings read it again.
            RaisePropertyChanged("IsRuntime");
        }

        protected virtual void OnZalnovioServiceStatusChanged()
        {
        }
    }
}
