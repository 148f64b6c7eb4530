/*
 * Grabs an image by running a CogJob owned by the setting and outputs the input image of the first
 * tool in the job's tool group. DoRun subscribes to the job's events, starts the job and blocks on
 * an AutoResetEvent until Ran, AcquisitionError or AcquisitionTimeout signals it. The error
 * handlers record the event name, stop the job and then signal. After the wait, DoRun checks the
 * tool group's shape and the error flag. Dispose stops and shuts down the job and removes it from
 * the manager shared by all settings.
 */
using System;
using System.CodeDom.Compiler;
using System.Threading;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Implementation.Internal;
using Cognex.VisionPro.QuickBuild;
using Cognex.VisionPro.QuickBuild.Implementation;
using Cognex.VisionPro.QuickBuild.Implementation.Internal;
using Cognex.VisionPro.ToolGroup;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms
{
	public class AtomSnapCogJob : AtomBase, IAtomCog, IDisposable
    {
        #region fields
        public const string SegOutputImage = "Image";
        protected const string SegOutputImageDisplayName = "Image";
        /// <summary>
        /// The same object as Setting, kept with its concrete type for access to Job.
        /// </summary>
        private AtomSnapCogJobSetting _setting;
        private string _errorMessage = string.Empty;
        /// <summary>
        /// Written by the job event handlers and read by DoRun only after the wait returns.
        /// </summary>
        private bool _hasError;
        private AutoResetEvent _autoResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// 此锁确保串行执行，在运行过程中会频繁添加/移除CogJob
        /// </summary>
        private object _localLock = new object();
        public AtomSnapCogJob()
        {

        }
        #endregion
        #region protected Method

        protected override void CreateSetting()
        {
            _setting = new AtomSnapCogJobSetting();
            Setting = _setting;
        }

        protected override void SetDefaultOutputItems()
        {
            AddOutputItem(SegOutputImage, true, typeof(ICogImage), SegOutputImageDisplayName);
            base.SetDefaultOutputItems();
        }

        protected override AtomStatus DoRun()
        {
            // Cleared before the lock, so an error text is never carried over from an earlier run.
            _errorMessage = string.Empty;
            lock (_localLock)
            {
                // Subscribing before Run makes sure a fast completion is not missed.
                RegisterJobEvents();
                try
                {
                    // Clears any leftover signal, e.g. from a second handler firing after the
                    // previous wait, so WaitOne cannot return before this run finishes.
                    _autoResetEvent.Reset();
					_setting.Job.Run();
                    // There is no timeout; this blocks until one of the three handlers calls Set.
                    _autoResetEvent.WaitOne();
                    // Structural checks come before the error flag, so a bad tool group is
                    // reported even when acquisition also failed.
                    if (_setting.Job.VisionTool is CogToolGroup toolGroup == false)
                    {
                        SetErrorInfo("0x004112C1", TranslateHelper.Translate("Atom.SnapCogJob.ToolGroupIsNull"));
                        OutputItems.SetValueByName(SegOutputImage, null);
                        return AtomStatus.Failed;
                    }
                    if (toolGroup.Tools.Count == 0)
                    {
                        SetErrorInfo("0x004112C2", TranslateHelper.Translate("Atom.SnapCogJob.ToolGroupHasNoInputImageTool"));
                        OutputItems.SetValueByName(SegOutputImage, null);
                        return AtomStatus.Failed;
                    }
                    if (toolGroup.Tools[0] is CogInputImageTool imageTool == false)
                    {
                        SetErrorInfo("0x004112C2", TranslateHelper.Translate("Atom.SnapCogJob.ToolGroupHasNoInputImageTool"));
                        OutputItems.SetValueByName(SegOutputImage, null);
                        return AtomStatus.Failed;
                    }
                    if (_hasError)
                    {
                        // Reset on report so one failure does not fail the next run.
                        _hasError = false;
                        SetErrorInfo("0x004112C3", _errorMessage);
                        OutputItems.SetValueByName(SegOutputImage, null);
                        return AtomStatus.Failed;
                    }
                    // Read after the job has run, so this is the image the input tool holds for
                    // this run.
                    OutputItems.SetValueByName(SegOutputImage, imageTool.InputImage);
                }
                finally
                {
                    // Runs on every return path and on exceptions, so no handler stays attached
                    // between runs.
                    UnregisterJobEvents();
                }
            }
            return AtomStatus.Successful;
        }
        private void RegisterJobEvents()
        {
            // Remove-then-add keeps exactly one subscription per event even if an earlier removal
            // was skipped.
            _setting.Job.Ran -= Job_Ran;
            _setting.Job.Ran += Job_Ran;
            _setting.Job.AcquisitionTimeout -= Job_AcquisitionTimeout;
            _setting.Job.AcquisitionTimeout += Job_AcquisitionTimeout;
            _setting.Job.AcquisitionError -= Job_AcquisitionError;
            _setting.Job.AcquisitionError += Job_AcquisitionError;
            _setting.Job.ImageAvailable -= Job_ImageAvailable;
            _setting.Job.ImageAvailable += Job_ImageAvailable;
        }
        private void UnregisterJobEvents()
        {
            _setting.Job.Ran -= Job_Ran;
            _setting.Job.AcquisitionTimeout -= Job_AcquisitionTimeout;
            _setting.Job.AcquisitionError -= Job_AcquisitionError;
            _setting.Job.ImageAvailable -= Job_ImageAvailable;
        }

        private void Job_ImageAvailable(object sender, CogJobActionEventArgs e)
        {
        }

        private void Job_AcquisitionError(object sender, CogJobErrorEventArgs e)
        {
            // Recorded before Set, so DoRun sees the flag and name once the wait returns.
            _hasError = true;
            _errorMessage = e.Name;
            _setting.Job.Stop();
            _autoResetEvent.Set();
        }

        private void Job_AcquisitionTimeout(object sender, CogJobErrorEventArgs e)
        {
            // Handled the same way as an acquisition error: stop the job, then release the waiting
            // run.
            _hasError = true;
            _errorMessage = e.Name;
            _setting.Job.Stop();
            _autoResetEvent.Set();
        }

        private void Job_Ran(object sender, CogJobActionEventArgs e)
        {
            // DoRun reads the flag only after the wait, so whichever handler wrote it last decides
            // the result.
            _hasError = false;
            _autoResetEvent.Set();
        }
        #endregion
        #region Clone & Validate
        public override IAtom Clone()
        {
            var atom = new AtomSnapCogJob();
            DoClone(atom);
            return atom;
        }
        #endregion
        #region Other
        /// <summary>
        /// Errors are swallowed; the job is removed from the shared manager by name, under the same
        /// lock the setting uses.
        /// </summary>
        public void Dispose()
        {
            if (_setting.Job != null)
            {
                try
                {
                    _setting.Job.Stop();
                    _setting.Job.Shutdown();
                    lock (AtomSnapCogJobSetting.LockObject)
                    {
                        AtomSnapCogJobSetting.JobManager.JobRemove(_setting.Job.Name);
                    }
                }
                catch { }
            }
        }
        #endregion
    }
}
