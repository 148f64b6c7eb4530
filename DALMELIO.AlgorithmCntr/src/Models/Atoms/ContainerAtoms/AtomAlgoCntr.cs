/*
 * Runs an algorithm flow as a container atom. Its setting holds a list of flow trees, and the
 * first of these is the main tree. DoRun runs the main tree's child atoms and copies the tree's
 * referenced outputs into this atom's output items. MainFlowTreeOutputChanged keeps the output
 * item list in step with the main tree: it is attached on creation and after imports, and detached
 * before imports and on Dispose. Imports pair leaving the referenced-data service, with a Removed
 * notice per output item, against rejoining it with an added notice per item. Flow trees are
 * registered with the flow service in OnAdded and unregistered or removed in Dispose.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.AlgorithmCntr.Models;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.DataManager;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Image;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
	public class AtomAlgoCntr : AtomBase, IDisposable, IAtomHeavy, IAtom, IRunAtom, ISerialize, IDisplayElement, IDiagramDesignItem, ILicenseData, IAtomImportExport, IAtomAlgoCntr, IDynamicOutputAtom, IAtomIndependentlySavable, IAttachFileAtom, ISubToolContainer, ITimeConsuming
	{
		public const string SegMainFlowTree = "AlgoMainFlowTree";

		public const string SegChildFlowTree = "AlgoChildFlowTree";

		/// <summary>
		/// Set on both the source and the copy for the whole of Clone; while true, PreDoImport
		/// skips the output notices, the service removal and the old-format tree conversion.
		/// </summary>
		public bool isCloneing;

		/// <summary>
		/// True only during the Dispose call made by OnDeleted; it makes Dispose unregister the
		/// flows and move the flow directory instead of removing each flow tree.
		/// </summary>
		private bool DisposeByDelete;

		/// <summary>
		/// The first entry in the flow tree list, which CreateSetting fills with the
		/// "AlgoMainFlowTree" tree; it is null if the list is empty.
		/// </summary>
		public AlgoFlowTree MainFlowTree => MySetting.AlgoFlowTreeList.FirstOrDefault();

        public bool NeedSaveAttachFile { get; set; } = true;

        public AtomAlgCntrSetting MySetting
		{
			get;
			private set;
		}

		public event EventHandler OnPreStart;

		/// <summary>
		/// Base info is copied through serialization, then the setting clones itself into the copy,
		/// and the copy's common result and output item ids are refreshed afterwards.
		/// </summary>
		public override IAtom Clone()
		{
			RunningLog.WriteDebug(VPModule.Procedure, GetType().Name, base.Owner, "Start Copy");
			AtomAlgoCntr atomAlgoCntr = new AtomAlgoCntr();
			atomAlgoCntr.isCloneing = true;
			isCloneing = true;
			AlgoCntrDoClone(atomAlgoCntr);
			MySetting.DoSettingClone(atomAlgoCntr);
			atomAlgoCntr.UpdateCommonResultsId();
			atomAlgoCntr.UpdateOutputItemsId();
			atomAlgoCntr.isCloneing = false;
			isCloneing = false;
			RunningLog.WriteDebug(VPModule.Procedure, GetType().Name, base.Owner, base.DisplayName + " -> " + atomAlgoCntr.DisplayName + " , End Copy");
			return atomAlgoCntr;
		}

		/// <summary>
		/// Outside cloning, each current output is announced as removed, the atom leaves the
		/// referenced-data service, and each tree under Setting/FlowTreeList is converted by
		/// ParseOldFlowXElementToNew. The handler is detached so output changes during the import
		/// don't touch output items; FinishDoImport reattaches it. Child atom ids in the element
		/// are replaced before the base import.
		/// </summary>
		protected override void PreDoImport(XElement ele)
		{
			if (!isCloneing)
			{
				base.OutputItems.Items.Foreach(delegate (IOutputItem x)
				{
					RaiseDataItemChanged(x, DataItemChangeMode.Removed);
				});
				ServiceManager.Instance.GetService<IReferencedDataService>().RemoveAtom(this);
				// The converted trees go into a new element that replaces the old list only after
				// the loop, so the list being enumerated is not changed mid-iteration.
				XElement xElement = new XElement("FlowTreeList");
				foreach (XElement element in ele.Element("Setting").Element("FlowTreeList").Elements())
				{
					XElement content = AlgoFlowTree.ParseOldFlowXElementToNew(element);
					xElement.Add(content);
				}
				ele.Element("Setting").Element("FlowTreeList").ReplaceWith(xElement);
			}
			MainFlowTree.DataItemChanged -= MainFlowTreeOutputChanged;
			AtomAlgCntrSetting.ReplaceAllAlgoFlowChildAtomsId(this, ele);
			base.PreDoImport(ele);
		}

		/// <summary>
		/// Like the first half of PreDoImport but also detaches the service status handler;
		/// FinshDynamicGroupImport must follow to reattach both handlers.
		/// </summary>
		public void PreDynamicGroupImport()
		{
			MainFlowTree.DataItemChanged -= MainFlowTreeOutputChanged;
			ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= Algo_StatusChanged;
			base.OutputItems.Items.Foreach(delegate (IOutputItem x)
			{
				RaiseDataItemChanged(x, DataItemChangeMode.Removed);
			});
			ServiceManager.Instance.GetService<IReferencedDataService>().RemoveAtom(this);
		}

		/// <summary>
		/// Detaching before attaching leaves exactly one subscription even if the handler was still
		/// attached.
		/// </summary>
		protected override void FinishDoImport(XElement ele)
		{
			ServiceManager.Instance.GetService<IReferencedDataService>().AddAtom(this);
			base.OutputItems.Items.Foreach(delegate (IOutputItem x)
			{
				RaiseDataItemChanged(x);
			});
			MainFlowTree.DataItemChanged -= MainFlowTreeOutputChanged;
			MainFlowTree.DataItemChanged += MainFlowTreeOutputChanged;
			base.FinishDoImport(ele);
		}

		/// <summary>
		/// Counterpart of PreDynamicGroupImport: reattaches the status handler, rejoins the
		/// referenced-data service, announces each output as added and reattaches the main-tree
		/// handler once.
		/// </summary>
		public void FinshDynamicGroupImport()
		{
			ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += Algo_StatusChanged;
			ServiceManager.Instance.GetService<IReferencedDataService>().AddAtom(this);
			base.OutputItems.Items.Foreach(delegate (IOutputItem x)
			{
				RaiseDataItemChanged(x);
			});
			MainFlowTree.DataItemChanged -= MainFlowTreeOutputChanged;
			MainFlowTree.DataItemChanged += MainFlowTreeOutputChanged;
			IAlgoCntrFlowService service = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
		}

		/// <summary>
		/// The copy first gets a fresh id and sequence from the caches, which are saved and
		/// restored around DeserializeBaseInfo; id, sequence and outputs are excluded from that
		/// call, so the copy keeps its own identity. In group clone mode they are applied through
		/// InitID instead.
		/// </summary>
		private void AlgoCntrDoClone(AtomAlgoCntr instance)
		{
			instance.Tool = Tool;
			instance.InitAtom(base.IDCache, base.SequenceCache);
			string id = instance.Id;
			int sequence = instance.Sequence;
			XElement node = Serialize();
			instance.DeserializeBaseInfo(node, isDeserializeID: false, isDeserializeSequence: false, isDeserializeOutput: false, delegate (IAtomInputSetting setting, XElement ele)
			{
			});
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

		public void Dispose()
		{
			ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= Algo_StatusChanged;
			MainFlowTree.DataItemChanged -= MainFlowTreeOutputChanged;
			ServiceManager.Instance.GetService<IReferencedDataService>().RemoveAtom(this);
			if (!DisposeByDelete)
			{
				// The count is taken once because RemoveFlowTree shrinks the list; with 3 trees,
				// the last tree is removed three times over, leaving none.
				int i = 0;
				for (int count = MySetting.AlgoFlowTreeList.Count; i < count; i++)
				{
					MySetting.RemoveFlowTree(MySetting.AlgoFlowTreeList.Last());
				}
			}
			else
			{
				// On delete the trees stay in the setting and are only unregistered from the flow
				// service.
				foreach (AlgoFlowTree algoFlowTree in MySetting.AlgoFlowTreeList)
				{
					ServiceManager.Instance.GetService<IAlgoCntrFlowService>().UnregisterFlow(algoFlowTree);
				}
			}
			// The flow directory is copied to Temp\Removed\FlowPage\Algo_<Id>\ under the service
			// work folder before being deleted.
			if (DisposeByDelete && Directory.Exists(MySetting.FlowDir))
			{
				string sourceDirName = Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().WorkFolder, "Temp\\Removed\\");
				string destDirName = Path.Combine(sourceDirName, "FlowPage\\Algo_" + base.Id + "\\");
				if (!Directory.Exists(sourceDirName))
				{
					Directory.CreateDirectory(sourceDirName);
				}
				AtomAlgCntrSetting.CopyDirectory(MySetting.FlowDir, destDirName);
				Directory.Delete(MySetting.FlowDir, recursive: true);
			}
		}

		public override void OnDeleted()
		{
			base.OnDeleted();
			// The flag is reset after Dispose, so a later plain Dispose takes the tree-removal
			// path.
			DisposeByDelete = true;
			Dispose();
			DisposeByDelete = false;
		}

		public override void OnAdded()
		{
			base.OnAdded();
			// Each flow tree is registered, the reverse of the unregistering done when the atom is
			// deleted.
			foreach (AlgoFlowTree algoFlowTree in MySetting.AlgoFlowTreeList)
			{
				ServiceManager.Instance.GetService<IAlgoCntrFlowService>().RegisterFlow(algoFlowTree);
			}
		}

		/// <summary>
		/// The main tree is added first so MainFlowTree refers to it; the status handler lets a
		/// service stop halt the tree.
		/// </summary>
		protected override void CreateSetting()
		{
			MySetting = new AtomAlgCntrSetting(this);
			base.Setting = MySetting;
			MySetting.AddFlowTree("AlgoMainFlowTree");
			MainFlowTree.DataItemChanged -= MainFlowTreeOutputChanged;
			MainFlowTree.DataItemChanged += MainFlowTreeOutputChanged;
			ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += Algo_StatusChanged;
		}

		private void Algo_StatusChanged(object sender, EventArgs e)
		{
			if (ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Stop)
			{
				MainFlowTree.StopRun();
			}
		}

		/// <summary>
		/// Added creates an output item of the new name and type and fills it from the referenced
		/// data. Removed and Renamed act on the item found by its old name and do nothing if none
		/// exists. TypeChanged changes the type, then refreshes the value by the new name.
		/// </summary>
		public void MainFlowTreeOutputChanged(object sender, FlowTreeOutputChangedArgs e)
		{
			if (e == null)
			{
				return;
			}
			switch (e.ChangeMode)
			{
			case DataItemChangeMode.Added:
			{
				AddOutputItem(e.NewName, false, e.NewType);
				object referencedData = base.Setting.GetReferencedData(e.RefItemData);
				ChangeOutputValueByName(e.NewName, referencedData);
				break;
			}
			case DataItemChangeMode.Removed:
			{
				IOutputItem itemByName2 = base.OutputItems.GetItemByName(e.OldName);
				if (itemByName2 != null)
				{
					RemoveOutputItem(itemByName2.Id);
				}
				break;
			}
			case DataItemChangeMode.Renamed:
			{
				IOutputItem itemByName = base.OutputItems.GetItemByName(e.OldName);
				if (itemByName != null)
				{
					RenameOutputItem(itemByName.Id, e.NewName);
				}
				break;
			}
			case DataItemChangeMode.TypeChanged:
			{
				IOutputItem itemByName = base.OutputItems.GetItemByName(e.OldName);
				if (itemByName != null)
				{
					ChangeOutputItemType(itemByName.Id, e.NewType);
					object eventType = base.Setting.GetReferencedData(e.RefItemData);
					ChangeOutputValueByName(e.NewName, eventType);
				}
				break;
			}
			}
		}

		/// <summary>
		/// Each main-tree output reference's current data goes into the output item of the same
		/// name.
		/// </summary>
		private void GetOutput()
		{
			foreach (RefInputItem flowTreeRefOutputItem in MainFlowTree.FlowTreeRefOutputItems)
			{
				object data = base.Setting.GetReferencedData(flowTreeRefOutputItem);
				ChangeOutputValueByName(flowTreeRefOutputItem.Name, data);
			}
		}

		public bool ReferenceDataValidata(IList<IAtom> preAtoms, out string errorMessage)
		{
			return MainFlowTree.ReferenceDataValidata(preAtoms, out errorMessage);
		}

		/// <summary>
		/// After the child atoms run, outputs are copied even if the status is NG. A non-empty last
		/// error message is stored with each '%' turned into a newline, so "a%b" becomes two lines.
		/// Exceptions are logged and give NG without copying outputs.
		/// </summary>
		protected override AtomStatus DoRun()
		{
			try
			{
				AtomStatus result = MainFlowTree.RunChildAtoms();
				GetOutput();
				string errorString = MainFlowTree.GetLastErrorMessage().Replace("%", "\n");
				if (errorString != null && errorString.Length > 0)
				{
					SetErrorInfo("0x00D00017", errorString, null);
				}
				return result;
			}
			catch (Exception ex)
			{
				RunningLog.WriteError(VPModule.AtomBase, "AtomAlgoCntr", base.Owner, "0x00D00002", ex.Message);
				return AtomStatus.NG;
			}
			finally
			{
				// Runs whether DoRun succeeded or threw: it logs each pool data size with its
				// pointer count, their total and the app's memory use.
				if (InstanceLogBase.IsDebugEnable)
				{
					string str = "Image Pool Status : ";
					List<int> poolDataSizeList = ImagePtrPool.GetPoolDataSizeList();
					int imageCacheCount = 0;
					foreach (int item in poolDataSizeList)
					{
						int ptrCountsByDataSize = ImagePtrPool.GetPtrCountsByDataSize(item);
						imageCacheCount += ptrCountsByDataSize;
						str = str + "{" + item + ":" + ptrCountsByDataSize + "} , ";
					}
					str = str + "Image Cache Count : " + imageCacheCount + " ; ";
					str = str + "Current App Memory Used : " + NativeCPU.GetCurrentMemoryUsage();
					RunningLog.WriteDebug(VPModule.Procedure, base.Owner, str);
				}
			}
		}

		/// <summary>
		/// Clears old results and the build messages of every tree, validates the main tree, then
		/// ANDs in each tree's reference-source check. Because &amp;= does not short-circuit, every
		/// tree is checked even after a failure. A false result sets Status to FAIL; an exception
		/// is logged and returns false without setting it.
		/// </summary>
		public override bool Validate()
		{
			try
			{
				CleanValidateResult();
				MySetting.AlgoFlowTreeList.Foreach(delegate (AlgoFlowTree x)
				{
					x.ClearBuildMessage();
				});
				bool ret = MainFlowTree.Validate();
				MySetting.AlgoFlowTreeList.Foreach(delegate (AlgoFlowTree x)
				{
					ret &= x.FlowAtomsRefsourceValiddate();
				});
				if (!ret)
				{
					base.Status = AtomStatus.FAIL;
				}
				return ret;
			}
			catch (Exception ex)
			{
				RunningLog.WriteError(VPModule.AtomBase, GetType().Name, base.Owner, "0x00D00006", ex.Message);
				return false;
			}
		}

		public void PreStart()
		{
			// Raised with null event args; nothing happens when no handler is attached.
			this.OnPreStart?.Invoke(this, null);
		}

		/// <summary>
		/// The number after the last '_' in each ref input or output id counts, and ids without one
		/// are ignored. The result is the largest across all trees, and is 0 when no tree has any.
		/// </summary>
		public int GetRefIDMax()
		{
			int result = 0;
			foreach (AlgoFlowTree item in MySetting.AlgoFlowTreeList)
			{
				List<int> thisFlow_int_RefID = new List<int>();
				item.FlowTreeRefInputItems.Foreach(delegate (RefInputItem x)
				{
					// An id with no '_' is parsed whole, so an id of "7" counts as 7.
					if (int.TryParse(x.Id.Split('_').Last(), out var result2))
					{
						thisFlow_int_RefID.Add(result2);
					}
				});
				item.FlowTreeRefOutputItems.Foreach(delegate (RefInputItem x)
				{
					if (int.TryParse(x.Id.Split('_').Last(), out var result2))
					{
						thisFlow_int_RefID.Add(result2);
					}
				});
				// Max is only called on a non-empty list, since it throws on an empty sequence.
				if (thisFlow_int_RefID.Count > 0)
				{
					result = Math.Max(result, thisFlow_int_RefID.Max());
				}
			}
			return result;
		}

		public void DoSave()
		{
			MySetting.SaveFlowPages();
		}

		/// <summary>
		/// A flow page is included when its id contains this atom's id anywhere as a substring.
		/// From each such page, every atom except container, group start, signal, flow and logic
		/// atoms becomes a child item of the returned tree.
		/// </summary>
		public SubToolTree GetSubTools()
		{
			SubToolTree subToolTree = new SubToolTree(null, SubToolMode.ContainerAtom, base.Id, base.DisplayName);
			foreach (IFlowPage flowPage in ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetFlowPages())
			{
				if (!(flowPage is IAlgoFlow algoFlow) || !algoFlow.Id.Contains(base.Id))
				{
					continue;
				}
				_ = flowPage.Atoms;
				foreach (IAtom atom in flowPage.Atoms)
				{
					if (!(atom is IContainerAtom) && !(atom is IAtomGroupStart) && !(atom is IAtomSignal) && !(atom is IAtomFlow) && !(atom is IAtomLogic))
					{
						SubToolTree item = new SubToolTree(subToolTree, SubToolMode.ContainerAtomItem, atom.Id, atom.DisplayName)
						{
							Parent = subToolTree
						};
						subToolTree.Children.Add(item);
					}
				}
			}
			return subToolTree;
		}

		public void SubmitTimeUsed(string name, double timeUsed)
		{
		}
	}
}
