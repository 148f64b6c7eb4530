/*
 * Shows the selected atom's output in Cognex display hosts when that output is an image or record.
 * UpdatePreviewSource looks the output up by id and sends it to the shared preview host, and also
 * to the full-screen host while OnFitScreen's dialog is open, which _isFullScreen marks. Updates
 * and resets take the base class's _lockObj, so a reset posted to the main dispatcher cannot
 * interleave with an update. The fit and zoom commands act on the same shared host.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Display;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Preview;

namespace DALMELIO.CognexExt.ViewModels.Preview
{
    public class CogPreviewViewModel : PreviewViewModelBase
    {
        /// <summary>
        /// True only while OnFitScreen's dialog call runs; it gates the mirroring in InnerUpdate
        /// and DoReset.
        /// </summary>
        private bool _isFullScreen;
        public CogPreviewViewModel() : base(PreviewType.CogType)
        {
        }

        /// <summary>
        /// Images go to SetImage and records to SetRecord, while null clears through
        /// SetRecord(null); any other type leaves both displays untouched.
        /// </summary>
        private void InnerUpdate(object value)
        {
            if (value is ICogImage cogImage)
            {
                RecordDisplayHost.InstanceUsedByPreview.SetImage(cogImage, SelectedItem?.Atom as IAtomCog);
                if (_isFullScreen)
                {
                    RecordDisplayHost.InstanceUsedByPreviewFullScreen.SetImage(cogImage, SelectedItem?.Atom as IAtomCog);
                }
                return;
            }
            if (value is ICogRecord cogRecord)
            {
                RecordDisplayHost.InstanceUsedByPreview.SetRecord(cogRecord, SelectedItem?.Atom as IAtomCog);
                if (_isFullScreen)
                {
                    RecordDisplayHost.InstanceUsedByPreviewFullScreen.SetRecord(cogRecord, SelectedItem?.Atom as IAtomCog);
                }
                return;
            }
            if (value == null)
            {
                RecordDisplayHost.InstanceUsedByPreview.SetRecord(null, SelectedItem?.Atom as IAtomCog);
                if (_isFullScreen)
                {
                    RecordDisplayHost.InstanceUsedByPreviewFullScreen.SetRecord(null, SelectedItem?.Atom as IAtomCog);
                }

            }
        }
        public override void UpdatePreviewSource()
        {
            try
            {
                // Only the Cognex preview type is refreshed; with an item selected under another
                // preview type, nothing happens.
                if (this.SelectedItem != null && CurrentPreviewType == PreviewType.CogType)
                {
                    lock (_lockObj)
                    {
                        // The value comes from the output item whose Id equals the selected
                        // OutputId; no match also yields null, which clears the display.
                        var value = this.SelectedItem.Atom.OutputItems.Items.FirstOrDefault(o => o.Id.Equals(this.SelectedItem.OutputId))?.Value;
                        InnerUpdate(value);
                    }
                }
                else if (SelectedItem == null)
                {
                    // With no selection, each host is cleared only if its display control exists.
                    if (RecordDisplayHost.InstanceUsedByPreview.RecordDisplay != null)
                    {
                        RecordDisplayHost.InstanceUsedByPreview.SetRecord(null, SelectedItem?.Atom as IAtomCog);
                    }
                    if (RecordDisplayHost.InstanceUsedByPreviewFullScreen.RecordDisplay != null)
                    {
                        RecordDisplayHost.InstanceUsedByPreviewFullScreen.SetRecord(null, SelectedItem?.Atom as IAtomCog);
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Flow atoms contribute no preview entries; all other atoms use the base listing.
        /// </summary>
        protected override ObservableCollection<PreviewData> AddAtomSnaps(IAtom atom)
        {
            if (atom is IAtomFlow)
            {
                return new ObservableCollection<PreviewData>();
            }
            return base.AddAtomSnaps(atom);
        }

        /// <summary>
        /// Accepts any output type assignable to ICogImage or ICogRecord, the two kinds InnerUpdate
        /// can show.
        /// </summary>
        public override bool IsOutputItemMatch(Type type)
        {
            return typeof(ICogImage).IsAssignableFrom(type) || typeof(ICogRecord).IsAssignableFrom(type);
        }

        protected override void OnFitContainer(object obj)
        {
            ((CogDisplay)RecordDisplayHost.InstanceUsedByPreview.RecordDisplay).Fit(false);
        }

        protected override void OnFitScreen(object obj)
        {
            var windowService = ServiceManager.Instance.GetService<IWindowPopupService>();
            var realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            // The interop service receives this view model and the full-screen host before the
            // selection check, and the finally below clears them only on the path that opens the
            // dialog.
            realTimeInteropService.CogPreviewViewModel = this;
            realTimeInteropService.CogPreviewControl = RecordDisplayHost.InstanceUsedByPreviewFullScreen;
            if (this.SelectedItem == null)
            {
                return;
            }

            // Seeds the full-screen host with the current output so the dialog opens showing it,
            // but only when the normal preview control exists.
            var value = this.SelectedItem.Atom.OutputItems.Items.FirstOrDefault(o => o.Id.Equals(this.SelectedItem.OutputId))?.Value;
            if (value != null)
            {
                if (RecordDisplayHost.InstanceUsedByPreview.RecordDisplay != null)
                {
                    if (value is ICogImage cogImage)
                    {
                        RecordDisplayHost.InstanceUsedByPreviewFullScreen.SetImage(cogImage, SelectedItem?.Atom as IAtomCog);
                    }
                    else if (value is ICogRecord cogRecord)
                    {
                        RecordDisplayHost.InstanceUsedByPreviewFullScreen.SetRecord(cogRecord, SelectedItem?.Atom as IAtomCog);
                    }
                }
            }
            try
            {
                // Until the dialog call returns, updates are mirrored to the full-screen host; the
                // finally restores the flag and the interop references even if the dialog throws.
                _isFullScreen = true;

                windowService.ShowDialogWindow(WindowType.CogPreview, null);
            }
            finally
            {
                realTimeInteropService.CogPreviewViewModel = null;
                realTimeInteropService.CogPreviewControl = null;
                _isFullScreen = false;
            }
        }

        /// <summary>
        /// AutoFit is turned off first so the display does not refit and override the 1:1 zoom.
        /// </summary>
        protected override void OnResetSize(object obj)
        {
            ((CogDisplay)RecordDisplayHost.InstanceUsedByPreview.RecordDisplay).AutoFit = false;
            ((CogDisplay)RecordDisplayHost.InstanceUsedByPreview.RecordDisplay).Zoom = 1d;
        }

        /// <summary>
        /// Posts the clearing to the main dispatcher at background priority instead of running it
        /// on the caller's thread.
        /// </summary>
        protected override void OnReset()
        {
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(DoReset));
        }

        private void DoReset()
        {
            // Both SetImage(null) and SetRecord(null) are called, so the host is emptied whichever
            // kind it last showed.
            lock (_lockObj)
            {
                RecordDisplayHost.InstanceUsedByPreview.SetImage(null, SelectedItem?.Atom as IAtomCog);
                RecordDisplayHost.InstanceUsedByPreview.SetRecord(null, SelectedItem?.Atom as IAtomCog);
                if (_isFullScreen)
                {
                    RecordDisplayHost.InstanceUsedByPreviewFullScreen.SetImage(null, SelectedItem?.Atom as IAtomCog);
                    RecordDisplayHost.InstanceUsedByPreviewFullScreen.SetRecord(null, SelectedItem?.Atom as IAtomCog);
                }
            }
        }
    }
}
