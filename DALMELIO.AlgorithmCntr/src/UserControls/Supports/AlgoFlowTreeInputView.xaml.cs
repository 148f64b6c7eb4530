/*
 * Code-behind for the flow tree input dialog window. When the type picker loads, its item list is
 * replaced with a fixed set of selectable types. Input items are renamed in place on Enter or loss
 * of focus, in the same way as in the logic switch view.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.AlgorithmCntr.UserControls.Supports
{
    /// <summary>
    /// AlgoFlowTreeInputView.xaml 的交互逻辑
    /// </summary>
    public partial class AlgoFlowTreeInputView : UiServiceAwareWindow
    {
        public AlgoFlowTreeInputView()
        {
            InitializeComponent();
        }

        private void SelectTypeControl_Loaded(object sender, RoutedEventArgs e)
        {
            var selectTypeControl = sender as DALMELIO.Presentation.Shell.Common.SelectType.SelectTypeControl;
            if(selectTypeControl != null)
            {
                // The existing collection is emptied and not just replaced, so any other holder of
                // that collection also sees it cleared.
                selectTypeControl.ItemsSource.Clear();
                // The choices are Object, int, bool, double, string, IVPImage and IVPRecord, each
                // labelled with its type's short Name, plus a final "..." entry that carries a
                // null type.
                selectTypeControl.ItemsSource = new ObservableCollection<DALMELIO.Models.Base.TypeInfo>()
                {
                    new DALMELIO.Models.Base.TypeInfo(typeof(Object).Name, typeof(Object)),
                    new DALMELIO.Models.Base.TypeInfo(typeof(int).Name, typeof(int)),
                    new DALMELIO.Models.Base.TypeInfo(typeof(bool).Name, typeof(bool)),
                    new DALMELIO.Models.Base.TypeInfo(typeof(double).Name, typeof(double)),
                    new DALMELIO.Models.Base.TypeInfo(typeof(string).Name, typeof(string)),
                    new DALMELIO.Models.Base.TypeInfo(typeof(Core.IVPImage).Name, typeof(Core.IVPImage)),
                    new DALMELIO.Models.Base.TypeInfo(typeof(Core.IVPRecord).Name, typeof(Core.IVPRecord)),
                    new DALMELIO.Models.Base.TypeInfo("...", null),
                };
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.Rename(sender as TextBox);
        }

        /// <summary>
        /// Only Return triggers a rename here; other keys pass through to normal text editing.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.Rename(sender as TextBox);
            }
        }

        /// <summary>
        /// The view model's Rename is called only when the box text differs from the item's current
        /// Name, so leaving the box unchanged does nothing.
        /// </summary>
        private void Rename(TextBox textBox)
        {
            var vm = textBox.DataContext as RefInputItemControlViewModel;
            string oldName = vm.Name;
            string newName = textBox.Text;
            if (oldName == newName)
            {
                return;
            }
            vm.Rename(textBox.Text);
        }
    }
}
