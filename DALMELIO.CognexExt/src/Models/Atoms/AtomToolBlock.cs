/*
 * Wraps a VisionPro CogToolBlock as a pipeline atom. Its setting object holds the tool block, the
 * referenced inputs and the record configuration. DoRun pushes the referenced values into the
 * block's input terminals and runs the block under a lock on the block. It then fills output items
 * from records and output terminals and stores two timing results. Importing a block re-syncs the
 * atom's input and output lists to the block's terminals by position. GetImageNames produces
 * dot-separated paths that GetOutputImage resolves back to images, and Advanced record mode pairs
 * such an image with graphics chosen through a CogToolInfo tree that MergeResultGraphicConfig
 * keeps in step with the block.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ToolBlock;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALMELIO.CognexExt.Models.Atoms
{
    /// <summary>
    /// 算法工具块原子单元 用于处理和使算法工具块逻辑代码一致
    /// 
    /// AtomToolBlock 是 ZALNOVIO 系统中用于封装和执行 Cognex VisionPro 算法工具块（CogToolBlock）的核心原子单元类。
    /// 它代表一个可复用的视觉检测工作流，将多个视觉检测步骤打包成单个处理单元，便于构建复杂的检测流程。
    /// 
    /// 该类继承自 `AtomTimeConsumingBase`，具备完整的原子单元功能，包括输入输出管理、结果记录、性能统计等。
    /// 
    /// ## 核心职责：
    /// 
    /// ### 1. **算法工具块管理**
    /// - 封装和管理 Cognex VisionPro 的 CogToolBlock 对象
    /// - 支持 .evrinex 格式的工具块文件导入和导出
    /// - 维护工具块的配置信息和运行状态
    /// 
    /// ### 2. **输入输出映射**
    /// - 动态发现和管理工具块的输入输出端子
    /// - 支持图像、几何对象、数值、字符串等多种数据类型的输入输出
    /// - 处理输入数据的克隆避免跨线程数据竞争
    /// 
    /// ### 3. **执行流程控制**
    /// - 重写 DoRun() 方法封装 CogToolBlock 的执行逻辑
    /// - 支持线程安全的工具块执行（通过 lock 同步）
    /// - 支持编辑模式下的特殊处理（禁用克隆以支持实时调试）
    /// 
    /// ### 4. **查记录和图像输出**
    /// 支持两种记录模式：
    /// - **Common 模式**：从工具块的运行记录中提取指定名称的子记录
    /// - **Advanced 模式**：使用自定义的 Graphics 配置从工具执行结果中提取图像和图形
    /// 
    /// ### 5. **配置和项管理**
    /// - 获取工具块运行记录中的记录名称和可输出的图像名称
    /// - 维护工具块与输入输出的映射关系
    /// 
    /// ## 关键特性：
    /// 
    /// - **线程安全**：在执行工具块时使用锁机制防止竞争条件
    /// - **动态端子发现**：导入工具块时自动扫描工具块的所有 Input/Output 端子，无需手动配置
    /// - **编辑模式**：支持在 ZALNOVIO 编辑器中禁用克隆以实现实时工具块修改和调试
    /// - **性能监控**：记录工具块执行时间和记录创建时间
    /// - **错误诊断**：详细的错误信息输出，包括工具块内部错误详情
    /// 
    /// ## 技术细节：
    /// 
    /// - **工具块执行过程**：设置输入 → 运行 CogToolBlock → 创建记录 → 提取输出
    /// - **性能计时**：区分工具块执行时间（InnerTimeUsed）和记录创建时间（CreateRecordTimeUsed）
    /// </summary>
    [EditByHMI]
    public class AtomToolBlock : AtomTimeConsumingBase, IAtomToolBlock, IAtomToolBlockEditByHMI
    {
        /// <summary>
        /// 获取或设置一个值 是否正在编辑工具块
        /// </summary>
        public bool IsEditing { get; set; }

        public bool NeedSaveAttachFile { get; set; } = true;

        /// <summary>
        /// The first two keys name the timing result items and also mark outputs that are never
        /// looked up among output terminals; the other three are translation keys for error
        /// messages.
        /// </summary>
        private const string SegInnerTimeUsed = "InnerTimeUsed";
        private const string SegCreateRecordTimeUsed = "CreateRecordTimeUsed";
        private const string SegCannotFindToolBlockInput = "CannotFindToolBlockInput";
        private const string SegCannotFindToolBlockOutput = "CannotFindToolBlockOutput";
        private const string SegInnerToolBlockRunFailed = "InnerToolBlockRunFailed";
        /// <summary>
        /// The legacy folder name and the current folder for stored tool block files, both relative
        /// to the Zalnovio folder.
        /// </summary>
        private const string SegOldEvrinex = "Evrinex";
        private const string SegEvrinex = @"Config\FlowAndTool\AlgorithmTool\ToolBlock";

        private const string SegInnerTimeUsedDisplayName = "Inner Time Used";
        private const string SegCreateRecordTimeUsedDisplayName = "Create Record Time Used";

        /// <summary>
        /// Runs once, before the type is first used. If the legacy folder exists under the Zalnovio
        /// folder, it is passed to CopyDirectory with the current folder as the target. Any
        /// exception from the copy is swallowed, so a failed copy does not stop type
        /// initialization.
        /// </summary>
        static AtomToolBlock()
        {
            string zalnovioFolder = ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder;
            string oldZalnovioFolder = zalnovioFolder + @"\" + SegOldEvrinex;
            if (Directory.Exists(oldZalnovioFolder))
            {
                string newZalnovioFolder = zalnovioFolder + @"\" + SegEvrinex;
                try
                {
                    CopyDirectory(oldZalnovioFolder, newZalnovioFolder, false);
                }
                catch
                { }
            }
        }

        /// <summary>
        /// The same object as the base Setting, kept with its concrete type so members can reach
        /// the tool block, input items and record lists. It is assigned in CreateSetting, and every
        /// member below that reads it relies on that having run.
        /// </summary>
        private AtomToolBlockSetting _setting;

        /// <summary>
        /// The file name, with extension, of this atom's .evrinex file that OnDeleted moved away.
        /// OnAdded restores it, and an empty value means there is nothing to restore.
        /// </summary>
        private string _lastRemovedFileName = string.Empty;

        /// <summary>
        /// 构造函数
        /// </summary>
        public AtomToolBlock()
        {
        }

        #region IAtom

        /// <summary>
        /// 创建设置
        /// </summary>
        protected override void CreateSetting()
        {
            // Both fields refer to the one setting object, so a change made through either one is
            // seen through the other.
            _setting = new AtomToolBlockSetting(this);
            Setting = _setting;
        }

        /// <summary>
        /// 设置默认公共结果项
        /// </summary>
        protected override void SetDefaultCommonResultItems()
        {
            // These two timing results are filled at the end of DoRun. CheckIsConstantOutput also
            // treats their names as not coming from output terminals.
            AddCommonResultItem(SegInnerTimeUsed, typeof(double), SegInnerTimeUsedDisplayName);
            AddCommonResultItem(SegCreateRecordTimeUsed, typeof(double), SegCreateRecordTimeUsedDisplayName);
        }

        /// <summary>
        /// 设置默认输出项
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <returns>原子运行状态</returns>
        protected override AtomStatus DoRun()
        {
            // Inputs are written and the block is run inside one lock on the CogToolBlock. This
            // keeps other callers that lock the same block, such as the parameterless
            // SetInputData, from interleaving between setting the terminals and Run.
            base.DoRun();
            CogToolBlock cogToolBlock = _setting.ToolBlockData.ToolBlock;
            lock (cogToolBlock)
            {
                foreach (RefInputItem inputItem in _setting.InputItems)
                {
                    object value = _setting.GetReferencedData(inputItem);
                    if (cogToolBlock.Inputs.Contains(inputItem.Name))
                    {
                        // Each value is cloned before it is assigned. The flag follows IsEditing,
                        // so while editing it is false, the same value that SetInputData passes.
                        cogToolBlock.Inputs[inputItem.Name].Value = CogImageHelper.CloneObject(value, !IsEditing);
                    }
                    else
                    {
                        // A referenced input with no matching terminal returns before Run. In that
                        // case no records, outputs or timing results are written for this run.
                        string errorMessage = Translate(AtomToolBlock.SegCannotFindToolBlockInput) + " \"" + inputItem.Name + "\"";
                        SetErrorInfo("0x00410A50", errorMessage);
                        return AtomStatus.Err;
                    }
                }
                cogToolBlock.Run();
            }

            double createRecordTimeUsed = 0.0;
            // 使用高精度时间戳：表示从公元0001年1月1日午夜（零点）开始到当前时刻所经过的总时间跨度，精度“Ticks（计时单位）”，1 Tick（时间刻度）等于 100 纳秒，10,000 个 Tick 等于 1 毫秒（1ms = 10000 ticks）
            long createRecordTicks = DateTime.Now.Ticks;
            // Common mode copies named sub-records of the last run record straight into output
            // items. Entries whose record key or output name is missing are skipped, and an
            // exception ends the copy silently.
            if (_setting.RecordMode == ToolBlockRecordMode.Common && _setting.CommonRecords != null && _setting.CommonRecords.Count > 0)
            {
                try
                {
                    ICogRecords cogRecords;
                    lock (cogToolBlock)
                    {
                        // The record is built under the same lock as the run, so it is not built
                        // while another locked caller is changing the block.
                        cogRecords = cogToolBlock.CreateLastRunRecord().SubRecords;
                    }
                    foreach (CommonRecordItem item in _setting.CommonRecords)
                    {
                        if (cogRecords.ContainsKey(item.Record) && OutputItems.ContainsByName(item.Name))
                        {
                            OutputItems.SetValueByName(item.Name, cogRecords[item.Record]);
                        }
                    }
                }
                catch
                { }
            }
            else if (_setting.RecordMode == ToolBlockRecordMode.Advanced && _setting.AdvancedRecords != null && _setting.AdvancedRecords.Count > 0)
            {
                // Advanced mode builds one record per entry, holding the image found by the dotted
                // path in item.Record. That record gets a child record named "Graphics" with the
                // graphics selected by item.Graphics. An entry whose path yields no image is
                // skipped and its output is left unchanged.
                try
                {
                    foreach (AdvancedRecordItem item in _setting.AdvancedRecords)
                    {
                        ICogImage image = GetOutputImage(item.Record, cogToolBlock);
                        if (image != null)
                        {
                            CogRecord imageRecord = new CogRecord(item.Record, image.GetType(), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, image, string.Empty);
                            // Add Result Graphics
                            var resultGraphics = new CogGraphicCollection();
                            foreach (var resultGraphic in GetResultGraphics(cogToolBlock, item))
                            {
                                resultGraphics.Add(resultGraphic);
                            }
                            var resultGraphicsRecord = new CogRecord("Graphics", resultGraphics.GetType(), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, resultGraphics, string.Empty);
                            imageRecord.SubRecords.Add(resultGraphicsRecord);

                            OutputItems.SetValueByName(item.Name, imageRecord);
                        }
                    }
                }
                catch
                { }
            }
            // Ticks are 100 ns, so dividing by 10000 gives milliseconds; for example, 25,000
            // elapsed ticks become 2.5 ms. Only record building is timed here, not the tool block
            // run.
            createRecordTimeUsed = (DateTime.Now.Ticks - createRecordTicks) / 10000.0;

            CommonResultItems.SetValueByName(SegCreateRecordTimeUsed, createRecordTimeUsed);
            // The inner time is taken from TotalTime in the block's run status for the last run.
            CommonResultItems.SetValueByName(SegInnerTimeUsed, cogToolBlock.RunStatus.TotalTime);
            // The remaining output items are filled from output terminals of the same name. Timing
            // names and record entries are skipped because their values were set above. A missing
            // terminal sets error info but does not return Err here.
            foreach (IOutputItem item in OutputItems.Items)
            {
                if (!CheckIsConstantOutput(item.Name))
                {
                    if (cogToolBlock.Outputs.Contains(item.Name))
                    {
                        // Output values are cloned with the flag set to true, whatever IsEditing
                        // is.
                        OutputItems.SetValueByName(item.Name, CogImageHelper.CloneObject(cogToolBlock.Outputs[item.Name].Value, true));
                    }
                    else
                    {
                        string errorMessage = Translate(AtomToolBlock.SegCannotFindToolBlockOutput) + " \"" + item.Name + "\"";
                        SetErrorInfo("0x00410A51", errorMessage);
                    }
                }
            }
            // The run status is checked last, so outputs and timing results are still written when
            // the inner run failed.
            if (cogToolBlock.RunStatus.Result == CogToolResultConstants.Error)
            {
                string errorMessage = Translate(AtomToolBlock.SegInnerToolBlockRunFailed) + ": " + cogToolBlock.RunStatus.Message;
                SetErrorInfo("0x00410A52", errorMessage);
                return AtomStatus.Err;
            }
            return AtomStatus.Normal;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns>原子单元</returns>
        public override IAtom Clone()
        {
            // After DoClone copies the state, the clone's file path is set to the path that the
            // clone's own setting computes.
            AtomToolBlock atom = new AtomToolBlock();
            DoClone(atom);
            atom._setting.ToolBlockData.FullPath = atom._setting.GetEvrinexFilePath();
            return atom;
        }

        /// <summary>
        /// 设置Id之后
        /// </summary>
        protected override void OnSetId()
        {
            // Keeps the tool block data info in step with the newly assigned Id.
            _setting.UpdateToolBlockDataInfo();
        }

        /// <summary>
        /// True for output names whose values DoRun fills from timing or record configuration
        /// rather than from an output terminal.
        /// </summary>
        private bool CheckIsConstantOutput(string name)
        {
            return name == AtomToolBlock.SegInnerTimeUsed ||
                name == AtomToolBlock.SegCreateRecordTimeUsed ||
                _setting.CommonRecords.Any(x => x.Name == name) ||
                _setting.AdvancedRecords.Any(x => x.Name == name);
        }
        #endregion IAtom

        #region IAtomToolBlock

        /// <summary>
        /// 设置输入数据
        /// </summary>
        /// <param name="refInputItem">工具块输入</param>
        public void SetInputData(RefInputItem refInputItem)
        {
            // Writes one input without taking the lock; the parameterless overload wraps these
            // calls in the lock. The clone flag is false here, as in DoRun while editing.
            object value = _setting.GetReferencedData(refInputItem);
            _setting.ToolBlockData.ToolBlock.Inputs[refInputItem.Name].Value = CogImageHelper.CloneObject(value, false);
        }

        /// <summary>
        /// 设置输入数据
        /// </summary>
        public void SetInputData()
        {
            lock (_setting.ToolBlockData.ToolBlock)
            {
                foreach (RefInputItem inputItem in _setting.InputItems)
                {
                    SetInputData(inputItem);
                }
            }
        }

        /// <summary>
        /// 删除之后
        /// </summary>
        public override void OnDeleted()
        {
            // Prefers the current file path and falls back to the legacy path when no file exists
            // at the current one.
            base.OnDeleted();
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            string evrinexFileName = _setting.GetEvrinexFilePath();
            if (!File.Exists(evrinexFileName))
                evrinexFileName = _setting.GetOldEvrinexFilePath();
            string fileName = Path.GetFileNameWithoutExtension(evrinexFileName);
            // The whole name is the filter, so only this atom's own "<name>.evrinex" matches, not
            // the file of another atom whose name shares the part before the first '_'. It is
            // moved, and its name is kept so OnAdded can restore it.
            string filterFileName = fileName;
            // Nothing is moved when the folder is missing or holds no matching file. In that case
            // _lastRemovedFileName keeps whatever value it had before.
            string folder = Path.GetDirectoryName(evrinexFileName);
            DirectoryInfo folderInfo = new DirectoryInfo(folder);
            if (folderInfo.Exists)
            {
                string[] allEvrinexFileName = Directory.GetFiles(folder, filterFileName + ".evrinex");
                if (allEvrinexFileName.Count() > 0)
                {
                    // The file is addressed relative to the Zalnovio folder, under the current
                    // tool block subfolder.
                    TempFileHelper.MoveToTempRemoved(zalnovioService.ZalnovioFolder, SegEvrinex + @"\" + Path.GetFileName(allEvrinexFileName[0]));
                    _lastRemovedFileName = Path.GetFileName(allEvrinexFileName[0]);
                }
            }
        }

        /// <summary>
        /// 添加之后
        /// </summary>
        public override void OnAdded()
        {
            base.OnAdded();
            // An atom that was never deleted, or whose file was not found on delete, has nothing
            // to restore.
            if (string.IsNullOrWhiteSpace(_lastRemovedFileName))
                return;
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            TempFileHelper.RevertFromTempRemoved(zalnovioService.ZalnovioFolder, SegEvrinex + @"\" + _lastRemovedFileName);
        }

        /// <summary>
        /// 获取记录名称
        /// </summary>
        /// <returns></returns>
        public List<string> GetRecordNames()
        {
            // Returns the record keys of the last run record's sub-records in enumeration order.
            // Any exception while building the record yields an empty list.
            try
            {
                ICogRecords cogRecords = null;
                lock (_setting.ToolBlockData.ToolBlock)
                {
                    cogRecords = _setting.ToolBlockData.ToolBlock.CreateLastRunRecord().SubRecords;
                }
                List<string> recordNames = new List<string>();
                foreach (ICogRecord cogRecord in cogRecords)
                {
                    recordNames.Add(cogRecord.RecordKey);
                }
                return recordNames;
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Builds a new graphics-config tree that mirrors the block. Nested blocks recurse. A tool
        /// with an entry in CogToolToCogToolInfo gets an instance of the mapped type, and any other
        /// tool gets a CogToolNoneGraphic leaf. Each child's Parent is set to the node it is added
        /// under.
        /// </summary>
        private CogToolInfo GetResultGraphicConfig(CogToolBlock toolBlock)
        {
            CogToolNoneGraphic cogToolInfo = new CogToolNoneGraphic() { Name = toolBlock.Name, Type = toolBlock.GetType().Name };
            foreach (ICogTool tool in toolBlock.Tools)
            {
                CogToolBlock childBlock = tool as CogToolBlock;

                if (childBlock is CogToolBlock)
                {
                    CogToolInfo childToolInfo = GetResultGraphicConfig(childBlock);
                    childToolInfo.Parent = cogToolInfo;
                    cogToolInfo.Children.Add(childToolInfo);
                }
                else
                {
                    if (CogToolInfo.CogToolToCogToolInfo.TryGetValue(tool.GetType(), out Type type))
                    {
                        CogToolInfo childToolInfo = Activator.CreateInstance(type) as CogToolInfo;

                        childToolInfo.Name = tool.Name;
                        childToolInfo.Type = tool.GetType().Name;
                        childToolInfo.Parent = cogToolInfo;
                        cogToolInfo.Children.Add(childToolInfo);
                    }
                    else
                    {
                        cogToolInfo.Children.Add(new CogToolNoneGraphic() { Name = tool.Name, Type = tool.GetType().Name, Parent = cogToolInfo });
                    }
                }
            }

            return cogToolInfo;
        }

        /// <summary>
        /// Wraps the caller's list as the Children of a temporary root, merges that root against
        /// the block, and writes the resulting children back through ref.
        /// </summary>
        public void MergeResultGraphicConfig(ref List<CogToolInfo> cogToolInfos, CogToolBlock toolBlock)
        {
            CogToolInfo cogToolInfo = new CogToolNoneGraphic() { Name = toolBlock.Name, Children = cogToolInfos };
            MergeResultGraphicConfig(ref cogToolInfo, toolBlock);
            cogToolInfos = cogToolInfo.Children;
        }

        /// <summary>
        /// Brings an existing config tree in line with the block while keeping the nodes that still
        /// match. Missing tools are added, nodes for tools no longer present are dropped, and
        /// matching nodes are left as they are. Example: children A and B merged against tools A
        /// and C keep A, drop B and add C.
        /// </summary>
        private void MergeResultGraphicConfig(ref CogToolInfo cogToolInfo, CogToolBlock toolBlock)
        {
            if (cogToolInfo is null)
            {
                cogToolInfo = new CogToolNoneGraphic() { Name = toolBlock.Name, Type = toolBlock.GetType().Name };
            }

            // Collects the names of every tool at this level; the final step uses them to drop
            // stale children.
            List<string> names = new List<string>();
            foreach (CogToolBase tool in toolBlock.Tools)
            {
                names.Add(tool.Name);
                CogToolBlock childToolBlock = tool as CogToolBlock;

                if (childToolBlock is CogToolBlock)
                {
                    CogToolInfo subCogToolInfo = cogToolInfo.Children.FirstOrDefault(x => x.Name == childToolBlock.Name);

                    if (subCogToolInfo is null)
                    {
                        subCogToolInfo = new CogToolNoneGraphic() { Name = childToolBlock.Name, Type = childToolBlock.GetType().Name };
                        cogToolInfo.Children.Add(subCogToolInfo);
                    }

                    // The child node is never null here, so the ref only passes it down and does
                    // not replace it.
                    MergeResultGraphicConfig(ref subCogToolInfo, childToolBlock);
                }
                else
                {
                    if (CogToolInfo.CogToolToCogToolInfo.TryGetValue(tool.GetType(), out Type type))
                    {
                        CogToolInfo subCogToolInfo = cogToolInfo.Children.FirstOrDefault(x => x.Name == tool.Name);

                        if (subCogToolInfo is null)
                        {
                            subCogToolInfo = Activator.CreateInstance(type) as CogToolInfo;

                            subCogToolInfo.Name = tool.Name;
                            subCogToolInfo.Type = tool.GetType().Name;
                            subCogToolInfo.Parent = cogToolInfo;
                            cogToolInfo.Children.Add(subCogToolInfo);
                        }
                        else if (subCogToolInfo.Type != tool.GetType().Name)
                        {
                            // A node for a mapped tool whose recorded type name differs is removed
                            // rather than replaced. The next merge then finds it missing and adds
                            // a new node of the mapped type.
                            subCogToolInfo.Parent = null;
                            cogToolInfo.Children.Remove(subCogToolInfo);
                        }
                    }
                    else
                    {
                        // For an unmapped tool, an existing node is kept whatever its type, and
                        // only a missing one is added.
                        CogToolInfo subCogToolInfo = cogToolInfo.Children.FirstOrDefault(x => x.Name == tool.Name);

                        if (subCogToolInfo is null)
                        {
                            subCogToolInfo = new CogToolNoneGraphic();
                            subCogToolInfo.Name = tool.Name;
                            subCogToolInfo.Type = tool.GetType().Name;
                            subCogToolInfo.Parent = cogToolInfo;
                            cogToolInfo.Children.Add(subCogToolInfo);
                        }
                    }
                }
            }

            // ToList takes a snapshot of the stale nodes first, so Children is not changed while
            // it is being enumerated.
            foreach (CogToolInfo removed in cogToolInfo.Children.Where(x => !names.Contains(x.Name)).ToList())
            {
                cogToolInfo.Children.Remove(removed);
            }
        }

        /// <summary>
        /// For each top-level config node that names a tool in the block, gathers that tool's
        /// graphics. Nodes naming tools that are no longer present are skipped.
        /// </summary>
        private List<ICogGraphic> GetResultGraphics(CogToolBlock toolBlock, AdvancedRecordItem item)
        {
            List<ICogGraphic> resultGraphics = new List<ICogGraphic>();

            foreach (CogToolInfo cogToolInfo in item.Graphics)
            {
                if (toolBlock.Tools.Contains(cogToolInfo.Name))
                {
                    CogToolBase tool = toolBlock.Tools[cogToolInfo.Name] as CogToolBase;
                    GetResultGraphics(cogToolInfo, tool, ref resultGraphics);
                }
            }

            return resultGraphics;
        }

        private void GetResultGraphics(CogToolInfo cogToolInfo, CogToolBase tool, ref List<ICogGraphic> resultGraphics)
        {
            // A plain node adds nothing itself and only leads into a nested block. A
            // result-graphic node on a block also just descends, and on any other tool asks the
            // node for that tool's graphics. Other CogToolInfo kinds add nothing.
            if (cogToolInfo is CogToolNoneGraphic)
            {
                if (tool is CogToolBlock block)
                {
                    foreach (CogToolBase child in block.Tools)
                    {
                        CogToolInfo childInfo = cogToolInfo.Children.FirstOrDefault(x => x.Name == child.Name);

                        if (childInfo is not null)
                        {
                            GetResultGraphics(childInfo, child, ref resultGraphics);
                        }
                    }
                }
            }
            else if (cogToolInfo is CogToolResultGraphicNonGeneric nonGeneric)
            {
                if (tool is CogToolBlock)
                {
                    CogToolBlock cogToolBlock = tool as CogToolBlock;
                    foreach (CogToolBase child in  cogToolBlock.Tools)
                    {
                        CogToolInfo childInfo = cogToolInfo.Children.FirstOrDefault(x => x.Name == child.Name);

                        if (childInfo is not null)
                        {
                            GetResultGraphics(childInfo, child, ref resultGraphics);
                        }
                    }
                }
                else
                {
                    // A failing GetGraphics call drops only that tool's graphics; the other tools
                    // are still gathered.
                    try
                    {
                        resultGraphics.AddRange(nonGeneric.GetGraphics(tool));
                    }
                    catch
                    { }
                }
            }
        }

        /// <summary>
        /// 获取图像名称
        /// </summary>
        /// <returns></returns>
        public List<string> GetImageNames()
        {
            // Lists the names that GetOutputImage can resolve, in block order. The root block's
            // image inputs come first by bare name, followed by image-producing tools and
            // nested-block inputs as dotted paths.
            CogToolBlock toolBlock = _setting.ToolBlockData.ToolBlock;

            List<string> imageNames = new List<string>();

            GetImageNames(ref imageNames, string.Empty, toolBlock, true);
            return imageNames;
        }

        private void GetImageNames(ref List<string> imageNames, string parentNames, CogToolBase tool, bool isBaseToolBlock = false)
        {
            // The root call passes isBaseToolBlock, so the root is never listed itself and never
            // prefixes a path. Example: a root with image input InputImage, tool Fixture1, and
            // Block1 (holding image input Img and tool Affine1) yields InputImage, Fixture1,
            // Block1.Img, Block1.Affine1.
            if (HasOutputImage(tool) && !isBaseToolBlock)
            {
                string name = tool.Name;
                if (!string.IsNullOrWhiteSpace(parentNames))
                {
                    name = parentNames + "." + name;
                }
                imageNames.Add(name);
            }
            else if (tool is CogToolBlock)
            {
                // Image inputs are listed only for the root and for blocks directly under it;
                // deeper blocks contribute only their tools.
                if (string.IsNullOrWhiteSpace(parentNames))
                {
                    foreach (CogToolBlockTerminal terminal in (tool as CogToolBlock).Inputs)
                    {
                        if (typeof(ICogImage).IsAssignableFrom(terminal.ValueType))
                        {
                            string name = terminal.Name;
                            if (!string.IsNullOrWhiteSpace(tool.Name) && !isBaseToolBlock)
                            {
                                name = tool.Name + "." + terminal.Name;
                            }
                            if (!string.IsNullOrWhiteSpace(parentNames) && !isBaseToolBlock)
                            {
                                name = parentNames + "." + name;
                            }
                            imageNames.Add(name);
                        }
                    }
                }
                foreach (CogToolBase child in (tool as CogToolBlock).Tools)
                {
                    // The prefix passed down is the chain of block names below the root. For
                    // example, tools inside Inner, which is nested in Outer, get the prefix
                    // Outer.Inner.
                    string name = isBaseToolBlock ? string.Empty : (tool as CogToolBlock).Name;
                    if (!string.IsNullOrWhiteSpace(parentNames))
                    {
                        name = parentNames + "." + name;
                    }
                    GetImageNames(ref imageNames, name, child);
                }
            }

        }

        /// <summary>
        /// Resolves a dotted path as produced by GetImageNames. A single segment naming an input
        /// returns that input's value as an image, and an input wins over a tool of the same name.
        /// Otherwise the first segment must name a tool, and any remaining segments are resolved
        /// inside it when it is a block. Example: Block1.Affine1 finds Block1, then resolves
        /// Affine1 there. Unknown names, or extra segments after a tool that is not a block, give
        /// null.
        /// </summary>
        public ICogImage GetOutputImage(string name, CogToolBlock toolBlock)
        {
            string[] split = name.Split('.');

            if (split.Length == 1 && toolBlock.Inputs.Contains(split[0]))
            {
                // An input whose value is not an ICogImage gives null.
                return toolBlock.Inputs[split[0]].Value as ICogImage;
            }
            else if (toolBlock.Tools.Contains(split[0]))
            {
                CogToolBase tool = toolBlock.Tools[split[0]] as CogToolBase;
                if (split.Length == 1)
                {
                    return GetOutputImage(tool);
                }
                else
                {
                    var subName = string.Join(".", split.Skip(1));
                    if (tool is CogToolBlock)
                    {
                        return GetOutputImage(subName, tool as CogToolBlock);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Maps each known image-producing tool type to its image property. The two tools read
        /// through Result give null until they have a result. This type list matches
        /// HasOutputImage, which decides which tools GetImageNames offers.
        /// </summary>
        private ICogImage GetOutputImage(CogToolBase tool)
        {
            if (tool is CogFixtureTool cft)
                return cft.OutputImage;
            else if (tool is CogCalibCheckerboardTool ccct)
                return ccct.OutputImage;
            else if (tool is CogCalibImageCorrectorTool cict)
                return cict.CorrectedImage;
            else if (tool is CogCalibNPointToNPointTool ccnt)
                return ccnt.OutputImage;
            else if (tool is CogFixtureNPointToNPointTool cfnt)
                return cfnt.Result?.OutputImage;
            else if (tool is CogImageFileTool cift)
                return cift.OutputImage;
            else if (tool is CogAcqFifoTool caft)
                return caft.OutputImage;
            else if (tool is CogAffineTransformTool catt)
                return catt.OutputImage;
            else if (tool is CogCopyRegionTool ccrt)
                return ccrt.OutputImage;
            else if (tool is CogImageAverageTool cIt)
                return cIt.AverageImage;
            else if (tool is CogImageConvertTool cict2)
                return cict2.OutputImage;
            else if (tool is CogIPOneImageTool cipt)
                return cipt.OutputImage;
            else if (tool is CogIPTwoImageAddTool ciptat)
                return ciptat.OutputImage;
            else if (tool is CogIPTwoImageMinMaxTool ciptmt)
                return ciptmt.OutputImage;
            else if (tool is CogIPTwoImageSubtractTool ciptst)
                return ciptst.OutputImage;
            else if (tool is CogPolarUnwrapTool cput)
                return cput.OutputImage;
            else if (tool is CogSobelEdgeTool cset)
                return cset.Result?.FinalMagnitudeImage;
            else
                return null;
        }

        /// <summary>
        /// The same seventeen tool types that GetOutputImage reads an image from.
        /// </summary>
        private bool HasOutputImage(CogToolBase tool)
        {
            return tool is CogFixtureTool ||
                tool is CogCalibCheckerboardTool ||
                tool is CogCalibImageCorrectorTool ||
                tool is CogCalibNPointToNPointTool ||
                tool is CogFixtureNPointToNPointTool ||
                tool is CogImageFileTool ||
                tool is CogAcqFifoTool ||
                tool is CogAffineTransformTool ||
                tool is CogCopyRegionTool ||
                tool is CogImageAverageTool ||
                tool is CogImageConvertTool ||
                tool is CogIPOneImageTool ||
                tool is CogIPTwoImageAddTool ||
                tool is CogIPTwoImageMinMaxTool ||
                tool is CogIPTwoImageSubtractTool ||
                tool is CogPolarUnwrapTool ||
                tool is CogSobelEdgeTool;
        }

        /// <summary>
        /// 导入工具块
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public void ImportToolBlock(string filePath)
        {
            string errorMessage;
            // On a failed load, the block and the item lists stay unchanged and the load error is
            // thrown.
            if (_setting.LoadEvrinex(filePath, out CogToolBlock toolBlock, out errorMessage))
            {
                _setting.ToolBlockData.ToolBlock = toolBlock;
                // When a main dispatcher is set, the two re-syncs run through its Invoke instead
                // of directly on the calling thread.
                if (ServiceManager.MainDispatcher != null)
                {
                    ServiceManager.MainDispatcher.Invoke(() =>
                    {
                        UpdateInputs();
                        UpdateOutputs();
                    });
                }
                else
                {
                    UpdateInputs();
                    UpdateOutputs();
                }
            }
            else
            {
                throw new Exception(errorMessage);
            }
        }

        /// <summary>
        /// 导出输工具块
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public void ExportToolBlock(string filePath)
        {
            string errorMessage;
            // The SaveAll flag from the setting is passed through to SaveEvrinex. A failed save
            // throws with the returned message.
            if (!_setting.SaveEvrinex(filePath, _setting.ToolBlockData.ToolBlock, _setting.SaveAll, out errorMessage))
            {
                throw new Exception(errorMessage);
            }
        }

        /// <summary>
        /// Re-syncs InputItems so that position i holds an item with the same name and type as
        /// input terminal i. Example: terminals Image and Count against items Count and Old insert
        /// a new Image at 0, find Count already at 1, then trim Old.
        /// </summary>
        private void UpdateInputs()
        {
            for (int i = 0; i < _setting.ToolBlockData.ToolBlock.Inputs.Count; i++)
            {
                CogToolBlockTerminal terminal = _setting.ToolBlockData.ToolBlock.Inputs[i];

                // A same-named item with a different type does not match, so a new item is
                // inserted. The old item is pushed toward the end and is trimmed there.
                RefInputItem refItem = _setting.InputItems.FirstOrDefault(item => item.Name == terminal.Name && item.Type == terminal.ValueType);
                if (refItem is not null)
                {
                    int index = _setting.InputItems.IndexOf(refItem);
                    if (index != i)
                    {
                        _setting.MoveInputItem(index, i);
                    }
                }
                else
                {
                    refItem = Setting.CreateRefInputItem(terminal.Name, terminal.ValueType);
                    _setting.InputItems.Insert(i, refItem);
                }
            }

            // After the loop, the first items match the terminals one to one, so any extras sit at
            // the end. Each extra has its reference removed before the item itself is removed.
            while (_setting.InputItems.Count > _setting.ToolBlockData.ToolBlock.Inputs.Count)
            {
                RefInputItem lastReferenceItem = _setting.InputItems.LastOrDefault();
                _setting.RemoveReference(lastReferenceItem.Item);
                _setting.InputItems.Remove(lastReferenceItem);
            }
        }

        private void UpdateOutputs()
        {
            // Output terminal i maps to output item i + FixedItemCount, which keeps the fixed
            // items ahead of the terminal-driven ones.
            for (int i = 0; i < _setting.ToolBlockData.ToolBlock.Outputs.Count; i++)
            {
                CogToolBlockTerminal terminal = _setting.ToolBlockData.ToolBlock.Outputs[i];

                var existItem = OutputItems.Items.FirstOrDefault(item => item.Name == terminal.Name);
                if (existItem is not null)
                {
                    if (existItem.Type != terminal.ValueType)
                    {
                        // On a type change, the item is removed and a new item is inserted at the
                        // terminal's position instead of being altered.
                        RemoveOutputItem(existItem.Id);
                        existItem = InsertOutputItem(i + OutputItems.FixedItemCount, terminal.Name, isFixed: false, terminal.ValueType);
                    }
                    else
                    {
                        int index = OutputItems.IndexOf(existItem);
                        if (index != i + OutputItems.FixedItemCount)
                        {
                            MoveOutputItem(index, i + OutputItems.FixedItemCount);
                        }
                    }
                }
                else
                {
                    existItem = InsertOutputItem(i + OutputItems.FixedItemCount, terminal.Name, isFixed: false, terminal.ValueType);
                }
            }

            // Finally, removes every item that matches neither an output terminal nor a common or
            // advanced record entry, so record outputs survive a re-sync.
            OutputItems.Items.Where(x => !_setting.ToolBlockData.ToolBlock.Outputs.Any(y => x.Name == y.Name) && !_setting.CommonRecords.Any(y => x.Name == y.Name) && !_setting.AdvancedRecords.Any(y => x.Name == y.Name)).ToList().ForEach(x => RemoveOutputItem(x.Id));
        }

        public void ResetOutputConfig()
        {
            // SetDefaultOutputItems adds nothing in this class, so this leaves OutputItems empty.
            OutputItems.Clear();
            SetDefaultOutputItems();
        }

        public void Dispose()
        {
            _setting.Dispose();
        }

        public override bool Validate()
        {
            // Checks every input rather than stopping at the first failure. Each unconfigured
            // input gets its own build message, and the result is false if any check fails.
            var isValid = base.Validate();
            foreach (var input in _setting.InputItems)
            {
                if (!Setting.ValidateRefItem(input.Item))
                {
                    string description = Translate("InputNotConfig") + ":" + input.Name;
                    AppendBuildMessage("0x00410A53",
                        description,
                        DALMELIO.Models.Base.Specific.InfoType.Error);
                    isValid = false;
                }
            }

            return isValid;
        }

        #endregion IAtomToolBlock

        public SubToolTree GetSubTools()
        {
            // Returns null when no tool block is loaded. Otherwise the root node carries this
            // atom's Id and display name, while nested nodes get an empty Id.
            if (_setting is null || _setting.ToolBlockData is null || _setting.ToolBlockData.ToolBlock is null)
                return null;
            SubToolTree tree = new SubToolTree(null, SubToolMode.AtomToolBlock, this.Id, DisplayName);
            GetSubTools(ref tree, _setting.ToolBlockData.ToolBlock);
            return tree;
        }

        private void GetSubTools(ref SubToolTree parent, CogToolBlock toolBlock)
        {
            // Nested blocks become AtomToolBlock nodes and recurse; every other tool becomes an
            // Other leaf. Each node is linked to its parent and added to the parent's children.
            foreach (ICogTool item in toolBlock.Tools)
            {
                if (item is CogToolBlock subToolBlock)
                {
                    var subTree = new SubToolTree(parent, SubToolMode.AtomToolBlock, string.Empty, item.Name);
                    subTree.Parent = parent;
                    parent.Children.Add(subTree);
                    GetSubTools(ref subTree, subToolBlock);
                }
                else
                {
                    var subTree = new SubToolTree(parent, SubToolMode.Other, string.Empty, item.Name);
                    subTree.Parent = parent;
                    parent.Children.Add(subTree);
                }
            }
        }
    }
}
