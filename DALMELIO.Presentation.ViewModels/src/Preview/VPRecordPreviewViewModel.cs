/*
 * Shows a VP record or VP image output of the selected atom through a VPRecordViewModel, first
 * wrapping a bare image into a new VPRecord. UpdatePreviewSource replaces RecordVM under the base
 * lock. It then cleans the previous view model outside the lock, but only when that view model was
 * actually replaced. OnReset swaps in an empty record, and OnClean releases the current record
 * before the base cleanup runs.
 */
using System.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Presentation.ViewModels.Preview
{
    public class VPRecordPreviewViewModel : ColorMapCustomPreviewViewModelBase
    {
        #region Members

        private VPRecordViewModel _recordVM;

        #endregion

        #region #Constructor

        public VPRecordPreviewViewModel() : base(PreviewType.VP_RECORD)
        {
        }

        #endregion

        #region #Properties
        public VPRecordViewModel RecordVM
        {
            get { return _recordVM; }
            set
            {
                if (_recordVM != value)
                {
                    _recordVM = value;
                    RaisePropertyChanged(nameof(RecordVM));
                }
            }
        }

        #endregion

        public override bool IsOutputItemMatch(System.Type type)
        {
            // Matches any type assignable to IVPRecord or IVPImage, so types that implement these
            // interfaces count too.
            return typeof(IVPRecord).IsAssignableFrom(type) || typeof(IVPImage).IsAssignableFrom(type);
        }
        protected override void OnSaveImage(object obj)
        {
            if (RecordVM != null && RecordVM.Image != null)
            {
                string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
                // Picks the 8Gray filter label only when the image is a VPImage8Gray; any other
                // image gets the 24RGB label.
                if (DialogUtilities.SaveFile(ref path,RecordVM.Image is VPImage8Gray? "8Gray(*.bmp)|*.bmp" : "24RGB(*.bmp)|*.bmp", null))
                {
                    RecordVM?.Image?.Save(path, 100);
                }
            }
        }
        public override void UpdatePreviewSource()
        {
            // The previous view model is kept here so it can be cleaned after the lock is
            // released, and only if a new one took its place.
            var tmp = RecordVM;
            lock (_lockObj)
            {
                if (SelectedItem != null && CurrentPreviewType == PreviewType.VP_RECORD)
                {
                    // Atoms that are IAtomAlgoCntr are previewed in any status; all other atoms
                    // are previewed only once FINISHED.
                    if (SelectedItem.Atom is IAtomAlgoCntr || SelectedItem.Atom.Status == Models.Base.Specific.Enums.AtomStatus.FINISHED)
                    {
                        var output = SelectedItem.Atom.OutputItems.Items.FirstOrDefault(o => o.Id.Equals(SelectedItem.OutputId))?.Value;
                        if(output != null)
                        {
                            if (output is VPRecord vPRecord)
                            {
                                // The color map settings are copied at creation time; later
                                // changes to ColorMapMode, MinRange or MaxRange here do not reach
                                // an existing RecordVM until the next update builds a new one.
                                RecordVM = new VPRecordViewModel(SelectedItem.Atom, vPRecord, false) { ColorMapMode = ColorMapMode, MinRange = MinRange, MaxRange = MaxRange };
                            }
                            else if (output is VPImage vPImage)
                            {
                                var imageServices = ServiceManager.Instance.GetService<IImageService>();
                                VPRecord record = new VPRecord();
                                // A bare image is wrapped in a fresh VPRecord so that the same
                                // view model type can show it.
                                record.SetImage(vPImage);
                                RecordVM = new VPRecordViewModel(SelectedItem.Atom, record, false) { ColorMapMode = ColorMapMode, MinRange = MinRange, MaxRange = MaxRange };
                            }
                            // Every non-null output resets the view to Fill; because the setter
                            // ignores equal values, no notification is raised if the mode was
                            // already Fill.
                            ZoomMode = ZoomMode.Fill;
                        }
                        else 
                        {
                            RecordVM = null;
                        }
                    }
                    else
                    {
                        RecordVM = null;
                    }
                }
                else
                {
                    RecordVM = null;
                }
            }
            // Cleaning the old view model only when it was replaced keeps one that is still shown
            // intact; when both are null nothing happens.
            if (!ReferenceEquals(tmp, RecordVM))
            {
                tmp?.Clean();
            }
        }
        protected override void OnReset()
        {
            lock (_lockObj)
            {
                RecordVM?.Clean();
                // After cleaning the previous record, this leaves an empty record with no atom in
                // place rather than null.
                RecordVM = new VPRecordViewModel(null, new VPRecord(), false);
            }
        }
        protected override void OnClean()
        {
            RecordVM?.Clean();
            // Writing the field directly skips the setter, so no RecordVM change is raised during
            // cleanup.
            _recordVM = null;
            base.OnClean();
        }
    }
}
