/*
 * Extension methods on IAtomContainerObject that manage a container's child atoms. They write the
 * children to an "Atoms" XML element and rebuild them from it, copy them into another container,
 * and insert, remove and move them. They also run the children in order and search the container
 * tree. Every path that adds an atom (deserialize, import, copy, insert) hooks
 * OnAtomOutputItemChanged to the atom's DataItemChanged, adds the atom to IReferencedDataService
 * and registers it with IAlgoCntrFlowService; removal undoes these and recurses into nested
 * containers. Deserialize and import build atoms through InnerCreateAtomFromXml, which puts in a
 * fake atom carrying the error text when creation or loading fails. Copy caches source-to-copy Id
 * pairs, which ExternChangeRefSources reads later to rewrite reference source Ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Lifetime;
using System.Windows.Controls;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Others;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
        #region Serialize/Deserialize Object/Get/Set Run State/取得清除運行狀態。
    /// <summary>
    /// 定義一個Atom容器的相關操作。
    /// </summary>
    public static class AtomContainerObjectExtern
    {
        #region Constants.
        /// <summary>
        /// Atoms段定義。
        /// </summary>
        private const string SegAtoms = "Atoms";
        #endregion
        #region Private Properties.
        /// <summary>
        /// 取得服務類。
        /// </summary>
        private static IAtomFactory AtomFactory => ServiceManager.Instance.GetService<IAtomFactoryManager>();
        #endregion
        #region Public Methods.
        /// <summary>
        /// 將Atoms序列化。
        /// </summary>
        /// <param name="Atoms">Atoms集合。</param>
        /// <returns>序列化的節點。</returns>
        public static XElement ExternSerializeAtoms(this IAtomContainerObject obj, IList<IAtom> Atoms)
        {
            // Each atom's serialized element becomes a child of one Atoms element, in list order,
            // and ExternDeserializeAtoms reads the children back in that same order.
            XElement ele = new XElement(SegAtoms);
            foreach (IAtom atom in Atoms)
            {
                // DateTime ticks are 100 ns each, so the difference divided by 10000.0 is in
                // milliseconds; e.g. 25000 ticks logs 2.5 ms.
                var start = DateTime.Now.Ticks;
                ele.Add(atom.Serialize());
                // Timing is taken for every atom, but the duration line is only written when
                // verbose logging is enabled.
                if (InstanceLogBase.IsVerboseEnable)
                {
                    RunningLog.WriteVerbose(Core.Enums.VPModule.ALGO,"ToolBox",
                    "ToolBox", $"{atom.DisplayName} Serialize Dur = {(DateTime.Now.Ticks - start) / 10000.0} ms");
                }
            }
            return ele;
        }

        /// <summary>
        /// 將Atoms導出。
        /// </summary>
        /// <param name="Atoms">Atoms集合。</param>
        /// <returns>序列化的節點。</returns>
        public static XElement ExternExportAtoms(this IAtomContainerObject obj, IList<IAtom> Atoms)
        {
            // Same Atoms wrapper as ExternSerializeAtoms, but each child comes from the atom's
            // Export output and no timing is logged; ExternImportAtoms reads this form.
            XElement ele = new XElement(SegAtoms);
            foreach (IAtom atom in Atoms)
            {
                ele.Add(atom.Export());
            }
            return ele;
        }

        /// <summary>
        /// 反序列化Atoms。
        /// </summary>
        /// <param name="ele">序列化的節點。</param>
        /// <param name="Atoms">Atoms集合。</param>
        public static void ExternDeserializeAtoms(this IAtomContainerObject obj, XElement ele, IList<IAtom> Atoms)
        {
            // 加入到注冊表。
            IAlgoCntrFlowService regService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            IReferencedDataService dataService = ServiceManager.Instance.GetService<IReferencedDataService>();

            // The current children are unregistered from the flow service and the list is cleared
            // before loading, so a reload does not leave the previous atoms registered next to the
            // new ones.
            foreach (IAtom atom in Atoms)
            {
                regService.UnregisterAtom(atom);
            }
            Atoms.Clear();

            // 取得工具信息。
            IToolBoxService toolService = ServiceManager.Instance.GetService<IToolBoxService>();

            // 創建后添加到自己的Childs。
            XElement eleAtoms = ele.Element(SegAtoms);
            // A node with no Atoms child leaves the container empty after the clear above.
            if (eleAtoms != null)
            {
                foreach (XElement node in eleAtoms.Elements())
                {
                    // Key is read directly from the attribute, so it is required; the other
                    // attributes go through XmlHelper with defaults.
                    var Key = node.Attribute("Key").Value;
                    // GetToolInfo can return null for an unknown key; InnerCreateAtomFromXml turns
                    // that case into a fake atom.
                    var toolinfo = toolService.GetToolInfo(Key);
                    var Id = XmlHelper.GetAttributeValue<string>(node, "Id");
                    // A missing Sequence attribute reads as 0, which triggers the recovery from
                    // the Id below.
                    var Sequence = XmlHelper.GetAttributeValue<int>(node, "Sequence",0);
                    if(Sequence==0)
                    {
                        //Sequence 為0
                        string[] splits = Id.Split('#');
                        // With no stored sequence, it is taken from an Id that has exactly three
                        // '#'-separated parts whose third part is an integer; e.g. an Id of
                        // "A#B#5" gives Sequence 5, while an Id with any other part count keeps 0.
                        if(splits.Length ==3)
                        {
                          if(  int.TryParse(splits[2], out int secSq))
                            {
                                if(int.TryParse(Sequence.ToString(),out int sequence))
                                {
                                    if(secSq != sequence)
                                    {
                                        Sequence = secSq;
                                    }
                                }
                            }
                        }

                    }
                    var custName = XmlHelper.GetAttributeValue<string>(node, "CustName", null);
                    var ass = AtomBase.GetDisplayName(toolinfo, Id, Sequence, custName);
                    // The callback loads the node into the new AtomBase through
                    // GroupAtomDeserialize; if it throws, InnerCreateAtomFromXml returns a fake
                    // atom in place of the partly loaded one.
                    var checkedobj = InnerCreateAtomFromXml(obj, toolinfo, node, (atom, inNode) =>
                    {
                        if (atom is AtomBase ab)
                        {
                            ab.GroupAtomDeserialize(inNode);
                        }
                    });
                    // The recovered sequence is applied only when the created atom still has
                    // sequence 0, so a nonzero value set by the factory or the loaded XML is kept.
                    if (checkedobj.Sequence == 0)
                    {
                        if (checkedobj.Sequence != Sequence)
                        {
                            checkedobj.Sequence = Sequence;
                        }
                    }

                    // The atom is added to the list before hooks and registration, so the list
                    // order matches the XML order.
                    Atoms.Add(checkedobj);

                    //先移除再加入，移除之前toollbox的AddingAtom
                    checkedobj.DataItemChanged -= OnAtomOutputItemChanged;
                    checkedobj.DataItemChanged += OnAtomOutputItemChanged;

                    // 加入到Atom的参考数据服务中去
                    dataService.AddAtom(checkedobj);

                    // 加入到Atom的注册信息。
                    regService.RegisterAtom(checkedobj);
                }
            }
        }

        /// <summary>
        /// 反序列化Atoms。
        /// </summary>
        /// <param name="ele">序列化的節點。</param>
        /// <param name="Atoms">Atoms集合。</param>
        public static void ExternImportAtoms(this IAtomContainerObject obj, XElement ele, IList<IAtom> Atoms)
        {
            // 加入到注冊表。
            IAlgoCntrFlowService regService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            IReferencedDataService dataService = ServiceManager.Instance.GetService<IReferencedDataService>();

            // Same reset as in ExternDeserializeAtoms: the old children are unregistered and the
            // list is emptied before the import.
            foreach (IAtom atom in Atoms)
            {
                regService.UnregisterAtom(atom);
            }
            Atoms.Clear();

            // 取得工具信息。
            IToolBoxService toolService = ServiceManager.Instance.GetService<IToolBoxService>();

            // 創建后添加到自己的Childs。
            XElement eleAtoms = ele.Element(SegAtoms);
            foreach (XElement node in eleAtoms.Elements())
            {
                var Key = node.Attribute("Key").Value;
                var toolinfo = toolService.GetToolInfo(Key);

                var Id = XmlHelper.GetAttributeValue<string>(node, "Id");
                // Unlike the deserialize path, the stored sequence is used as read, with no
                // recovery from the Id.
                var Sequecnce = XmlHelper.GetAttributeValue<int>(node, "Sequence");

                var custName = XmlHelper.GetAttributeValue<string>(node, "CustName", null);
                var ass = AtomBase.GetDisplayName(toolinfo, Id, Sequecnce, custName);

                // 創建Atom。
                var atom = InnerCreateAtomFromXml(obj, toolinfo, node, (createdAtom, inNode) =>
                {
                    // The node is applied with AtomBase.Import(inNode, true); an atom that is not
                    // an AtomBase is created but gets no content from the node.
                    if (createdAtom is AtomBase ab)
                    {
                        ab.Import(inNode, true);
                    }
                });
                Atoms.Add(atom);

                atom.DataItemChanged -= OnAtomOutputItemChanged;
                atom.DataItemChanged += OnAtomOutputItemChanged;

                // 加入到Atom的參考數據服務中去
                dataService.AddAtom(atom);

                // 加入到Atom的注冊信息。
                regService.RegisterAtom(atom);
            }
        }

        /// <summary>
        /// 復制Atoms。
        /// </summary>
        /// <param name="newCntrAtom">要復制到的新Atom。</param>
        /// <param name="targetFlow">AlgoFlow對象。</param>
        public static void ExternCopyAtoms(this IAtomContainerObject obj, IContainerAtom newCntrAtom, IAlgoFlow targetFlow)
        {
            // The target's Childs is emptied first, so the copy replaces whatever it held.
            newCntrAtom.Childs.Clear();

            // 加入到注冊表。
            IAlgoCntrFlowService regService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            IReferencedDataService dataService = ServiceManager.Instance.GetService<IReferencedDataService>();
            // 創建后添加到自己的Childs。
            foreach (var atom in obj.Childs)
            {
                // Each source child gets a fresh Id and sequence from the target flow;
                // PrepareGroupClone passes them to the source atom just before Clone, and
                // FinishGroupClone is called right after it.
                targetFlow.GenerateIDAndSequence(out string id, out int sequence);
                ((AtomBase)atom).PrepareGroupClone(id, sequence);

                var newAtom = atom.Clone();
                ((AtomBase)atom).FinishGroupClone();

                // 加入新Atom的Childs。
                newCntrAtom.Childs.Add(newAtom);
                // 加入到Atom的參考數據服務中去
                newAtom.DataItemChanged -= OnAtomOutputItemChanged;
                // The clone is hooked, added to the data service and registered exactly as a
                // deserialized atom would be.
                newAtom.DataItemChanged += OnAtomOutputItemChanged;
                dataService.AddAtom(newAtom);

                // 加入到Atom的注冊信息。
                regService.RegisterAtom(newAtom);
                // The source-to-copy Id pair is cached so that ExternChangeRefSources can later
                // map references that point at the source atom onto its copy.
                ServiceManager.Instance.GetService<IAlgoCntrFlowService>().RegisterCopyIDToCache(atom.Id, newAtom.Id);
            }
        }

        /// <summary>
        /// 更新Atom的參考信息。
        /// 在複製/貼上時使用
        /// </summary>
        /// <param name="obj">對象。</param>
        public static void ExternChangeRefSources(this IAtomContainerObject obj)
        {
            // The tree is walked depth first: a nested container's children are handled before
            // that container's own settings.
            foreach (IAtom atom in obj.Childs)
            {
                if (atom is IAtomContainerObject)
                {
                    ((IAtomContainerObject)atom).ExternChangeRefSources();
                }

                // Atoms without a Setting are skipped, and only their nested children, if any, are
                // updated.
                if (atom.Setting != null)
                {
                    foreach (KeyValuePair<string, RefInfo> item in atom.Setting.RefSources)
                    {
                        var souceId = item.Value.SourceId;
                        // The cache lookup yields a pair of source Id and copy Id; when both are
                        // non-null, each occurrence of the source Id inside SourceId is replaced,
                        // e.g. with pair (X, Y) a SourceId "X.Out" becomes "Y.Out". When nothing
                        // is cached, the reference is left unchanged.
                        KeyValuePair<string, string> srcAndCopyid = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetCopyIDFromCache(souceId);
                        if (srcAndCopyid.Key != null && srcAndCopyid.Value != null)
                        {
                            var newRefSource = item.Value.SourceId.Replace(srcAndCopyid.Key, srcAndCopyid.Value);
                            item.Value.SourceId = newRefSource;
                        }
                    }
                }
            }
        }

        #region Local Methods.
        /// <summary>
        /// 從XML節點創建Atom對象。
        /// </summary>
        /// <param name="toolInfo">工具信息。</param>
        /// <param name="atomNode">Atom的序列化節點。</param>
        /// <param name="action">創建Child的方法。</param>
        private static IAtom InnerCreateAtomFromXml(this IAtomContainerObject obj, ToolInfo toolInfo, XElement atomNode, Action<IAtom, XElement> action)
        {
            // 檢查處理的Atom。
            IAtom checkedAtom = null;
            // A missing Id or Key falls back to placeholder text; that text appears in the
            // messages and, for Id, is also passed to the factory.
            string ID = XmlHelper.GetAttributeValue(atomNode, "Id", "ID is Miss");
            string Key = XmlHelper.GetAttributeValue(atomNode, "Key", "Key is Miss");
            int sequence = XmlHelper.GetAttributeValue(atomNode, "Sequence", 0);
            string custName = XmlHelper.GetAttributeValue(atomNode, "CustName", "");
            #region Check.
            // An unknown tool gives a fake atom holding the translated error, and the same message
            // is written to the build log.
            if (toolInfo == null)
            {
                string mesg = $"{Key},{ID},{custName} : {TranslateHelper.Translate("Atom.ContainerAtomExtern.InnerCreateAtomFromXml.Error.ToolInfoIsNull")}";
                checkedAtom = GenereateFakeAtom(ID, sequence, atomNode, mesg);
                ExternWriteBuildInfo(obj, checkedAtom, mesg);
            }
            else
            {
                // 創建新的Atom、
                try
                {
                    // Factory exceptions are logged and then handled like a null result below, so
                    // both produce the same fake atom.
                    checkedAtom = InnerCreateAtom(toolInfo, 0, 0, ID, sequence);
                }
                catch (Exception ce)
                {
                    checkedAtom = null;
                    RunningLog.WriteError(Core.Enums.VPModule.EQUIP, nameof(AtomContainerObjectExtern), "0x00D00004",
                        $"InnerCreateAtom Error, {ce.ToString()}");
                }

                // A null atom is reported twice: in the build log with the translated text and in
                // the running log with the tool key.
                if (checkedAtom == null)
                {
                    string mesg = $"{Key},{ID},{custName}: {TranslateHelper.Translate("Atom.ContainerAtomExtern.InnerCreateAtomFromXml.Error.AtomIsNull")}";
                    checkedAtom = GenereateFakeAtom(ID, sequence, atomNode, mesg);
                    ExternWriteBuildInfo(obj, checkedAtom, mesg);
                    RunningLog.WriteError(Core.Enums.VPModule.EQUIP, nameof(AtomContainerObjectExtern), "0x00D00004",
                        $"{toolInfo.Key} id:{ID} is not supported, is been replaced by fake atom");
                }
                else
                {
                    try
                    {
                        // The custom name is set before the callback; if the callback throws, this
                        // atom is dropped and a fake atom built from the same node replaces it.
                        checkedAtom.CustomizedName = custName;
                        action(checkedAtom, atomNode);
                    }
                    catch (Exception ex)
                    {
                        string mesgError = "";
                        // Group modules and plain atoms differ only in which translated message
                        // text is logged.
                        if (checkedAtom is AtomGroupModule)
                        {
                            mesgError = $"{Key},{ID},{custName}: {TranslateHelper.Translate("Atom.ContainerAtomExtern.InnerCreateAtomFromXml.Error.CanNotDeSerializeModule")}" +
                            $" : {ex.Message}";
                            ExternWriteBuildInfo(obj, checkedAtom, mesgError);
                        }
                        else
                        {
                            mesgError = $"{Key},{ID},{custName}: {TranslateHelper.Translate("Atom.ContainerAtomExtern.InnerCreateAtomFromXml.Error.CanNotDeSerializeAtom")}" +
                            $" : {ex.Message}";
                            ExternWriteBuildInfo(obj, checkedAtom, mesgError);
                        }
                        checkedAtom = GenereateFakeAtom(ID, sequence, atomNode, mesgError);
                    }
                }
            }
            #endregion

            return checkedAtom;
        }

        /// <summary>
        /// 真正創建Atom對象。
        /// </summary>
        /// <param name="toolInfo">創建該Atom的時候傳遞的參數。</param>
        /// <param name="top">Top坐標。</param>
        /// <param name="left">Left坐標。</param>
        /// <param name="Id">Id為可選參數，只為從XML文件載入的時候保留Id。</param>
        /// <param name="sequence">為可選參數，只為從XML文件載入的時候保留Id。</param>
        /// <returns>根據工具信息返回的一個Atom對象。</returns>
        private static IAtom InnerCreateAtom(ToolInfo toolInfo, double top, double left, string Id = null, int sequence = 0)
        {
            // 用工廠創建，然後返回。
            IAtom newAtom = AtomFactory.Create(toolInfo, top, left, Id, sequence);

            // The only caller passes 0 for top and left, and forwards the node's Id and sequence
            // so the loaded atom keeps its stored identity.
            return newAtom;
        }

        /// <summary>
        /// 創建一個虛擬的Atom對象。
        /// </summary>
        /// <param name="id">Atom的Id。</param>
        /// <param name="seq">Atom的順序號。</param>
        /// <param name="atomNode">Atom對象的序列化節點。</param>
        /// <param name="errorMsg">創建的時候發生錯誤的信息。</param>
        /// <returns>虛擬的Atom對象。</returns>
        private static AtomBase GenereateFakeAtom(string id, int seq, XElement atomNode, string errorMsg)
        {
            // The fake atom is created from the "Auto.Fake" tool through the same factory and then
            // loads the original node with GroupAtomDeserialize. The error message is attached
            // only when the result is an AtomFake.
            ToolInfo toolInfo = ServiceManager.Instance.GetService<IToolBoxService>().GetToolInfo("Auto.Fake");
            AtomBase newAtom = AtomFactory.Create(toolInfo, 0, 0, id, seq) as AtomBase;
            newAtom.GroupAtomDeserialize(atomNode);
            if (newAtom is AtomFake fakeAtom)
            {
                fakeAtom.mySetting.ErrorMessage = errorMsg;
            }
            return newAtom;
        }

        /// <summary>
        /// 記錄錯誤信息到Build。
        /// </summary>
        /// <param name="errorMessage">錯誤信息。</param>
        public static void ExternWriteBuildInfo(this IAtomContainerObject obj,  IAtom atom, string errorMessage)
        {
            // Invoke runs the log write on the main dispatcher and waits for it to finish; the
            // logged line combines display name, Id and message.
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                Logger.WriteLineError($"{atom.DisplayName} {atom.Id}  {errorMessage}");
            });
        }

        /// <summary>
        /// 添加 SMD 特殊的邏輯驗證方法。
        /// </summary>
        /// <param name="tool">工具信息。</param>
        /// <returns>添加工具是否成功。false為不成功，true為成功。</returns>
        private static bool AddAtomValidata(ToolInfo tool)
        {
            return true;
        }

        /// <summary>
        ///temp Insert 非Insert atom
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="atom"></param>
        /// <param name="index"></param>
        public static void ExternTempInsertAtom(this IAtomContainerObject obj, int index, IAtom atom)
        {
            // Only the list changes here: no registration, data service entry or event hook is
            // made, unlike in ExternInsertAtoms.
            obj.Childs.Insert(index, atom);
        }

        /// <summary>
        ///insert 主要用於Group Atom的展開邏輯Atom
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="atoms"></param>
        /// <param name="index"></param>
        public static void ExternInsertAtoms(this IAtomContainerObject obj, int index, IList<IAtom> atoms)
        {
            try
            {
                IAlgoCntrFlowService regService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
                // index is advanced after each insert, so the atoms keep their given order
                // starting at index; e.g. inserting [a, b] at 2 puts a at 2 and b at 3.
                foreach (IAtom atom in atoms)
                {
                    // 加入自己的Childs。
                    obj.Childs.Insert(index++, atom);
                    // 加入到Atom的注册信息。
                    regService.RegisterAtom(atom);
                    // The owner flow is looked up after the atom is registered; its sequence
                    // numbers are refreshed, and an empty comment entry is added for the atom's Id
                    // if none exists yet.
                    AlgoFlowTree af = regService.GetOwnerFlow(atom) as AlgoFlowTree;
                    af.UpdateSequence();
                    if (!af.AtomComments.ContainsKey(atom.Id))
                    {
                        af.AtomComments.Add(atom.Id, "");
                    }
                    // 加入到Atom的參考數據服務中去
                    ServiceManager.Instance.GetService<IReferencedDataService>().AddAtom(atom);
                    atom.DataItemChanged -= OnAtomOutputItemChanged;
                    atom.DataItemChanged += OnAtomOutputItemChanged;
                    // OnAdded is called last, after the atom is in the list, registered, in the
                    // data service and hooked.
                    atom.OnAdded();
                }
                // The AtomsChanged notification goes to obj itself when it is an AlgoFlowTree,
                // otherwise to the flow that owns obj, listing the inserted atoms as added and
                // nothing as removed.
                AlgoFlowTree flow = obj as AlgoFlowTree;
                if (flow == null)
                {
                    flow = regService.GetOwnerFlow(obj as IAtom) as AlgoFlowTree;
                }
                flow.RaiseAtomsChanged(atoms, new List<IAtom>());
            }
            catch (Exception ee)
            {
                throw (ee);
            }
        }
        /// <summary>
        /// 除了Group展開temp的remove atom
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="atom"></param>
        public static void ExternTempRemoveAtom(this IAtomContainerObject obj, IAtom atom)
        {
            // Only the list changes; the atom's registration, hooks and data service entry stay as
            // they are.
            obj.Childs.Remove(atom);
        }

        /// <summary>
        /// 删除Atoms。
        /// </summary>
        /// <param name="atoms">Atoms集合。</param>
        public static void ExternRemoveAtoms(this IAtomContainerObject obj, IList<IAtom> atoms)
        {
            IAlgoCntrFlowService regService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            // For each atom, the hook, build result, referenced data and comment entry are dropped
            // first; the owner flow is read while the atom is still registered.
            foreach (var atom in atoms)
            {
                atom.DataItemChanged -= OnAtomOutputItemChanged;
                ServiceManager.Instance.GetService<IBuildResultService>().Remove(atom);
                // 刪除Atom的參考。
                ServiceManager.Instance.GetService<IReferencedDataService>().RemoveAtom(atom);

                //Delete AlgoFlowTree's AtomComment Items
                AlgoFlowTree af = regService.GetOwnerFlow(atom) as AlgoFlowTree;
                if (af != null)
                {
                    af.AtomComments.Remove(atom.Id);
                }

                // 刪除Atom的注冊信息
                regService.UnregisterAtom(atom);
                // Nested containers are emptied recursively. Their children are copied into a
                // temporary list first because the recursive call removes each one from that
                // container's Childs during the loop.
                if (atom is ContainerAtomBase)
                {
                    List<IAtom> temp = new List<IAtom>();
                    foreach (var inatom in (atom as ContainerAtomBase).Childs)
                    {
                        temp.Add(inatom);
                    }
                    ExternRemoveAtoms((atom as IAtomContainerObject), temp);
                    temp.Clear();
                }
                // 刪除Atom的Childs。
                obj.Childs.Remove(atom);
                //注册的流程之前再更新！
                if (af != null)
                {
                    // Sequence numbers are refreshed after the atom has left Childs, so the
                    // remaining atoms are renumbered without it.
                    af.UpdateSequence();
                }
                // OnDeleted runs only after every trace of the atom, including its nested
                // children, has been removed.
                atom.OnDeleted();
            }
            // do some update on AlgoFlowTree which belongs this container atom
            AlgoFlowTree flow = obj as AlgoFlowTree;
            if (flow == null)
            {
                flow = regService.GetOwnerFlow(obj as IAtom) as AlgoFlowTree;
            }
            // When no owning flow is found, no AtomsChanged notification is raised; otherwise all
            // the given atoms are reported as removed.
            if (flow != null)
            {
                flow.RaiseAtomsChanged(new List<IAtom>(), atoms);
            }
        }

        public static double ExternGetClearRuntime(this IAtomContainerObject obj)
        {
            // Clear runtime is the container's own TimeUsed minus the sum of its direct children's
            // TimeUsed; e.g. 12 ms total with children taking 5 and 4 ms gives 3 ms.
            double thisTime = (double)(obj as IAtom).CommonResultItems.GetItemByName("TimeUsed")?.Value;
            var childTime = 0.0;
            foreach (var atom in obj.Childs)
            {
                double childTimeOne = (double)atom.CommonResultItems.GetItemByName("TimeUsed")?.Value;
                childTime += childTimeOne;
            }
            var clearTime = thisTime - childTime;
            // The negated comparison also catches NaN, so a negative or NaN difference returns 0.
            if (!(clearTime >= 0))
            {
                return 0;
            }
            return clearTime;
        }
        /// <summary>
        /// Forwards output additions and removals of every hooked atom to the referenced data
        /// service; a removal passes the old item's Id, or null when the old value is not an
        /// IOutputItem. Other change modes are ignored.
        /// </summary>
        private static void OnAtomOutputItemChanged(object sender, DataItemEventArgs e)
        {
            IReferencedDataService dataService = ServiceManager.Instance.GetService<IReferencedDataService>();
            if (e.ChangeMode == DataItemChangeMode.Added)
            {
                dataService.AddItem(e.NewValue as IOutputItem);
            }
            else if (e.ChangeMode == DataItemChangeMode.Removed)
            {
                dataService.RemoveItem((e.OldValue as IOutputItem)?.Id);
            }
        }

        public static void ExternMoveAtom(this IAtomContainerObject obj, IAtom atom, IList<IAtom> souceChilds, int index)
        {
            // The insert index applies to the list after removal; e.g. moving b to index 3 in [a,
            // b, c, d, e] gives [a, c, d, b, e].
            souceChilds.Remove(atom);
            souceChilds.Insert(index, atom);
        }

        public static void ExternOnDeleted(this IAtomContainerObject obj)
        {
            // Children are copied first because ExternRemoveAtoms removes each one from obj.Childs
            // while it loops over the list it is given.
            List<IAtom> temp = new List<IAtom>();
            foreach (var atom in obj.Childs)
            {
                temp.Add(atom);
            }
            obj.ExternRemoveAtoms(temp);
            temp.Clear();
        }

        /// <summary>
        /// 運行Atom的Childs。
        /// </summary>
        /// <param name="obj">流程對象。</param>
        /// <param name="breakWhileError">遇到Error停止。</param>
        public static AtomStatus ExternRunAtoms(this IAtomContainerObject obj, bool breakWhileError, out IAtom lastRunAtom, out string errorMessage)
        {
            // Break state is reset only when obj is the flow itself; nested containers look up
            // their owning flow and share its IsBreakTriggered and RunningErrorMessages.
            AlgoFlowTree objFlow = null;
            if (obj is AlgoFlowTree af)
            {
                objFlow = (af);
                objFlow.IsBreakTriggered = false;
            }
            else
            {
                objFlow = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetOwnerFlow(obj as IAtom)
                    as AlgoFlowTree;
            }

            // ExternStopRun clears this flag, and the loop checks it after each enabled child has
            // run.
            obj.RunChildsContinueFlag = true;
            bool isAllPass = true;

            lastRunAtom = null;

            if (InstanceLogBase.IsDebugEnable)
            {
                if (obj is AlgoFlowTree flow)
                {
                    RunningLog.WriteDebug(Core.Enums.VPModule.EQUIP, ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetFlowDisplayName(flow),
                        "AlgoFlow StartRun");
                }
            }
            errorMessage = string.Empty;
            foreach (IAtom atom in obj.Childs)
            {
                // The break request is checked before each child, so the child that is running
                // finishes first.
                if (objFlow.IsBreakTriggered)
                {
                    RunningLog.WriteDebug(Core.Enums.VPModule.ALGO, objFlow.Name, "流程当前被Break工具中断中...");
                    break;
                }
                // The message count is taken before the child runs, so a container child's line
                // can be inserted ahead of the lines its own children added during the run; e.g.
                // with 2 messages before and a nested container adding 2 more, the container's
                // line goes in at position 2, before those.
                int currentCount = objFlow.RunningErrorMessages.Count;
                lastRunAtom = atom;
                // Disabled atoms are skipped and do not affect the result, although lastRunAtom
                // still points at them.
                if (atom.IsEnabled)
                {
                    // For a logic loop container, IsContinueRunChild is asked before each enabled
                    // child, and a false answer ends the pass.
                    if (obj is AtomAlgoLogicLoop ao && !ao.IsContinueRunChild())
                    {
                        break;
                    }
                    atom.Run(false, false);

                    // 只要有一個Atom不為Pass，整個流程就返回false。
                    if (atom.Status != AtomStatus.PASSED)
                    {
                        isAllPass = false;
                        string msg = (atom as AtomBase).CommonResultItems.GetValueByName("ErrorMessage") as string;
                        // Empty messages are not recorded, though the atom still counts as failed;
                        // each stored line ends with a newline.
                        if (msg != string.Empty)
                        {
                            string atomErrorMessage = (atom as AtomBase).DisplayName + " : " + msg;
                            if (!atomErrorMessage.EndsWith(Environment.NewLine))
                            {
                                atomErrorMessage += Environment.NewLine;
                            }
                            if (atom is IAtomContainerObject)
                            {
                                objFlow.RunningErrorMessages.Insert(currentCount, atomErrorMessage);
                            }
                            else
                            {
                                objFlow.RunningErrorMessages.Add(atomErrorMessage);
                            }
                        }
                    }
                    if (!obj.RunChildsContinueFlag)
                    {
                        break;
                    }
                }
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                if (obj is AlgoFlowTree flow)
                {

                    RunningLog.WriteDebug(Core.Enums.VPModule.EQUIP, ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetFlowDisplayName(flow), "AlgoFlow EndRun");
                }
            }
            // The result is FAILED if any child that ran did not reach PASSED, and PASSED
            // otherwise, including when no child ran.
            if (!isAllPass)
            {
                return AtomStatus.FAILED;
            }
            return AtomStatus.PASSED;
        }

        /// <summary>
        /// 停止運行Atom的Childs。
        /// </summary>
        /// <param name="obj"></param>
        public static void ExternStopRun(this IAtomContainerObject obj)
        {
            // Clearing the flag ends ExternRunAtoms after the current child returns; only direct
            // children implementing IAtomStartStop are told to stop.
            obj.RunChildsContinueFlag = false;
            foreach (IAtom atom in obj.Childs)
            {
                if (atom is IAtomStartStop)
                {
                    ((IAtomStartStop)atom).Stop();
                }
            }
        }

        /// <summary>
        /// 查找一個Atom的父親。
        /// </summary>
        /// <param name="obj">當前對象。</param>
        /// <param name="atom">要查找的Atom。</param>
        /// <returns>Atom的父親，非此流程中的Atom返回null。</returns>
        public static IAtomContainerObject ExternFindParent(this IAtomContainerObject obj, IAtom atom)
        {
            // Depth-first search: the direct list is checked first, then each nested container in
            // order, and the first match is returned; null means the atom is in none of them.
            if (obj.Childs.Contains(atom))
            {
                return obj;
            }
            foreach (IAtom item in obj.Childs)
            {
                if (item is IAtomContainerObject)
                {
                    IAtomContainerObject objAtom = ((IAtomContainerObject)item).ExternFindParent(atom);
                    if (objAtom != null)
                    {
                        return objAtom;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 提取出容器下所有的child，bar 不包含self
        /// </summary>
        /// <param name="obj"></param>
        public static List<IAtom> ExternGetAllChilds(this IAtomContainerObject obj)
        {
            // Pre-order: each child is followed by its own descendants, so the list follows the
            // tree from top to bottom.
            List<IAtom> atomChilds = new List<IAtom>();
            foreach (var child in obj.Childs)
            {
                atomChilds.Add(child);
                if (child is IAtomContainerObject)
                {
                    atomChilds.AddRange((child as IAtomContainerObject).ExternGetAllChilds());
                }
            }
            return atomChilds;
        }

        /// <summary>
        /// 依附于一个Atom往上查找所有的PreviewAtom，用于判断参数来源得范围，注意递归END条件
        /// </summary>
        /// <param name="obj"></param>
        public static void ExternFindPreviewAtoms(this IAtomContainerObject obj, IAtom atom, ref List<IAtom> preAtoms)
        {
            // Recursion stops when the atom's parent is the flow itself, so nothing is added at
            // flow level, or when the atom is not found under obj.
            var cntr = obj.ExternFindParent(atom);
            if (cntr is AlgoFlowTree)
            {
                return;
            }
            if (cntr == null)  //true为在此flow外創建的
            {
                return;
            }

            #region 父节点Group处理成Atom类，可相应End条件
            // 添加插入容器中
            var prechilds = cntr.Childs.Where(x =>
            {
                // Earlier siblings are picked by comparing list positions, and IndexOf is
                // evaluated again for each sibling.
                return cntr.Childs.IndexOf(x) < cntr.Childs.IndexOf(atom);
            }).ToList();

            List<IAtom> preRes = new List<IAtom>();
            foreach (var child in prechilds)
            {
                preRes.Add(child);
                if (child is IAtomContainerObject)
                {
                    preRes.AddRange((child as IAtomContainerObject).ExternGetAllChilds());
                }
            }
            // Each earlier sibling is followed by its descendants, and the parent container is
            // placed in front, giving: parent, then earlier siblings with their subtrees, in
            // order.
            preRes.Insert(0, cntr as IAtom);
            //end 添加插入容器中

            preRes.AddRange(preAtoms);
            // Results from inner levels come after this level's, and each outer step puts its own
            // results in front, so the final list runs from the outermost level inward.
            preAtoms = preRes;
            #endregion

            #region 管理LogicCase--返回最外层ParentAtomCase
            // When the parent is a logic case, the walk continues from the case's parent as if
            // that parent were the atom, so other cases beside it are not added.
            if (cntr is AtomAlgoLogicCase)
            {
                var cntr2 = obj.ExternFindParent(cntr as IAtom);
                if (cntr2 != null)
                {
                    cntr = cntr2;
                }
            }
            #endregion

            obj.ExternFindPreviewAtoms(cntr as IAtom, ref preAtoms);
        }

        /// <summary>
        /// 重置Atom的運行狀態。
        /// </summary>
        public static void ExternResetChildAtomsStatus(this IAtomContainerObject obj)
        {
            // Reset is called on each child and then recursively inside nested containers, so the
            // whole subtree is reset, parents before their children.
            foreach (IAtom atom in obj.Childs)
            {
                IRunAtom checkedAtom = atom;

                checkedAtom.Reset();

                if (checkedAtom is IAtomContainerObject)
                {
                    (checkedAtom as IAtomContainerObject).ExternResetChildAtomsStatus();
                }

            }
        }
        #endregion
        #endregion
        #endregion Serialize.
    }
}
