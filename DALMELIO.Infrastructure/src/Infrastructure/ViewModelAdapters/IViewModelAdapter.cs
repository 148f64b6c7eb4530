/*
 * Declares an adapter that pairs a settable target NamedViewModelBase with a settable integer
 * index.
 */
using DALMELIO.Core;

namespace DALMELIO.Infrastructure.ViewModelAdapters
{
    using DALMELIO.Core.Collections;
    using DALMELIO.Infrastructure.ViewModels.RedefineViewModels;

    public interface IViewModelAdapter
    {
        NamedViewModelBase TargetViewModel { get; set; }
        int Index { get; set; }
    }
}
