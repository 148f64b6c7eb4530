/*
 * Holds the measurement system as one shared object: it registers module factories, sorts added
 * modules into typed collections, judges each incoming 3D frame as pass or fail, and keeps pass
 * and total counts. Frames arrive through SetSource3D, which stores the frame in the source model,
 * runs FigureOut over the measure results and throttles to MeasureIntervalMs. Settings are
 * persisted by reflection over properties carrying SettingAttribute: SaveModel writes each model
 * as an XML node keyed by its Key and follows model references, while LoadModel rebuilds models
 * from those nodes and creates referenced ones by class name. Two files share this format: a job
 * configuration whose path the caller supplies, and a global file in the user's documents folder
 * that holds system-level settings and the language. The constructor loads the global file before
 * enabling writes to it, and GetInstance then loads the default job file if that option is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Threading;

namespace LanlaZa.Framework
{
    public class MSystem : ModelBase
    {
        /// <summary>
        /// Starts as true, so the UI is enabled until something clears it.
        /// </summary>
        private bool mUIEnabled = true;
        [Setting(Hidden = true)]
        public string Name
        {
            get { return mName; }
            set { Set(ref mName, value, () => Name); }
        }
        public bool UIEnabled
        {
            get { return mUIEnabled; }
            set { Set(ref mUIEnabled, value, () => UIEnabled); }
        }

        public static ulong FrameNumber
        {
            get; private set;
        }

        public BraveTro.ObvoToS Sensor { get; set; }

        /// <summary>
        /// Saved only into the global file. Any change to the collection's contents triggers a
        /// global save through the CollectionChanged handler attached in the constructor.
        /// </summary>
        [Setting(Save = SaveType.SaveToSystemSetting, Type = SettingType.LoadSaveSetting, DisplayTitle = "LanlaZa.LoadSaveSetting")]
        public ObservableCollection<string> RecentLoadFileNames
        {
            get { return mRecentLoadFileNames; }
            set { Set(ref mRecentLoadFileNames, value, () => RecentLoadFileNames); }
        }
        /// <summary>
        /// The global file is rewritten only when Set reports a change, so assigning the current
        /// value again writes nothing.
        /// </summary>
        [Setting(Save = SaveType.SaveToSystemSetting, DisplayTitle = "LanlaZa.DefaultLoadSetting")]
        public bool DefaultLoadSetting
        {
            get { return mDefaultLoadSetting; }
            set
            {
                if (Set(ref mDefaultLoadSetting, value, () => DefaultLoadSetting))
                {
                    SaveGlobalConfiguration();
                }
            }
        }
        [Setting(Save = SaveType.SaveToSystemSetting, Type = SettingType.Info, DisplayTitle = "LanlaZa.DefaultLoadFileName")]
        public string DefaultLoadFileName
        {
            get { return mDefaultLoadFileName; }
            set
            {
                if (Set(ref mDefaultLoadFileName, value, () => DefaultLoadFileName))
                {
                    SaveGlobalConfiguration();
                }
            }
        }

        /// <summary>
        /// Chooses which results FigureOut judges: all measure results when true, or only
        /// JudgedMeasureResults when false. The hand-picked list is shown only when it is in use,
        /// so visibility is set to the inverse of this flag.
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.JudgeAllResults")]
        public bool JudgeAllResults
        {
            get { return mJudgeAllResults; }
            set
            {
                if (Set(ref mJudgeAllResults, value, () => JudgeAllResults))
                {
                    MeasureResultsVisible = !JudgeAllResults;
                }
            }
        }
        /// <summary>
        /// Selection of results used for the overall verdict when JudgeAllResults is false. Its
        /// visibility is bound to MeasureResultsVisible by name.
        /// </summary>
        [Setting(Type = SettingType.MeasureResult, IsCollection = true, DisplayTitle = "LanlaZa.MeasureResults", BindingVisible = true, VisibleProperty = "MeasureResultsVisible")]
        public ObservableCollection<MeasureResult> JudgedMeasureResults
        {
            get { return mJudgedMeasureResults; }
            set { Set(ref mJudgedMeasureResults, value, () => JudgedMeasureResults); }
        }
        public bool MeasureResultsVisible
        {
            get { return mMeasureResultsVisible; }
            set { Set(ref mMeasureResultsVisible, value, () => MeasureResultsVisible); }
        }

        /// <summary>
        /// Verdict of the most recent frame, set by FigureOut. It is excluded from saving, so a
        /// loaded configuration never restores an old verdict.
        /// </summary>
        [Setting(Type = SettingType.PassIndicator, Save = SaveType.No)]
        public bool Pass
        {
            get { return mPass; }
            set { Set(ref mPass, value, () => Pass); }
        }
        /// <summary>
        /// PassCount and TotalCount are raised by FigureOut once per frame and zeroed by
        /// ResetMeasureStatisticsHandler.
        /// </summary>
        public ulong PassCount
        {
            get { return mPassCount; }
            set { Set(ref mPassCount, value, () => PassCount); }
        }
        public ulong TotalCount
        {
            get { return mTotalCount; }
            set { Set(ref mTotalCount, value, () => TotalCount); }
        }
        /// <summary>
        /// Minimum period between frames in milliseconds. Zero or a negative value turns off the
        /// wait in SetSource3D.
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.MeasureIntervalMs")]
        public int MeasureIntervalMs
        {
            get { return mMeasureIntervalMs; }
            set { Set(ref mMeasureIntervalMs, value, () => MeasureIntervalMs); }
        }
        /// <summary>
        /// Unlike the other global settings, this saves on every assignment, whether or not Set
        /// reports a change.
        /// </summary>
        [Setting(Save = SaveType.SaveToSystemSetting, DisplayTitle = "LanlaZa.LogLevel")]
        public LogLevelType LogLevel
        {
            get { return mLogLevel; }
            set
            {
                Set(ref mLogLevel, value, () => LogLevel);
                SaveGlobalConfiguration();
            }
        }

        /// <summary>
        /// Milliseconds from the start of the previous measurement to the end of judging the
        /// current frame, as computed in SetSource3D.
        /// </summary>
        [Setting(Type = SettingType.GlobalInfo, Save = SaveType.No)]
        public int MeasureTimeMs
        {
            get { return mMeasureTimeMs; }
            set { Set(ref mMeasureTimeMs, value, () => MeasureTimeMs); }
        }
        /// <summary>
        /// Exposed to the settings UI as a button. Writing a new value is the trigger; the value
        /// itself carries no meaning. The reset runs only when Set reports a change, so writing the
        /// same number again does nothing.
        /// </summary>
        [Setting(Type = SettingType.Button, DisplayTitle = "LanlaZa.ResetMeasureStatistics", Save = SaveType.No)]
        public int ResetMeasureStatistics
        {
            get { return mResetMeasureStatistics; }
            set
            {
                if (Set(ref mResetMeasureStatistics, value, () => ResetMeasureStatistics))
                {
                    ResetMeasureStatisticsHandler();
                }
            }
        }

        /// <summary>
        /// Module-owned data mirrored from the module lists: AddModule and RemoveModule keep each
        /// of these in step with Preprocesses, Features and Measures.
        /// </summary>
        [Setting(Hidden = true)]
        public ObservableCollection<Model3D> Model3Ds { get; private set; }
        [Setting(Hidden = true)]
        public ObservableCollection<Model3D> CrossSectionModel3Ds { get; private set; }
        [Setting(Hidden = true)]
        public ObservableCollection<DataBase> FeatureDatas { get; private set; }
        [Setting(Hidden = true)]
        public ObservableCollection<MeasureResult> MeasureResults { get; private set; }
        [Setting(Hidden = true)]
        public ObservableCollection<PreprocessBase> Preprocesses { get; private set; }
        [Setting(Hidden = true)]
        public ObservableCollection<FeatureBase> Features { get; private set; }
        [Setting(Hidden = true)]
        public ObservableCollection<MeasureBase> Measures { get; private set; }
        [Setting(Hidden = true)]
        public ObservableCollection<ModuleBase> MiscModules { get; private set; }
        /// <summary>
        /// Filled once in the constructor. Callers pass entries to AddModule(IModuleFactory) to
        /// create and register modules.
        /// </summary>
        public ObservableCollection<IModuleFactory> ModuleFactories { get; private set; }

        /// <summary>
        /// A job file loads only if its major version equals this one and its minor version is not
        /// greater than this one. A lower minor version loads after a warning.
        /// </summary>
        public const int ConfigurationFileMajorVersion = 3;
        public const int ConfigurationFileMinorVersion = 1;
        public const int GlobalConfigurationFileMajorVersion = 1;
        public const int GlobalConfigurationFileMinorVersion = 1;
        /// <summary>
        /// These names are raised through OnPropertyChanged as if they were property names, so
        /// PropertyChanged listeners can tell module and measure changes apart by comparing the
        /// name.
        /// </summary>
        public const string ModuleAddedEvent = "ModuleAddedEvent";
        public const string ModuleRemovedEvent = "ModuleRemovedEvent";
        public const string MeasureAddedEvent = "MeasureAddedEvent";
        public const string MeasureRemovedEvent = "MeasureRemovedEvent";
        public const string ModuleHideVisualElementsEvent = "ModuleHideVisualElementsEvent";
        public const string ConfigurationLoadedEvent = "ConfigurationLoadedEvent";
        public const byte MaskValidBits = 7;

        /// <summary>
        /// Names of the XML elements and attributes shared by the save and load routines. Every
        /// model node must contain a Key child with a Value attribute, because ordering and loading
        /// both parse it.
        /// </summary>
        private const string ConfFileRootName = "Configuration";
        private const string MajorVersionAttrName = "MajorVersion";
        private const string MinorVersionAttrName = "MinorVersion";
        private const string LanguageAttrName = "Language";
        private const string SystemNodeName = "System";
        private const string ModelNodeName = "Model";
        private const string ValueAttrName = "Value";
        private const string ForeignKeyAttrName = "ForeignKey";
        private const string ItemNodeName = "Item";
        private const string KeyNodeName = "Key";
        private const string ClassNameAttrName = "ClassName";
        private const string GlobalConfFileName = "MeasureGlobal.xml";

        /// <summary>
        /// Static so it can be read without the instance. It holds only the codes accepted by
        /// SetLanguage.
        /// </summary>
        public static string Language
        {
            get; private set;
        }
        public static BinningStateEnum BinningState
        {
            get; private set;
        }

        /// <summary>
        /// Lazy singleton. The instance is stored before Init runs because Init reads it through
        /// mSingleSystem and may load the default configuration into it.
        /// </summary>
        public static MSystem GetInstance()
        {
            if (mSingleSystem == null)
            {
                mSingleSystem = new MSystem();
                mSingleSystem.Init();
            }

            return mSingleSystem;
        }

        public delegate void EnableCrossSectionDisplayCallbackType();
        public EnableCrossSectionDisplayCallbackType EnableCrossSectionDisplayCallback;

        /// <summary>
        /// Called once per captured frame. Numbers the frame, tracks the binning mode, stores the
        /// frame in the source model, judges the results, then waits if the frame arrived sooner
        /// than MeasureIntervalMs.
        /// </summary>
        public void SetSource3D(BraveTro.ManagedDataFrameFloat3DStruct managedFrameFloat3D)
        {
            Tools.DebugPrint("Enter SetSource3D +++");
            // FrameNumber is a ulong. In C#'s default unchecked context it wraps from
            // ulong.MaxValue to 0, and the next lines skip 0, so after the first frame the number
            // is never 0.
            FrameNumber++;
            if(FrameNumber == 0)
            {
                FrameNumber++;
            }
            OnPropertyChanged("FrameNumber");
            Tools.DebugPrint("SetSource3D @@@1 : " + FrameNumber);

            // Any nonzero binning value from the frame is treated as 2x2 binning. A property
            // change is raised only when the mode actually changes.
            BinningStateEnum state = managedFrameFloat3D.FrameInfo.BasicSetings.BinningState == 0 ? BinningStateEnum.Off : BinningStateEnum.Binning2x2;
            if(BinningState != state)
            {
                BinningState = state;
                OnPropertyChanged("BinningState");
            }
            Tools.DebugPrint("SetSource3D @@@2");

            mSourceModel3D.SetFrame(managedFrameFloat3D);
            Tools.DebugPrint("SetSource3D @@@3");
            mSourceModel3D.SetTimestamp();
            FigureOut();
            // The elapsed time counts from the end of the previous call, or from
            // HandleSource3DStartSnap. Example: with MeasureIntervalMs 100 and 30 ms elapsed, the
            // thread sleeps 70 ms. With 120 ms elapsed there is no sleep.
            TimeSpan ts = DateTime.Now - mMeasureStartTime;
            MeasureTimeMs = (int)ts.TotalMilliseconds;
            if(MeasureIntervalMs > 0 && MeasureTimeMs < MeasureIntervalMs)
            {
                Thread.Sleep(MeasureIntervalMs - MeasureTimeMs);
            }
            // Reset after any sleep, so the next frame's time starts here.
            mMeasureStartTime = DateTime.Now;
            Tools.DebugPrint("Exit SetSource3D ---");
        }

        /// <summary>
        /// Restarts the timing reference when a capture begins, so idle time before the first frame
        /// is not counted as measurement time.
        /// </summary>
        public void HandleSource3DStartSnap()
        {
            mMeasureStartTime = DateTime.Now;
        }

        /// <summary>
        /// Accepts only the exact lowercase codes "zh-cn" and "en-us"; anything else, including
        /// "zh-CN" or null, becomes "en-us". The change is announced under the name "Language",
        /// which matches the static property name.
        /// </summary>
        public void SetLanguage(string lan)
        {
            if(lan != "zh-cn" && lan != "en-us")
            {
                lan = "en-us";
            }
            Language = lan;
            OnPropertyChanged(LanguageAttrName);
            SaveGlobalConfiguration();
        }
        
        /// <summary>
        /// Returns null for a null factory. Otherwise the created module goes through the instance
        /// overload, so it is sorted like any other module.
        /// </summary>
        public ModuleBase AddModule(IModuleFactory factory)
        {
            if(factory == null)
            {
                return null;
            }
            ModuleBase module = factory.Create();
            return AddModule(module);
        }
        /// <summary>
        /// Sorts the module by its most specific base class and also publishes the data the module
        /// owns. A prepress output goes to Model3Ds, or, if it is a cross-section, takes the
        /// module's name and goes to CrossSectionModel3Ds. A feature's Data goes to FeatureDatas,
        /// and a measure's Result goes to MeasureResults. Anything else goes to MiscModules.
        /// Returns the same instance, or null for null input.
        /// </summary>
        public ModuleBase AddModule(ModuleBase instance)
        {
            if(instance == null)
            {
                return null;
            }

            if(instance is PreprocessBase)
            {
                PreprocessBase preprocess = instance as PreprocessBase;
                Preprocesses.Add(preprocess);
                if(!preprocess.Output3D.IsCrossSection)
                {
                    Model3Ds.Add(preprocess.Output3D);
                }
                else
                {
                    preprocess.Output3D.Name = preprocess.Name;
                    CrossSectionModel3Ds.Add(preprocess.Output3D);
                }
            }
            else if(instance is FeatureBase)
            {
                FeatureBase feature = instance as FeatureBase;
                Features.Add(feature);
                FeatureDatas.Add(feature.Data);
            }
            else if(instance is MeasureBase)
            {
                MeasureBase measure = instance as MeasureBase;
                Measures.Add(measure);
                MeasureResults.Add(measure.Result);
                OnPropertyChanged(MeasureAddedEvent);
            }
            else
            {
                MiscModules.Add(instance);
            }

            OnPropertyChanged(ModuleAddedEvent);
            return instance;
        }
        /// <summary>
        /// Mirrors AddModule branch by branch, so each module's output, data or result leaves the
        /// same collection it was added to. The module is disposed after it is unlinked, and
        /// ModuleRemovedEvent is raised last.
        /// </summary>
        public void RemoveModule(ModuleBase instance)
        {
            if (instance is PreprocessBase)
            {
                PreprocessBase preprocess = instance as PreprocessBase;
                Preprocesses.Remove(preprocess);
                if (!preprocess.Output3D.IsCrossSection)
                {
                    Model3Ds.Remove(preprocess.Output3D);
                }
                else
                {
                    CrossSectionModel3Ds.Remove(preprocess.Output3D);
                }
            }
            else if (instance is FeatureBase)
            {
                FeatureBase feature = instance as FeatureBase;
                Features.Remove(feature);
                FeatureDatas.Remove(feature.Data);
            }
            else if (instance is MeasureBase)
            {
                MeasureBase measure = instance as MeasureBase;
                Measures.Remove(measure);
                MeasureResults.Remove(measure.Result);
                OnPropertyChanged(MeasureRemovedEvent);
            }
            else
            {
                MiscModules.Remove(instance);
            }

            instance.Dispose();
            OnPropertyChanged(ModuleRemovedEvent);
        }

        /// <summary>
        /// Returns a new list ordered as preprocesses, features, measures, then misc modules.
        /// Because it is a copy, callers can remove modules while looping over it.
        /// </summary>
        public List<ModuleBase> GetAllModules()
        {
            List<ModuleBase> modules = new List<ModuleBase>();
            modules.AddRange(Preprocesses.ToList());
            modules.AddRange(Features.ToList());
            modules.AddRange(Measures.ToList());
            modules.AddRange(MiscModules.ToList());
            return modules;
        }
        /// <summary>
        /// Loops over the copy from GetAllModules, because RemoveModule changes the source
        /// collections, and changing an ObservableCollection during its own foreach throws.
        /// </summary>
        public void RemoveAllModules()
        {
            List<ModuleBase> all = GetAllModules();
            foreach(ModuleBase module in all)
            {
                RemoveModule(module);
            }
        }

        public void FireModuleHideVisualElementsEvent()
        {
            OnPropertyChanged(ModuleHideVisualElementsEvent);
        }

        /// <summary>
        /// Writes the job configuration at version 3.1. Passing false to SaveModel keeps
        /// global-only settings out of the file. Save errors propagate to the caller, so a false
        /// result is never returned.
        /// </summary>
        public bool SaveConfiguration(string file)
        {
            List<ModelBase> savedModels = new List<ModelBase>();
            XmlDocument doc = new XmlDocument();
            XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.AppendChild(dec);

            XmlNode root = doc.CreateElement(ConfFileRootName);
            doc.AppendChild(root);

            XmlAttribute mjAttr = doc.CreateAttribute(MajorVersionAttrName);
            mjAttr.Value = ConfigurationFileMajorVersion.ToString();
            root.Attributes.Append(mjAttr);

            XmlAttribute miAttr = doc.CreateAttribute(MinorVersionAttrName);
            miAttr.Value = ConfigurationFileMinorVersion.ToString();
            root.Attributes.Append(miAttr);

            SaveModel(this, doc, root, savedModels, false);

            doc.Save(file);

            return true;
        }

        /// <summary>
        /// Replaces the current job with the one in the file. If the file cannot be read, parsed or
        /// versioned, it returns false with the modules already removed and the source model
        /// restored. Once the header passes, it returns true even if LoadModel throws; that error
        /// is only logged and shown to the user.
        /// </summary>
        public bool LoadConfiguration(string file)
        {
            RemoveAllModules();
            // The source model is taken out before loading. Reloading the Model3Ds list disposes
            // every model still in it, and the source model must survive. It is then registered in
            // createdModels under its saved key, so the load puts this same instance back into the
            // list.
            Model3Ds.Remove(mSourceModel3D);

            Dictionary<int, XmlNode> modelNodes = new Dictionary<int, XmlNode>();
            List<ModelBase> loadedModels = new List<ModelBase>();
            List<ModelBase> pendingLoadModels = new List<ModelBase>();
            Dictionary<int, ModelBase> createdModels = new Dictionary<int, ModelBase>();
            XmlDocument doc = new XmlDocument();
            // A null resolver stops the document from fetching external DTDs or entities while
            // loading.
            doc.XmlResolver = null;
            try
            {
                doc.Load(file);
            }
            catch
            {
                Model3Ds.Add(mSourceModel3D);
                return false;
            }

            XmlNode root = doc.CreateElement(ConfFileRootName);
            root = doc.SelectSingleNode(ConfFileRootName);
            int rootMj;
            int rootMi;
            if (root == null || root.Attributes[MajorVersionAttrName] == null || root.Attributes[MinorVersionAttrName] == null
                || !int.TryParse(root.Attributes[MajorVersionAttrName].Value, out rootMj)
                || !int.TryParse(root.Attributes[MinorVersionAttrName].Value, out rootMi))
            {
                Model3Ds.Add(mSourceModel3D);
                return false;
            }
            // Example with version 3.1: a file at 3.0 loads after an old-version warning, a file
            // at 3.2 or 2.1 is rejected, and the source model is put back first.
            if (rootMj != ConfigurationFileMajorVersion || rootMi > ConfigurationFileMinorVersion)
            {
                LanlaZa.UI.MeasureViewCenter.ShowMessageBox("[" + ConfigurationFileMajorVersion + "." + ConfigurationFileMinorVersion + "] " + LanlaZa.Framework.Language.Translate("LanlaZa.UnsupportFileVersion") + " : " + rootMj + "." + rootMi);
                Model3Ds.Add(mSourceModel3D);
                return false;
            }
            else if(rootMi != ConfigurationFileMinorVersion)
            {
                LanlaZa.UI.MeasureViewCenter.ShowMessageBox("[" + ConfigurationFileMajorVersion + "." + ConfigurationFileMinorVersion + "] " + LanlaZa.Framework.Language.Translate("LanlaZa.OldFileVersion") + " " + rootMj + "." + rootMi);
            }

            foreach (XmlNode node in root.ChildNodes)
            {
                // Key parsing sits outside the try, so a node without a numeric Key child throws
                // to the caller. A repeated key also throws, when it is added to modelNodes.
                int key = int.Parse(node.SelectSingleNode(KeyNodeName).Attributes[ValueAttrName].Value);
                if (node.Name == SystemNodeName)
                {
                    // The system takes the key stored in the file, so references to it from other
                    // nodes resolve to this instance. The source model's key is read from the
                    // first Item under the system's Model3Ds node.
                    Key = key;
                    mSourceModel3D.Key = int.Parse(node.SelectSingleNode(GetMemberName(() => Model3Ds)).ChildNodes[0].Attributes[ForeignKeyAttrName].Value);
                    createdModels.Add(Key, this);
                    createdModels.Add(mSourceModel3D.Key, mSourceModel3D);
                    pendingLoadModels.Add(mSourceModel3D);
                }
                modelNodes.Add(key, node);
            }
            // LoadModel starts at the system node and reaches every other model only through
            // references, so nodes that nothing refers to are never instantiated.
            SetLoadingStatus();
            try
            {
                LoadModel(this, modelNodes, createdModels, loadedModels, pendingLoadModels);
            }
            catch(Exception ex)
            {
                UnsetLoadingStatus();
                Tools.ErrorPrint("LoadConfiguration exception: " + ex.Message);
                LanlaZa.UI.MeasureViewCenter.ShowMessageBox(LanlaZa.Framework.Language.Translate("LanlaZa.LoadException"));
            }
            UnsetLoadingStatus();

            OnPropertyChanged(ConfigurationLoadedEvent);
            
            return true;
        }

        /// <summary>
        /// Runs base cleanup first, then writes the exit banner that pairs with the start banner
        /// from Init, and calls Tools.ExitLog last.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Tools.InfoPrint("---------------- MSystem Exit ----------------");
            Tools.ExitLog();
        }

        // MSystem private part
        private string GlobalConfDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + "LanlaZa" + "\\";

        /// <summary>
        /// Private so instances come only from GetInstance. The collections and the source model
        /// must exist before LoadGlobalConfiguration, because loading writes into them through
        /// reflection. Saving is enabled only at the end: the SetLanguage call here, and every
        /// setter and list change made by the global load, reach SaveGlobalConfiguration while it
        /// still returns false.
        /// </summary>
        private MSystem()
        {
            EnableKey();
            Name = SystemNodeName;
            SetLanguage("en-us");
            CrossSectionModel3Ds = new ObservableCollection<Model3D>();
            Model3Ds = new ObservableCollection<Model3D>();
            FeatureDatas = new ObservableCollection<DataBase>();
            MeasureResults = new ObservableCollection<MeasureResult>();
            Preprocesses = new ObservableCollection<PreprocessBase>();
            Features = new ObservableCollection<FeatureBase>();
            Measures = new ObservableCollection<MeasureBase>();
            MiscModules = new ObservableCollection<ModuleBase>();
            ModuleFactories = new ObservableCollection<IModuleFactory>();
            // Each available module type is registered here. Add a factory to this list to make a
            // new module type available to AddModule callers.
            ModuleFactories.Add(new Preprocess.FeatureBasedAlignmentFactory());
            ModuleFactories.Add(new Preprocess.CorrectPlaneFactory());
            ModuleFactories.Add(new Preprocess.CrossSectionFactory());
           ModuleFactories.Add(new Preprocess.CrossSectionRectangleFactory());
            ModuleFactories.Add(new Feature.PointFeatureFactory());
            ModuleFactories.Add(new Feature.LineFeatureFactory());
            ModuleFactories.Add(new Feature.CircleFeatureFactory());
            ModuleFactories.Add(new Feature.PlaneFeatureFactory());
            ModuleFactories.Add(new Feature.ConstructedPointFeatureFactory());
            ModuleFactories.Add(new Feature.ConstructedLineFeatureFactory());
            ModuleFactories.Add(new Feature.ConstructedPlaneFeatureFactory());
            ModuleFactories.Add(new Measure.PointToPointMeasureFactory());
            ModuleFactories.Add(new Measure.PointToLineMeasureFactory());
            ModuleFactories.Add(new Measure.PointToPlaneMeasureFactory());
            ModuleFactories.Add(new Measure.CircleMeasureFactory());
            ModuleFactories.Add(new Measure.FlatnessMeasureFactory());
            ModuleFactories.Add(new Measure.RoughnessMeasureFactory());
            ModuleFactories.Add(new Measure.IncludedAngleMeasureFactory());
            ModuleFactories.Add(new Measure.RepeatabilityMeasureFactory());
            ModuleFactories.Add(new Measure.SectionalAreaMeasureFactory());
            ModuleFactories.Add(new Measure.CrossSectionInterceptMeasureFactory());
            ModuleFactories.Add(new Measure.VolumeMeasureFactory());
            ModuleFactories.Add(new Measure.TemperatureMeasureFactory());
            ModuleFactories.Add(new Measure.CombinationMeasureFactory());
            ModuleFactories.Add(new Misc.IOControlFactory());
            ModuleFactories.Add(new Misc.ReportFactory());

            // The source model always sits in Model3Ds and receives each frame in SetSource3D.
            // LoadConfiguration keeps this same instance across reloads.
            mSourceModel3D = Model3D.CreateInstance(true);
            mSourceModel3D.Name = "Source";
            Model3Ds.Add(mSourceModel3D);

            RecentLoadFileNames = new ObservableCollection<string>();
            RecentLoadFileNames.CollectionChanged += RecentLoadFileNames_CollectionChanged;

            LoadGlobalConfiguration();
            mMeasureStartTime = DateTime.Now;
            GlobalConfSaveEnabled = true;
        }

        private static MSystem mSingleSystem;
        private string mName;
        private ObservableCollection<string> mRecentLoadFileNames;
        private bool mDefaultLoadSetting = false;
        private string mDefaultLoadFileName = "";
        private bool mJudgeAllResults = true;
        private ObservableCollection<MeasureResult> mJudgedMeasureResults = new ObservableCollection<MeasureResult>();
        private bool mMeasureResultsVisible;
        private bool mPass = true;
        private ulong mPassCount;
        private ulong mTotalCount;
        private LogLevelType mLogLevel = LogLevelType.Info;
        private Model3D mSourceModel3D;
        private int mMeasureIntervalMs;
        private int mMeasureTimeMs;
        private DateTime mMeasureStartTime;
        private int mResetMeasureStatistics;

        /// <summary>
        /// Runs after the global file has loaded, so DefaultLoadSetting and DefaultLoadFileName
        /// already hold their saved values. A load failure here only leaves the system without
        /// modules.
        /// </summary>
        private void Init()
        {
            Tools.InfoPrint("============== MSystem Start ==============");
            if (mSingleSystem.DefaultLoadSetting)
            {
                mSingleSystem.LoadConfiguration(mSingleSystem.DefaultLoadFileName);
            }
        }

        /// <summary>
        /// Saves after every add, remove or clear on the recent-files list. During construction the
        /// call is a no-op until saving is enabled.
        /// </summary>
        private void RecentLoadFileNames_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SaveGlobalConfiguration();
        }

        /// <summary>
        /// Clears the statistics kept by each measure result, then zeroes the frame counters.
        /// </summary>
        private void ResetMeasureStatisticsHandler()
        {
            foreach(MeasureResult mr in MeasureResults)
            {
                mr.ResetStatistics();
            }
            PassCount = 0;
            TotalCount = 0;
        }

        /// <summary>
        /// All-pass rule: one failing result makes the frame fail, and an empty set counts as a
        /// pass. Example: with three results where the second fails, the loop stops at the second,
        /// Pass becomes false, PassCount stays the same and TotalCount rises by one.
        /// </summary>
        private bool FigureOut()
        {
            ObservableCollection<MeasureResult> measureResults = JudgeAllResults ? MeasureResults : JudgedMeasureResults;
            bool pass = true;
            foreach(MeasureResult result in measureResults)
            {
                if(!result.Pass)
                {
                    pass = false;
                    break;
                }
            }
            Pass = pass;
            if(Pass)
            {
                PassCount++;
            }
            TotalCount++;
            return true;
        }

        /// <summary>
        /// False while the constructor runs, so the global load does not write back the file it is
        /// reading.
        /// </summary>
        private bool GlobalConfSaveEnabled = false;
        /// <summary>
        /// Rewrites the whole global file at version 1.1, with the current language as a root
        /// attribute. Passing true to SaveModel writes only properties marked SaveToSystemSetting.
        /// The folder is created on first use.
        /// </summary>
        private bool SaveGlobalConfiguration()
        {
            if(!GlobalConfSaveEnabled)
            {
                return false;
            }

            List<ModelBase> savedModels = new List<ModelBase>();
            XmlDocument doc = new XmlDocument();
            XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.AppendChild(dec);

            XmlNode root = doc.CreateElement(ConfFileRootName);
            doc.AppendChild(root);

            XmlAttribute mjAttr = doc.CreateAttribute(MajorVersionAttrName);
            mjAttr.Value = GlobalConfigurationFileMajorVersion.ToString();
            root.Attributes.Append(mjAttr);

            XmlAttribute miAttr = doc.CreateAttribute(MinorVersionAttrName);
            miAttr.Value = GlobalConfigurationFileMinorVersion.ToString();
            root.Attributes.Append(miAttr);

            XmlAttribute lanAttr = doc.CreateAttribute(LanguageAttrName);
            lanAttr.Value = Language;
            root.Attributes.Append(lanAttr);

            SaveModel(this, doc, root, savedModels, true);

            if(!Directory.Exists(GlobalConfDir))
            {
                Directory.CreateDirectory(GlobalConfDir);
            }
            doc.Save(GlobalConfDir + GlobalConfFileName);

            return true;
        }

        /// <summary>
        /// Reads the global file, if present, into the system's global settings. A missing,
        /// unreadable or newer file returns false and leaves the constructor defaults in place.
        /// </summary>
        private bool LoadGlobalConfiguration()
        {
            Dictionary<int, XmlNode> modelNodes = new Dictionary<int, XmlNode>();
            List<ModelBase> loadedModels = new List<ModelBase>();
            List<ModelBase> pendingLoadModels = new List<ModelBase>();
            Dictionary<int, ModelBase> createdModels = new Dictionary<int, ModelBase>();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(GlobalConfDir + GlobalConfFileName);
            }
            catch
            {
                return false;
            }

            XmlNode root = doc.CreateElement(ConfFileRootName);
            root = doc.SelectSingleNode(ConfFileRootName);
            int rootMj;
            int rootMi;
            if (root == null || root.Attributes[MajorVersionAttrName] == null || root.Attributes[MinorVersionAttrName] == null
                || !int.TryParse(root.Attributes[MajorVersionAttrName].Value, out rootMj)
                || !int.TryParse(root.Attributes[MinorVersionAttrName].Value, out rootMi))
            {
                return false;
            }
            if (rootMj != GlobalConfigurationFileMajorVersion || rootMi > GlobalConfigurationFileMinorVersion)
            {
                return false;
            }

            // The language is applied before the settings. Its own save attempt is a no-op because
            // saving is not yet enabled.
            SetLanguage(root.Attributes[LanguageAttrName].Value);

            foreach (XmlNode node in root.ChildNodes)
            {
                if (node.Name != SystemNodeName)
                {
                    continue;
                }
                // The node is stored under the system's current key rather than the key in the
                // file, because LoadModel looks up a model's node by model.Key.
                modelNodes.Add(Key, node);
                LoadModel(this, modelNodes, createdModels, loadedModels, pendingLoadModels);
            }

            return true;
        }

        /// <summary>
        /// Writes one model node, then, depth-first, the models it references. The savedModels list
        /// stops repeats and reference cycles. A property is written only if its Save mode matches
        /// the file type: SaveToSystemSetting goes only into the global file and every other saved
        /// mode only into the job file. A Conditional property is also written only when the bool
        /// property named by SaveConditionalProperty is true.
        /// </summary>
        private void SaveModel(ModelBase model, XmlDocument doc, XmlNode root, List<ModelBase> savedModels, bool systemSetting)
        {
            if (model == null || model.Key == ModelBase.NullKey || savedModels.Contains(model))
            {
                return;
            }
            System.Type type = model.GetType();
            List<ModelBase> associatedModels = new List<ModelBase>();
            PropertyInfo[] props = GetOderedSettingProperties(model);
            string modelNodeName = model is MSystem ? SystemNodeName : ModelNodeName;
            XmlNode modelNode = doc.CreateElement(modelNodeName);
            XmlAttribute cnAttr = doc.CreateAttribute(ClassNameAttrName);
            cnAttr.Value = model.GetType().FullName;
            modelNode.Attributes.Append(cnAttr);

            foreach (PropertyInfo prop in props)
            {
                SettingAttribute settingAttr = Attribute.GetCustomAttribute(prop, typeof(SettingAttribute)) as SettingAttribute;
                if (settingAttr == null || settingAttr.Save == SaveType.No)
                {
                    continue;
                }
                // Example: a SaveToSystemSetting property with systemSetting false gives true !=
                // false, so it is skipped from the job file. A plain saved property is skipped
                // from the global file in the same way.
                if((settingAttr.Save == SaveType.SaveToSystemSetting) != systemSetting)
                {
                    continue;
                }
                if(settingAttr.Save == SaveType.Conditional)
                {
                    PropertyInfo ccprop = type.GetProperty(settingAttr.SaveConditionalProperty);
                    bool conditionMet = (bool)ccprop.GetValue(model, null);
                    if(!conditionMet)
                    {
                        continue;
                    }
                }

                XmlNode propNode = null;
                object propValue = prop.GetValue(model, null);
                System.Type propType = prop.PropertyType;
                if (propValue == null)
                {
                    continue;
                }
                // Scalars and model references need a setter, because loading assigns them. Lists
                // are filled in place, so a read-only collection property is still saved.
                if(propType.IsValueType || propType.IsEquivalentTo(typeof(string)))
                {
                    if (!prop.CanWrite)
                    {
                        continue;
                    }
                    propNode = GenSinglePropertyNode(doc, prop.Name, propValue);
                    if (propNode == null)
                    {
                        continue;
                    }
                }
                else if(propValue is ModelBase)
                {
                    if (!prop.CanWrite)
                    {
                        continue;
                    }
                    propNode = GenSinglePropertyNode(doc, prop.Name, propValue);
                    if (propNode == null)
                    {
                        continue;
                    }
                    if (!savedModels.Contains(propValue as ModelBase))
                    {
                        associatedModels.Add(propValue as ModelBase);
                    }
                }
                else if (propValue is System.Collections.IList)
                {
                    System.Collections.IList list = propValue as System.Collections.IList;
                    if (list.Count == 0)
                    {
                        continue;
                    }
                    propNode = doc.CreateElement(prop.Name);
                    foreach (var item in list)
                    {
                        XmlNode itemNode = GenSinglePropertyNode(doc, ItemNodeName, item);
                        if (itemNode == null)
                        {
                            continue;
                        }
                        propNode.AppendChild(itemNode);
                        if (item is ModelBase && !savedModels.Contains(item as ModelBase))
                        {
                            associatedModels.Add(item as ModelBase);
                        }
                    }
                }
                else
                {
                    continue;
                }
                modelNode.AppendChild(propNode);
            }
            // The node is placed before the referenced models are saved, and the ordered insert
            // keeps the root's children sorted by key whatever the recursion order.
            AppendModelNodeOrdered(root, modelNode, model.Key);
            savedModels.Add(model);

            foreach (var am in associatedModels.ToArray())
            {
                SaveModel(am, doc, root, savedModels, systemSetting);
            }
        }

        /// <summary>
        /// Keeps the root's children in ascending key order. It scans from the end for the last
        /// node with a smaller key and inserts after it. Example: with keys 2, 5, 9, key 7 goes
        /// after 5. Key 1 finds no smaller key and goes to the front. A duplicate key 5 lands just
        /// before the existing 5.
        /// </summary>
        private void AppendModelNodeOrdered(XmlNode root, XmlNode node, int key)
        {
            XmlNodeList nodes = root.ChildNodes;
            if (nodes.Count == 0)
            {
                root.AppendChild(node);
                return;
            }
            bool appended = false;
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                XmlNode cnode = nodes[i];
                int ckey = int.Parse(cnode.SelectSingleNode(KeyNodeName).Attributes[ValueAttrName].Value);
                if (ckey < key)
                {
                    root.InsertAfter(node, cnode);
                    appended = true;
                    break;
                }
            }
            if (!appended)
            {
                root.InsertBefore(node, nodes[0]);
            }
        }

        /// <summary>
        /// Scalars and strings are stored as ToString() text in Value, and models as their key in
        /// ForeignKey. A null value, a model with NullKey, or any other type returns null, which
        /// callers treat as nothing to write.
        /// </summary>
        private XmlNode GenSinglePropertyNode(XmlDocument doc, string nodeName, object propertyValue)
        {
            if(propertyValue == null)
            {
                return null;
            }
            XmlNode propNode = doc.CreateElement(nodeName);
            System.Type propType = propertyValue.GetType();
            if(propType.IsValueType || propType.IsEquivalentTo(typeof(string)))
            {
                XmlAttribute valueAttr = doc.CreateAttribute(ValueAttrName);
                propNode.Attributes.Append(valueAttr);
                valueAttr.Value = propertyValue.ToString();
            }
            else if (propertyValue is ModelBase)
            {
                ModelBase model = propertyValue as ModelBase;
                if (model == null || model.Key == ModelBase.NullKey)
                {
                    return null;
                }
                XmlAttribute keyAttr = doc.CreateAttribute(ForeignKeyAttrName);
                propNode.Attributes.Append(keyAttr);
                keyAttr.Value = model.Key.ToString();
            }
            else
            {
                return null;
            }
            return propNode;
        }

        /// <summary>
        /// Fills one model's properties from its node, then loads every model still pending,
        /// including those created while reading this one. A model is skipped if it is null, has no
        /// node for its key, or is already loaded, which ends the recursion on shared and circular
        /// references. Properties with no matching child node keep their current values.
        /// </summary>
        private void LoadModel(ModelBase model, Dictionary<int, XmlNode> modelNodes, Dictionary<int, ModelBase> createdModels, List<ModelBase> loadedModels, List<ModelBase> pendingLoadModels)
        {
            if (model == null || !modelNodes.ContainsKey(model.Key) || loadedModels.Contains(model))
            {
                return;
            }

            PropertyInfo[] props = GetOderedSettingProperties(model);

            XmlNode modelNode = modelNodes[model.Key];
            foreach (PropertyInfo prop in props)
            {
                XmlNode propNode = modelNode.SelectSingleNode(prop.Name);
                if (propNode == null)
                {
                    continue;
                }
                System.Type propType = prop.PropertyType;
                object originalValue = prop.GetValue(model, null);
                if (propType.IsValueType || propType.IsEquivalentTo(typeof(string)) || propType.IsSubclassOf(typeof(ModelBase)) || propType.IsEquivalentTo(typeof(ModelBase)))
                {
                    if (!prop.CanWrite)
                    {
                        continue;
                    }
                    // The model being replaced is disposed before the new value is read. A
                    // reference that resolves to the same instance therefore gets that instance
                    // back after Dispose.
                    if (originalValue != null && originalValue is ModelBase)
                    {
                        (originalValue as ModelBase).Dispose();
                    }
                    object val = ReadSinglePropertyNode(propNode, propType, modelNodes, createdModels, pendingLoadModels);
                    if (val != null)
                    {
                        prop.SetValue(model, val, null);
                    }
                }
                else if (originalValue is System.Collections.IList)
                {
                    // Existing model items are disposed and the list is emptied, then rebuilt from
                    // the Item nodes. The item type comes from the first generic argument, so the
                    // property type must be generic, such as ObservableCollection<T>.
                    System.Collections.IList list = originalValue as System.Collections.IList;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if(i >= list.Count)
                        {
                            break;
                        }
                        var item = list[i];
                        if(item != null && item is ModelBase)
                        {
                            (item as ModelBase).Dispose();
                        }
                    }
                    list.Clear();
                    System.Type itemType = propType.GetGenericArguments()[0];
                    foreach (XmlNode itemNode in propNode.ChildNodes)
                    {
                        object item = ReadSinglePropertyNode(itemNode, itemType, modelNodes, createdModels, pendingLoadModels);
                        if (item != null)
                        {
                            list.Add(item);
                        }
                    }
                }
            }
            loadedModels.Add(model);
            if (pendingLoadModels.Contains(model))
            {
                pendingLoadModels.Remove(model);
            }

            // The pending list is copied first, because each nested call removes entries and may
            // add new ones. The loadedModels check skips any entry a nested call has already
            // handled.
            foreach (ModelBase pendingModel in pendingLoadModels.ToArray())
            {
                LoadModel(pendingModel, modelNodes, createdModels, loadedModels, pendingLoadModels);
            }
        }

        /// <summary>
        /// Turns one node into a value of the requested type. Scalars and strings are parsed from
        /// Value, and a parse failure yields null, so the caller leaves the property unchanged. A
        /// ForeignKey reuses an instance already created for that key, so shared references stay
        /// shared. Otherwise it creates the model named by the node's ClassName from this
        /// assembly's file and queues it for loading.
        /// </summary>
        private object ReadSinglePropertyNode(XmlNode propNode, System.Type propertyType, Dictionary<int, XmlNode> modelNodes, Dictionary<int, ModelBase> createdModels, List<ModelBase> pendingLoadModels)
        {
            // create
            object value = null;
            if (propertyType.IsValueType || propertyType.IsEquivalentTo(typeof(string)))
            {
                try
                {
                    value = Tools.ParseStringByType(propNode.Attributes[ValueAttrName].Value, propertyType);
                }
                catch
                {
                }
            }
            else if (propertyType.IsSubclassOf(typeof(ModelBase)) || propertyType.IsEquivalentTo(typeof(ModelBase)))
            {
                int key = int.Parse(propNode.Attributes[ForeignKeyAttrName].Value);
                if (createdModels.ContainsKey(key))
                {
                    value = createdModels[key];
                }
                else if (modelNodes.ContainsKey(key))
                {
                    string className = modelNodes[key].Attributes[ClassNameAttrName].Value;
                    string classDll = Assembly.GetExecutingAssembly().Location;
                    ModelBase nmodel = Activator.CreateInstanceFrom(classDll, className).Unwrap() as ModelBase;
                    nmodel.Key = key;
                    createdModels.Add(key, nmodel);
                    pendingLoadModels.Add(nmodel);
                    value = nmodel;
                }
                // A key matching neither a created model nor a node leaves value null, and this line
                // then throws, which the caller's try reports as a load error.
                if (!value.GetType().IsEquivalentTo(propertyType) && !value.GetType().IsSubclassOf(propertyType))
                {
                    // A resolved model whose type is neither the property type nor derived from it
                    // is discarded here, so it is never assigned.
                    value = null;
                }
            }
            return value;
        }
    }
}
