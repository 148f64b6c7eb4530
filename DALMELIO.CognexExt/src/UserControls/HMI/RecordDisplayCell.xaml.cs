/*
 * Shows a record display inside an HMI cell and can move that display into a separate WinForms
 * window and back. On the first Loaded event in runtime mode, it takes the RecordDisplayHost from
 * the RecordViewModel in DataContext and puts it in the decorator. It also hooks events on the HMI
 * service, the parent window, the view model, the enclosing Viewbox and the display. A
 * double-click or the open button toggles the pop-out RecordForm, and closing that form returns
 * the display control to its WindowsFormsHost. OnClean runs when the parent window closes or the
 * view model raises its clean event; it undoes the wiring and closes any open form.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.CognexExt.ViewModels.HMI;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using Window = System.Windows.Window;
using DALMELIO.Core;
using System.Windows.Media;
using System.Windows.Interop;


namespace DALMELIO.CognexExt.UserControls.HMI
{
    /// <summary>
    /// RecordDisplayCell.xaml 的交互逻辑
    /// </summary>
    public partial class RecordDisplayCell : UserControl
    {
        /// <summary>
        /// Index passed to SetWindowLong to set a window's owner; it makes the pop-out form owned
        /// by the WPF window, so the form stays above that window.
        /// </summary>
        const int GWL_HWNDPARENT = -8;

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Non-null only while the pop-out form is open; ShowDisplayForm uses this to choose
        /// between opening and closing.
        /// </summary>
        private UserControls.HMI.Record.RecordForm _recordForm;
        private RecordDisplayHost _displayHost;
        private RecordViewModel _recordVM;
        private Viewbox _viewbox;
        private Window _parentWindow;
        /// <summary>
        /// Set after the first Loaded event handled in runtime mode, so later Loaded events, which
        /// WPF raises again when the control re-enters the visual tree, do not repeat the wiring.
        /// </summary>
        private bool _isUserControlLoaded = false;
        private DALMELIO.Models.Base.Specific.IHMIService _hMIService;

        public RecordDisplayCell()
        {
            InitializeComponent();
        }
    
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isUserControlLoaded)
            {
                return;
            }

            // Outside runtime mode the flag stays false, so each Loaded event checks the runtime
            // state again.
            if (ServiceManager.Instance.GetService<IHMIService>().IsRuntime)
            {
                _hMIService = ServiceManager.Instance.GetService<IHMIService>();
                // Removing the handler before adding it keeps a single subscription if this code
                // runs more than once; the handlers below follow the same pattern.
                _hMIService.RuntimeStatusChanged -= HMIService_RuntimeStatusChanged;
                _hMIService.RuntimeStatusChanged += HMIService_RuntimeStatusChanged;


                _parentWindow = this.FindAncestor<Window>(this);
                if (_parentWindow != null)
                {
                    _parentWindow.Closed += ParentWindow_Closed;
                }


                _recordVM = this.DataContext as RecordViewModel;
                if (_recordVM != null)
                {
                    
                    ResizeWinformHost();
                    _displayHost = _recordVM.DisplayHost;
                    _recordVM.DisplayHost.RecordDisplay.DoubleClick -= RecordDisplay_DoubleClick;
                    _recordVM.DisplayHost.RecordDisplay.DoubleClick += RecordDisplay_DoubleClick;
                    _recordVM.CleanEventHandle -= OnClean;
                    _recordVM.CleanEventHandle += OnClean;

                    // The view model owns the display host; this cell only shows it, and OnClean
                    // takes it out again.
                    decorator.Content = _recordVM.DisplayHost;

                    if (_viewbox == null)
                    {
                        _viewbox = this.FindAncestor<Viewbox>(this);
                    }
                    if (_viewbox != null)
                    {
                        _viewbox.SizeChanged -= UserControl_SizeChanged;
                        _viewbox.SizeChanged += UserControl_SizeChanged;
                    }


                    ResizeWinformHost();

                }
                _isUserControlLoaded = true;
            }
        }

        private void HMIService_RuntimeStatusChanged(object sender, bool e)
        {
            try
            {
                // When runtime switches off (e is false), an open pop-out form is closed; any
                // exception from closing is swallowed.
                if (e == false&&_recordForm!=null)
                {
                    _recordForm.Close();
                }
            }
            catch
            { }
            
        }

        private void ParentWindow_Closed(object sender, EventArgs e)
        {
            _parentWindow.Closed -= ParentWindow_Closed;
            OnClean();
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResizeWinformHost();
        }

        /// <summary>
        /// Setting the alignment to Left and then back to Stretch invalidates the host's
        /// arrangement twice, so WPF lays it out again at the current cell size.
        /// </summary>
        private void ResizeWinformHost()
        {
            if (_recordVM != null)
            {
                _recordVM.DisplayHost.Host.HorizontalAlignment = HorizontalAlignment.Left;
                _recordVM.DisplayHost.Host.HorizontalAlignment = HorizontalAlignment.Stretch;
            }
        }

        /// <summary>
        /// Unhooks the handlers added in UserControl_Loaded, detaches the display host from this
        /// cell and closes the pop-out form; closing raises FormClosed, which hands the display
        /// back to its host.
        /// </summary>
        private void OnClean()
        {
            if (_hMIService != null)
            {
                _hMIService.RuntimeStatusChanged-= HMIService_RuntimeStatusChanged;
            }
            _recordVM.CleanEventHandle -= OnClean;
            _recordVM.DisplayHost.RecordDisplay.DoubleClick -= RecordDisplay_DoubleClick;
            this.DataContext = null;
            decorator.Content = null;
            if (_viewbox != null)
            {
                _viewbox.SizeChanged -= UserControl_SizeChanged;
                _viewbox = null;
            }
            _recordForm?.Close();
        }

        private void RecordDisplay_DoubleClick(object sender, EventArgs e)
        {
            ShowDisplayForm();
        }

        /// <summary>
        /// The input list is filled again each time it opens, so inputs added since show.
        /// </summary>
        private void cbRecords_DropDownOpened(object sender, EventArgs e)
        {
            (DataContext as RecordViewModel)?.DropDownOpenedCommand.Execute(null);
        }

        private void OpenImageButton_Click(object sender, RoutedEventArgs e)
        {
            ShowDisplayForm();
        }

        /// <summary>
        /// Works as a toggle: with no form open it builds one and moves the display into it,
        /// otherwise it closes the current form.
        /// </summary>
        private void ShowDisplayForm()
        {
            try
            {
                if (_recordForm == null)
                {
                    // A WinForms control has only one parent, so the display is taken out of the
                    // WindowsFormsHost before it is added to the form panel.
                    if (_displayHost.RecordDisplay.Parent != null)
                    {
                        _displayHost.RecordDisplay.Parent = null;
                    }
                    _displayHost.RecordDisplay.Dock = System.Windows.Forms.DockStyle.Fill;

                    _recordForm = new Record.RecordForm()
                    {
                        MinimizeBox = false,
                        Text = "Record",
                        ShowIcon = false,
                    };
                    _recordForm.Panel.Controls.Add(_displayHost.RecordDisplay);

                    _recordForm.FormClosed -= DisplayForm_FormClosed;
                    _recordForm.FormClosed += DisplayForm_FormClosed;

                    if (_parentWindow != null)
                    {
                        // The native handle of the WPF window becomes the owner of the form.
                        IntPtr windowHandle = ((HwndSource)PresentationSource.FromDependencyObject(_parentWindow)).Handle;
                        SetWindowLong(_recordForm.Handle, GWL_HWNDPARENT, windowHandle.ToInt32());
                    }


                    _recordForm.Left = _recordVM.WindowLeftVM.Value;
                    _recordForm.Top = _recordVM.WindowTopVM.Value;
                    // The position always comes from the view model; a stored width or height of 0
                    // opens the form maximized, e.g. 0 x 600 maximizes, while 800 x 600 opens a
                    // normal window at that size.
                    if (_recordVM.WindowWidthVM.Value==0|| _recordVM.WindowHeightVM.Value == 0)
                    {
                        _recordForm.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                    }
                    else
                    {
                        _recordForm.WindowState = System.Windows.Forms.FormWindowState.Normal;
                        _recordForm.Width = _recordVM.WindowWidthVM.Value;
                        _recordForm.Height = _recordVM.WindowHeightVM.Value;
                    }
                  
                    _recordForm.Show();
                }
                else
                {
                    _recordForm.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through RunningLog with the record's display name and do
                // not propagate to the caller.
                RunningLog.ShowError("0x00820006", _recordVM.DisplayName, ex.ToString());
            }


        }

        private void DisplayForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            FormClosed();
        }

        /// <summary>
        /// Puts the display control back as the WindowsFormsHost child and clears _recordForm, so
        /// the next toggle creates a fresh form.
        /// </summary>
        private void FormClosed()
        {
            if (_displayHost.RecordDisplay != null)
            {
                if (_displayHost.RecordDisplay.Parent != null)
                {
                    _displayHost.RecordDisplay.Parent = null;
                }
                
                _displayHost.Host.Child = _displayHost.RecordDisplay;
                _recordForm.FormClosed -= DisplayForm_FormClosed;
                _recordForm = null;
            }
        }

        /// <summary>
        /// Walks up the visual tree with VisualTreeHelper.GetParent, starting with element itself,
        /// and returns the first element of type T, or null once it passes the root.
        /// </summary>
        private T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            if (element is T || element == null)
                return element as T;

            return FindAncestor<T>(VisualTreeHelper.GetParent(element));
        }


    }
}
