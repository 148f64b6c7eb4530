/*
 * Base for the pages of an algorithm settings view: an items view model holding its owning
 * settings view model, a page type, and the key of the data template that renders it.
 */
using DALMELIO.Algorithm;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Presentation.ViewModels.AtomSetting;


namespace DALMELIO.Algorithm.ViewModels
{
    public class AtomAlgoSettingPageViewModel : ItemsViewModel, IAtomAlgoSettingPageViewModel
    {

        /// <summary>
        /// Leaves `Parent` null; `Parent` must be set before any subclass code reads `Parent.Atom`.
        /// </summary>
        public AtomAlgoSettingPageViewModel()
        {
        }

        public AtomAlgoSettingPageViewModel(AtomAlgoSettingViewModelBase parent)
        {
            Parent = parent;
        }

        public virtual AlgoPageViewModelType VMType { get; set; }

        /// <summary>
        /// Default key; subclasses override it to choose their own template.
        /// </summary>
        public virtual string DataTemplateKey => "Atom.Setting.Common.DataTemplate";

        public AtomAlgoSettingViewModelBase Parent { get; set; }
    }
}
