/*
 * Keeps the list of flow trees that belong to one algorithm container atom and moves them between
 * memory, an exported Setting element and one XML file per flow on disk. Adding a flow, creating
 * one from XML and removing one all call UpdateSequence, so FlowSequence stays one above the
 * highest sequence parsed from the flow IDs and AddFlowTree can build the next "<container
 * id>#<sequence>" ID from it. DoImport empties the list before it rebuilds it, while DoDeserialize
 * adds file-loaded flows to it after moving older folder layouts into FlowDir. Both then sort by
 * SequenceOfCntr and call UpdateInputValue on every flow in a second pass, because flows can
 * reference each other. DoSerialize returns an empty Setting element and writes the flows to files
 * through SaveFlowPages.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    /// <summary>
    /// Setting object of one AtomAlgoCntr. Every path below is built from CntrAtom.Id, so CntrAtom
    /// must be set before any path or save member is used.
    /// </summary>
    public class AtomAlgCntrSetting : AtomInputSettingBase
    {
        #region Const

        /// <summary>
        /// Relative to WorkFolder. FlowDir adds "Algo_&lt;id&gt;\" under it, and BackUpFlowPages
        /// copies this whole folder, which holds the folders of all containers.
        /// </summary>
        public const string SegFlowPageDir = @"Config\FlowAndTool\Flow\ToolBox\";

        /// <summary>
        /// Name of the element that holds the flows in an exported Setting.
        /// ReplaceAllAlgoFlowChildAtomsId looks it up by the same name.
        /// </summary>
        public const string SegFlowTreeList = "FlowTreeList";

        /// <summary>
        /// Name of each flow element in an export, and the start of every flow file name. FlowName
        /// yields "AlgoFlowTree_&lt;id&gt;.xml", which passes DoDeserialize's StartsWith filter.
        /// </summary>
        public const string SegAlgoFlowFileName = "AlgoFlowTree";
        #endregion

        #region Prop

        public AtomAlgoCntr CntrAtom { get; set; }

        /// <summary>
        /// 旧版流程图保存路径, 迁移过程删除旧文件夹
        /// </summary>
        public string OldFlowDir_v110
        {
            get
            {
                // Older layout kept flows in FlowPage\Algo_<id>\ under the ZALNOVIO folder;
                // DoDeserialize copies it into FlowDir and deletes it.
                string flowDirName = $@"FlowPage\Algo_{CntrAtom.Id}\";
                return Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, flowDirName);
            }
        }

        /// <summary>
        /// Same "FlowPage\Algo_&lt;id&gt;\" subfolder as the v110 layout, but under WorkFolder.
        /// DoDeserialize migrates it only if FlowDir still does not exist after the v110 step.
        /// </summary>
        public string OldFlowDir_v120
        {
            get
            {
                string flowDirName = $@"FlowPage\Algo_{CntrAtom.Id}\";
                return Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().WorkFolder, flowDirName);
            }
        }

        public string FlowDir
        {
            get
            {
                // Example: container Id "A1" gives
                // "<WorkFolder>\Config\FlowAndTool\Flow\ToolBox\Algo_A1\". The trailing backslash
                // is needed because FlowSaveFilePath joins with + and not Path.Combine.
                return Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().WorkFolder, SegFlowPageDir, "Algo_" + CntrAtom.Id + "\\");
            }
        }

        public string FlowName(AlgoFlowTree flow)
        {
            // A flow Id such as "A1#3" gives "AlgoFlowTree_A1#3.xml". SaveFlowPages compares
            // existing files with these names to decide which files to keep.
            return $"AlgoFlowTree_{flow.Id}.xml";
        }

        //保存路径和文件名
        public string FlowSaveFilePath(AlgoFlowTree flow)
        {
            return FlowDir + FlowName(flow);
        }

        #region ModeSwitchMode

        /// <summary>
        /// Declared as IList, but DoImport and DoDeserialize cast it to
        /// NotificationList&lt;AlgoFlowTree&gt; to sort it. Assigning any other list type makes
        /// those casts throw.
        /// </summary>
        public IList<AlgoFlowTree> AlgoFlowTreeList { get; set; } = new NotificationList<AlgoFlowTree>();
        #endregion

        #endregion

        public AtomAlgCntrSetting(AtomAlgoCntr cntrAtom)
        {
            this.CntrAtom = cntrAtom;
        }

        /// <summary>
        /// FlowSequence becomes the largest sequence parsed from the flow IDs plus one, with a
        /// negative maximum treated as 0. Example: parsed 0, 2 and 5 give 6; only -1 gives 1; an
        /// empty list gives 0.
        /// </summary>
        private void UpdateSequence()
        {
            if (AlgoFlowTreeList.Count == 0)
            {
                FlowSequence = 0;
                return;
            }

            List<int> sequList = AlgoFlowTreeList.Select(x => x.PraseIDToSequece()).ToList();

            if (sequList.Count() > 0)
            {
                FlowSequence = (sequList.Max() >= 0 ? sequList.Max() : 0) + 1;
            }
            else
            {
                FlowSequence = 0;
            }

            sequList.Clear();
        }

        /// <summary>
        /// AddFlowTree uses this value for the ID and sequence of the next new flow.
        /// </summary>
        public int FlowSequence { get; set; }

        /// <summary>
        /// Example: container Id "A1" and FlowSequence 4 give a flow with Id "A1#4" and sequence 4.
        /// UpdateSequence then recomputes FlowSequence from all IDs, including the new one.
        /// </summary>
        public AlgoFlowTree AddFlowTree(string DisplayName)
        {
            Char sep = '#';
            AlgoFlowTree aflow = new AlgoFlowTree($"{CntrAtom.Id}{sep}{FlowSequence}", FlowSequence, CntrAtom) { CustomName = DisplayName };
            AlgoFlowTreeList.Add(aflow);

            UpdateSequence();

            return aflow;
        }

        public void RemoveFlowTree(AlgoFlowTree flowTree)
        {
            // OnDelete runs while the flow is still in the list. The recount afterwards means that
            // removing the highest-numbered flow lets its sequence be handed out again.
            flowTree.OnDelete();
            AlgoFlowTreeList.Remove(flowTree);

            UpdateSequence();
        }

        /// <summary>
        /// Retargets an exported container element to another instance by plain string replacement.
        /// The old container ID is the text before '#' in the first flow's Id. In every flow and in
        /// RefSources, "&lt;old&gt;#" becomes "&lt;new&gt;#" and the old data-item prefix becomes
        /// the new one. Example: old "A1", new "B7" turns "A1#2" into "B7#2".
        /// </summary>
        public static void ReplaceAllAlgoFlowChildAtomsId(IAtom replaceForInstance, XElement atomNode)
        {
            string instanceid = replaceForInstance.Id;
            string instanceid_sep = replaceForInstance.Id + '#';
            string instance_refV_id_prefix = AlgoFlowTree.GetDataItemIdPrefix(instanceid);

            string old_flow_id = "";
            string old_cntrid = "";
            string old_refV_id_prefix = "";

            //修正顶级Id
            atomNode.SetAttributeValue("Id", replaceForInstance.Id);

            //遍历其所有Flow
            //和所有子原子的引用，更新为新ID
            XElement NSetting = atomNode.Element("Setting");
            XElement OldFlowListEle = NSetting.Element(AtomAlgCntrSetting.SegFlowTreeList);
            XElement newFlowListEle = new XElement(AtomAlgCntrSetting.SegFlowTreeList);

            foreach (XElement flow in OldFlowListEle.Elements())
            {
                if(old_flow_id == string.Empty)
                {
                    // Only the first flow sets the old IDs, so all flows are taken to share the
                    // same container prefix.
                    old_cntrid = flow.Attribute("Id").Value.Split('#')[0];
                    old_flow_id = old_cntrid + '#';
                    old_refV_id_prefix = AlgoFlowTree.GetDataItemIdPrefix(old_cntrid);
                }

                //替换
                XElement newflow = XDocument.Parse(flow.ToString().Replace(old_flow_id, instanceid_sep).Replace(old_refV_id_prefix, instance_refV_id_prefix)).Root;

                newFlowListEle.Add(newflow);
            }
            NSetting.Element(AtomAlgCntrSetting.SegFlowTreeList).ReplaceWith(newFlowListEle);


            // RefSources gets the same two replacements as the flows, so its references match the
            // renamed flow and data-item IDs.
            XElement newRefSourcesEle = XDocument.Parse(NSetting.Element("RefSources").ToString().Replace(old_flow_id, instanceid_sep).Replace(old_refV_id_prefix, instance_refV_id_prefix)).Root;
            NSetting.Element("RefSources").ReplaceWith(newRefSourcesEle);

            XElement newOutputItemsEle = atomNode.Element("OutputItems");
            // OutputItems are rewritten with the bare old container ID and not "<old>#", so every
            // occurrence of that ID in the serialized text changes.
            XElement newOutputItemsEle1 = XDocument.Parse(newOutputItemsEle.ToString().Replace(old_cntrid, instanceid)).Root;
            newOutputItemsEle.ReplaceWith(newOutputItemsEle1);
        }

        /// <summary>
        /// Copies this container into clonedInstance by exporting it and importing the element.
        /// During the copy, the interop service's module export and import paths point at a freshly
        /// recreated temp folder. The paths are reset to empty only when export and import both
        /// succeed. The finally block removes the folder in every case.
        /// </summary>
        public void DoSettingClone(AtomAlgoCntr clonedInstance)
        {
            string clonedInstance_CopyTempDir = Path.Combine(Path.GetTempPath(), "VpAlgoCntrCopyTempDir");

            try
            {
                //创建一个垃圾临时文件夹，用于中转Cnter的Ouput到  import
                if (Directory.Exists(clonedInstance_CopyTempDir))
                    Directory.Delete(clonedInstance_CopyTempDir, true);
                Directory.CreateDirectory(clonedInstance_CopyTempDir);

                //构建临时目标地址
                IRealTimeInteropService realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                realTimeInteropService.ModuleExportPath = clonedInstance_CopyTempDir;
                realTimeInteropService.ModuleImportPath = clonedInstance_CopyTempDir;

                string OutputXmlPath = Path.Combine(clonedInstance_CopyTempDir, "CopyTemp.xml");

                // Export runs while ModuleExportPath points at the temp folder, and Import reads
                // with ModuleImportPath set to the same folder.
                XElement expEle = CntrAtom.Export();

                clonedInstance.Import(expEle, true);

                //还原设置
                realTimeInteropService.ModuleExportPath = string.Empty;
                realTimeInteropService.ModuleImportPath = string.Empty;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                //删除临时文件夹
                Directory.Delete(clonedInstance_CopyTempDir, true);
            }
        }



        /// <summary>
        /// The list is emptied through RemoveFlowTree, so every old flow gets OnDelete. Each
        /// "AlgoFlowTree" child element is then built with isImport true. A second flow named
        /// "AlgoMainFlowTree" throws and leaves the list partly rebuilt.
        /// </summary>
        protected override void DoImport(XElement ele)
        {
            CntrAtom.PreDynamicGroupImport();//这必须在最前面，因为后续setting的 数据项，可能不存在，从而无法赋值


            RunningLog.WriteDebug(VPModule.ALGOCNTR, GetType().Name, CntrAtom.Owner, $"Setting DoImport Start");

            List<string> newFlowIds = new List<string>();
            bool isMainFound = false;
            {
                // The count is taken first because each removal shrinks the list; removing from
                // the end keeps Last() valid.
                int flows = AlgoFlowTreeList.Count;

                for (int i = 0; i < flows; i++)
                {
                    RemoveFlowTree(AlgoFlowTreeList.Last());//删掉所有流程图
                }

                foreach (XElement flowele in ele.Element(SegFlowTreeList).Elements())
                {
                    if (flowele.Name == SegAlgoFlowFileName)
                    {
                        string flow_name = XmlHelper.GetAttributeValue(flowele, "Name", (string)null);
                        string flow_id = XmlHelper.GetAttributeValue(flowele, "Id", (string)null);

                        // The flow is added before the main-flow check, so when the duplicate
                        // error is thrown the second main flow is already in the list.
                        CreateFlowByXml(flowele, true);

                        if (flow_name == "AlgoMainFlowTree")
                        {
                            if (isMainFound)
                                throw new Exception(TranslateHelper.Translate("Atom.AlgCntrSetting.DoImport.Error.ToManyMainFlow"));
                            isMainFound = true;
                        }

                        newFlowIds.Add(flow_id);
                    }
                }

                UpdateSequence();
            }


            ((NotificationList<AlgoFlowTree>)AlgoFlowTreeList).Sort((x, y) => { return x.SequenceOfCntr.CompareTo(y.SequenceOfCntr); }); // 排序

            AlgoFlowTreeList.Foreach(x => { x.UpdateInputValue(); });// 第二轮，需要等child 都加入再更新InputValue, 因为存在不同Flow直接的引用

            CntrAtom.FinshDynamicGroupImport();//这必须在最后面
            RunningLog.WriteDebug(VPModule.ALGOCNTR, GetType().Name, CntrAtom.Owner, $"Setting DoImport End");
        }


        /// <summary>
        /// Unlike DoSerialize, the export holds every flow's full Export(true) element inside
        /// FlowTreeList. This makes it self-contained for Import and cloning.
        /// </summary>
        protected override XElement DoExport()
        {
            RunningLog.WriteDebug(VPModule.ALGOCNTR, GetType().Name, CntrAtom.Owner, $"Setting DoExport Start");

            XElement settingEle = new XElement("Setting");
            {
                XElement listele = new XElement(SegFlowTreeList);
                foreach (AlgoFlowTree flowtree in AlgoFlowTreeList)
                {
                    XElement flowele = flowtree.Export(true);
                    listele.Add(flowele);
                }
                settingEle.Add(listele);
            }

            RunningLog.WriteDebug(VPModule.ALGOCNTR, GetType().Name, CntrAtom.Owner, $"Setting DoExport End");

            return settingEle;
        }

        /// <summary>
        /// The v110 folder is checked first. If both old folders exist, only v110 is copied,
        /// because FlowDir then exists and the v120 check fails. FlowDir must exist by the listing
        /// step, or Directory.GetFiles throws DirectoryNotFoundException. Unlike DoImport, the
        /// current list is not cleared here.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            // 迁移过程删除旧文件夹
            if (!Directory.Exists(FlowDir) && Directory.Exists(OldFlowDir_v110))
            {
                CopyDirectory(OldFlowDir_v110, FlowDir);
                Directory.Delete(OldFlowDir_v110, true);
            }

            if (!Directory.Exists(FlowDir) && Directory.Exists(OldFlowDir_v120))
            {
                CopyDirectory(OldFlowDir_v120, FlowDir);
                Directory.Delete(OldFlowDir_v120, true);
            }

            // Only top-level files are read, and the order of GetFiles is not relied on: the sort
            // below restores sequence order.
            string[] files = Directory.GetFiles(FlowDir);//读取文件， 不用遍历文件夹了

            List<string> loadIDs = new List<string>();
            bool isMainFound = false;

            foreach (var item in files)
            {
                if (new FileInfo(item).Name.StartsWith(AtomAlgCntrSetting.SegAlgoFlowFileName))
                {
                    // Up to 3 attempts with a 300 ms pause for files held by another process.
                    // Only IOException is retried; the third one and other errors, including the
                    // duplicate-ID and main-flow ones, propagate to the caller.
                    for (int i = 0; i < 3;)
                    {
                        try
                        {
                            using (FileStream fs = new FileStream(item, FileMode.Open, FileAccess.Read))
                            {
                                var doc = XDocument.Load(fs);
                                string flow_name = XmlHelper.GetAttributeValue(doc.Root, "Name", (string)null);
                                string flow_id = XmlHelper.GetAttributeValue(doc.Root, "Id", (string)null);

                                // IDs are checked across all files, so two files with the same
                                // flow Id stop the load with an exception.
                                if (loadIDs.Contains(flow_id))
                                    throw new Exception(TranslateHelper.Translate("Atom.AlgCntrSetting.DoDeserialize.Error.IDExists") + " : " + flow_id);
                                loadIDs.Add(flow_id);

                                if (flow_name == "AlgoMainFlowTree")
                                {
                                    if (isMainFound)
                                        throw new Exception(TranslateHelper.Translate("Atom.AlgCntrSetting.DoImport.Error.ToManyMainFlow"));

                                    // The main flow is loaded into CntrAtom.MainFlowTree and is
                                    // not added to AlgoFlowTreeList.
                                    CntrAtom.MainFlowTree.Deserialize(doc.Root);
                                    isMainFound = true;
                                }
                                else
                                {
                                    //构造flow 
                                    CreateFlowByXml(doc.Root, false);
                                }

                                fs.Flush();
                                // Setting i to 3 ends the retry loop after a successful read.
                                i = 3;//当IOException时重复读取3次
                            }
                        }
                        catch (IOException) when (i < 2)
                        {
                            i++;
                            Thread.Sleep(300);
                        }
                        
                    }
                }
            }

            ((NotificationList<AlgoFlowTree>)AlgoFlowTreeList).Sort((x, y) => { return x.SequenceOfCntr.CompareTo(y.SequenceOfCntr); }); // 排序
            AlgoFlowTreeList.Foreach(x => { x.UpdateInputValue(); });// 第二轮，需要等child 都加入再更新InputValue
        }




        /// <summary>
        /// Used by both DoImport and DoDeserialize. The isImport flag is passed to the AlgoFlowTree
        /// constructor, and the sequence is recomputed after each add.
        /// </summary>
        public AlgoFlowTree CreateFlowByXml(XElement ele, bool isImport)
        {
            //构造flow 
            AlgoFlowTree aflow = new AlgoFlowTree(ele, CntrAtom, isImport);
            AlgoFlowTreeList.Add(aflow);

            UpdateSequence();

            return aflow;
        }

        /// <summary>
        /// Copies files and then recurses into subfolders. Because overwrite is false, a file that
        /// already exists at the target throws IOException, and the remaining files and subfolders
        /// are not copied.
        /// </summary>
        public static void CopyDirectory(string sourceDir, string destinationDir)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDir);

            // 确保源目录存在
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(TranslateHelper.Translate("Atom.AlgoCntr.CopyDirectory.Error.SourceDirNotFound") + sourceDir);
            }

            // 创建目标目录
            if (!Directory.Exists(destinationDir))
            {
                Directory.CreateDirectory(destinationDir);
            }

            // 复制文件
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string targetFilePath = Path.Combine(destinationDir, file.Name);
                file.CopyTo(targetFilePath, false);//设置为不可以覆盖，如果冲突后续的无法拷贝
            }

            // 递归复制子目录
            DirectoryInfo[] subDirs = dir.GetDirectories();
            foreach (DirectoryInfo subDir in subDirs)
            {
                string targetSubDirPath = Path.Combine(destinationDir, subDir.Name);
                CopyDirectory(subDir.FullName, targetSubDirPath);
            }
        }




        #region Serialize
        /// <summary>
        /// Writes the flow files as a side effect and returns an empty Setting element;
        /// DoDeserialize reads the flows back from FlowDir.
        /// </summary>
        protected override XElement DoSerialize()
        {
            XElement settingEle = new XElement("Setting");
            SaveFlowPages();
            return settingEle;
        }

        /// <summary>
        /// Copies the whole ToolBox folder, covering every container, to
        /// "Backup\&lt;timestamp&gt;\Config\FlowAndTool\Flow\ToolBox\" under WorkFolder. The
        /// millisecond timestamp gives each backup its own folder. Both the ToolBox folder and this
        /// container's FlowDir must exist, or DirectoryNotFoundException is thrown.
        /// </summary>
        public void BackUpFlowPages()
        {
            string bakRelPath = @"Backup\" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + @"\Config\FlowAndTool\Flow\ToolBox\";
            string bakPath = Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().WorkFolder, bakRelPath);
            string flowPath = Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().WorkFolder, SegFlowPageDir);

            if (!Directory.Exists(flowPath))
            {
                throw new DirectoryNotFoundException(TranslateHelper.Translate("Atom.AlgoCntr.BackupFailed"));
            }

            if (!Directory.Exists(FlowDir))
            {
                throw new DirectoryNotFoundException(TranslateHelper.Translate("Atom.AlgoCntr.BackupFailed"));
            }

            if (!Directory.Exists(bakPath))
            {
                Directory.CreateDirectory(bakPath);
            }

            CopyDirectory(flowPath, bakPath);
        }

        /// <summary>
        /// Files are written only when CntrAtom.NeedSaveAttachFile is set or the loaded file
        /// version is below 130; otherwise only a debug line is logged.
        /// </summary>
        public void SaveFlowPages()
        {
            // 只有配置文件发生改变或者使用较早的配置文件时保存流程图文件
            if (CntrAtom.NeedSaveAttachFile || FileVersions.Instance.ZalnovioFileVersion < 130)
            {
                // 当通过Improt导入时覆盖Flow文件，关联的流程图也会不一致
                if (!Directory.Exists(FlowDir))
                {
                    Directory.CreateDirectory(FlowDir);
                }

                // Old files of flows no longer in the list are deleted first so they leave no files
                // behind for DoDeserialize to load; files of current flows are overwritten below.
                // A file that cannot be deleted is only logged.
                foreach (var item in Directory.GetFiles(FlowDir))
                {
                    if (AlgoFlowTreeList.Any(f => string.Equals(FlowName(f), Path.GetFileName(item), StringComparison.OrdinalIgnoreCase)))
                        continue;
                    try
                    {
                        File.Delete(item);
                    }
                    catch (Exception ex)
                    {
                        RunningLog.WriteError(VPModule.ALGOCNTR, GetType().Name, CntrAtom.Owner, "0x00D00003", ex.ToString());
                    }
                    
                }

                foreach (AlgoFlowTree flow in AlgoFlowTreeList)
                {
                    XElement settingEle = flow.Serialize();
                    try
                    {
                        // FileMode.Create truncates any existing file of the same flow, so each
                        // file holds only the latest Serialize output.
                        using (FileStream fs = new FileStream(FlowSaveFilePath(flow), FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                        {
                            using (XmlWriter writer = XmlWriter.Create(fs))
                            {
                                settingEle.Save(writer);
                            }

                            fs.Flush();
                        }
                    }
                    catch (Exception ex)
                    {
                        // 保存失败可能是文件正在被占用
                        throw ex;
                    }
                }

                // Reached only when every flow was written. A failed write throws before this, so
                // the flag stays set and the next save tries again.
                CntrAtom.NeedSaveAttachFile = false;
            }
            else
            {
                RunningLog.WriteDebug(VPModule.ALGOCNTR, GetType().Name, CntrAtom.Owner, $"Setting SaveFlowPages NotNeedSave");
            }
        }
        #endregion
    }
}
