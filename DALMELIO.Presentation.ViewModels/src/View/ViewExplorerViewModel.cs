/*
 * Container for the bottom explorer panels (output, monitor, find results, error list) and the
 * index of the selected panel. The constructor creates the four panels and registers the
 * find-results panel and this explorer with the real-time interop service. OnClean cleans the
 * panels and clears both registrations again, so the service keeps no reference after cleanup.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.ViewModels.View
{
    public class ViewExplorerViewModel : ViewModel
    {
        private int _selectedIndex = 0;

        public ViewExplorerViewModel()
        {
            this.OutputViewModel = new OutputViewModel("Output");
            this.MonitorViewModel = new MonitorViewModel("Monitor");
            this.FindResultsViewModel = new FindResultsViewModel("FindResults");
            this.ErrorListViewModel = new ErrorListViewModel("ErrorList");

            // Registering here lets the interop service reach the find-results panel and this
            // explorer; OnClean sets both references back to null.
            var interopService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            interopService.FindResultsViewModel = this.FindResultsViewModel;
            interopService.ViewExplorerViewModel = this;
        }

        #region Property

        /// <summary>
        /// The index of the selected panel; it starts at 0 and raises a notification only on a real
        /// change.
        /// </summary>
        public int SelectedIndex
        {
            get => this._selectedIndex;
            set
            {
                if (this._selectedIndex != value)
                {
                    this._selectedIndex = value;
                    this.RaisePropertyChanged(nameof(this.SelectedIndex));
                }
            }
        }

        public OutputViewModel OutputViewModel { get; private set; }

        public MonitorViewModel MonitorViewModel { get; private set; }
        public FindResultsViewModel FindResultsViewModel { get; private set; }
        public ErrorListViewModel ErrorListViewModel { get; private set; }


        #endregion Property

        /// <summary>
        /// Cleans the panels, which follow the services, and takes this explorer back out of the
        /// interop service.
        /// </summary>
        protected override void OnClean()
        {
            this.OutputViewModel.Clean();
            this.MonitorViewModel.Clean();
            this.FindResultsViewModel.Clean();
            this.ErrorListViewModel.Clean();
            var interopService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            interopService.FindResultsViewModel = null;
            interopService.ViewExplorerViewModel = null;
            // The base cleanup runs last, after the panels and the interop registrations have been
            // handled.
            base.OnClean();
        }
    }
}
