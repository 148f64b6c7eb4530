/*
 * Shared base for vision feature atoms that run on Cognex images. It can pass an input image
 * through a calibration inner atom, registers the resulting image with the setting's grabbing
 * package, and publishes a record output. When the atom is deleted, it moves the setting's local
 * attached file to a temporary removed folder, and it moves the file back on add. Runs are gated
 * by a signal that SetRunOpenSignal opens and WaitRunOpenSignal consumes, and each run's time goes
 * to an analysis service. All of this reads Setting as AtomFeatureSettingBase.
 */
using Cognex.VisionPro;
using System;
using System.IO;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms
{
    public abstract class AtomFeatureBase : AtomRunningBase, IAtomCog, IDisposable, IAtomToolBlock, IAtomHeavy, ITimeConsuming, IAttachFileAtom
    {
        protected const string SegImage = "Image";
        protected const string SegRecord = "Record";

        protected const string SegImageDisplayName = "Image";
        protected const string SegRecordDisplayName = "Record";

        public bool NeedSaveAttachFile { get; set; } = true;

        public abstract string RelativeFolder { get; }
        public abstract string OldRelativeFolder { get; }

        /// <summary>
        /// Fetched once at construction; UpdateCommonResultStatus checks its Valid flag before
        /// submitting timings.
        /// </summary>
        ICTAnalysisService _analysisService;
        /// <summary>
        /// Created signalled, so the first WaitRunOpenSignal returns at once.
        /// </summary>
        ManualResetEvent _runOpenEvent;

        public AtomFeatureBase() : base()
        {
            _runOpenEvent = new ManualResetEvent(true);
            _analysisService = ServiceManager.Instance.GetService<ICTAnalysisService>();
        }

        protected override void SetDefaultOutputItems()
        {
            AddOutputItem(SegRecord, true, typeof(ICogRecord), SegRecordDisplayName, false);
        }

        /// <summary>
        /// With UseCurrentCalibration set, the image goes through the inner calibration atom, and
        /// its OutputImage is registered and returned. If that output is missing or not an
        /// ICogImage, null is returned and nothing is registered. Otherwise the input is registered
        /// unchanged and returned.
        /// </summary>
        public ICogImage RunCalibration(ICogImage image)
        {
            var setting = Setting as AtomFeatureSettingBase;
            if (setting.UseCurrentCalibration)
            {
                setting.CalibForRunModeInnerAtom.Setting.InputImage = image;
                setting.CalibForRunModeInnerAtom.Run(false, false);

                var outputImage = setting.CalibForRunModeInnerAtom.OutputItems.GetItemByName("OutputImage").Value as ICogImage ;
                if (outputImage != null)
                {
                    LoadImageAndRegister(outputImage);
                    return outputImage;
                }
                return null;
            }
            else
            {
                LoadImageAndRegister(image);
                return image;
            }
        }

        /// <summary>
        /// A null argument means the image referenced by the setting's Image slot is used instead.
        /// </summary>
        public void LoadImageAndRegister(ICogImage image = null)
        {
            var setting = Setting as AtomFeatureSettingBase;
            if (image == null)
            {
                image = setting.GetReferencedData<ICogImage>(setting.Image);
            }
            setting.FeatureGrabbingPackge.RegisterImage(this, image);
        }
        public override bool Validate()
        {
            var result = base.Validate();

            var setting = Setting as AtomFeatureSettingBase;

            // The two status updates are joined with &&, so the feature status is not updated when
            // the calibration status update returns false.
            result &= setting.UpdataCalibSettingStatus() && setting.UpdateFeatureSettingStatus();

            if (!result)
            {
                AppendBuildMessage("0x00460011", null, InfoType.Error);
                result &= false;
            }

            return result;
        }

        public override void OnDeleted()
        {
            base.OnDeleted();
            var setting = Setting as AtomFeatureSettingBase;

            var zalnovioSvc = ServiceManager.Instance.GetService<IZalnovioService>();
            // The move happens only when the local file exists, so deleting an atom without an
            // attachment moves nothing.
            if (File.Exists(setting.LocalFilePath))
            {
                TempFileHelper.MoveToTempRemoved(zalnovioSvc.ZalnovioFolder, RelativeFolder  + "\\" + setting.LocalFileName);
            }

            setting.CalibForRunModeInnerAtom?.StopWatching();
        }

        public override void OnAdded()
        {
            base.OnAdded();
            var setting = Setting as AtomFeatureSettingBase;
            var zalnovioSvc = ServiceManager.Instance.GetService<IZalnovioService>();
            // This path must match the place MoveToTempRemoved uses under ZalnovioFolder, or a restore
            // finds nothing.
            var srcFilePath = zalnovioSvc.ZalnovioFolder + "\\Temp\\Removed\\" + RelativeFolder + "\\" + setting.LocalFileName;
            var tarFilePath = setting.LocalFilePath;

            // Restoring is skipped when a file already sits at the target path, since File.Move
            // would throw rather than overwrite it.
            if (File.Exists(srcFilePath) && !File.Exists(tarFilePath))
            {
                File.Move(srcFilePath, tarFilePath);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            (Setting as AtomFeatureSettingBase)?.Dispose();
        }

        /// <summary>
        /// Polls in one-second slices until the event is set, then resets it, so later callers
        /// block until SetRunOpenSignal is called again.
        /// </summary>
        public void WaitRunOpenSignal()
        {
            while (!_runOpenEvent.WaitOne(1000))
            {
            }
            _runOpenEvent.Reset();
        }

        public void SetRunOpenSignal()
        {
            _runOpenEvent.Set();
        }

        protected override void UpdateCommonResultStatus(bool runResult, DateTime startTime, DateTime endTime)
        {
            base.UpdateCommonResultStatus(runResult, startTime, endTime);

            if (_analysisService.Valid)
            {
                // TimeUsed is submitted only when it is stored as a double; any other value skips
                // the report.
                var timeUsed = CommonResultItems.GetValueByName("TimeUsed");
                if (timeUsed is double)
                {
                    SubmitTimeUsed(DisplayName, (double)timeUsed);
                }
            }
        }
        public void SubmitTimeUsed(string name, double timeUsed)
        {
            _analysisService.Add(name, timeUsed);
        }
    }
}
