/*
 * View models for PC -> PLC bit groups. Each group keeps the device and a SendCmd command that
 * turns an item's name into the matching device notification. Items are built as
 * PcBitDataStatusItemViewModel through the overridden factory. The system-status and job-ID
 * subclasses add nothing. The engine subclass uses its group index as the camera index and adds
 * fields and commands for sending an acquisition ID and an inspection result code.
 */
using DALMELIO.CognexExt.Models.Devices.Communication;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.CognexExt.ViewModels.DeviceSetting
{
    public class PcBitDataStatusGroupViewModel : BitDataStatusGroupViewModel
    {
        public ICognexCC24 CognexCC24 { get; }

        public ButtonCommand SendCmdCommand { get; }

        public PcBitDataStatusGroupViewModel(ICognexCC24 cognexCC24, BitDataStatusGroup bitDataStatusGroup) : base(bitDataStatusGroup)
        {
            CognexCC24 = cognexCC24;
            SendCmdCommand = new ButtonCommand("SendCmd", OnSendCmdExecuted);
        }

        /// <summary>
        /// The command parameter must be a PcBitDataStatusItemViewModel, otherwise nothing happens.
        /// "Online" sends running or stopped depending on the item's status. Names containing
        /// "Current Job ID" send the item's Index, but only when its status is set. "Trigger Ready
        /// Camera" sends the group index as the camera. Any other name sends nothing.
        /// </summary>
        protected void OnSendCmdExecuted(object obj)
        {
            if (obj is PcBitDataStatusItemViewModel pcBitDataStatusItemViewModel)
            {
                BitDataStatusItem bitDataStatus = pcBitDataStatusItemViewModel.BitDataStatusItem;
                string name = bitDataStatus.Name;
                switch (name)
                {
                    case "Online":
                        if (bitDataStatus.Status == true)
                        {
                            CognexCC24.NotifyRunning();
                        }
                        else
                        {
                            CognexCC24.NotifyStopped();
                        }
                        break;
                    case "System Ready":
                    case "System Busy":
                        // Both named items must exist in this group; both are read so that each
                        // press sends the current pair together, whichever of the two was clicked.
                        bool systemReady = Group["System Ready"].Status;
                        bool systemBusy = Group["System Busy"].Status;
                        CognexCC24.NotifySystemStatus(systemReady, systemBusy);
                        break;
                    default:
                        if (name.Contains("Current Job ID"))
                        {
                            if (bitDataStatus.Status == true)
                            {
                                CognexCC24.NotifyJobState(bitDataStatus.Index);
                            }
                        }
                        else if (name.Contains("Trigger Ready Camera"))
                        {
                            CognexCC24.NotifyAcquisitionReady(Group.Index);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Makes every item in these groups a PcBitDataStatusItemViewModel, which OnSendCmdExecuted
        /// requires.
        /// </summary>
        protected override BitDataStatusItemViewModel CreateBitDataStatusItemViewModel(BitDataStatusItem bitDataStatusItem)
        {
            return new PcBitDataStatusItemViewModel(bitDataStatusItem);
        }
    }

    public class PCSystemStatusGroupViewModel : PcBitDataStatusGroupViewModel
    {
        public PCSystemStatusGroupViewModel(ICognexCC24 cognexCC24, BitDataStatusGroup bitDataStatusGroup) : base(cognexCC24, bitDataStatusGroup)
        {
        }
    }

    public class PCCurrentJobIDGroupViewModel : PcBitDataStatusGroupViewModel
    {
        public PCCurrentJobIDGroupViewModel(ICognexCC24 cognexCC24, BitDataStatusGroup bitDataStatusGroup) : base(cognexCC24, bitDataStatusGroup)
        {
        }
    }

    public class PCEngineGroupViewModel : PcBitDataStatusGroupViewModel
    {
        int _acqId;
        public int CamIndex { get; }
        public int AcqID
        {
            get { return _acqId; }
            set
            {
                if (_acqId != value)
                {
                    _acqId = value;
                    this.RaisePropertyChanged("AcqID");
                }
            }
        }

        int _inspectionResultCode;
        public int InspectionResultCode
        {
            get { return _inspectionResultCode; }
            set
            {
                if (_inspectionResultCode != value)
                {
                    _inspectionResultCode = value;
                    this.RaisePropertyChanged("InspectionResultCode");
                }
            }
        }

        public ButtonCommand SendAcqIDCommand { get; }

        public ButtonCommand SendInspectionResultCodeCommand { get; }

        public PCEngineGroupViewModel(ICognexCC24 cognexCC24, BitDataStatusGroup bitDataStatusGroup) : base(cognexCC24, bitDataStatusGroup)
        {
            // The camera index is fixed at construction from the group's index and is used by both
            // send commands.
            CamIndex = bitDataStatusGroup.Index;
            SendAcqIDCommand = new ButtonCommand("SendAcqID", OnSendAcqIDCommandExecuted) { Description = "Send" };
            SendInspectionResultCodeCommand = new ButtonCommand(" SendInspectionResultCode", OnSendInspectionResultCodeExecuted) { Description = "Send" };
        }

        /// <summary>
        /// Sends the result code with fixed values for the other arguments. It then sets this
        /// camera's "Results Valid" and "Inspection Passed" items to true and flips "Inspection
        /// Complete", so each press toggles that bit; for camera 2 the item is "Inspection Complete
        /// 2".
        /// </summary>
        private void OnSendInspectionResultCodeExecuted(object obj)
        {
            int camIndex = CamIndex;
            CognexCC24.NotifyInspectionComplete(CamIndex, 0, true, "0", "", 0, 1, InspectionResultCode);
            Group[string.Format("Results Valid {0}", camIndex)].Status = true;
            Group[string.Format("Inspection Passed {0}", camIndex)].Status = true;
            Group[string.Format("Inspection Complete {0}", camIndex)].Status = !Group[string.Format("Inspection Complete {0}", camIndex)].Status;
        }

        /// <summary>
        /// Sends the current AcqID for this group's camera; the AcqID setter raises a change only
        /// when the value differs.
        /// </summary>
        private void OnSendAcqIDCommandExecuted(object obj)
        {
            CognexCC24.NotifyAcquisitionComplete(CamIndex, AcqID);

        }
    }
}
