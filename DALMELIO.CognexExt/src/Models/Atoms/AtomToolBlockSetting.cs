/*
 * Keeps the settings of a tool block atom: a Cognex CogToolBlock stored in its own .evrinex file
 * next to the project, plus record lists, input references and display flags written to a
 * "Setting" XML element. Loading takes two phases. DoPreDeserialize tries to load the block into
 * _tempToolBlockForDeserialize, then DoDeserialize or DoImport reads the XML, uses that block or
 * loads it again, and clears the temporary field in a finally block. On a load failure the atom's
 * references, inputs and output config are reset, and the error goes to the build result service
 * and the running log. RecordItem subclasses serialize the common and advanced records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ToolBlock;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.UtilityService;
using DALMELIO.CognexExt.Models.EvrinexCompare;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Parameters;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.SystemServices;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms
{
    public class AtomToolBlockSetting :AtomInputSettingBase
    {
        /// <summary>
        /// XML attribute and element names shared by the serialize and deserialize methods, so both
        /// sides must keep the same strings.
        /// </summary>
        private const string SegSaveAll = "SaveAll";
        private const string SegInputs = "Inputs";
        private const string SegOldEvrinex = @"Evrinex";
        /// <summary>
        /// Relative folder under the project folder for current block files; SaveEvrinex also
        /// checks for it in a directory path before moving older files to backup.
        /// </summary>
        private const string SegEvrinex = @"Config\FlowAndTool\AlgorithmTool\ToolBlock";
        private const string SegIsInputOutputVisible = "IsInputOutputVisible";
        private const string SegExportFileName = "ExportFileName";
        private const string SegRecordMode = "RecordMode";
        private const string SegCommonRecords = "CommonRecords";
        private const string SegAdvancedRecords = "AdvancedRecords";
        /// <summary>
        /// Defaults to true for a new atom, but DeserializeNonEvrinex sets it to false when the
        /// attribute is absent from the loaded element.
        /// </summary>
        public bool IsInputOutputVisible { get; set; } = true;
        private bool _saveAll;
        private ToolBlockData _toolBlockData = new ToolBlockData();
        private readonly List<RefInputItem> _inputItems = new List<RefInputItem>();
        private readonly AtomToolBlock _atom;
        private List<CommonRecordItem> _commonRecords = new List<CommonRecordItem>();
        private List<AdvancedRecordItem> _advancedRecords = new List<AdvancedRecordItem>();
        /// <summary>
        /// Hands the block from DoPreDeserialize to DoDeserialize or DoImport; null means "not
        /// loaded yet", which makes the second phase try again.
        /// </summary>
        private CogToolBlock _tempToolBlockForDeserialize;

        public AtomToolBlockSetting(AtomToolBlock atom)
        {
            _atom = atom;
        }

        /// <summary>
        /// 如果为TRUE将保存所有拷贝的数据，否则只保存路径引用；
        /// 无论是保存配置、导出参数，还是使用工具块板，都应该考虑这个属性的生效问题；
        /// </summary>
        public bool SaveAll
        {
            get { return _saveAll; }
            set { _saveAll = value; }
        }

        public ToolBlockData ToolBlockData
        {
            get { return _toolBlockData; }
            set { _toolBlockData = value; }
        }

        /// <summary>
        /// 当前输入参数
        /// </summary>
        public IList<RefInputItem> InputItems
        {
            get { return _inputItems; }
        }

        public List<CommonRecordItem> CommonRecords
        {
            get => _commonRecords;
            set => _commonRecords = value;
        }

        public List<AdvancedRecordItem> AdvancedRecords
        {
            get => _advancedRecords;
            set => _advancedRecords = value;
        }

        public ToolBlockRecordMode RecordMode { get; set; }

        /// <summary>
        /// Every exception is swallowed here and leaves the field null, so a failure in this phase
        /// only moves the load and its error report into DoDeserialize or DoImport.
        /// </summary>
        protected override void DoPreDeserialize(XElement ele, bool isImport)
        {
            try
            {
                _tempToolBlockForDeserialize = null;
                var exportFileName = ele.Attribute(SegExportFileName);
                string errorMessage = string.Empty;
                // The export file name is used only on import. A normal load reads the block from
                // the project folder and falls back to the old "Evrinex" folder.
                if (exportFileName!=null && isImport)
                {
                    var interopService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                    var exportFileNameStr = XmlHelper.GetAttributeValue<string>(ele, SegExportFileName);
                    // GetImportFilePath throws for a name that resolves outside the import folder;
                    // the catch below turns that into a null block.
                    var fileName = GetImportFilePath(interopService.ModuleImportPath, exportFileNameStr);
                    if (!LoadEvrinex(fileName, out _tempToolBlockForDeserialize, out errorMessage))
                        _tempToolBlockForDeserialize = null;
                }
                else
                {
                    var fileName = GetEvrinexFilePath();
                    if (!File.Exists(fileName))
                        fileName = GetOldEvrinexFilePath();
                    // When neither the new nor the old file exists, nothing is loaded;
                    // DoDeserialize then retries and reports the file-not-found message.
                    if (File.Exists(fileName) && !LoadEvrinex(fileName, out _tempToolBlockForDeserialize, out errorMessage))
                        _tempToolBlockForDeserialize = null;
                }
            }
            catch 
            {
                _tempToolBlockForDeserialize = null;
            }
        }

        protected override void DoDeserialize(XElement ele)
        {
            try
            {
                DeserializeNonEvrinex(ele);
                bool isOk = true;
                string errorMessage = string.Empty;

                // Retries from the project folders when the pre-phase left no block, so the error
                // message logged below comes from this attempt.
                if (_tempToolBlockForDeserialize == null)
                {
                    var fileName = GetEvrinexFilePath();
                    if (!File.Exists(fileName))
                        fileName = GetOldEvrinexFilePath();
                    isOk = LoadEvrinex(fileName, out var toolblock, out errorMessage);
                    if (isOk)
                        _tempToolBlockForDeserialize = toolblock;
                }
                if (isOk)
                {
                    _toolBlockData.ToolBlock = _tempToolBlockForDeserialize;
                    // FullPath is always the new-folder path, even for a block read from the old
                    // folder, so the next DoSerialize writes the file there and deletes the old
                    // one.
                    _toolBlockData.FullPath = GetEvrinexFilePath();
                    _toolBlockData.Name = Path.GetFileNameWithoutExtension(_toolBlockData.FullPath);

                    var inputsEle = ele.Element(SegInputs);
                    _inputItems.Clear();
                    // No catch in this method: an exception thrown while reading the inputs
                    // propagates to the caller after the finally clears the temporary block.
                    foreach (var inputItemEle in inputsEle.Elements())
                    {
                        var item = CreateRefInputItem(inputItemEle);
                        _inputItems.Add(item);
                    }
                }
                else
                {
                    // Failure path: the atom is reported as a failed Cognex atom, and its
                    // references, inputs and outputs are cleared so no stale configuration is
                    // kept.
                    ServiceManager.Instance.GetService<ICognexInfoService>()?
                        .AddFailedCogAtom(_atom.DisplayName);
                    ClearAllReferences();
                    _inputItems.Clear();
                    _atom.ResetOutputConfig();
                    //添加到日志
                    ServiceManager.Instance.GetService<IBuildResultService>().Add(
                        _atom, InfoType.Error, errorMessage);
                    RunningLog.WriteError(VPModule.Atom, GetType().Name,
                        _atom.Owner, "0x00410A54", errorMessage);
                }
            }
            finally
            {
                _tempToolBlockForDeserialize = null;
            }           
        }
        /// <summary>
        /// The non-block settings are read before the try, so their exceptions reach the caller.
        /// The block is read from the import folder, but FullPath points at the project folder,
        /// where DoSerialize writes the block when NeedSaveAttachFile is set or that file is
        /// missing.
        /// </summary>
        protected override void DoImport(XElement ele)
        {
            DeserializeNonEvrinex(ele);
            string errorMessage = string.Empty;
            try
            {
                //确保工具块先导入
                var interopService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                var exportFileName = XmlHelper.GetAttributeValue<string>(ele, SegExportFileName);
                var fileName = GetImportFilePath(interopService.ModuleImportPath, exportFileName);
                bool isOk = true;
                if (_tempToolBlockForDeserialize == null)
                {
                    isOk = LoadEvrinex(fileName, out var toolblock, out errorMessage);
                    if (isOk)
                        _tempToolBlockForDeserialize = toolblock;
                }
                if (isOk)
                {
                    _toolBlockData.ToolBlock = _tempToolBlockForDeserialize;
                    _toolBlockData.FullPath = GetEvrinexFilePath();
                    _toolBlockData.Name = Path.GetFileNameWithoutExtension(_toolBlockData.FullPath);

                    var inputsEle = ele.Element(SegInputs);
                    _inputItems.Clear();
                    foreach (var inputItemEle in inputsEle.Elements())
                    {
                        var item = CreateRefInputItem(inputItemEle);
                        _inputItems.Add(item);
                    }
                    return;
                }
                // A load that fails without an exception still reaches the reset and error entries
                // below, only with empty message text.
                errorMessage = string.Empty; //不进行提示
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            finally
            {
                _tempToolBlockForDeserialize = null;
            }
            // Reached only after a load failure or an exception; the success path returns early.
            ClearAllReferences();
            _inputItems.Clear();
            _atom.ResetOutputConfig();
            //添加到日志
            ServiceManager.Instance.GetService<IBuildResultService>().Add(
                 _atom, InfoType.Error, errorMessage);
            RunningLog.WriteError(VPModule.Atom, GetType().Name,
                                  _atom.Owner, "0x00410A54", errorMessage);
        }

        /// <summary>
        /// Resolves fileName against importPath, or the current directory when importPath is empty,
        /// and rejects results outside it. Example: importPath "C:\Imp" and fileName "..\a.evrinex"
        /// give "C:\a.evrinex", which does not start with "C:\Imp\", so it throws. Adding the
        /// separator to the prefix keeps "C:\Imp2\a.evrinex" from passing as inside "C:\Imp".
        /// </summary>
        private static string GetImportFilePath(string importPath, string fileName)
        {
            var baseDir = Path.GetFullPath(string.IsNullOrEmpty(importPath) ? "." : importPath);
            var fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
            var prefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? baseDir
                : baseDir + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new UnauthorizedAccessException(string.Format("{0} is outside of {1}", fileName, baseDir));
            return fullPath;
        }

        /// <summary>
        /// A missing CommonRecords or AdvancedRecords element keeps the current list instead of
        /// clearing it. Missing attributes give SaveAll false, IsInputOutputVisible false and
        /// RecordMode Common.
        /// </summary>
        private void DeserializeNonEvrinex(XElement ele)
        {
            _saveAll = XmlHelper.GetAttributeValue<bool>(ele, SegSaveAll, false);
            var CommonRecordsEle = ele.Element(SegCommonRecords);
            if (CommonRecordsEle != null)
            {
                _commonRecords = CommonRecordsEle.Elements().Select(x => new CommonRecordItem(x)).ToList();
            }
            var AdvancedRecordsEle = ele.Element(SegAdvancedRecords);
            if (AdvancedRecordsEle != null)
            {
                _advancedRecords = AdvancedRecordsEle.Elements().Select(x => new AdvancedRecordItem(x)).ToList();
            }
            IsInputOutputVisible = XmlHelper.GetAttributeValue<bool>(ele, SegIsInputOutputVisible, false);
            RecordMode = XmlHelper.GetAttributeValue<ToolBlockRecordMode>(ele, SegRecordMode, ToolBlockRecordMode.Common);
            // When the atom has an output named DefaultRecord but no common record of that name,
            // one is added, with its record taken from the element's RecordName attribute, or
            // empty when the attribute is absent.
            if (_atom.OutputItems.ContainsByName("DefaultRecord"))
            {
                if (!CommonRecords.Any(x => x.Name == "DefaultRecord"))
                {
                    string recordName = string.Empty;
                    if (ele.Attribute("RecordName") != null)
                    {
                        recordName = XmlHelper.GetAttributeValue<string>(ele, "RecordName", string.Empty);
                    }
                    CommonRecords.Add(new CommonRecordItem() { Name = "DefaultRecord", Record = recordName });
                }
            }
        }


        /// <summary>
        /// The block file is written only when the atom asks for it or the file is missing. A
        /// failed save does not stop the XML from being returned; it only leaves FullPath unchanged
        /// and keeps the old-folder file.
        /// </summary>
        protected override XElement DoSerialize()
        {
            XElement ele = SerializeNonEvrinex();
            if (_atom.NeedSaveAttachFile || !File.Exists(GetEvrinexFilePath()))
            {
                var filePath = GetEvrinexFilePath();
                var saved = SaveEvrinex(filePath, _toolBlockData.ToolBlock, _saveAll, out _);
                if (saved)
                {
                    _toolBlockData.FullPath = filePath;
                    _toolBlockData.Name = Path.GetFileNameWithoutExtension(_toolBlockData.FullPath);
                }
                //删除旧文件
                try
                {
                    // The old-folder copy is deleted only after a successful save, and errors from
                    // deleting it are ignored.
                    var oldFilePath = GetOldEvrinexFilePath();
                    if (saved && File.Exists(oldFilePath))
                        File.Delete(oldFilePath);
                }
                catch { }
            }

            return ele;
        }

        /// <summary>
        /// Export always writes the block to the module export path, named after the display name,
        /// and stores that name so DoPreDeserialize and DoImport can find it on import. A failed
        /// save throws with the translated "LoadFailed" text.
        /// </summary>
        protected override XElement DoExport()
        {
            XElement ele = SerializeNonEvrinex();
            var exportFileName = $"{_atom.DisplayName}.evrinex";
            ele.SetAttributeValue(SegExportFileName, exportFileName);
            
            var interopService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            var exportPath = Path.Combine(interopService.ModuleExportPath, exportFileName);
            if (SaveEvrinex(exportPath, _toolBlockData.ToolBlock, _saveAll, out var error) == false)
            {
                throw new Exception($"{_atom.DisplayName} {Translate("LoadFailed")}:{error}");
            }
            return ele;
        }

        /// <summary>
        /// Builds the element shared by save and export. Inputs are written in the current
        /// InputItems order, so MoveInputItem changes the stored order.
        /// </summary>
        private XElement SerializeNonEvrinex()
        {
            var ele = new XElement("Setting");
            ele.SetAttributeValue(SegSaveAll, _saveAll);

            var commonRecordsEle = new XElement(SegCommonRecords);
            ele.Add(commonRecordsEle);
            foreach (var commonRecord in CommonRecords)
            {
                commonRecordsEle.Add(commonRecord.Serialize());
            }

            var advancedRecordsEle = new XElement(SegAdvancedRecords);
            ele.Add(advancedRecordsEle);
            foreach (var advancedRecord in AdvancedRecords)
            {
                advancedRecordsEle.Add(advancedRecord.Serialize());
            }

            ele.SetAttributeValue(SegIsInputOutputVisible, IsInputOutputVisible);
            ele.SetAttributeValue(SegRecordMode, RecordMode);

            var inputsEle = new XElement(SegInputs);
            ele.Add(inputsEle);
            foreach (var item in InputItems)
            {
                inputsEle.Add(item.Serialize());
            }
            return ele;
        }

        /// <summary>
        /// When filePath is missing, the same directory is searched for a file named
        /// "ATOM_&lt;n&gt;_..." where n is the second '_' segment of the atom id. Example: id
        /// "X_12" gives n "12", so "ATOM_12_Old.evrinex" matches, is loaded, and is then moved to
        /// GetEvrinexFilePath. An id with no '_', or a missing directory, throws and is caught,
        /// giving false.
        /// </summary>
        public bool LoadEvrinex(string filePath, out CogToolBlock toolBlock, out string errorMessage)
        {
            try
            {
                bool needRename = false;
                //检查目录下存在文件
                if (!File.Exists(filePath))
                {
                    var dir = Path.GetDirectoryName(filePath);
                    var sequence = _atom.Id.Split('_')[1];
                    //存在序号VPP
                    var file = Directory.GetFiles(dir, "*.evrinex").FirstOrDefault(x =>
                    {
                        var fileItems = Path.GetFileNameWithoutExtension(x).Split('_');
                        return fileItems.Length > 1 && fileItems[0] == "ATOM" && fileItems[1] == sequence;
                    });
                    if(!string.IsNullOrWhiteSpace(file))
                    {
                        filePath = file;
                        needRename = true;
       
                    }
                }
                using (new Performance("LoadEVRINEX: " + filePath))
                {
                    errorMessage = string.Empty;
                    if (!File.Exists(filePath))
                        throw new FileNotFoundException(filePath);
                    // The "as" cast gives null when the file holds an object that is not a
                    // CogToolBlock, which counts as a failed load.
                    toolBlock = CogSerializerHelper.LoadObjectFromFile(filePath) as CogToolBlock;
                    if (toolBlock == null)
                    {
                        errorMessage = Translate("LoadEvrinexFailed");
                        return false;
                    }

                    // The file is moved only after a successful load; the target is the
                    // current-folder path for this atom, not the directory where the file was
                    // found.
                    if (needRename)
                    {
                        File.Move(filePath, GetEvrinexFilePath());
                    }
                        
                    return true;
                }
            }
            catch (Exception ex)
            {
                toolBlock = null;
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Compares the file on disk, new folder first and then old folder, with the in-memory
        /// block; the returned result is cleared right away.
        /// </summary>
        private void CompareEvrinex()
        {
            EvrinexCompareTool evrinexCompareTool = new EvrinexCompareTool(_atom.DisplayName, null);
            var filePath = GetEvrinexFilePath();
            if (!File.Exists(filePath))
                filePath = GetOldEvrinexFilePath();
            evrinexCompareTool.Compare(filePath, ToolBlockData.ToolBlock)?.Clear();
        }

        /// <summary>
        /// The optional comparison runs before writing, so it sees the previous file.
        /// GetFileNameWithoutExtension returns null only for a null path, so the check below
        /// catches a null filePath. Any exception, including one from writing, gives false with its
        /// message.
        /// </summary>
        public bool SaveEvrinex(string filePath, CogToolBlock toolBlock, bool saveAll, out string errorMessage)
        {
            try
            {
                // Check difference
                var compareParameter = ServiceManager.Instance.GetService<ISystemSettingManager>().Parameters.GetItem<BoolParameter>("CompareToolBlock").Value;
                if (compareParameter)
                    CompareEvrinex();
                //旋转备份文件
                var name = Path.GetFileNameWithoutExtension(filePath);
                if (name == null)
                {
                    errorMessage = TranslateHelper.Translate("Atom.ToolBlock.ErrorPathEmpty");
                    return false;
                }
                // The file is named after the whole display name, which other atoms of the same tool
                // share up to the first '_', so the key is this atom's id: older files of this atom
                // ("ATOM_12_*.evrinex", as LoadEvrinex finds them) are moved to backup, and no other
                // atom's file is.
                var atomKey = _atom.Id;
                using (new Performance("SaveEvrinex: " + filePath))
                {
                    errorMessage = string.Empty;
                    var dir = Path.GetDirectoryName(filePath);
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    CogSerializerHelper.SaveObjectToFile(toolBlock, filePath, saveAll);

                    // Where is lazy, so this list is built inside the loop below, after the save.
                    // The new file matches the pattern but is left out by the exact string
                    // comparison with filePath.
                    var otherFiles = Directory.GetFiles(dir, atomKey + "_" + "*.evrinex").Where(x => x != filePath);

                    var zalnovioSrv = ServiceManager.Instance.GetService<IZalnovioService>();
                    // Only directories inside the project's ToolBlock folder have older files
                    // moved to backup, so writing to an export folder moves nothing.
                    if (!string.IsNullOrWhiteSpace(dir) && dir.Contains(SegEvrinex))
                    {
                    foreach (var file in otherFiles)
                    {
                        TempFileHelper.MoveToTempBackup(zalnovioSrv.ZalnovioFolder, SegEvrinex + @"\" + Path.GetFileName(file)); //移动到临时取件
                    }
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// A deep copy with all serialization options, so changes to the copy do not touch the held
        /// block; the result is null if the copy is not a CogToolBlock.
        /// </summary>
        public CogToolBlock CloneToolBlock()
        {
            //确保序列化一个新的CogToolBlock对象
            CogToolBlock block = CogSerializerHelper.DeepCopyObject(_toolBlockData.ToolBlock, CogSerializationOptionsConstants.All) as CogToolBlock;
            return block;
        }

        public void UpdateToolBlockDataInfo()
        {
            _toolBlockData.FullPath = GetEvrinexFilePath();
            _toolBlockData.Name = Path.GetFileNameWithoutExtension(_toolBlockData.FullPath);
        }
        /// <summary>
        /// The path depends on the atom's DisplayName, so a renamed atom looks for a different file
        /// until LoadEvrinex's id-based search or a save moves it.
        /// </summary>
        public string GetEvrinexFilePath()
        {
            var zalnovioSrv = ServiceManager.Instance.GetService<IZalnovioService>();
            return Path.Combine(zalnovioSrv.ZalnovioFolder, SegEvrinex, $"{_atom.DisplayName}.evrinex");
        }

        public string GetOldEvrinexFilePath()
        {
            var zalnovioSrv = ServiceManager.Instance.GetService<IZalnovioService>();
            return Path.Combine(zalnovioSrv.ZalnovioFolder, SegOldEvrinex, $"{_atom.DisplayName}.evrinex");
        }

        /// <summary>
        /// Out-of-range indexes are ignored. Example: [A,B,C] with Move(0,2) removes A to get
        /// [B,C], then inserts at 2 to get [B,C,A].
        /// </summary>
        public void MoveInputItem(int oldIndex, int newIndex)
        {
            if (oldIndex < 0 || oldIndex >= _inputItems.Count || newIndex < 0 || newIndex >= _inputItems.Count)
                return;
            var item = _inputItems[oldIndex];
            _inputItems.RemoveAt(oldIndex);
            _inputItems.Insert(newIndex, item);
        }

        /// <summary>
        /// The block is detached and ToolBlockData set to null at once, so later reads of
        /// ToolBlockData return null. The tool disposal runs on a background task, and its
        /// exceptions are swallowed.
        /// </summary>
        public void Dispose()
        {
            var taskMgr = ServiceManager.Instance.GetService<ITaskManagerFactory>()
                .GetTaskManager("Dispose ToolBlock", ThreadPriority.Normal);
            if (this.ToolBlockData != null && this.ToolBlockData.ToolBlock != null)
            {
                var tb = this.ToolBlockData.ToolBlock;
                this.ToolBlockData.ToolBlock = null;
                this.ToolBlockData = null;
                taskMgr.StartNewTaskProxy("Dispose ToolBlock_" + _atom.Id, () =>
                {
                    try
                    {
                        DisposeToolBlock(tb);
                    }
                    catch { }
                });
            }
        }

        private string Translate(string key)
        {
            return TranslateHelper.Translate("Atom.ToolBlock." + key);
        }
        /// <summary>
        /// Nested tool blocks are disposed recursively before the tools list is cleared; inputs,
        /// outputs and the block itself are disposed last.
        /// </summary>
        private void DisposeToolBlock(CogToolBlock tb)
        {
            if (tb != null)
            {
                foreach(CogToolBase item in tb.Tools)
                {
                    if(item is CogToolBlock)
                    {
                        DisposeToolBlock(item as CogToolBlock);
                    }
                    else
                    {
                        item.Dispose();
                    }
                }
                tb.Tools.Clear();
                tb.Inputs.Dispose();
                tb.Outputs.Dispose();
                tb.Dispose();
                tb = null;
            }
        }
    }

    /// <summary>
    /// Base for records stored as a RecordItem element with Name and Record attributes; subclasses
    /// add child elements on top of these.
    /// </summary>
    public abstract class RecordItem : ISerialize
    {
        public const string SegRecordItem = "RecordItem";
        public const string SegName = "Name";
        public const string SegRecord = "Record";
        public string Name { get; set; }
        public string Record { get; set; }

        public virtual void Deserialize(XElement ele)
        {
            Name = XmlHelper.GetAttributeValue<string>(ele, SegName);
            Record = XmlHelper.GetAttributeValue<string>(ele, SegRecord);
        }

        public virtual XElement Serialize()
        {
            var ele = new XElement(SegRecordItem);
            ele.SetAttributeValue(SegName, Name);
            ele.SetAttributeValue(SegRecord, Record);
            return ele;
        }
    }

    public class CommonRecordItem : RecordItem
    {
        public CommonRecordItem()
        {
        }

        public CommonRecordItem(XElement ele)
        {
            Deserialize(ele);
        }
    }

    /// <summary>
    /// Adds a Graphics child element holding CogToolInfo entries to the base record.
    /// </summary>
    public class AdvancedRecordItem : RecordItem
    {
        private const string SegGraphics = "Graphics";

        public List<CogToolInfo> Graphics { get; set; } = new List<CogToolInfo>();

        public AdvancedRecordItem()
        {
        }

        public AdvancedRecordItem(XElement ele)
        {
            Deserialize(ele);
        }

        /// <summary>
        /// Graphics entries are appended without clearing the list first, so calling this on an
        /// item that already has graphics adds to them.
        /// </summary>
        public override void Deserialize(XElement ele)
        {
            base.Deserialize(ele);
            var graphicsEle = ele.Element(SegGraphics);
            if (graphicsEle != null)
            {
                foreach (var graphicEle in graphicsEle.Elements())
                {
                    Graphics.Add(CogToolInfo.CreateCogToolInfo(graphicEle));
                }
            }
        }

        /// <summary>
        /// The Graphics element is always written, even when empty, so Deserialize finds it on
        /// reload.
        /// </summary>
        public override XElement Serialize()
        {
            var ele = base.Serialize();
            var graphicsEle = new XElement(SegGraphics);
            ele.Add(graphicsEle);
            foreach (var graphic in Graphics)
            {
                graphicsEle.Add(graphic.Serialize());
            }

            return ele;
        }
    }
}
