/*
 * Handles mouse, focus and size events for a note on a flow-page designer, changing the
 * NoteViewModel held in DataContext. Each mouse handler first asks whether the enclosing
 * FlowPageDesigner, found up the visual tree and cached, is in move-cursor mode. In that mode
 * presses are swallowed, and selection and editing are skipped. A double-click makes the note
 * editable and focuses the text box cached on its Loaded event; losing focus ends editing. A
 * change in the grid's width shows or hides a font-settings button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Core.Collections;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.DiagramDesigner;
using DALMELIO.Windows.Infrastructure.Utilities;
using DALMELIO.Presentation.Controls.CustomControls;

namespace DALMELIO.Presentation.Shell.UserControls.DiagramDesigner
{
    /// <summary>
    /// Interaction logic for Note.xaml
    /// </summary>
    public partial class Note : UserControl
    {
        private FlowPageDesigner _flowPageDesigner;
        private TextBox _editTextBox;

        /// <summary>
        /// At a grid width of 245 or less the font-settings button is shown.
        /// </summary>
        private const double NOTEMINIMALWIDTH = 245;

        public Note()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The lookup is retried on every call while it is null, and kept once found.
        /// </summary>
        private bool IsFlowPageDesignerMoveStatus()
        {
            if (_flowPageDesigner == null)
            {
                _flowPageDesigner = Utility.GetParentObject<FlowPageDesigner>(this);
            }

            return _flowPageDesigner != null && _flowPageDesigner.IsMoveCursor;
        }

        private void Note_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsFlowPageDesignerMoveStatus())
            {
                // The handled flag stops the press from reaching the note's non-preview mouse
                // handlers, so nothing is selected or edited while moving.
                e.Handled = true;
            }
        }

        private void Note_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!IsFlowPageDesignerMoveStatus())
            {
                if (DataContext is NoteViewModel vm)
                {
                    vm.IsEditable = true;
                    _editTextBox?.Focus();
                }
            }
        }

        private void Note_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsFlowPageDesignerMoveStatus())
            {
                var context = DataContext;
                if (context is NoteViewModel vm)
                {
                    // Ctrl-click toggles only this note and leaves other selections untouched.
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        vm.IsSelected = !vm.IsSelected;
                    }
                    else
                    {
                        // A plain click on an unselected note selects it and deselects every other
                        // designer item. Clicking an already selected note leaves the current
                        // selection alone. This relies on _flowPageDesigner having been cached by
                        // the move-status check above.
                        if (!vm.IsSelected)
                        {
                            if (_flowPageDesigner != null)
                            {
                                if (_flowPageDesigner.DataContext is DiagramDesignerViewModel designerVm)
                                {
                                    designerVm!.Items.Foreach(it =>
                                    {
                                        it.IsSelected = it.Equals(vm);
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }

        private void NoteText_OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext is NoteViewModel vm)
            {
                vm.IsEditable = false;
            }
        }

        private void NoteText_OnLoaded(object sender, RoutedEventArgs e)
        {
            _editTextBox = sender as TextBox;
        }

        private void NoteText_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Scroll changes from the text box are stopped here so they do not bubble to the
            // note's ancestors.
            e.Handled = true;
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is Grid grid)
            {
                if (DataContext is NoteViewModel vm)
                {
                    // Example: a width of 245 gives true and 246 gives false.
                    vm.IsShowFontSettingButton = grid.ActualWidth <= NOTEMINIMALWIDTH;
                }
            }
        }

        private void btnFont_Click(object sender, RoutedEventArgs e)
        {
            if (sender is IconButton btn)
            {
                if (DataContext is NoteViewModel vm)
                {
                    vm.IsFontSettingOpen = true;
                }
            }
        }

        private void btnFont_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The right-button release on the font button is marked handled so it does not bubble
            // to ancestors.
            e.Handled = true;
        }
    }
}
