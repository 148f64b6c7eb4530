/*
 * Base for the wizard pages: holds the shared GlueConfigViewModel and two hooks that the wizard
 * calls on Next.
 */
using DALMELIO.Presentation.ViewModels.Common.Wizard;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class GlueItemPageBaseViewModel : NavigateBarItemViewModel
    {
        #region Constructors

        public GlueItemPageBaseViewModel(GlueConfigViewModel config)
        {
            GlueConfig = config; 
        }

        #endregion

        #region Public Properties

        protected GlueConfigViewModel GlueConfig { get;}
        #endregion

        #region Public Methods
        /// <summary>
        /// Called on the page being entered, after the previous page's Update has run.
        /// </summary>
        public virtual void Initialize()
        { }

        public virtual void Update()
        { }
        #endregion
    }
}
