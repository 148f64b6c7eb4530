/*
 * Base for the pages of a Halcon atom settings window. Each page supplies its data template key
 * and keeps the parent settings view model it was built for.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.HalconTools.ViewModels
{
    public abstract class AtomHalconSettingPageViewModelBase : ViewModel, IAtomAlgoSettingPageViewModel
    {
        public abstract string DataTemplateKey { get; }

        public AtomHalconSettingViewModelBase ParentVM { get; set; }

        public AtomHalconSettingPageViewModelBase(AtomHalconSettingViewModelBase parentVM)
        {
            this.ParentVM = parentVM;
        }
    }
}
