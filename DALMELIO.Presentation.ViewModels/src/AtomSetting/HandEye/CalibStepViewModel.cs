/*
 * Presents one calibration step for binding, with most properties reading through to the wrapped
 * step. The step's Changed event re-raises notifications for the live fields, so views refresh as
 * commands arrive and results come back. A nested record view model shows the step's record; when
 * the step reports a new record, it is pushed into that same view model rather than replaced. The
 * constructor subscribes to both step events and OnClean detaches them, so each instance should be
 * cleaned when its view is done.
 */
using System;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class CalibStepViewModel
        : ViewModel
    {
        public CalibStepViewModel(IAtom atom, ICalibStep calibStep)
        {
            CalibStep = calibStep;
            calibStep.Changed += CalibStep_Changed;
            calibStep.RecordChanged += CalibStep_RecordChanged;
            // The record is cast to VPRecord with as, so a record of another type reaches the
            // record view model as null.
            RecordVM = new VPRecordViewModel(atom, calibStep.Record as VPRecord, true);
        }

        public ICalibStep CalibStep { get; private set; }

        public int Index
        {
            get { return CalibStep.Index; }
        }

        public ICalibCommand CommandFormat
        {
            get { return CalibStep?.CommandFormat; }
        }

        public String CommandFormatString
        {
            get { return CalibStep?.CommandFormat?.ToString(); }
        }

        public ICalibCommand ReceivedCommand
        {
            get { return CalibStep?.ReceivedCommand; }
            set { _test = value; }
        }


        public DateTime ReceivedCommandTime
        {
            get { return CalibStep.ReceivedCommandTime; }
        }

        public String ReturnCommand
        {
            get { return CalibStep?.ReturnCommand; }
        }

        public DateTime ReturnCommandTime
        {
            get { return CalibStep.ReturnCommandTime; }
        }

        public String Info
        {
            get { return CalibStep?.Info; }
        }

        public String ExecutingInfoTip
        {
            get { return CalibStep?.ExecutingInfoTip; }
        }

        public CommandStatus SnapStatus
        {
            get { return CalibStep.SnapStatus; }
        }

        public CommandStatus CalculateStatus
        {
            get { return CalibStep.CalculateStatus; }
        }

        public RecordViewModel RecordVM { get; set; }
        ICalibCommand _test;

        public IImage Image
        {
            get { return CalibStep?.Image; }
        }

        /// <summary>
        /// The setter writes and notifies on every assignment, with no check for an unchanged
        /// value.
        /// </summary>
        public bool NeedIgnore
        {
            get { return CalibStep.NeedIgnore; }
            set
            {
                CalibStep.NeedIgnore = value;
                RaisePropertyChanged("NeedIgnore");
            }
        }

        public bool CanIgnore
        {
            get { return CalibStep.CanIgnore; }
        }

        public double X
        {
            get { return CalibStep.X; }
        }

        public double Y
        {
            get { return CalibStep.Y; }
        }

        public double PixelX
        {
            get { return CalibStep.PixelX; }
        }

        public double PixelY
        {
            get { return CalibStep.PixelY; }
        }

        /// <summary>
        /// Edits the received command object in place, then also raises ReceivedCommand so anything
        /// bound to the whole command re-reads it. CommandY and CommandR follow the same pattern.
        /// </summary>
        public String CommandX
        {
            get { return ReceivedCommand.X; }
            set
            {
                ReceivedCommand.X = value;
                RaisePropertyChanged("CommandX");
                RaisePropertyChanged("ReceivedCommand");
            }
        }

        public String CommandY
        {
            get { return ReceivedCommand.Y; }
            set
            {
                ReceivedCommand.Y = value;
                RaisePropertyChanged("CommandY");
                RaisePropertyChanged("ReceivedCommand");
            }
        }

        public String CommandR
        {
            get { return ReceivedCommand.R; }
            set
            {
                ReceivedCommand.R = value;
                RaisePropertyChanged("CommandR");
                RaisePropertyChanged("ReceivedCommand");
            }
        }

        public String ErrorMessage
        {
            get { return CalibStep.ErrorMessage; }
        }

        /// <summary>
        /// Raised by the step when its state moves on. The handler reads nothing itself; it only
        /// tells bindings to re-query the step-backed properties listed.
        /// </summary>
        void CalibStep_Changed(object sender, EventArgs e)
        {
            RaisePropertyChanged("ReceivedCommand");
            RaisePropertyChanged("ReturnCommand");
            RaisePropertyChanged("Info");
            RaisePropertyChanged("SnapStatus");
            RaisePropertyChanged("CalculateStatus");
            RaisePropertyChanged("X");
            RaisePropertyChanged("Y");
            RaisePropertyChanged("PixelX");
            RaisePropertyChanged("PixelY");
            RaisePropertyChanged("ErrorMessage");
            RaisePropertyChanged("ExecutingInfoTip");
            RaisePropertyChanged("NeedIgnore");
            RaisePropertyChanged("CommandX");
            RaisePropertyChanged("CommandY");
            RaisePropertyChanged("CommandR");
        }

        /// <summary>
        /// Reuses the existing record view model through UpdateRecord, so bindings to RecordVM
        /// itself stay attached. NotifyRecordChanged is the separate way to make a view re-read the
        /// RecordVM reference.
        /// </summary>
        void CalibStep_RecordChanged(object sender, EventArgs e)
        {
            RecordVM.UpdateRecord(CalibStep?.Record);
        }

        /// <summary>
        /// Base cleanup runs first, then the record view model is cleaned and dropped. The null
        /// check on CalibStep lets a second call skip the event detach.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();


            if (RecordVM != null)
            {
                RecordVM.Clean();
                RecordVM = null;
            }

			if (CalibStep == null)
				return;

            CalibStep.Changed -= CalibStep_Changed;
            CalibStep.RecordChanged -= CalibStep_RecordChanged;
            CalibStep = null;
        }

        public void NotifyRecordChanged()
        {
            RaisePropertyChanged("RecordVM");
        }

    }
}
