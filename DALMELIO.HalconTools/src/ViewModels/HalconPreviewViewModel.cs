/*
 * Halcon preview for the selected atom. It shows the first output that is an HImage or an
 * IHalconRecord in the inline preview host, and mirrors it in a second host while the full-screen
 * dialog is open. OnFitScreen hands the full-screen host and the value to IRealTimeInteropService,
 * draws once that host's Loaded event fires, and undoes every hand-off when the dialog call
 * returns. Both hosts are static instances.
 */
using System;
using System.Linq;
using System.Windows;
using DALMELIO.Core;
using DALMELIO.HalconTools.UserControls;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Preview;

namespace DALMELIO.HalconTools.ViewModels
{
    using HalconDotNet;
    using DALMELIO.Models.Base.Specific.Enums;
    using DALMELIO.Windows.Infrastructure;

    public class HalconPreviewViewModel : PreviewViewModelBase
    {
        /// <summary>
        /// True only while OnFitScreen is inside ShowDialogWindow. While it is set, refreshes also
        /// draw into the full-screen host.
        /// </summary>
        private bool _isFullScreen;

        public HalconPreviewViewModel() : base(PreviewType.Halcon)
        {
            this.Description = "Halcon";
        }

        public override bool IsOutputItemMatch(Type type)
        {
            // Compares exact types, so only an output type declared as HImage or as the
            // IHalconRecord interface itself matches.
            return type == typeof(HImage) || type == typeof(IHalconRecord);
        }

        private void InnerUpdate(object value)
        {
            // Both hosts are cleared first, so a null or non-Halcon value leaves them empty.
            UserControls.HalconRecordDisplayHost.InstanceUsedByPreviewFullScreen.Clear();
            UserControls.HalconRecordDisplayHost.InstanceUsedByPreview.Clear();
            if (value is HImage image)
            {
                UserControls.HalconRecordDisplayHost.InstanceUsedByPreview.DisplayObject(image);
                if (_isFullScreen)
                {
                    UserControls.HalconRecordDisplayHost.InstanceUsedByPreviewFullScreen.DisplayObject(image);
                }
            }
            else if(value is IHalconRecord record)
            {
                UserControls.HalconRecordDisplayHost.InstanceUsedByPreview.DisplayRecord(record);
                if (_isFullScreen)
                {
                    UserControls.HalconRecordDisplayHost.InstanceUsedByPreviewFullScreen.DisplayRecord(record);
                }
            }
        }

        public override void UpdatePreviewSource()
        {
            // Any exception is discarded, so a failed refresh never reaches the caller.
            try
            {
                if (this.SelectedItem != null && this.CurrentPreviewType == PreviewType.Halcon)
                {
                    lock (this._lockObj)
                    {
                        // Takes the first matching output in list order: for outputs [int, HImage,
                        // record] the HImage is shown. With no match the value is null and
                        // InnerUpdate only clears.
                        object value = this.SelectedItem.Atom.OutputItems.Items.FirstOrDefault(x => x.Value is IHalconRecord || x.Value is HImage)?.Value;

                        this.InnerUpdate(value);
                    }
                }
            }
            catch
            {
            }
        }

        protected override void OnFitScreen(object obj)
        {
            IWindowPopupService popup = ServiceManager.Instance.GetService<IWindowPopupService>();
            IRealTimeInteropService interop = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            interop.HalconPreviewControl = UserControls.HalconRecordDisplayHost.InstanceUsedByPreviewFullScreen;
            // Subscribed before the dialog opens so the host's Loaded is not missed. The early
            // return for no selection undoes this subscription and the interop control.
            UserControls.HalconRecordDisplayHost.InstanceUsedByPreviewFullScreen.Loaded += InstanceUsedByPreviewFullScreen_Loaded;
            if (this.SelectedItem == null)
            {
                interop.HalconPreviewControl = null;
                UserControls.HalconRecordDisplayHost.InstanceUsedByPreviewFullScreen.Loaded -= InstanceUsedByPreviewFullScreen_Loaded;
                return;
            }

            try
            {
                object value = this.SelectedItem.Atom.OutputItems.Items.FirstOrDefault(x => x.Value is IHalconRecord || x.Value is HImage)?.Value;
                interop.HalconPreviewViewModel = value;
                this._isFullScreen = true;
                popup.ShowDialogWindow(WindowType.PreviewHalconFullScreen);
            }
            finally
            {
                // Runs however the dialog call ends. It clears the interop hand-off and the flag
                // and detaches the handler, so a later Loaded does not redraw a stale value.
                interop.HalconPreviewViewModel = null;
                interop.HalconPreviewControl = null;
                this._isFullScreen = false;
                UserControls.HalconRecordDisplayHost.InstanceUsedByPreviewFullScreen.Loaded -= InstanceUsedByPreviewFullScreen_Loaded;
            }
        }

        private void InstanceUsedByPreviewFullScreen_Loaded(object sender, RoutedEventArgs e)
        {
            // Reads the value OnFitScreen stored in the interop service, clears the full-screen
            // host, and draws the value if it is an HImage or IHalconRecord.
            var value = ServiceManager.Instance.GetService<IRealTimeInteropService>().HalconPreviewViewModel;
            UserControls.HalconRecordDisplayHost.InstanceUsedByPreviewFullScreen.Clear();
            if (value is HImage image)
            {
                UserControls.HalconRecordDisplayHost.InstanceUsedByPreviewFullScreen.DisplayObject(image);
            }
            else if(value is IHalconRecord record)
            {
                UserControls.HalconRecordDisplayHost.InstanceUsedByPreviewFullScreen.DisplayRecord(record);
            }
        }

        protected override void OnFitContainer(object obj)
        {
            UserControls.HalconRecordDisplayHost.InstanceUsedByPreviewFullScreen.SetFullImagePart();
            UserControls.HalconRecordDisplayHost.InstanceUsedByPreview.SetFullImagePart();
        }

        protected override void OnReset()
        {
            UserControls.HalconRecordDisplayHost.InstanceUsedByPreviewFullScreen.Clear();
            UserControls.HalconRecordDisplayHost.InstanceUsedByPreview.Clear();
        }
    }
}
