/*
 * Runs one procedure step against a CC24 communication card, choosing its action from the
 * NotifyFunc string in its setting. The step resolves the device first, then reads the step's
 * parameters from the setting. It either pushes a notification to the card or blocks until the
 * card returns a value, which it writes to the Data output. Every failure records a hex error code
 * and message through SetErrorInfo and returns AtomStatus.Error. CreateSetting supplies the
 * setting type that OnDoRun casts to, and Clone copies state into a fresh instance through
 * DoClone.
 */
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;

namespace DALMELIO.CognexExt.Models.Atoms
{
    /// <summary>
    /// Procedure step that sends one notification to, or waits for one value from, the CC24
    /// communication card selected by NotifyFunc.
    /// </summary>
    public class AtomCognexCommCardNotify : AtomHaveDeviceBase
    {
        /// <summary>
        /// This key both registers the output and is passed to SetValueByName when results are
        /// written, so the two uses must stay equal or the write targets no registered item.
        /// </summary>
        private const string SegOutputData = "Data";
        private const string SegOutputDataDisplayName = "Data";
        /// <summary>
        /// The base defaults are added first, so the Data item is appended after them.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            // Every function except JobID, SoftEventID and UserReadData leaves the Data output
            // untouched.
            this.AddOutputItem(AtomCognexCommCardNotify.SegOutputData, true, typeof(string), AtomCognexCommCardNotify.SegOutputDataDisplayName, false);
        }

        /// <summary>
        /// A new instance of this concrete class is built and then filled by DoClone, so the copy
        /// keeps this class's OnDoRun and setting type rather than the base behaviour.
        /// </summary>
        public override IAtom Clone()
        {
            AtomCognexCommCardNotify atomCognexCommCardNotify = new AtomCognexCommCardNotify();
            this.DoClone(atomCognexCommCardNotify);
            return atomCognexCommCardNotify;
        }

