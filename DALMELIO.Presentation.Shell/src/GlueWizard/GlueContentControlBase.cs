/*
 * Base class for glue-wizard pages that gives every derived page a minimum height of 500 units.
 */
using System.Windows.Controls;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.Presentation.Shell.UserControls.GlueWizard
{
    public class GlueContentControlBase : UserControl
    {
        public GlueContentControlBase()
        {
            this.MinHeight = 500;
        }
    }
}
