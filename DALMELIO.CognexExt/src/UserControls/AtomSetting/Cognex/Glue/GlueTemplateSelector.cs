/*
 * Chooses a DataTemplate from an integer step index. Steps 0 and 1 get the ShowRecordHost template
 * and step 2 gets ShowInnerAtomInteractionControl. Any other number, or any item that is not a
 * boxed int, gets null. Both templates are supplied through the public properties before selection
 * runs.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.AtomSetting;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Glue
{
    class GlueTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ShowRecordHost
        {
            get;
            set;
        }
        public DataTemplate ShowInnerAtomInteractionControl
        {
            get;
            set;
        }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                // Only a boxed int matches here; a long, a string such as "1", or null all drop
                // through to return null.
                if (item is int step)
                {
                    switch (step)
                    {
                        case 0:
                            return this.ShowRecordHost;
                        case 1:
                            return this.ShowRecordHost;
                        case 2:
                            return ShowInnerAtomInteractionControl;
                        default:
                            return null;
                    }
                }
                return null;
            }
            catch
            {
                // Any exception during selection is swallowed and yields null, the same outcome as
                // an unknown step.
                return null;
            }
        }
    }
}
