/*
 * Base class for algorithm atoms that wrap a tool object. The constructor obtains the tool from
 * the subclass through CreateTool, and Dispose or the finalizer releases it. Subclasses supply the
 * current and result records; GetLastRunRecordFroPreview builds a result record named after the
 * run's end time. CheckCanRun enforces a runtime limit in evaluative license mode, and Validate
 * adds an input-image check on top of base validation. Default results are extended with an
 * inner-time-used item and a cleared Result.
 */
using System;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models
{
    public abstract class AtomAlgoBase : AtomBase,
        IDisposable, IAtomAlgorithm2D, IAtomAlgorithm
    {
        #region Seg

        public const string CURRENT_RECORD_NAME = "Current";
        public const string RESULT_RECORD_NAME = "Result";


        public const string SegInnerTimeUsed = "InnerTimeUsed";

        public const string SegInnerTimeUsedDisplayName = "Inner Time Used";
        #endregion
        #region File services

        /// <summary>
        /// Resolved once in the static constructor and shared by all algorithm atoms, so the
        /// license service must be registered before any AtomAlgoBase type is first used.
        /// </summary>
        private static readonly ILicenseService LicenseService;

        static AtomAlgoBase()
        {
            LicenseService = ServiceManager.Instance.GetService<ILicenseService>();
        }

        #endregion

        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AtomAlgoBase()
        {
            // CreateTool is called from the base constructor, so it runs before any derived
            // constructor body; overrides cannot rely on fields set there.
            ALTool = CreateTool();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="AtomAlgoBase" /> class.
        /// </summary>
        ~AtomAlgoBase()
        {
            // The finalizer path passes false; explicit Dispose suppresses finalization after
            // releasing the tool.
            Dispose(false);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Result of wrapped tool.
        /// </summary>
        public virtual VPToolResultBase Result { get; protected set; }

        /// <summary>
        /// Input image to tool.
        /// </summary>
        public virtual IVPImage LastInputImage { get; protected set; }

        public override FeatureCodeType FeatureCode
        {
            get
            {
                return FeatureCodeType.Algorithm;
            }
        }

        /// <summary>
        /// Rebuilt on each call to GetLastRunRecordFroPreview, which replaces the previous record.
        /// </summary>
        public VPRecord LastRunRecordFroPreview { get; set; }


        public virtual VPRecord  GetLastRunRecordFroPreview()
        {
            // Requires an "EndTime" common result item holding a DateTime; its tick count becomes
            // the record name, so records from different runs get different names.
            var time = ((DateTime)CommonResultItems.GetItemByName("EndTime").Value).Ticks.ToString();

            LastRunRecordFroPreview = null;
            LastRunRecordFroPreview = CreateResultRecord();

            LastRunRecordFroPreview.Name = time;

            return LastRunRecordFroPreview;
        }
        #endregion

        #region Methods

        public abstract VPRecord CreateCurrentRecord();

        public abstract VPRecord CreateResultRecord();

        public override bool CheckCanRun(out string errorCode, out string errorMessage)
        {
            errorCode = string.Empty;
            errorMessage = null;

            // In evaluative mode an atom refuses to run once 14400 seconds (4 hours) have passed
            // since the service manager start time. It then reports an error code and leaves the
            // message null.
            if (LicenseService.VPAlgorithmMode == VPAlgorithmMode.Evaluative)
            {
                var start = ServiceManager.StartUpTime;
                if ((DateTime.Now - start).TotalSeconds > 14400)
                {
                    errorCode = "0x00411310";
                    return false;
                }
            }
            return true;
        }


        #endregion

        #region Tool manipulators

        /// <summary>
        /// Wrapped tool.
        /// </summary>
        protected IALTool ALTool { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Dispose resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose all used resource.
            this.Dispose(true);
            // Tell garbage collector does not invoke destructor.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 创建一个检测工具,子类必须重写这个方法.
        /// </summary>
        /// <returns>IALTool</returns>
        protected abstract IALTool CreateTool();

        /// <summary>
        /// Dispose algorithm resource.
        /// </summary>
        /// <param name="disposing">flag disposing resource.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The reference is cleared after disposal, so a second Dispose call finds null and
            // does nothing.
            if (this.ALTool != null)
            {
                // Dispose tool
                this.ALTool?.Dispose();
                // Free reference.
                this.ALTool = null;
            }
        }

        #endregion

        #region Error handling

        /// <summary>
        /// Set algorithm error message on procedure run.
        /// </summary>
        /// <param name="errorCode">errorCode</param>
        /// <param name="errorMessage">errorMessage</param>
        public void SetAlgoErrorMessage( string errorCode, string errorMessage)
        {
 
            this.SetErrorInfo(errorCode, errorMessage);
        }

        public override bool Validate()
        {
            var result = base.Validate();

            // Setting is expected to derive from AtomAlgoSettingBase, whose input image reference
            // must validate.
            var setting = Setting as AtomAlgoSettingBase;

            if (!setting.ValidateRefItem(setting.InputImage))
            {
                var errorMessage = TranslateHelper.Translate("InputImageNotConfig", true, false);
                // Only the error code is appended to the build messages; the result still starts
                // from base validation, so earlier failures are kept.
                this.AppendBuildMessage("0x00460009");
                result = false;
            }

            return result;
        }
        #endregion

        protected override void UpdateResultAsDefault()
        {
            base.UpdateResultAsDefault();

            // Clears the wrapped tool's result so that a reset atom shows no stale values.
            Result = null;
        }

        protected override void SetDefaultCommonResultItems()
        {
            base.SetDefaultCommonResultItems();
            // Adds a double common result item for the tool's inner time, on top of the base
            // items.
            this.AddCommonResultItem(SegInnerTimeUsed, typeof(double), SegInnerTimeUsedDisplayName);
        }
    }
}
