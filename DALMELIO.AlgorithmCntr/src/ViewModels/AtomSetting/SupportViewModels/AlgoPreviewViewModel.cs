/*
 * Builds the preview panel for an algorithm flow page, creating one preview view model for each
 * registered preview type among XYT, Image, Property and IO. Each preview is seeded with the given
 * atoms and subscribed to the page's AtomsChanged. Changing the selection pushes the chosen type
 * to every preview and refreshes the chosen one. When the flow service reports a new current atom,
 * the matching preview is selected unless it is locked. OnClean detaches the handlers.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Preview;

namespace DALMELIO.AlgorithmCntr.ViewModels.AtomSetting.SupportViewModels
{
	public class AlgoPreviewViewModel : ViewModel
	{
		private IPreviewService _previewService;
		public ObservableCollection<IPreviewViewModel> PreviewItems { get; }
		private IPreviewViewModel _previewViewModel;
		private IList<IAtom> _atoms;
		private IFlowPage currentFlowPage;
		public IPreviewViewModel SelectedPreviewViewModel
		{
			get => _previewViewModel;
			set
			{
				if (value != _previewViewModel)
				{
					_previewViewModel = value;
					if (value != null)
					{
						// Every preview learns which type is active, not only the selected one.
						foreach (var previewItem in PreviewItems)
						{
							if (previewItem is PreviewViewModelBase baseItem)
							{
								baseItem.CurrentPreviewType = value.PreviewType;
							}
						}
					}
					RaisePropertyChanged(nameof(SelectedPreviewViewModel));
					// Null-conditional because the selection can be null, for example when none of
					// the four types is registered and FirstOrDefault returns null.
					_previewViewModel?.UpdatePreviewSource();
				}
			}
		}

		public AlgoPreviewViewModel(IList<IAtom> atoms, IFlowPage flowPage)
		{
			_atoms = atoms;
			_previewService = ServiceManager.Instance.GetService<IPreviewService>();
			ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentAlgoAtomChanged += ToolBoxFlow_OnCurrentAtomChanged;
			PreviewItems = new ObservableCollection<IPreviewViewModel>();
			var types = _previewService.GetAllRegisteredItems();
			currentFlowPage = flowPage;
			foreach (var type in types)
			{
				if (type == PreviewType.XYT 
					|| type == PreviewType.Image 
					|| type == PreviewType.Property  
					|| type == PreviewType.IO)
				{
					var vm = _previewService.CreateViewModel(type) as PreviewViewModelBase;
					vm.Description = TranslateHelper.GetTranslation($"Preview.PreviewType.{type}");

                    // Calls the change handler directly with an empty list and the constructor's
                    // atoms, so the preview is filled before any live page event arrives.
                    vm.CurrentPage_OnAtomsChanged(null, new CollectionChangedArgs<IAtom>(new List<IAtom>(),_atoms));

                    currentFlowPage.AtomsChanged -= vm.CurrentPage_OnAtomsChanged;
					currentFlowPage.AtomsChanged += vm.CurrentPage_OnAtomsChanged;
                    vm.Unmount();
					PreviewItems.Add(vm);
				}
			}

			// Assigning through the setter pushes the first preview's type to all items and
			// refreshes its source.
			SelectedPreviewViewModel = PreviewItems.FirstOrDefault();
		}

		protected override void OnClean()
		{
			ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentAlgoAtomChanged -= ToolBoxFlow_OnCurrentAtomChanged;
			foreach (var item in PreviewItems)
			{
				if (item is PreviewViewModelBase vm)
					currentFlowPage.AtomsChanged -= vm.CurrentPage_OnAtomsChanged;
			}
			base.OnClean();
		}

		private void ToolBoxFlow_OnCurrentAtomChanged(object sender, NotifyEventArgs<IAtom> e)
		{
			// Algorithm atoms go to the IO preview. Other atoms select the first preview that
			// matches one of their output item types, checked in output-item order.
			if (e.Instance is IAtomAlgorithm)
			{
				var previewViewModelBase = PreviewItems.FirstOrDefault(x => x.PreviewType == PreviewType.IO);
				if (previewViewModelBase != null)
				{
					// A locked preview keeps the current selection, and returning here also skips
					// the OnSelectedAtomChanged call at the end.
					if ((previewViewModelBase as PreviewViewModelBase).IsLocked)
						return;
					SelectedPreviewViewModel = previewViewModelBase;
				}
			}
			else if (e.Instance is IAtom atomInput)
			{
				foreach (var item in atomInput.OutputItems.Items)
				{
					if (PreviewItems.Any(x => x.IsOutputItemMatch(item.Type)))
					{
						var tmp = PreviewItems.FirstOrDefault(x => x.IsOutputItemMatch(item.Type));
						if ((tmp as PreviewViewModelBase).IsLocked)
							return;
						SelectedPreviewViewModel = tmp;
						// Picks the entry in that preview whose Atom is this atom, or null if
						// there is none.
						PreviewData data = (SelectedPreviewViewModel as PreviewViewModelBase).ItemsSource.FirstOrDefault(x => x.Atom == atomInput);
						(SelectedPreviewViewModel as PreviewViewModelBase).SelectedItem = data;
						break;
					}
				}
			}
            // Runs after either branch and passes the atom to whichever preview is now selected,
            // provided that preview is not locked.
            if (e != null && e.Instance != null && SelectedPreviewViewModel.IsLocked == false)
            {
                (SelectedPreviewViewModel as PreviewViewModelBase)?.OnSelectedAtomChanged(e.Instance);
            }
        }
	}
}
