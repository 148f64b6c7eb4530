/*
 * When the pattern-configuration window closes, it saves the pattern held by its DataContext,
 * which may be either of two view model types. A blank name saves the default pattern, and any
 * other name saves under that name. The editor host is then cleared.
 */
using System;
using System.Windows;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.DLSetPin;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    /// <summary>
    /// SearchMaxConfigWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SearchMaxConfigWindow : Window
    {
        public SearchMaxConfigWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closed fires however the window is dismissed, so the pattern is saved on every close
        /// when the DataContext matches.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (DataContext is SearchMaxConfigWindowViewModel catch_clf)
            {
                // IsNullOrWhiteSpace treats a name of only spaces as blank, so that case also
                // saves the default pattern.
                if (string.IsNullOrWhiteSpace(catch_clf.PatternName))
                {
                    catch_clf.SaveDefaultPattern();
                }
                else
                {
                    catch_clf.SavePattern(catch_clf.PatternName);
                }
            }
            else if (DataContext is SearchMaxConfigViewModel dlcatch_clf)
            {
                // Same rule for the second view model type, which is checked only when the first
                // type does not match.
                if (string.IsNullOrWhiteSpace(dlcatch_clf.PatternName))
                {
                    dlcatch_clf.SaveDefaultPattern();
                }
                else
                {
                    dlcatch_clf.SavePattern(dlcatch_clf.PatternName);
                }
            }
            // The editor is shared by the set-pin screens: it is let go for the next window that
            // shows it.
            EditorHost.Content = null;
        }
    }
}
