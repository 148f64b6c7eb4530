/*
 * Base view model for a camera stand in the calibration setup. It reads and writes through to the
 * stand and exposes its results as one item view model per result. The constructor needs the
 * concrete CameraStand to hook its ResultChanged event and to build the image source selector;
 * when that event fires, the whole result list is rebuilt. Notify lets outside code refresh the
 * editable values after the stand changes elsewhere. OnClean detaches the event and cleans the
 * child view models.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public abstract class CameraStandViewModel
        : ViewModel
    {
        protected CameraStandViewModel(ICameraStand cameraStand)
        {
            // The concrete type supplies ResultChanged and the setting and atom for the image
            // source picker. The interface is still what the view model stores and reads from.
            var cs = cameraStand as CameraStand;
            CameraStand = cameraStand;
            cs.ResultChanged += CameraStand_ResultChanged;
            // The image source is passed as RefItemBase using as, so a source of another type
            // arrives as null.
            ImageSourceVM = new AtomRefItemControlViewModel(cs.Setting.Atom, cs.Setting, cs.ImageSource as DALMELIO.Models.Base.Specific.Procedure.RefItemBase) { Description = "Atom.Calibration.ImageSource" };

            foreach (var result in cameraStand.Results)
            {
                ResultVMs.Add(new CalibResultItemViewModel(result));
            }
        }

        public ICameraStand CameraStand { get; private set; }

        public String Name
        {
            get { return CameraStand.Name; }
        }

        public String AtomSequence
        {
            // Both names are derived from the full file name split on underscores: for "A_B_C",
            // AtomSequence is "A" and MainSub is "C". A name without an underscore yields the
            // whole name for both.
            get { return CalibFileFullName.Split('_').FirstOrDefault(); }
        }

        public String MainSub
        {
            get { return CalibFileFullName.Split('_').LastOrDefault(); }
        }
        /// <summary>
        /// Changing the file name also changes the full name, so both properties are raised.
        /// </summary>
        public String CalibFileName
        {
            get { return CameraStand.CalibFileName; }
            set
            {
                if (CameraStand.CalibFileName == value)
                {
                    return;
                }

                CameraStand.CalibFileName = value;
                RaisePropertyChanged("CalibFileName");
                RaisePropertyChanged("CalibFileFullName");
            }
        }

        public String CalibFileFullName
        {
            get
            {
                return CameraStand.CalibFileFullName;
            }
        }

        public Int32 Index
        {
            get { return CameraStand.Index; }
            set
            {
                if (CameraStand.Index == value)
                {
                    return;
                }

                CameraStand.Index = value;
                RaisePropertyChanged("Index");
            }
        }

        public String CameraId
        {
            get { return CameraStand.CameraId; }
            set
            {
                if (CameraStand.CameraId == value)
                {
                    return;
                }

                CameraStand.CameraId = value;
                RaisePropertyChanged("CameraId");
            }
        }

        public Double Exposure
        {
            get { return CameraStand.Exposure; }
            set
            {
                if (CameraStand.Exposure == value)
                {
                    return;
                }

                CameraStand.Exposure = value;
                RaisePropertyChanged("Exposure");
            }
        }

        public Double Gain
        {
            get { return CameraStand.Gain; }
            set
            {
                if (CameraStand.Gain == value)
                {
                    return;
                }

                CameraStand.Gain = value;
                RaisePropertyChanged("Gain");
            }
        }

        public Double StandX
        {
            get { return CameraStand.StandX; }
            set
            {
                if (CameraStand.StandX == value)
                {
                    return;
                }

                CameraStand.StandX = value;
                RaisePropertyChanged("StandX");
            }
        }

        public Double StandY
        {
            get { return CameraStand.StandY; }
            set
            {
                if (CameraStand.StandY == value)
                {
                    return;
                }

                CameraStand.StandY = value;
                RaisePropertyChanged("StandY");
            }
        }

        public Double StandR
        {
            get { return CameraStand.StandR; }
            set
            {
                if (CameraStand.StandR == value)
                {
                    return;
                }

                CameraStand.StandR = value;
                RaisePropertyChanged("StandR");
            }
        }


        /// <summary>
        /// Unlike the stand values above, the manual values write and notify on every assignment,
        /// even when the value is unchanged.
        /// </summary>
        public Double ManualStandX
        {
            get { return CameraStand.ManualStandX; }
            set
            {
                CameraStand.ManualStandX = value;
                RaisePropertyChanged("ManualStandX");
            }
        }

        public Double ManualStandY
        {
            get { return CameraStand.ManualStandY; }
            set
            {
                CameraStand.ManualStandY = value;
                RaisePropertyChanged("ManualStandY");
            }
        }

        public Double ManualStandR
        {
            get { return CameraStand.ManualStandR; }
            set
            {
                CameraStand.ManualStandR = value;
                RaisePropertyChanged("ManualStandR");
            }
        }

        public Double Score
        {
            get { return CameraStand.Score; }
        }

        public RefItemControlViewModel ImageSourceVM { get; set; }

        ObservableCollection<CalibResultItemViewModel> _resultVMs = new ObservableCollection<CalibResultItemViewModel>();
        public ObservableCollection<CalibResultItemViewModel> ResultVMs
        {
            get { return _resultVMs; }
            set
            {
                _resultVMs = value;
                RaisePropertyChanged("ResultVMs");
            }
        }

        /// <summary>
        /// Old item view models are cleaned first. A fresh collection is then built and assigned
        /// through the setter, so a view bound to ResultVMs switches to the new collection in one
        /// notification rather than seeing items removed and added.
        /// </summary>
        void CameraStand_ResultChanged(object sender, EventArgs e)
        {
            foreach (var result in ResultVMs)
            {
                result.Clean();
            }

            var NewResultVMs = new ObservableCollection<CalibResultItemViewModel>();
            foreach (var result in CameraStand.Results)
            {
                NewResultVMs.Add(new CalibResultItemViewModel(result));
            }

            ResultVMs = NewResultVMs;
        }

        /// <summary>
        /// Raises the stand-backed editable values and the file names derived from them in one
        /// pass, for use when the stand was changed outside this view model.
        /// </summary>
        public void Notify()
        {
            RaisePropertyChanged("Exposure");
            RaisePropertyChanged("Gain");
            RaisePropertyChanged("StandX");
            RaisePropertyChanged("StandY");
            RaisePropertyChanged("StandR");
            RaisePropertyChanged("Index");
            RaisePropertyChanged("CalibFileName");
            RaisePropertyChanged("MainSub");
            RaisePropertyChanged("CalibFileFullName");
        }

        /// <summary>
        /// The event is detached through the concrete cast, matching the subscription in the
        /// constructor. Child result view models are cleaned before the collection is cleared and
        /// released.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            (CameraStand as CameraStand).ResultChanged -= CameraStand_ResultChanged;

            if (ImageSourceVM != null)
            {
                ImageSourceVM.Clean();
            }

            foreach (var result in ResultVMs)
            {
                if (result != null)
                {
                    result.Clean();
                }
            }

            ResultVMs.Clear();
            ResultVMs = null;
        }
    }
}
