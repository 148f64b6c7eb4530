/*
 * Builds the three child view models of the debug view and exposes them for binding. OnClean runs
 * the base clean-up and then cleans each child, so each child runs its own teardown, such as
 * CognexInfoViewModel detaching from its service.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels
{
    public class DebugModeViewModel: ViewModel
    {
        public DebugModeViewModel()
        {
            ReferencedDataServiceViewModel = new ReferencedDataServiceViewModel();
            CognexInfoViewModel=new CognexInfoViewModel();
            DebugModeOtherViewModel = new DebugModeOtherViewModel();
        }

        public ReferencedDataServiceViewModel ReferencedDataServiceViewModel  { get; private set; }

        public CognexInfoViewModel CognexInfoViewModel { get; private set; }

        public DebugModeOtherViewModel DebugModeOtherViewModel { get; private set; }

        protected override void OnClean()
        {
            base.OnClean();

            ReferencedDataServiceViewModel?.Clean();
            CognexInfoViewModel?.Clean();
            DebugModeOtherViewModel?.Clean();
        }

    }
}
