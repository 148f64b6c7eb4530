/*
 * Graphics page holding three bindable lists of header controls, for result graphics, ROIs and
 * result images. It renders with its own data template, and on cleanup it cleans every item before
 * emptying each list.
 */
using System.Collections.ObjectModel;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels
{
    public class AtomAlgoSettingShowGraphicPageViewModel : AtomAlgoSettingPageViewModel
    {
        /// <summary>
        /// Get-only and created once, so bound views keep the same instances; callers fill them by
        /// adding and removing items.
        /// </summary>
        public ObservableCollection<HeaderControlViewModel> ResultGraphicItems { get; } = new ObservableCollection<HeaderControlViewModel>();

        public ObservableCollection<HeaderControlViewModel> ROIItems { get; } = new ObservableCollection<HeaderControlViewModel>();

        public ObservableCollection<HeaderControlViewModel> ResultImageItems { get; } = new ObservableCollection<HeaderControlViewModel>();

        public AtomAlgoSettingShowGraphicPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            Description = "Atom.Algorithm2D.ResultShow";
        }

        public override string DataTemplateKey => "AtomAlgo.Setting.ShowGraphicPage.DataTemplate";

        /// <summary>
        /// `Clear` only drops the references, so each item is cleaned first; `base.OnClean` runs
        /// after all three lists are empty.
        /// </summary>
        protected override void OnClean()
        {
            foreach (var vm1 in ResultGraphicItems)
            {
                vm1.Clean();
            }
            ResultGraphicItems.Clear();
            foreach (var vm2 in ROIItems)
            {
                vm2.Clean();
            }
            ROIItems.Clear();
            foreach (var vm3 in ResultImageItems)
            {
                vm3.Clean();
            }
            ResultImageItems.Clear();
            base.OnClean();
        }
    }
}
