/*
 * Validates, runs and stops the atoms of one group flow page, and keeps the page's background
 * markers in step with its connections. Connectors are read live from the page. Validate resets
 * every atom to Idle and checks branch ends, each atom's own rules and every input reference by
 * its ID kind. It reports failures to the build result service and strips references it rejects.
 * Start executes from the group start atom or runs the start atoms in parallel, and Stop releases
 * the waiting atoms. Two handlers copy the container's BackgroundEnum onto atoms joined to the
 * group start, or reset them to -1. ConnectorEqualityComparer matches connectors by their atom
 * pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal;
using DALMELIO.Services.Zalnovio.Procedure.Process;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Module
{
	public class GroupModuleRunner : ProcessUnitBase
	{
		private AtomGroupStart _signal;

		/// <summary>
		/// Lazily caches the first IAtomGroupStart on the page; it stays null if none exists or the
		/// atom is not an AtomGroupStart, and BuildSignalAndStartAtom re-reads it.
		/// </summary>
		private AtomGroupStart Signal
		{
			get
			{
				if (_signal == null)
				{
					_signal = RunnerGroupFlowPage.Atoms.FirstOrDefault((IAtom x) => x is IAtomGroupStart) as AtomGroupStart;
				}

				return _signal;
			}
		}

		public GroupFlowPage RunnerGroupFlowPage { get; set; }

		/// <summary>
		/// The getter builds a new list on each call, so edits to it do not reach the page, and
		/// assignments are ignored.
		/// </summary>
		public override IList<IConnector> Connectors
		{
			get => RunnerGroupFlowPage.Connectors.ToList();
			set { }
		}

		public bool Validate()
		{
			string err = null;
			bool isOk = true;
			foreach (var atom in TotalAtoms)
			{
				// Status is reset before the enabled check, so disabled atoms also end up Idle.
				atom.Status = AtomStatus.Idle;
				if (!atom.IsEnabled)
				{
					continue;
				}

				if (atom is IAtomBranchEnd branchEnd)
				{
					// Only a branch end that has a start and at least one incoming connector is
					// checked; it fails when the start's non-default nodes and the setting's
					// non-default branches differ in count, e.g. 3 against 2.
					if (branchEnd.Start != null && Connectors.Any(x => x.TargetAtom.Id == branchEnd.Id))
					{
						var setting = branchEnd.Setting as AtomBranchEndSetting;

						var nodeCount = branchEnd.Start.Nodes.Where(x => !x.ConditionInfo.IsDefault)
							.Count();
						var branchCount = setting.Branches.Where(x => !x.BranchNode.ConditionInfo.IsDefault).Count();
						if (nodeCount != branchCount)
						{
							var tip = string.Format(TranslateHelper.Translate("Message.Connect.BranchEndNotConnectedToAllBranchNode", true),
								atom.DisplayName, "null");
							ServiceManager.Instance.GetService<IBuildResultService>()
								.Add(atom, InfoType.Error, tip);
							Logger.WriteLineError(tip);
							isOk = false;
							atom.Status = AtomStatus.Error;
							continue;
						}
					}
				}

				// An atom that fails its own Validate skips all reference checks below.
				if (!atom.Validate())
				{
					isOk = false;
					continue;
				}

				if (atom.Setting == null)
				{
					continue;
				}

				var preAtoms = GetPreAtoms(atom, this.RunnerGroupFlowPage);
				//只做Group的检测
				if (Signal is IAtomFlow)
				{
					continue;
				}

				// Group atoms and algorithm containers check their references against the
				// preceding atoms themselves and skip the per-source loop.
				if (atom is IAtomGroup atomGroup)
				{
					if (!atomGroup.ReferenceDataValidata(preAtoms, out var errorTips))
					{
						atom.Status = AtomStatus.Error;
						isOk = false;
					}

					continue;
				}

				//处理InputItem
				if (atom is IAtomAlgoCntr atomAlgoCntr)
				{
					// PreStart runs before the reference check for algorithm containers.
					atomAlgoCntr.PreStart();
					var isValid = atomAlgoCntr.ReferenceDataValidata(preAtoms, out err);
					if (!isValid)
					{
						atom.Status = AtomStatus.Error;
						isOk = false;
					}

					continue;
				}

				// Rejected reference ItemIds are collected and removed only after the loop over
				// the sources ends.
				var deleteRefsourcelist = new List<string>();
				foreach (var refSource in ((InputSettingBase)atom.Setting).GetRefSources().Values)
				{
					var values = ((InputSettingBase)atom.Setting).GetRefSources().Values;

					var type = IDHelper.GetIdType(refSource.SourceId);
					// Inside this switch, continue moves to the next source while break falls
					// through to the group-ID check below, so only Image3dLocation sources reach
					// that check, found or not.
					switch (type)
					{
						//比较常见的流程
						//检查输入源是否可以成功连接到对应的 Atom的input id
						case IdType.Atom:
						{
							//从RefSource ID 中提取 atomId
							IDHelper.ExtractParentId(refSource.SourceId, out var atomId);

							//尝试从runtimeData 中获取 同RefSOurce 相同ID 的 流程运行时数据(InRef & OutPut & CommonResult)
							var preAtom = preAtoms.FirstOrDefault(x => x.Id == atomId);
							// The source passes when its parent atom is among the preceding atoms
							// and exposes this ID in its outputs or common results; a parent found
							// without the ID logs 0x00C0000A, and a missing parent logs
							// 0x00C0000B.
							if (preAtom != null)
							{
								if (preAtom.OutputItems.ContainsById(refSource.SourceId)
								    || preAtom.CommonResultItems.ContainsById(refSource.SourceId))
								{
									continue;
								}

								var error = null as string;

								if (string.IsNullOrEmpty(refSource.Info))
								{
									error = $"输入数据源 [{(refSource.SourceId ?? "unknow")}]  is null . ";
								}
								else
								{
									error = TranslateHelper.Translate(refSource.Info);
								}

								var errorInfo = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName, error);
								ServiceManager.Instance.GetService<IBuildResultService>()
									.Add(atom, InfoType.Error, errorInfo);
								RunningLog.WriteError(VPModule.FlowPage, RunnerGroupFlowPage.AtomGroupBelongto.Owner,
									"0x00C0000A", errorInfo);
								isOk = false;
								atom.Status = AtomStatus.Error;
								continue;
							}

							var errorInfo2 = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName,
								string.IsNullOrEmpty(refSource.Info)
									? $"输入数据源 [{(refSource.SourceId ?? "unknow")}]  is null . "
									: TranslateHelper.Translate(refSource.Info));
							ServiceManager.Instance.GetService<IBuildResultService>()
								.Add(atom, InfoType.Error, errorInfo2);
							RunningLog.WriteError(VPModule.FlowPage, RunnerGroupFlowPage.AtomGroupBelongto.Owner,
								"0x00C0000B", errorInfo2);
							isOk = false;
							atom.Status = AtomStatus.Error;
							continue;
						}
						// Input image and bin data pass only when the referenced data service
						// holds the ID.
						case IdType.InputImageData or IdType.InputBinData:
						{
							if (ServiceManager.Instance.GetService<IReferencedDataService>()
							    .Contains(refSource.SourceId))
							{
								continue;
							}

							var tip = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName,
								string.IsNullOrEmpty(refSource.Info) ? "null" : TranslateHelper.Translate(refSource.Info));
							ServiceManager.Instance.GetService<IBuildResultService>()
								.Add(atom, InfoType.Error, tip);
							RunningLog.WriteError(VPModule.FlowPage, RunnerGroupFlowPage.AtomGroupBelongto.Owner,
								"0x00C0000C", tip);
							isOk = false;
							atom.Status = AtomStatus.Error;
							continue;
						}
						// A missing 3D location is reported and queued for removal, yet still goes
						// on to the group-ID check, which may queue the same ItemId again.
						case IdType.Image3dLocation:
						{
							if (ServiceManager.Instance.GetService<IReferencedDataService>()
							    .Contains(refSource.SourceId))
							{
								break;
							}

							var tipInfo = !string.IsNullOrEmpty(refSource.Info)
								? TranslateHelper.Translate(refSource.Info)
								: "";
							var tip = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"),
								atom.DisplayName,
								TranslateHelper.Translate("ErrorList.Build.GroupInputLose") + " ID : " +
								refSource.SourceId + " ; Info : " + refSource.Info);
							ServiceManager.Instance.GetService<IBuildResultService>()
								.Add(atom, InfoType.Error, tip);
							Logger.WriteLineError(tip);
							isOk = false;
							atom.Status = AtomStatus.Error;
							deleteRefsourcelist.Add(refSource.ItemId);
							break;
						}
						default:
							continue;
					}

					var currentAtomId = atom.Id;
					var splitAtomId = currentAtomId.Split('-');
					// The group check needs an atom ID with exactly one '-' and a source ID with
					// four '_' parts. For example, atom "ATOM_G1-5" gives "G1", which matches a
					// source "X_G1_Y_Z" whose second part is "G1".
					if (splitAtomId.Length == 2)
					{
						var splitRefSourceId = refSource.SourceId.Split('_');
						//判断GroupId是否属于该组原子上
						if (splitRefSourceId.Length == 4)
						{
							var groupId = splitRefSourceId[1];
							//是该组则判断后续部分
							var subStr = splitAtomId[0].Replace("ATOM_", "");
							if (groupId != subStr)
							{
								var tipInfo = !string.IsNullOrEmpty(refSource.Info)
									? TranslateHelper.Translate(refSource.Info)
									: "";
								var tip = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"),
									            atom.DisplayName,
									            TranslateHelper.Translate("ErrorList.Build.GroupIdNotMatch") +
									            " Group input : " + refSource.SourceId + " ; Current Group : " +
									            splitAtomId[0])
								            + ", " + TranslateHelper.Translate("Atom.GroupModule.DeleteRefsourceOnValid");
								ServiceManager.Instance.GetService<IBuildResultService>()
									.Add(atom, InfoType.Error, tip);
								Logger.WriteLineError(tip);
								isOk = false;
								atom.Status = AtomStatus.Error;
								deleteRefsourcelist.Add(refSource.ItemId);
							}
						}
						else
						{
							var tip = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"),
								            atom.DisplayName,
								            TranslateHelper.Translate("ErrorList.Build.UnknowGroupInputID") +
								            " Group input : " + refSource.SourceId + " ")
							          + ", " + TranslateHelper.Translate("Atom.GroupModule.DeleteRefsourceOnValid");
							ServiceManager.Instance.GetService<IBuildResultService>()
								.Add(atom, InfoType.Error, tip);
							Logger.WriteLineError(tip);
							isOk = false;
							atom.Status = AtomStatus.Error;
							deleteRefsourcelist.Add(refSource.ItemId);
						}
					}
					else
					{
						// An atom ID without exactly two '-' parts is reported as not belonging to
						// a group, and its reference is queued for removal.
						if (!string.IsNullOrEmpty(refSource.Info))
						{
							TranslateHelper.Translate(refSource.Info);
						}

						var tip = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"),
							            atom.DisplayName,
							            TranslateHelper.Translate("ErrorList.Build.AtomNotGroupAtom") +
							            " Atom ID : " + currentAtomId + " ; ID : " + refSource.SourceId + " ; Info : " +
							            refSource.Info + " ")
						          + ", " + TranslateHelper.Translate("Atom.GroupModule.DeleteRefsourceOnValid");
						ServiceManager.Instance.GetService<IBuildResultService>()
							.Add(atom, InfoType.Error, tip);
						Logger.WriteLineError(tip);
						isOk = false;
						atom.Status = AtomStatus.Error;
						deleteRefsourcelist.Add(refSource.ItemId);
					}
				}

				//删除被检查到的选项，避免大组运行
				foreach (var itemId in deleteRefsourcelist)
				{
					// Validation changes the atom's setting here, so a failed Validate also leaves
					// fewer references behind.
					atom.Setting.RemoveReference(itemId);
				}
			}
			// True only when no atom raised an error in any check above.
			return isOk;
		}

		public override bool Contains(IAtom atom)
		{
			// Membership is tested over TotalAtoms, by reference here and by Id in the overload
			// below.
			return TotalAtoms.Contains(atom);
		}

		public override bool Contains(string atomId)
		{
			return TotalAtoms.Any(x => x.Id == atomId);
		}

		protected override void BuildSignalAndStartAtom()
		{
			_signal = RunnerGroupFlowPage.Atoms.FirstOrDefault(x => x is IAtomGroupStart) as AtomGroupStart;
		}

		public override bool Start()
		{
			// Start blocks until execution ends and returns true in every case; with exactly one
			// start atom it executes Signal rather than that list entry.
			IsRunning = true;
			ResetStatus();
			if (ActionStartAtoms.Count == 1)
			{
				Execute(Signal, DicSourceAtom, DicTargetAtom);
			}
			else
			{
				Parallel.ForEach(ActionStartAtoms, x =>
				{
					Execute(x, DicSourceAtom, DicTargetAtom);
				});
			}

			IsRunning = false;
			return true;
		}

		/// <summary>
		/// Clears IsRunning, stops each delay atom and sets every atom's ManualResetEvent so
		/// blocked atoms can proceed, then logs the elapsed milliseconds.
		/// </summary>
		public override bool Stop()
		{
			var start = DateTime.Now;
			RunningLog.WriteInfo(VPModule.Framework, "GroupModuleRunner", "Stop start.");
			IsRunning = false;
			foreach (var atom0 in Atoms)
			{
				// Each entry of Atoms is cast to IRunAtom to reach its ManualResetEvent.
				var atom = (IRunAtom)atom0;
				if (atom is IAtomDelay atomDelay)
				{
					atomDelay.Stop();
				}

				atom.ManualResetEvent.Set();
			}

			var end = DateTime.Now;
			RunningLog.WriteInfo(VPModule.Framework, "GroupModuleRunner",
				$"Stop done time used={(end - start).TotalMilliseconds}.");
			return true;
		}

		protected override IAtom GetSignalAtom()
		{
			return Signal;
		}

		public void MyGroupFlowPage_ConnectorsChanged(object sender, CollectionChangedArgs<IConnector> e)
		{
			if (e == null)
			{
				return;
			}

			var container = RunnerGroupFlowPage.AtomGroupBelongto;
			if (e.AddedItems != null)
			{
				// For each added connector, if any connector relevant to its target comes from a
				// group start, the atoms on all those connectors take the container's
				// BackgroundEnum; otherwise they get -1, and group start atoms keep theirs.
				foreach (var item in e.AddedItems)
				{
					var relevantConnectors = RunnerGroupFlowPage.GetRelevantConnectors(item.TargetAtom);

					var hasGroupStartSource =
						relevantConnectors.Any(c => c.SourceAtom is IAtomGroupStart);

					foreach (var relatedConnector in relevantConnectors)
					{
						if (!(relatedConnector.SourceAtom is IAtomGroupStart))
						{
							relatedConnector.SourceAtom.BackgroundEnum =
								hasGroupStartSource ? container.BackgroundEnum : -1;
						}

						relatedConnector.TargetAtom.BackgroundEnum = hasGroupStartSource ? container.BackgroundEnum : -1;
					}
				}
			}

			if (e.RemovedItems != null)
			{
				// Both ends of a removed connector are reset to -1 when no group start reaches
				// them, then each related connector whose source no longer links to a group start
				// has its ends reset too.
				foreach (var item in e.RemovedItems)
				{
					//如果删除的是一个流程块时，连线的Start和End应该都是需要验证的
					var targetConnectorList = RunnerGroupFlowPage.GetRelevantConnectors(item.TargetAtom);
					var sourceConnectorList = RunnerGroupFlowPage.GetRelevantConnectors(item.SourceAtom);
					targetConnectorList.AddRange(sourceConnectorList);
					if (RunnerGroupFlowPage.GetGroupStart(item.TargetAtom) == null)
					{
						item.TargetAtom.BackgroundEnum = -1;
					}

					if (RunnerGroupFlowPage.GetGroupStart(item.SourceAtom) == null)
					{
						item.SourceAtom.BackgroundEnum = -1;
					}

					foreach (var relatedConnector in targetConnectorList)
					{
						var groupStarts = RunnerGroupFlowPage.GetRelevantConnectors(relatedConnector.SourceAtom)
							.Any(x => x.SourceAtom is IAtomGroupStart);
						if (!groupStarts)
						{
							if (!(relatedConnector.SourceAtom is IAtomGroupStart))
							{
								relatedConnector.SourceAtom.BackgroundEnum = -1;
							}

							relatedConnector.TargetAtom.BackgroundEnum = -1;
						}
					}
				}
			}
		}

		/// <summary>
		/// The event values are not read; the handler uses the container's current BackgroundEnum,
		/// clearing every inner atom at -1 and otherwise colouring the atoms on the first group
		/// start's connectors.
		/// </summary>
		public void MyAtom_BackgroundEnumChanged(object sender, ValueChangedEventArgs<int> e)
		{
			var container = RunnerGroupFlowPage.AtomGroupBelongto;
			if (container.BackgroundEnum == -1)
			{
				foreach (var innerAtom in RunnerGroupFlowPage.Atoms)
				{
					innerAtom.BackgroundEnum = -1;
				}
			}
			else
			{
				var tStart =
					RunnerGroupFlowPage.Atoms.FirstOrDefault(a => a is AtomGroupStart);
				if (tStart != null)
				{
					var relevantConnectors = RunnerGroupFlowPage.GetRelevantConnectors(tStart);
					foreach (var connector in relevantConnectors)
					{
						if (!(connector.SourceAtom is IAtomGroupStart))
						{
							connector.SourceAtom.BackgroundEnum = container.BackgroundEnum;
						}

						connector.TargetAtom.BackgroundEnum = container.BackgroundEnum;
					}
				}
			}
		}
	}

	public class ConnectorEqualityComparer : IEqualityComparer<IConnector>
	{
		/// <summary>
		/// Two connectors are equal when they join the same source and target atoms; a null on
		/// either side gives false.
		/// </summary>
		public bool Equals(IConnector x, IConnector y)
		{
			if (x == null || y == null)
			{
				return false;
			}

			return x.SourceAtom == y.SourceAtom && x.TargetAtom == y.TargetAtom;
		}

		public int GetHashCode(IConnector obj)
		{
			if (obj == null)
			{
				return 0;
			}

			int hashSource = obj.SourceAtom?.GetHashCode() ?? 0;
			int hashTarget = obj.TargetAtom?.GetHashCode() ?? 0;

			// XOR makes a connector and its reverse share a hash, and equal ends hash to 0, while
			// Equals still tells the direction apart.
			return hashSource ^ hashTarget;
		}
	}
}
