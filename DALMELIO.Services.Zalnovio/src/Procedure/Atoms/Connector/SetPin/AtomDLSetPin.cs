/*
 * Locates connector pins on an input image. It calibrates the image, aligns it with a
 * pattern-match executor, then searches the pins inside an ROI taken from the setting, and
 * publishes a record, the connector data and the merged data as outputs. The three executors come
 * from a set-pin service chosen by the setting's ServiceMode. They are created lazily the first
 * time DLSetPinService is read, which InitializeService forces, and replaced as a set by
 * ChangeDLSetPinService. DoRun and CreateCalibratedRecord use the executors directly, so one of
 * those must run first. The constructor also starts a one-time, process-wide warm-up of the Cog
 * pattern-match executor on a background task.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DLSetPin;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin
{
    /// <summary>
    /// 工具-测试点-测试点定位(DL) 
    /// </summary>
    public class AtomDLSetPin : AtomBase, IAtomHeavy
    {
        #region Public constants.

        /// <summary>
        /// Static, so shared by all instances. The lock and flag make the constructor's warm-up run
        /// once per process.
        /// </summary>
        public static object PMAlignCreatorLocker = new object();
        public static bool IniPMAlignCreator = false;

        #endregion

        #region Private fieldes.

        /// <summary>
        /// Same object as the base Setting; CreateSetting assigns both together.
        /// </summary>
        private AtomDLSetPinSetting _setting;

        #endregion

        #region Private constants.

        /// <summary>
        /// Output port names and display names used by SetDefaultOutputItems and DoRun.
        /// </summary>
        private const string SegRecord = "Record";
        private const string SegRecordDisplayName = "Record";
        private const string SegConnectorData = "ConnectorData";
        private const string SegConnectorDataDisplayName = "ConnectorData";
        private const string SegMergedConnectorData = "MergedConnectorData";
        private const string SegMergedConnectorDataDisplayName = "MergedConnectorData";

        #endregion

        #region Private fields.

        /// <summary>
        /// Null until DLSetPinService or ChangeDLSetPinService fills it.
        /// </summary>
        private IDLSetPinService _dlSetPinService;
        private ICogService _cogService;

        #endregion

        #region Ctor.

        public AtomDLSetPin()
        {
            // Fails at construction when the Cog service is not registered, since the record
            // output type and image conversion depend on it.
            if (CogService == null)
                throw new Exception(TranslateHelper.Translate("AtomIsNull"));

            // The constructor returns without waiting for this task.
            Task.Run(() =>
            {
                if (!IniPMAlignCreator)
                {
                    lock (PMAlignCreatorLocker)
                    {
                        // The flag is checked outside and again inside the lock. Only the first
                        // task through does the work, and later ones usually skip locking.
                        if (!IniPMAlignCreator)
                        {
                            // Set before the attempt, so a failed creation is not retried by later
                            // instances.
                            IniPMAlignCreator = true;
                            var cogDlSetPinService = ServiceManager.Instance.GetService<ICogDLSetPinService>();
                            if (cogDlSetPinService != null)
                            {
                                try
                                {
                                    // The executor is created and disposed at once; nothing is
                                    // kept, and any exception is swallowed.
                                    var dispose = cogDlSetPinService.CreatePMAlignExecutor(this);
                                    dispose?.Dispose();
                                }
                                catch
                                {

                                }
                            }
                        }
                    }
                }
            });
        }

        #endregion

        #region Public properties.

        /// <summary>
        /// Set only by the DLSetPinService getter or ChangeDLSetPinService.
        /// </summary>
        public ISearchPinExecutor SearchPinExecutor { get; private set; }
        public override FeatureCodeType FeatureCode => FeatureCodeType.ConnectorDL;
        public ICalibrationExecutor CalibrationExecutor { get; private set; }
        public IPMAlignExecutor PMAlignExecutor { get; private set; }

        public IDLSetPinService DLSetPinService
        {
            get
            {
                if (_dlSetPinService == null)
                {
                    // DALMELIO mode picks the VP service and any other mode picks the Cog one. The
                    // chosen service must be registered, or the executor creation below throws on
                    // null.
                    if (this._setting.ServiceMode == DLSetPinServiceMode.DALMELIO)
                        _dlSetPinService = ServiceManager.Instance.GetService<IVPDLSetPinService>();
                    else
                        _dlSetPinService = ServiceManager.Instance.GetService<ICogDLSetPinService>();

                    // The executors are created only together with the service, so they stay null
                    // until this getter first runs.
                    CalibrationExecutor = _dlSetPinService.CreateCalibrationExecutor(this);
                    PMAlignExecutor = _dlSetPinService.CreatePMAlignExecutor(this);
                    SearchPinExecutor = _dlSetPinService.CreateSearchPinExecutor(this);
                }
                return _dlSetPinService;
            }
        }

        #endregion
        #region Public events.

        /// <summary>
        /// Raised after the new executors are already in place.
        /// </summary>
        public event EventHandler<DLSetPinServiceMode> DLSetPinServiceChanged;

        #endregion

        #region Public functions.
        public void ChangeDLSetPinService(DLSetPinServiceMode serviceMode)
        {
            // Choosing the current mode returns without rebuilding anything.
            if (serviceMode == _setting.ServiceMode) return;
            _setting.ServiceMode = serviceMode;
            IDLSetPinService newService;
            if (serviceMode == DLSetPinServiceMode.DALMELIO)
                newService = ServiceManager.Instance.GetService<IVPDLSetPinService>();
            else
                newService = ServiceManager.Instance.GetService<ICogDLSetPinService>();
            // The old service and executors are disposed only after the new service is resolved.
            // All three replacements then come from that same new service.
            _dlSetPinService?.Dispose();
            CalibrationExecutor?.Dispose();
            PMAlignExecutor?.Dispose();
            SearchPinExecutor?.Dispose();
            this._dlSetPinService = newService;
            CalibrationExecutor = newService.CreateCalibrationExecutor(this);
            PMAlignExecutor = newService.CreatePMAlignExecutor(this);
            SearchPinExecutor = newService.CreateSearchPinExecutor(this);
            DLSetPinServiceChanged?.Invoke(this, serviceMode);
        }

        public VPRecord CreateCurrentRecord()
        {
            var record = new VPRecord();
            record.Name = "Current";
            // The input image is looked up through the setting's reference. A VP image is used as
            // is and a Cog image is converted with ToVPImage. Any other type, or no image, leaves
            // the record without an image.
            object origImage = _setting.GetReferencedData<object>(_setting.InputImage);
            if (origImage != null)
            {
                var vpImage = origImage as IVPImage;
                if (vpImage != null)
                {
                    record.SetImage(vpImage);
                }
                else
                {
                    if (CogService != null)
                    {
                        if (CogService.IsICogImage(origImage.GetType()))
                        {
                            record.SetImage(CogService.ObjectToICogImage(origImage).ToVPImage());
                        }
                    }
                }
            }
            return record;
        }

        public VPRecord CreateCalibratedRecord()
        {
            var record = new VPRecord();
            record.Name = "Calibrated";
            // Needs CalibrationExecutor, so DLSetPinService must have been read first. The
            // calibrated image may be a VP image or a wrapper whose Control holds a Cog image.
            var caliImage = CalibrationExecutor.CalibratedImage;
            if (caliImage != null)
            {
                var vpImage = caliImage as IVPImage;
                if (vpImage != null)
                {
                    record.SetImage(vpImage);
                }
                else
                {
                    if (CogService != null)
                    {
                        var icogCaliImage = caliImage as IICogImage;
                        if (icogCaliImage != null)
                        {
                            if (CogService.IsICogImage(icogCaliImage.Control.GetType()))
                            {
                                record.SetImage(CogService.ObjectToICogImage(icogCaliImage.Control).ToVPImage());
                            }
                        }
                    }
                }
            }
            return record;
        }

        public VPRecord CreateSearchResultRecord()
        {
            // A missing executor, or a result that is not a VPRecord, gives an empty record. The
            // name is overwritten either way.
            var record = SearchPinExecutor?.CreateVPResultRecord() as VPRecord;
            if (record == null) record = new VPRecord();
            record.Name = "Result";
            return record;
        }

        #endregion

        #region Public overrides.

        /// <summary>
        /// 克隆方法。
        /// </summary>
        /// <returns></returns>
        public override IAtom Clone()
        {
            // Serialize runs first and its return value is discarded. Constructing the clone
            // repeats the Cog service check, while the static flag and lock keep the warm-up from
            // repeating.
            this.Serialize();
            AtomDLSetPin clone = new AtomDLSetPin();
            DoClone(clone);
            return clone;
        }

        #endregion

        #region Protected overrides.

        /// <summary>
        /// 设置输出端口。
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            // The record port's type comes from the Cog service, so CogService must be available
            // here.
            AddOutputItem(SegRecord, true, CogService.GetRecordType(), SegRecordDisplayName, false);
            AddOutputItem(SegConnectorData, true, typeof(IConnectorData), SegConnectorDataDisplayName, false);
            AddOutputItem(SegMergedConnectorData, true, typeof(IMergedConnectorData), SegMergedConnectorDataDisplayName, false);
        }

        protected override void CreateSetting()
        {
            // Keeps the typed field and the base Setting pointing at the same object.
            _setting = new AtomDLSetPinSetting(this);
            Setting = _setting;
        }

        protected override AtomStatus DoRun()
        {
            // Resolved through the setting's reference on every run.
            object inputObj = _setting.GetReferencedData<object>(_setting.InputImage);
            IImage inputImage = null;
            // The input may be a DALMELIO image or a Cog image object; anything else is treated as
            // no image.
            if(inputObj is IVPImage)
            {
                inputImage = inputObj as IVPImage;
            }
            else
            {
                // The null check guards the GetType call.
                if(inputObj!=null && CogService.IsICogImage(inputObj.GetType()))
                {
                    inputImage = CogService.ObjectToICogImage(inputObj);
                }
            }
            if(inputImage==null)
            {
                // Each stage reports its own error code and returns Fail at the first failure,
                // skipping the later stages.
                SetErrorInfo("0x0045000C", string.Empty);
                return AtomStatus.Fail;
            }
            // On failure, the recipe file path reported by the calibrator is attached to the
            // error.
            if (!CalibrationExecutor.Calibrate(inputImage, out string failedRecipeFilePath))
            {
                SetErrorInfo("0x00450036", failedRecipeFilePath);
                return AtomStatus.Fail;
            }
            // Matching and searching both use the calibrated image, not the raw input.
            PMAlignExecutor.Match(CalibrationExecutor.CalibratedImage);
            // Only a RunResult of exactly true lets the search run.
            if (PMAlignExecutor.RunResult != true)
            {
                SetErrorInfo("0x00450037", string.Empty);
                return AtomStatus.Fail;
            }

            //3.搜索点
            var data = SearchPinExecutor.Search(CalibrationExecutor.CalibratedImage, _setting.DLSearchROIInPMAlignSpace);
            // A null result from Search is treated as a failed search.
            if(data==null)
            {
                SetErrorInfo("0x00450038", string.Empty);
                return AtomStatus.Fail;
            }
            //4.结果数据填充
            OutputItems.SetValueByName(SegRecord, SearchPinExecutor.GetResultRecord());
            // The connector port gets the inner Data, while the merged port gets the whole search
            // result.
            OutputItems.SetValueByName(SegConnectorData, data.Data);
            OutputItems.SetValueByName(SegMergedConnectorData, data);
            // base.DoRun decides the final status after the outputs are set.
            return base.DoRun();
        }

        public override bool Validate()
        {
            // Every check runs and appends its own warning, so all problems are reported together.
            // Any failed check makes the result false.
            bool result = base.Validate();

            AtomDLSetPinSetting setting = Setting as AtomDLSetPinSetting;
            if (!setting.ContainsReference(setting.InputImage))
            {
                AppendBuildMessage("0x00450039",string.Empty, InfoType.Warning);
                result = false;
            }
            if(setting.NeedCalibration)
            {
                if(string.IsNullOrEmpty(setting.CalibrationFileName))
                {
                    AppendBuildMessage("0x0045003A", string.Empty, InfoType.Warning);
                    result = false;
                }
            }
            if(setting.SearchMode==SearchPinMode.DeepLearning)
            {
                // The model path is a referenced string, resolved to an absolute path before the
                // existence check.
                if(!File.Exists(setting.GetAbsolutePath(setting.GetReferencedData<string>(setting.ModelFilePath))))
                {
                    AppendBuildMessage("0x0045003B", string.Empty, InfoType.Warning);
                    result = false;
                }
            }
            // A PMAlignSpaceName is required when NeedPMAlign is false.
            if (!setting.NeedPMAlign)
            {
                if(string.IsNullOrEmpty(_setting.PMAlignSpaceName))
                {
                    AppendBuildMessage("0x0045003C", string.Empty, InfoType.Warning);
                    result = false;
                }
            }
            return result;
        }

        #endregion

        #region Internal functions.

        internal void InitializeService()
        {
            // Reading the property forces the lazy service and executor creation; the value itself
            // is discarded.
            var x= DLSetPinService;
        }

        #endregion

        #region Interanl properties.

        internal ICogService CogService
        {
            get
            {
                // A null lookup is not cached, so later reads ask the service manager again.
                if (_cogService == null)
                {
                    _cogService = ServiceManager.Instance.GetService<ICogService>();
                }
                return _cogService;
            }
        }

        #endregion
    }
}
