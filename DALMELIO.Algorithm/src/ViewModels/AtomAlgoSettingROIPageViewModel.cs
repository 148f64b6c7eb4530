/*
 * Builds a settings page that hands its parent to the base page and adds only a caption key and a
 * view template key, with no state or event handlers of its own.
 */
using DALMELIO.Algorithm.Models;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio;


namespace DALMELIO.Algorithm.ViewModels
{
    /// <summary>
    /// Basic settings page; it only sets its caption and template.
    /// </summary>
    public class AtomAlgoSettingROIPageViewModel : AtomAlgoSettingPageViewModel
    {

        /// <summary>
        /// The parent goes straight to the base page, and nothing here subscribes to events, so
        /// this page has nothing to detach on cleanup.
        /// </summary>
        public AtomAlgoSettingROIPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            // This is a translation key, not display text, like the result page's own caption key.
            Description = "Atom.Algorithm2D.BaseSetting";
        }

        public override string DataTemplateKey => "AtomAlgo.Setting.BasicPage.DataTemplate";
    }

}
