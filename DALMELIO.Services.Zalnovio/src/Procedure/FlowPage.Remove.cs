/*
 * Removes atoms, connectors and notes from a flow page's own collections and keeps branch and
 * while structures consistent afterwards. InnerRemoveIDiagramDesignItem dispatches by item type.
 * Removing a connector refreshes the branch or while end it touches, then cascades through
 * UpdatePostConnectorsAfterRemoveConnector. That step removes any signal or end connector that
 * lost its required predecessor, recursing back into connector removal and collecting each
 * cascaded connector in the caller's list. GroupConnectedComponents splits a set of design items
 * into connected groups of atoms and connectors and marks the connectors that leave a group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure
{
	/// <summary>
	/// 一个流程页面
	/// </summary>
	public partial class FlowPage : IFlowPageRetrival, IImportExport, IFlowPageTransaction, IFlowPage, ISerialize, IUndoRedo
	{
		/// <summary>
		/// 内部删除设计项,不做后续处理
		/// </summary>
		/// <param name="item"></param>
		protected void InnerRemoveIDiagramDesignItem(IDiagramDesignItem item, ref List<IConnector> extraRemovedConnectors)
		{
			// Only atoms, connectors and notes are handled; any other design item is ignored, and
			// only connector removal can add entries to extraRemovedConnectors.
			if (item is IAtom atom)
			{
				InnerRemoveAtom(atom);
			}
			else if (item is IConnector connector)
			{
				InnerRemoveConnector(connector, ref extraRemovedConnectors);
			}
			else if (item is INote note)
			{
				InnerRemoveNote(note);
			}
		}

		/// <summary>
		/// 内部删除算子,不做后续处理
		/// </summary>
		/// <param name="atom"></param>
		protected virtual void InnerRemoveAtom(IAtom atom)
		{
			// A branch or while end is unlinked from its start in both directions before removal,
			// so the start no longer points at a deleted end.
			if (atom is IAtomBranchEnd end)
			{
				if (end.Start != null)
					end.Start.End = null;
				end.Start = null;
			}
			else if (atom is IAtomWhileEnd endWhile)
			{
				if (endWhile.Start != null)
					endWhile.Start.End = null;
				endWhile.Start = null;
			}
			// The atom is taken out of _atoms before OnDeleted runs, so its deletion hook already
			// sees it gone from the page.
			_atoms.Remove(atom);
			atom.OnDeleted();
			// Signal atoms are also dropped from Signals; the cast to IRunAtom that follows throws
			// if the atom does not implement it, and unsubscribing stops the deleted atom's output
			// changes from reaching the page.
			if (atom is IAtomSignal signal)
			{
				Signals.Remove(signal);
			}

			((IRunAtom)atom).DataItemChanged -= OnAtomOutputItemChanged;

			// The shared referenced-data service is told last, after the page has released the
			// atom.
			ServiceManager.Instance.GetService<IReferencedDataService>().RemoveAtom(atom);
		}

		/// <summary>
		/// 内部删除连接,不做后续处理
		/// </summary>
		/// <param name="connector"></param>
		protected void InnerRemoveConnector(IConnector connector)
		{
			// Unlike the overload below, this one only refreshes ends found from the target atom
			// and never cascades to other connectors.
			_connectors.Remove(connector);
			//升级层级与刷新节点
			var branchEndTuple = GetBranchEnd(connector.TargetAtom, false);
			{
				// Item1 is the enclosing branch end found from the target, if any; it is
				// refreshed, and so is the target itself when the target is a branch end.
				if (branchEndTuple.Item1 != null)
					branchEndTuple.Item1.Refresh();
			}
			if (connector.TargetAtom is IAtomBranchEnd branchEnd)
				branchEnd.Refresh();
			// The same two refreshes are repeated for while loops, and a flow target is refreshed
			// last.
			var whileEndTuple = GetWhileEnd(connector.TargetAtom, false);
			{
				if (whileEndTuple.Item1 != null)
					whileEndTuple.Item1.Refresh();
			}
			if (connector.TargetAtom is IAtomWhileEnd whileEnd)
				whileEnd.Refresh();
			if (connector.TargetAtom is IAtomFlow atomFlow)
				atomFlow.Refresh();
		}

		/// <summary>
		/// 内部删除连接,不做后续处理
		/// </summary>
		/// <param name="connector"></param>
		protected void InnerRemoveConnector(IConnector connector, ref List<IConnector> extraRemovedConnectors)
		{
			// Only the first matching case in this chain runs, with source checks before target
			// checks; for example, a connector from a branch node into a while end refreshes only
			// Owner.End of the branch node, not the while end.
			_connectors.Remove(connector);
			//升级层级与刷新节点
			if (connector.SourceAtom is IAtomBranchNode branchNode)
			{
				branchNode.Owner?.End?.Refresh();
			}
			else if (connector.SourceAtom is IAtomWhileStart whileStart)
			{
				whileStart.End?.Refresh();
			}
			else if (connector.SourceAtom is IAtomBranchEnd branchEnd)
			{
				branchEnd.Refresh();
			}
			else if (connector.SourceAtom is IAtomWhileEnd whileEnd)
			{
				whileEnd.Refresh();
			}
			else if (connector.TargetAtom is IAtomBranchEnd branchEnd1)
			{
				branchEnd1.Refresh();
			}
			else if (connector.TargetAtom is IAtomWhileEnd whileEnd1)
			{
				whileEnd1.Refresh();
			}
			else if (connector.TargetAtom is IAtomBranchStart branchStart)
			{
				branchStart.End?.Refresh();
			}
			else if (connector.TargetAtom is IAtomWhileStart whileStart1)
			{
				whileStart1.End?.Refresh();
			}
			// Both ends are checked for connectors that depended on this one; each cascaded
			// removal is appended to extraRemovedConnectors and itself recurses into this method.
			UpdatePostConnectorsAfterRemoveConnector(connector.SourceAtom, ref extraRemovedConnectors);
			UpdatePostConnectorsAfterRemoveConnector(connector.TargetAtom, ref extraRemovedConnectors);
			if (connector.TargetAtom is IAtomFlow atomFlow)
				atomFlow.Refresh();
		}
		/// <summary>
		/// 更新受此连线影响的剩余连线
		/// </summary>
		/// <param name="atom"></param>
		/// <returns></returns>
		private void UpdatePostConnectorsAfterRemoveConnector(IAtom atom, ref List<IConnector> extraRemovedConnectors)
		{
			//信号
			var atomSignals = this.GetPostSignals(atom);
			foreach (var pair in atomSignals)
			{
				// Pairs missing either part are skipped.
				if (pair.Item1 == null || pair.Item2 == null)
					continue;
				// When the signal connector's source has no preceding signal left, the connector
				// is recorded and removed, which can cascade further.
				var preAtom = this.GetPreSignal(pair.Item2.SourceAtom);
				if (preAtom == null)
				{
					extraRemovedConnectors.Add(pair.Item2);
					InnerRemoveConnector(pair.Item2, ref extraRemovedConnectors);
				}
			}
			{
				// Item1 is the branch or while end reached from atom, and Item2 is the connector
				// returned with it.
				var atomTuple = this.GetBranchEndOrWhileEnd(atom, false);
				if (atomTuple.Item1 is IAtomBranchEnd atomBranchEnd)
				{
					atomBranchEnd.Refresh();
					var preBranchNodeAtomTuple = this.GetBranchNode(atom);
					// If no branch node precedes atom any more, the returned connector is recorded
					// and removed recursively.
					if (atomBranchEnd != null && atomTuple.Item2 != null && preBranchNodeAtomTuple.Item1 == null)
					{
						extraRemovedConnectors.Add(atomTuple.Item2);
						InnerRemoveConnector(atomTuple.Item2, ref extraRemovedConnectors);
					}
				}
				else if (atomTuple.Item1 is IAtomWhileEnd atomWhileEnd)
				{
					((IAtomWhile)atomWhileEnd).Refresh();
					//检查是否还能正确连接
					var preWhileStartAtomTuple = this.GetWhileStart(atom, false);
					// Same rule for loops: without a while start before atom, the returned
					// connector is recorded and removed.
					if (atomWhileEnd != null && atomTuple.Item2 != null && preWhileStartAtomTuple.Item1 == null)
					{
						extraRemovedConnectors.Add(atomTuple.Item2);
						InnerRemoveConnector(atomTuple.Item2, ref extraRemovedConnectors);
					}
				}
			}
		}
		/// <summary>
		/// 内部删除注释,不做后续处理
		/// </summary>
		/// <param name="note"></param>
		private void InnerRemoveNote(INote note)
		{
			// Notes carry no links, so their removal needs no follow-up.
			_notes.Remove(note);
		}
		/// <summary>
		/// 删除设计项后再次调整对应的数据，并删除并重新生成部分连线
		/// </summary>
		/// <param name="items"></param>
		private void UpdateAfterRemove(IList<IDiagramDesignItem> items)
		{
			// Items are first split into connected groups, and each group is then visited in turn.
			var subGroups = GroupConnectedComponents(items);
			foreach (var subGroup in subGroups)
			{
				var newBranchGroups = new List<IAtom>();
				var newReverseGroups = new List<IAtom>();
			}
		}
		/// <summary>
		/// 将算子按连通关系分组
		/// </summary>
		/// <param name="items">所有设计项</param>
		/// <returns>分组结果列表</returns>
		private List<GroupResult> GroupConnectedComponents(IList<IDiagramDesignItem> items)
		{
			// Atoms define which connector ends count as inside the item set; the HashSet keeps
			// those membership checks cheap.
			var atoms = items.OfType<IAtom>().ToHashSet();                  // 所有算子
			var connectors = items.OfType<IConnector>().ToList();  // 所有连线
			var visited = new HashSet<IAtom>();            // 已访问的算子
			var connectorVisited = new HashSet<IConnector>();  // 已访问的连线
			var groups = new List<GroupResult>();

			// BFS 找连通块
			foreach (var atom in atoms)
			{
				// Each unvisited atom starts a new breadth-first walk, so an atom with no
				// connector in items forms a group of its own; for atoms A, B, C and one connector
				// A→B, the result is {A, B} and {C}.
				if (visited.Contains(atom)) continue;

				var queue = new Queue<IAtom>();
				var group = new GroupResult();
				queue.Enqueue(atom);
				visited.Add(atom);
				group.Atoms.Add(atom);

				while (queue.Count > 0)
				{
					var current = queue.Dequeue();

					// 找当前算子的所有连线（双向搜索）
					var relatedConnectors = connectors.Where(c => (c.SourceAtom == current || c.TargetAtom == current) && !group.Connectors.Contains(c));

					// Connectors are matched at either end, so groups join regardless of connector
					// direction.
					foreach (var conn in relatedConnectors)
					{
						group.Connectors.Add(conn);
						connectorVisited.Add(conn);

						// A branch node source is replaced by its owner, so walking back along a
						// connector from a branch node reaches the owning atom.
						var next = conn.SourceAtom;
						if (next is IAtomBranchNode branchNodeAtom)
							next = branchNodeAtom.Owner;
						// Ends outside the item set are not enqueued; the connector still stays in
						// the group and is later marked external.
						if (!visited.Contains(next) && atoms.Contains(next))
						{
							queue.Enqueue(next);
							visited.Add(next);
							group.Atoms.Add(next);
						}
						if (!visited.Contains(conn.TargetAtom) && atoms.Contains(conn.TargetAtom))
						{
							queue.Enqueue(conn.TargetAtom);
							visited.Add(conn.TargetAtom);
							group.Atoms.Add(conn.TargetAtom);
						}
					}
				}
				groups.Add(group);
			}


			// 找外部连线（悬挂线）
			foreach (var group in groups)
			{
				// A connector is external when either end is missing from the group's atoms;
				// because the walk stores a branch node's owner rather than the node, a connector
				// leaving a branch node is external unless that node is itself in the group.
				foreach (var connector in group.Connectors)
				{
					// 如果连线的某一端不在当前组里，就是外部连线
					if (!(group.Atoms.Contains(connector.SourceAtom) && group.Atoms.Contains(connector.TargetAtom)))
					{
						group.ExternalConnectors.Add(connector);
					}
				}
			}
			var remainAtoms = atoms;
			// A connector never reached from any atom becomes an atom-less group holding just that
			// connector, but only when both of its ends are non-null and outside the item set.
			foreach (var connector in connectors.Except(connectorVisited))
			{
				if ((connector.SourceAtom != null && !remainAtoms.Contains(connector.SourceAtom))
					&& connector.TargetAtom != null && !remainAtoms.Contains(connector.TargetAtom))
				{
					groups.Add(new GroupResult() { ExternalConnectors = [connector] });
				}
			}
			return groups;
		}
		/// <summary>
		/// Result of one connected walk: Atoms and Connectors hold what was reached, and
		/// ExternalConnectors holds the reached connectors with an end outside Atoms.
		/// </summary>
		class GroupResult
		{
			/// <summary>
			/// 组内算子
			/// </summary>
			public HashSet<IAtom> Atoms { get; set; } = [];
			/// <summary>
			/// 组内连线
			/// </summary>
			public HashSet<IConnector> Connectors { get; set; } = [];
			/// <summary>
			/// 与组外算子的连线
			/// </summary>
			public List<IConnector> ExternalConnectors { get; set; } = [];
		}
	}
}
