/*
 * List item view model for a child-flow runner atom inside the algorithm container editor. It
 * reaches the runner's flow tree through the atom and looks up that tree's view model in the
 * container view model's FlowViewModels. It then mirrors that view model's display name through
 * the NotifyNameChanged event. Opening the flow and editing the item both end in the container's
 * EditFlow_FromRunner, while the settings button uses the base editing path. FlowTreeDisplayName
 * stays null until Init has run, and OnClean detaches the name subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
	public class AlgoCFRunnerItemViewModel : AlgoDisplaylItemViewModel, IAlgoCFEditingItem
	{
		public AlgoFlowTree FlowInstance
		{
			get
			{
				// The "as" cast yields null when the atom is not an AtomChildFlowRunner, and
				// reading FlowInstance from it then throws.
				return (AlgoAtom as AtomChildFlowRunner).FlowInstance;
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

		public ButtonCommand OpenFlowInstanceCommand { get; set; }

		public ButtonCommand OpenAtomSettingCommand { get; set; }

        public override DisplayItemClass ItemClass { get; set; } = DisplayItemClass.CF;

		public AlgoCFRunnerItemViewModel(IAtom atom, AlgoFlowTreeViewModel currentFlowTreeVM, AtomAlgoCntrViewModel algoCntrViewModel, IAtomContainerObjectViewModel parent) : base(atom, currentFlowTreeVM, algoCntrViewModel, parent)
		{
			OpenFlowInstanceCommand = new ButtonCommand(TranslateHelper.Translate("AlgoCFRunner.OpenFlowInstance"), OpenFlowInstanceSetting)
            {
				Icon = IconEnum.ViewPage,
				IsShowText =false,
			};

			OpenAtomSettingCommand = new ButtonCommand(TranslateHelper.Translate("AlgoCFRunner.OpenAtomSetting"), OpenAtomSetting)
			{
				Icon = IconEnum.Setting,
				IsShowText = false,
			};

			// The item's name follows the flow tree's name, so the rename command is taken out of
			// the list.
			if( Commands.Contains(ChangeNameCommand))
            {
				Commands.Remove(ChangeNameCommand);
			}
		}

		private void OpenAtomSetting(object obj)
		{
			// Calls the base version explicitly because this class overrides EditSelectedAtom to
			// open the flow instead of the atom settings.
			base.EditSelectedAtom();
		}

        public override void Init()
        {
			// Matching is by reference to the same flow tree instance.
			FlowInstanceViewModel = AlgoCntrViewModel.FlowViewModels.FirstOrDefault(x => x.CurrentFlowTree == FlowInstance);
			// Removing the handler before adding it keeps a single subscription when Init runs
			// more than once.
			FlowInstanceViewModel.NotifyNameChanged -= FlowInstanceViewModel_NotifyNameChanged;
			FlowInstanceViewModel.NotifyNameChanged += FlowInstanceViewModel_NotifyNameChanged;

			// Invoked directly so DisplayName is set now rather than at the next rename.
			FlowInstanceViewModel_NotifyNameChanged(null, FlowTreeDisplayName);
		}

        private void FlowInstanceViewModel_NotifyNameChanged(object sender, string e)
        {
			DisplayName = FlowTreeDisplayName;
		}

		private void OpenFlowInstanceSetting(object obj)
		{
			var i = FlowInstance;

			// Init runs lazily here when it has not run yet or after CleanItem cleared the view
			// model.
			if (FlowInstanceViewModel == null)
			{
				Init();
			}

			// Passes the tree view model that holds this item, taken from the base class, together
			// with this runner item.
			AlgoCntrViewModel.EditFlow_FromRunner(FlowTreeViewModel,this);
			return;
		}

		public override void EditSelectedAtom()
		{
			OpenFlowInstanceCommand.Execute(null);
		}

		public void CleanItem()
		{
			// Drops only the reference; the next OpenFlowInstanceSetting call runs Init again.
			FlowInstanceViewModel = null;
		}

        protected override void OnClean()
        {
			if (FlowInstanceViewModel != null)
			{
				FlowInstanceViewModel.NotifyNameChanged -= FlowInstanceViewModel_NotifyNameChanged;
			}
			base.OnClean();
        }
    }
}
