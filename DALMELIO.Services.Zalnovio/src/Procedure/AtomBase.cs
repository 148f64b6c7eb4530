using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    /// <summary>
    /// 流程工具(原子)的基类。A factory creates the atom and then calls InitAtom, which gives it
    /// its id and sequence, creates its setting and its default result and output items. Run
    /// wraps DoRun with the common results (run result, error, times) and the flow's wait handle.
    /// </summary>
    public abstract class AtomBase : IAtom, IAtomImportExport
    {
        #region Seg
        public const string SegAtom = "Atom";
        public const string SegKey = "Key";
        public const string SegId = "Id";
        public const string SegSequence = "Sequence";
        public const string SegCName = "CustName";
        public const string SegIsEnabled = "IsEnabled";
        public const string SegIsInteruptIfFailed = "IsInteruptIfFailed";
        public const string SegBackgroundEnum = "BackgroundEnum";

        public const string SegRunResult = "RunResult";
        public const string SegErrorCode = "ErrorCode";
        public const string SegErrorMessage = "ErrorMessage";
        public const string SegStartTime = "StartTime";
        public const string SegEndTime = "EndTime";
        public const string SegTimeUsed = "TimeUsed";
        public const string SegRunTimes = "RunTimes";

        /// <summary>
        /// Key of the translated "input data is null" text, read through Translate.
        /// </summary>
        public const string SegInputDataIsNull = "InputDataIsNull";

        public const string CURRENT_RECORD_NAME = "Current";
        public const string RESULT_RECORD_NAME = "Result";

        /// <summary>
        /// Middle part of item ids: an output of atom "ATOM_3" is "ATOM_3_Output_1", a common
        /// result "ATOM_3_Common_1", so the first two parts always name the atom.
        /// </summary>
        private const string SegOutputIdPart = "Output";
        private const string SegCommonIdPart = "Common";

        private const string ErrorCodeRunException = "0x004301AA";
        private const string ErrorCodeRefSource = "0x004301A8";
        private const string ErrorCodeRefItem = "0x00450092";
        #endregion

        #region Fields
        protected OutputItems _outputItems = new OutputItems();
        protected CommonResultItems _commonResultItems = new CommonResultItems();
        protected int _idOutputItem;
        private int _idCommonResultItem;

        private AtomStatus _status = AtomStatus.Normal;
        private int _locked;
        private int _runTimes;
        private string _customizedName;
        private int _backgroundEnum = -1;

        protected readonly IReferencedDataService _referencedDataService;
        #endregion

        protected AtomBase()
        {
            DisplayCell = new DisplayCellBase();
            _referencedDataService = ServiceManager.Instance.GetService<IReferencedDataService>();
            _outputItems.DataItemChanged += OnItemsDataItemChanged;
            _commonResultItems.DataItemChanged += OnItemsDataItemChanged;
        }

        #region Events
        public event EventHandler StatusChanged;
        public event EventHandler<DataItemEventArgs> DataItemChanged;
        public event EventHandler<ValueChangedEventArgs<string>> DisplayNameChanged;
        public event EventHandler<ValueChangedEventArgs<int>> BackgroundEnumChanged;
        #endregion

        #region Properties
        public string Id { get; protected set; }

        public string Name => Tool?.Name;

        /// <summary>
        /// The toolbox key ("GroupName.Name") the atom is saved and recreated under.
        /// </summary>
        public string Key => Tool?.Key;

        public string DisplayName => GetDisplayName(Tool, Id, Sequence, CustomizedName);

        public string CustomizedName
        {
            get { return _customizedName; }
            set
            {
                var oldName = DisplayName;
                _customizedName = value;
                DisplayNameChanged?.Invoke(this, new ValueChangedEventArgs<string>(oldName, DisplayName));
            }
        }

        public int Sequence { get; set; }

        public string Owner { get; set; }

        public ToolInfo Tool { get; set; }

        public IAtomInputSetting Setting { get; protected set; }

        public bool IsEnabled { get; set; } = true;

        public bool IsInteruptIfFailed { get; set; } = true;

        public int BackgroundEnum
        {
            get { return _backgroundEnum; }
            set
            {
                if (_backgroundEnum != value)
                {
                    var old = _backgroundEnum;
                    _backgroundEnum = value;
                    BackgroundEnumChanged?.Invoke(this, new ValueChangedEventArgs<int>(old, value));
                }
            }
        }

        public IDisplayCell DisplayCell { get; }

        public virtual FeatureCodeType FeatureCode => FeatureCodeType.None;

        public AtomStatus Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    StatusChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public IOutputItems OutputItems => _outputItems;

        public ICommonResultItems CommonResultItems => _commonResultItems;

        public ManualResetEvent ManualResetEvent { get; } = new ManualResetEvent(false);

        /// <summary>
        /// Whether Run sets ManualResetEvent when it ends (the loop end sets it only when the loop
        /// is left).
        /// </summary>
        public bool CanSetEvent { get; set; } = true;

        /// <summary>
        /// Id and sequence handed to the copy by the next Clone; set by PrepareGroupClone, null
        /// and 0 otherwise, so an ordinary clone gets a new id.
        /// </summary>
        protected string IDCache { get; private set; }

        protected int SequenceCache { get; private set; }

        protected bool GroupCloneMode { get; private set; }

        /// <summary>
        /// Whether Validate checks that every referenced atom is one the flow reaches before this
        /// atom.
        /// </summary>
        protected virtual bool ValidateAvailableAtoms => true;
        #endregion

        #region Identity
        /// <summary>
        /// Gives the atom its id (a new one when id is empty), its sequence (taken from the id
        /// when none is given), its setting and its default items.
        /// </summary>
        public void InitAtom(string id, int sequence)
        {
            if (string.IsNullOrEmpty(id))
            {
                InitializeID();
            }
            else
            {
                Id = id;
            }
            Sequence = sequence > 0 ? sequence : GetSequenceFromId(Id);
            CreateSetting();
            SetDefaultCommonResultItems();
            SetDefaultOutputItems();
        }

        protected virtual void InitializeID()
        {
            Id = IDGenerator.Instance.Generator(IdType.Atom);
        }

        /// <summary>
        /// Sets id and sequence of a copy made inside a group, without the OnSetId hook.
        /// </summary>
        public void InitID(string id, int sequence)
        {
            Id = id;
            Sequence = sequence;
            UpdateOutputItemsId();
            UpdateCommonResultsId();
        }

        public virtual void SetId(string id)
        {
            Id = id;
            UpdateOutputItemsId();
            UpdateCommonResultsId();
            OnSetId();
        }

        protected virtual void OnSetId()
        {
        }

        /// <summary>
        /// The number after the last '_' or '-' of the id: "ATOM_12" and "ATOM_3-12" give 12; 0
        /// when there is none.
        /// </summary>
        private static int GetSequenceFromId(string id)
        {
            var last = id?.Split('_', '-').LastOrDefault();
            return int.TryParse(last, out var sequence) ? sequence : 0;
        }

        /// <summary>
        /// The custom name when there is one, else the translated tool name and the sequence,
        /// e.g. "Camera Snap_3".
        /// </summary>
        public static string GetDisplayName(ToolInfo toolInfo, string id, int sequence, string customizedName)
        {
            if (!string.IsNullOrEmpty(customizedName))
            {
                return customizedName;
            }
            if (sequence <= 0)
            {
                sequence = GetSequenceFromId(id);
            }
            return $"{toolInfo?.Key.Translate()}_{sequence}";
        }

        public void UpdateOutputItemsId()
        {
            foreach (var item in _outputItems.Items.ToList())
            {
                _outputItems.UpdateItemId(item.Id, $"{Id}_{item.GetSubId()}");
            }
        }

        public void UpdateCommonResultsId()
        {
            foreach (var item in _commonResultItems.Items.ToList())
            {
                _commonResultItems.UpdateItemId(item.Id, $"{Id}_{item.GetSubId()}");
            }
        }

        /// <summary>
        /// Keeps the output counter above the number of a loaded output id, so new outputs get
        /// other ids.
        /// </summary>
        protected void SetOutputItemId(string itemId)
        {
            var last = itemId?.Split('_').LastOrDefault();
            if (int.TryParse(last, out var number) && number > _idOutputItem)
            {
                _idOutputItem = number;
            }
        }
        #endregion

        #region Clone
        public abstract IAtom Clone();

        /// <summary>
        /// The next Clone gives the copy this id and sequence (pasting into a group).
        /// </summary>
        public void PrepareGroupClone(string id, int sequence)
        {
            IDCache = id;
            SequenceCache = sequence;
            GroupCloneMode = true;
        }

        public void FinishGroupClone()
        {
            IDCache = null;
            SequenceCache = 0;
            GroupCloneMode = false;
        }

        /// <summary>
        /// Fills a new instance as a copy of this atom: same tool, setting, outputs and layout,
        /// but its own id and sequence.
        /// </summary>
        protected void DoClone(AtomBase instance)
        {
            instance.Tool = Tool;
            instance.InitAtom(IDCache, SequenceCache);
            var id = instance.Id;
            var sequence = instance.Sequence;
            instance.DeserializeBaseInfo(Serialize(), false, false, true, (setting, ele) => setting.Deserialize(ele));
            if (!GroupCloneMode)
            {
                instance.SetId(id);
                instance.Sequence = sequence;
            }
            else
            {
                instance.InitID(id, sequence);
            }
        }
        #endregion

        #region Setting and items
        protected virtual void CreateSetting()
        {
        }

        protected virtual void SetDefaultOutputItems()
        {
        }

        protected virtual void SetDefaultCommonResultItems()
        {
            AddCommonResultItem(SegRunResult, typeof(bool));
            AddCommonResultItem(SegErrorCode, typeof(int));
            AddCommonResultItem(SegErrorMessage, typeof(string));
            AddCommonResultItem(SegStartTime, typeof(DateTime));
            AddCommonResultItem(SegEndTime, typeof(DateTime));
            AddCommonResultItem(SegTimeUsed, typeof(double));
            AddCommonResultItem(SegRunTimes, typeof(int));
        }

        protected ICommonResultItem AddCommonResultItem(string name, Type type, string displayName = null)
        {
            _idCommonResultItem++;
            var item = _commonResultItems.Add($"{Id}_{SegCommonIdPart}_{_idCommonResultItem}", name, true, type, null);
            if (displayName != null)
            {
                item.DisplayName = displayName;
            }
            return item;
        }

        public IOutputItem AddOutputItem(string name, bool isFixed, Type type, string displayName = null, bool isOtherItem = false)
        {
            return InsertOutputItem(_outputItems.Items.Count, name, isFixed, type, displayName, isOtherItem);
        }

        /// <summary>
        /// Adds an output whose id ends in the given part instead of the next number, so an output
        /// that is removed and added again (as a geometry atom switches its kind) keeps the id that
        /// references to it use.
        /// </summary>
        public IOutputItem AddOutputItemWithId(string name, bool isFixed, Type type, string idPart, string displayName = null, bool isOtherItem = false)
        {
            var item = _outputItems.Insert(_outputItems.Items.Count, $"{Id}_{SegOutputIdPart}_{idPart}", name, isFixed, type, null, isOtherItem);
            if (displayName != null)
            {
                item.DisplayName = displayName;
            }
            return item;
        }

        public IOutputItem InsertOutputItem(int index, string name, bool isFixed, Type type)
        {
            return InsertOutputItem(index, name, isFixed, type, null, false);
        }

        private IOutputItem InsertOutputItem(int index, string name, bool isFixed, Type type, string displayName, bool isOtherItem)
        {
            _idOutputItem++;
            var item = _outputItems.Insert(index, $"{Id}_{SegOutputIdPart}_{_idOutputItem}", name, isFixed, type, null, isOtherItem);
            if (displayName != null)
            {
                item.DisplayName = displayName;
            }
            return item;
        }

        public void MoveOutputItem(int oldIndex, int newIndex)
        {
            _outputItems.Move(oldIndex, newIndex);
        }

        public void RemoveOutputItem(string id)
        {
            _outputItems.Remove(id);
        }

        public void RemoveOutputItemByName(string name)
        {
            var item = _outputItems.GetItemByName(name);
            if (item != null)
            {
                _outputItems.Remove(item.Id);
            }
        }

        public void RenameOutputItem(string id, string newName)
        {
            _outputItems.Rename(id, newName);
        }

        public void ChangeOutputItemType(string id, Type newType)
        {
            _outputItems.ChangeType(id, newType);
        }

        public void ChangeOutputItemTypeByName(string name, Type newType)
        {
            var item = _outputItems.GetItemByName(name);
            if (item != null)
            {
                _outputItems.ChangeType(item.Id, newType);
            }
        }

        public bool ChangeOutputValueByName(string name, object value)
        {
            return _outputItems.SetValueByName(name, value);
        }

        /// <summary>
        /// Removes every output item, each with its own removal event.
        /// </summary>
        public virtual void ClearOutputItems()
        {
            foreach (var item in _outputItems.Items.ToList())
            {
                RemoveOutputItem(item.Id);
            }
        }

        /// <summary>
        /// Puts every output back to the default value of its type.
        /// </summary>
        public void ResetOutputItems()
        {
            foreach (var item in _outputItems.Items.ToList())
            {
                _outputItems.ResetValueById(item.Id);
            }
        }

        public void RaiseDataItemChanged(IDataItem item, DataItemChangeMode changeMode = DataItemChangeMode.Added)
        {
            var removed = changeMode == DataItemChangeMode.Removed;
            DataItemChanged?.Invoke(this, new DataItemEventArgs(item, changeMode, removed ? item : null, removed ? null : item));
        }

        private void OnItemsDataItemChanged(object sender, DataItemEventArgs e)
        {
            DataItemChanged?.Invoke(this, e);
        }
        #endregion

        #region Run
        /// <summary>
        /// Runs the atom once. Continue counts as success; any exception ends the run as an
        /// error. The wait handle is set at the end in every case.
        /// </summary>
        public bool Run(bool hideGraphics, bool hideGraphicInteractives = false)
        {
            var startTime = DateTime.Now;
            Status = AtomStatus.Executing;
            UpdateResultAsDefault();
            UpdateStartTimeAsDefault();
            AtomStatus result;
            try
            {
                if (CheckCanRun(out var errorCode, out var errorMessage))
                {
                    result = DoRun();
                }
                else
                {
                    SetErrorInfo(errorCode, errorMessage);
                    result = AtomStatus.Failed;
                }
            }
            catch (Exception ex)
            {
                SetErrorInfo(ErrorCodeRunException, ex.Message);
                result = AtomStatus.Error;
            }
            // Atoms report a normal end as Successful, Continue or Normal.
            var runResult = result == AtomStatus.Successful || result == AtomStatus.Continue || result == AtomStatus.Normal;
            UpdateCommonResultStatus(runResult, startTime, DateTime.Now);
            Status = runResult ? AtomStatus.Successful : result;
            if (CanSetEvent)
            {
                ManualResetEvent.Set();
            }
            return runResult;
        }

        protected virtual AtomStatus DoRun()
        {
            return AtomStatus.OK;
        }

        public virtual bool CheckCanRun(out string errorCode, out string errorMessage)
        {
            errorCode = string.Empty;
            errorMessage = null;
            return true;
        }

        public bool TryLock()
        {
            return Interlocked.CompareExchange(ref _locked, 1, 0) == 0;
        }

        public void ResetStatus()
        {
            Interlocked.Exchange(ref _locked, 0);
            ManualResetEvent.Reset();
            DoResetStatus();
        }

        protected virtual void DoResetStatus()
        {
            Status = AtomStatus.Normal;
        }

        public void Reset()
        {
            ResetStatus();
            UpdateResultAsDefault();
            ResetOutputItems();
        }

        public void ResetRunTimes()
        {
            _runTimes = 0;
            _commonResultItems.SetValueByName(SegRunTimes, _runTimes);
        }

        protected virtual void UpdateResultAsDefault()
        {
            _commonResultItems.SetValueByName(SegErrorCode, (int)E_AtomRunningErrorCode.NoError);
            _commonResultItems.SetValueByName(SegErrorMessage, string.Empty);
        }

        protected virtual void UpdateStartTimeAsDefault()
        {
            _commonResultItems.SetValueByName(SegStartTime, DateTime.Now);
        }

        protected virtual void UpdateCommonResultStatus(bool runResult, DateTime startTime, DateTime endTime)
        {
            _commonResultItems.SetValueByName(SegRunResult, runResult);
            UpdateCommonStartEndTimeStatus(startTime, endTime);
            _runTimes++;
            _commonResultItems.SetValueByName(SegRunTimes, _runTimes);
        }

        protected virtual void UpdateCommonStartEndTimeStatus(DateTime startTime, DateTime endTime)
        {
            _commonResultItems.SetValueByName(SegStartTime, startTime);
            _commonResultItems.SetValueByName(SegEndTime, endTime);
            var timeUsed = (double)(endTime.Ticks - startTime.Ticks) / 10000;
            _commonResultItems.SetValueByName(SegTimeUsed, timeUsed < 0 ? 0 : timeUsed);
        }

        /// <summary>
        /// Records the error of this run in the common results and the running log. The message
        /// is the given one, else the translation of the code (formatted with args when given).
        /// The code is a hex number ("0x00450042"); ErrorCode holds its value.
        /// </summary>
        protected void SetErrorInfo(string errorCode, string errorMessage = null, params object[] args)
        {
            var message = errorMessage;
            if (string.IsNullOrEmpty(message))
            {
                message = args != null && args.Length > 0
                    ? TranslateHelper.GetTranslation(errorCode, args)
                    : TranslateHelper.Translate(errorCode);
            }
            var hex = errorCode?.StartsWith("0x") == true ? errorCode.Substring(2) : errorCode;
            if (int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var code))
            {
                _commonResultItems.SetValueByName(SegErrorCode, code);
            }
            _commonResultItems.SetValueByName(SegErrorMessage, message);
            RunningLog.WriteError(VPModule.Atom, GetType().Name, Owner, errorCode, message);
        }

        protected virtual string Translate(string content)
        {
            return TranslateHelper.Translate($"Atom.{Name}.{content}", true, false);
        }
        #endregion

        #region Validate
        /// <summary>
        /// Checks the reference items the setting asks to validate, that every referenced source
        /// still exists and, unless ValidateAvailableAtoms is off, that it comes from an atom
        /// the flow reaches first. Each fault becomes a build message.
        /// </summary>
        public virtual bool Validate()
        {
            var valid = ValidateRefItems();
            valid &= ValidateRefSources();
            if (ValidateAvailableAtoms)
            {
                valid &= ValidateSourceAtoms();
            }
            return valid;
        }

        protected bool ValidateRefItems()
        {
            var valid = true;
            if (Setting == null)
            {
                return valid;
            }
            foreach (var pair in Setting.GetValidateRefItems())
            {
                if (!Setting.ValidateRefItem(pair.Key))
                {
                    var message = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, pair.Value);
                    AppendBuildMessage(ErrorCodeRefItem, message, InfoType.Error);
                    valid = false;
                }
            }
            return valid;
        }

        public virtual bool ValidateRefSources()
        {
            var valid = true;
            if (Setting == null)
            {
                return valid;
            }
            foreach (var info in Setting.RefSources.Values)
            {
                if (!_referencedDataService.Contains(info.SourceId))
                {
                    var sourceInfo = string.IsNullOrEmpty(info.Info) ? "<Null>" : TranslateHelper.Translate(info.Info, true, false);
                    AppendBuildMessage(ErrorCodeRefSource, TranslateHelper.GetTranslation("ErrorList.Build.AtomRefError", DisplayName, sourceInfo), InfoType.Error);
                    valid = false;
                }
            }
            return valid;
        }

        private bool ValidateSourceAtoms()
        {
            var valid = true;
            var page = ServiceManager.Instance.GetService<IFlowPageService>()?.FlowPageSet?.GetOwnerPage(this);
            if (Setting == null || page == null)
            {
                return valid;
            }
            var availableAtoms = FlowPage.GetAvailableAtoms(page, this);
            foreach (var info in Setting.RefSources.Values)
            {
                if (IDHelper.GetIdType(info.SourceId) == IdType.Atom
                    && IDHelper.ExtractParentId(info.SourceId, out var atomId)
                    && atomId != Id
                    && !availableAtoms.Any(x => x.Id == atomId))
                {
                    var message = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, info.Info);
                    AppendBuildMessage(ErrorCodeRefItem, message, InfoType.Error);
                    valid = false;
                }
            }
            return valid;
        }

        public void AppendBuildMessage(string errorCode, string message = "", InfoType type = InfoType.Error)
        {
            ServiceManager.Instance.GetService<IBuildResultService>()?.Add(this, type, $"{errorCode} : {TranslateHelper.Translate(errorCode, true)} , {message}");
        }

        public virtual void CleanValidateResult()
        {
            ServiceManager.Instance.GetService<IBuildResultService>()?.Remove(this);
        }
        #endregion

        #region Added / deleted
        public virtual void OnAdded()
        {
            Setting?.OnAdded();
        }

        public virtual void OnDeleted()
        {
            Setting?.OnDeleted();
        }
        #endregion

        #region Serialize
        public virtual XElement Serialize()
        {
            return SerializeBaseInfo(Setting?.Serialize());
        }

        public XElement Export()
        {
            return SerializeBaseInfo(Setting?.Export());
        }

        private XElement SerializeBaseInfo(XElement settingElement)
        {
            var ele = new XElement(SegAtom);
            ele.SetAttributeValue(SegKey, Key);
            ele.SetAttributeValue(SegId, Id);
            ele.SetAttributeValue(SegSequence, Sequence);
            ele.SetAttributeValue(SegCName, CustomizedName);
            ele.SetAttributeValue(SegIsEnabled, IsEnabled);
            ele.SetAttributeValue(SegIsInteruptIfFailed, IsInteruptIfFailed);
            ele.SetAttributeValue(SegBackgroundEnum, BackgroundEnum);
            ele.Add(DisplayCell.Serialize());
            if (settingElement != null)
            {
                ele.Add(settingElement);
            }
            ele.Add(_outputItems.Serialize());
            DoSerialize(ele);
            return ele;
        }

        /// <summary>
        /// Loads a saved atom; its id also moves the id generator past it.
        /// </summary>
        public virtual void Deserialize(XElement ele)
        {
            DeserializeBaseInfo(ele, true, true, true, (setting, node) => setting.Deserialize(node));
            if (IDHelper.GetIdType(Id) == IdType.Atom)
            {
                IDGenerator.Instance.SetId(IdType.Atom, Id);
            }
            DoDeserialize(ele);
        }

        /// <summary>
        /// Loads an atom of a group page; its group id ("ATOM_3-2") is kept and not handed to the
        /// id generator.
        /// </summary>
        public virtual void GroupAtomDeserialize(XElement ele)
        {
            DeserializeBaseInfo(ele, true, true, true, (setting, node) => setting.Deserialize(node));
            DoDeserialize(ele);
        }

        public void Import(XElement ele)
        {
            Import(ele, true);
        }

        /// <summary>
        /// Imports an exported atom; without isDeserializeID it keeps its own id and sequence.
        /// </summary>
        public void Import(XElement ele, bool isDeserializeID)
        {
            PreDoImport(ele);
            DeserializeBaseInfo(ele, isDeserializeID, isDeserializeID, true, (setting, node) => setting.Import(node));
            DoDeserialize(ele);
            FinishDoImport(ele);
        }

        protected virtual void PreDoImport(XElement ele)
        {
        }

        protected virtual void FinishDoImport(XElement ele)
        {
        }

        /// <summary>
        /// Reads the parts every atom saves; the setting element goes to settingAction.
        /// </summary>
        public void DeserializeBaseInfo(XElement ele, bool isDeserializeID, bool isDeserializeSequence, bool isDeserializeOutput,
            Action<IAtomInputSetting, XElement> settingAction)
        {
            if (isDeserializeID)
            {
                var id = XmlHelper.GetAttributeValue<string>(ele, SegId, null);
                if (!string.IsNullOrEmpty(id))
                {
                    SetId(id);
                }
            }
            if (isDeserializeSequence)
            {
                Sequence = XmlHelper.GetAttributeValue(ele, SegSequence, Sequence);
            }
            _customizedName = XmlHelper.GetAttributeValue<string>(ele, SegCName, null);
            IsEnabled = XmlHelper.GetAttributeValue(ele, SegIsEnabled, true);
            IsInteruptIfFailed = XmlHelper.GetAttributeValue(ele, SegIsInteruptIfFailed, true);
            BackgroundEnum = XmlHelper.GetAttributeValue(ele, SegBackgroundEnum, -1);
            var displayEle = ele.Element(DisplayCellBase.SegDisplay);
            if (displayEle != null)
            {
                DisplayCell.Deserialize(displayEle);
            }
            var settingEle = ele.Element(InputSettingBase.SegSetting);
            if (Setting != null && settingEle != null)
            {
                settingAction?.Invoke(Setting, settingEle);
            }
            if (isDeserializeOutput && ele.Element(Zalnovio.OutputItems.SegOutputItems) != null)
            {
                DoDeserializeOutputItems(ele);
            }
        }

        /// <summary>
        /// Saved outputs keep their ids: an output the atom already has under the same name takes
        /// the saved id, any other saved output is added.
        /// </summary>
        protected virtual void DoDeserializeOutputItems(XElement ele)
        {
            var saved = new OutputItems();
            saved.Deserialize(ele.Element(Zalnovio.OutputItems.SegOutputItems));
            foreach (var item in saved.Items)
            {
                var existing = _outputItems.GetItemByName(item.Name);
                if (existing == null)
                {
                    _outputItems.Add(item);
                }
                else if (existing.Id != item.Id && !_outputItems.ContainsById(item.Id))
                {
                    _outputItems.UpdateItemId(existing.Id, item.Id);
                }
                SetOutputItemId(item.Id);
            }
        }

        protected virtual void DoSerialize(XElement ele)
        {
        }

        protected virtual void DoDeserialize(XElement ele)
        {
        }
        #endregion

        public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs = true)
        {
            ZipHelper.CopyDirectory(sourceDirName, destDirName, copySubDirs);
        }
    }
}
