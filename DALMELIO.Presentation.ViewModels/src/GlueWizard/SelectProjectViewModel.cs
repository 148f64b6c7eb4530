/*
 * The first wizard page, listing the glue guide, needle module and detection-after-glue entries.
 * On Next it copies the third entry's selection into GlueConfig.DetectionValid.
 */
using System.Collections.Generic;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class SelectProjectViewModel : GlueItemPageBaseViewModel
    {
        #region Constructors

        public SelectProjectViewModel(GlueConfigViewModel config) : base(config)
        {
            Initialize();
        }
        #endregion
        #region Public Properties
        public IList<ProjectItemViewModelBase> Items { get; private set; }

        #endregion
        #region Public Methods

        /// <summary>
        /// Declared without override, so a call through GlueItemPageBaseViewModel reaches the empty
        /// base method; the list is built by the constructor's call.
        /// </summary>
        public void Initialize()
        {
            Items = new List<ProjectItemViewModelBase>();
            Items.Add(new GlueGuideViewModel());
            Items.Add(new NeedleModuleViewModel());
            Items.Add(new DetectionAfterGlueViewModel());
        }

        public override void Update()
        {
            GlueConfig.DetectionValid = Items[2].Selected;
        }
        #endregion
    }
}