        /// <summary>
        /// The device check comes before the setting is read, so a step with no device fails with
        /// 0x00450044 even when its setting is unusable.
        /// </summary>
        protected override AtomStatus OnDoRun()
        {
            ICognexCC24 device = this.GetDevice<ICognexCC24>();
            if (device == null)
            {
                this.SetErrorInfo("0x00450044", TranslateHelper.GetTranslation("NoDevice"));
                return AtomStatus.Error;
            }
            // Setting is assumed to be the type made by CreateSetting; another type would fail
            // with a null reference here.
            AtomCognexCommCardNotifySetting setting = this.Setting as AtomCognexCommCardNotifySetting;
            // Used only by the three waiting functions: JobID, SoftEventID and UserReadData.
            int timeout = setting.Timeout;
            // An unrecognised NotifyFunc does nothing and still reports Success.
            switch (setting.NotifyFunc)
            {
                case "SystemStatus":
                    {
                        // Parameters are resolved at run time through GetReferencedData instead of
                        // being read as stored values.
                        bool systemReady = setting.GetReferencedData<bool>(setting.SystemReady);
                        device.NotifySystemStatus(systemReady, setting.GetReferencedData<bool>(setting.SystemBusy));                        
                        break;
                    }
                case "AcquisitionReady":
                    {
                        int cameraIndex = setting.GetReferencedData<int>(setting.CameraIndex);
                        device.NotifyAcquisitionReady(cameraIndex);
                        break;
                    }
                case "AcquisitionComplete":
                    {
                        int cameraIndex = setting.GetReferencedData<int>(setting.CameraIndex);
                        int acqId = setting.GetReferencedData<int>(setting.AcqId);
                        device.NotifyAcquisitionComplete(cameraIndex, acqId);
                        break;
                    }
                case "InspectionComplete":
                    {
                        // ResultDataType is read directly from the setting, unlike the numeric and
                        // boolean parameters, which go through GetReferencedData.
                        string resultDataType = setting.ResultDataType;
                        int cameraIndex = setting.GetReferencedData<int>(setting.CameraIndex);
                        int acqId = setting.GetReferencedData<int>(setting.AcqId);
                        bool inspectionPassed = setting.GetReferencedData<bool>(setting.InspectionPassed);
                        int resultDataAddress = setting.GetReferencedData<int>(setting.ResultDataAddress);
                        int resultDataSize = setting.GetReferencedData<int>(setting.ResultDataSize);
                        int resultCode = setting.GetReferencedData<int>(setting.ResultCode);
                        // The untyped lookup is cast to string, so a null result passes the cast
                        // and is then caught by the empty check below.
                        var resultData = (string)setting.GetReferencedData(setting.ResultData);
                        // An empty result string is rejected before anything is sent, so the card
                        // gets no completion for this acquisition.
                        if (string.IsNullOrEmpty(resultData))
                        {
                            string errorInfo = TranslateHelper.GetTranslation("Atom.CognexCommCardNotify.InspectionCompleteDataIsNull");
                            SetErrorInfo("0x00400032", errorInfo);                            
                            return AtomStatus.Error;
                        }
                        device.NotifyInspectionComplete(cameraIndex,acqId, inspectionPassed ,resultData,
                            resultDataType, resultDataAddress, resultDataSize, resultCode);                       
                        break;
                    }
                case "Running":
                    {
                        device.NotifyRunning();
                        break;
                    }
                case "JobID":
                    {
                        // Blocks until the card reports a job ID or the timeout passes, and the
                        // Message of a failed result becomes the error text.
                        var result4 = device.WaitJobId(timeout);
                        if (result4.IsSuccess == false)
                        {
                            // Each waiting function uses its own code, 0x00400035 for JobID,
                            // 0x00400036 for SoftEventID and 0x00400037 for UserReadData, so the
                            // failing call can be told apart.
                            SetErrorInfo("0x00400035", result4.Message);
                            return AtomStatus.Error;
                        }
                        // JobID and SoftEventID results are stored as text, so the Data output is
                        // always a string.
                        this.OutputItems.SetValueByName(AtomCognexCommCardNotify.SegOutputData, result4.Result.ToString());
                        break;
                    }
                case "SoftEventID":
                    {
                        // SoftEventID follows the same wait, check and store pattern as JobID,
                        // with a different device call and error code.
                        var result4 = device.WaitSoftEventID(timeout);
                        if (result4.IsSuccess == false)
                        {
                            SetErrorInfo("0x00400036", result4.Message);
                            return AtomStatus.Error;
                        }
                        this.OutputItems.SetValueByName(AtomCognexCommCardNotify.SegOutputData,result4.Result.ToString());
                        break;
                    }
                case "UserReadData":
                    {
                        // All read parameters are resolved before the blocking call, so a failure
                        // while resolving them happens before any wait starts.
                        int cameraIndex = setting.GetReferencedData<int>(setting.CameraIndex);
                        string userDataType = setting.UserDataType;
                        int userDataAddress = setting.GetReferencedData<int>(setting.UserDataAddress);
                        int userDataSize = setting.GetReferencedData<int>(setting.UserDataSize);
                        // Blocks for up to the timeout; a timeout or read error is reported as
                        // error 0x00400037.
                        var result4 = device.WaitReadUserData(cameraIndex, userDataType, userDataAddress, userDataSize, timeout);
                        if (result4.IsSuccess == false)
                        {
                            SetErrorInfo("0x00400037", result4.Message);
                            return AtomStatus.Error;
                        }
                        // Unlike the JobID and SoftEventID branches, the result is stored as
                        // returned, without ToString.
                        this.OutputItems.SetValueByName(AtomCognexCommCardNotify.SegOutputData, result4.Result);
                        break;
                    }
            }            
            // Every completed branch ends here, so the only path to Error is an early return
            // inside a case.
            return AtomStatus.Success;
        }

        /// <summary>
        /// The setting created here is the object that OnDoRun casts, so changing its type means
        /// changing that cast as well.
        /// </summary>
        protected override void CreateSetting()
        {
            this.Setting = new AtomCognexCommCardNotifySetting();
        }

        /// <summary>
        /// Fails when the base validation fails or the device is invalid; both checks always run.
        /// </summary>
        public override bool Validate()
        {
            bool valid = base.Validate();
            if (!ValidateDevice())
            {
                valid = false;
            }
            return valid;
        }
    }
}
