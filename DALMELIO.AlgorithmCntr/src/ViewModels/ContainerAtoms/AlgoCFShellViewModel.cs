/*
 * Minimal IAlgoCFEditingItem that wraps an existing flow tree view model with no runner atom
 * behind it. It exposes the tree, the view model and the view model's display name. The tree is
 * read once, at construction. CleanItem drops both references, after which FlowTreeDisplayName and
 * DisplayName return null.
 */
using Task = System.Threading.Tasks.Task;
using System.Threading.Tasks;
using System.Windows;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.AlgorithmCntr.Models;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.AlgorithmCntr.ViewModels.AtomSetting;
using DALMELIO.Core;

namespace DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms
{
	public class AlgoCFShellViewModel : IAlgoCFEditingItem
	{
		private AlgoFlowTree _algoFlowTree;
		public AlgoFlowTree FlowInstance
		{
			get
			{
				return _algoFlowTree;
			}
		}

		public AlgoFlowTreeViewModel FlowInstanceViewModel { get; private set; }

		public string FlowTreeDisplayName
		{
			get
			{
				return FlowInstanceViewModel?.DisplayName;
			}
		}

		public string DisplayName
		{
			get
			{
				return FlowTreeDisplayName;
			}
		}

		public AlgoCFShellViewModel(AlgoFlowTreeViewModel algoFlowTreeVm)
		{
			// Captured once; a later change to the view model's CurrentFlowTree does not reach
			// FlowInstance.
			_algoFlowTree = algoFlowTreeVm.CurrentFlowTree;
			FlowInstanceViewModel = algoFlowTreeVm;
		}

		public void CleanItem()
		{
			_algoFlowTree = null;
			FlowInstanceViewModel = null;
		}
	}
}
