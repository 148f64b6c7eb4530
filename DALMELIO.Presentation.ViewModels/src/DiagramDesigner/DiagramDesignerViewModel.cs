using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.DataTypes;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.DiagramDesigner.AtomMenu;

namespace DALMELIO.Presentation.ViewModels.DiagramDesigner
{
    /// <summary>
    /// Editor of one flow page: holds a view model for each atom, connector and note of the page
    /// and follows the page as items are added or removed.
    /// </summary>
    public class DiagramDesignerViewModel : CollectionViewModel<DesignerCompositionViewModel>
    {
        private readonly IZalnovioService _zalnovioService;
        private string _dragDropKey;
        private DPoint _dropPosition;
        private int _zIndex;

        public DiagramDesignerViewModel(IFlowPage flowPage) : base("DiagramDesigner")
        {
            FlowPage = flowPage;
            MenuItems = new ObservableCollection<MenuItemViewModelBase>();
            AddAtomCommand = new Command("AddAtom", OnAddAtomCommandExecuted);
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _zalnovioService.StatusChanged += ZalnovioService_OnStatusChanged;
            // The items already on the page are loaded by the creator; only later changes are
            // followed here.
            if (FlowPage != null)
            {
                FlowPage.AtomsChanged += FlowPage_OnAtomsChanged;
                FlowPage.ConnectorsChanged += FlowPage_OnConnectorsChanged;
                FlowPage.NotesChanged += FlowPage_OnNotesChanged;
            }
        }

        public IFlowPage FlowPage { get; }

        /// <summary>
        /// Key of the drag-drop source that this designer accepts.
        /// </summary>
        public string DragDropKey
        {
            get => _dragDropKey;
            set
            {
                if (_dragDropKey != value)
                {
                    _dragDropKey = value;
                    RaisePropertyChanged(nameof(DragDropKey));
                }
            }
        }

        /// <summary>
        /// Canvas position where the next atom is placed.
        /// </summary>
        public DPoint DropPosition
        {
            get => _dropPosition;
            set
            {
                if (_dropPosition != value)
                {
                    _dropPosition = value;
                    RaisePropertyChanged(nameof(DropPosition));
                }
            }
        }

        /// <summary>
        /// Adds the atom of a toolbox item at DropPosition.
        /// </summary>
        public ICommand AddAtomCommand { get; }

        /// <summary>
        /// The page can be edited only while the solution is stopped.
        /// </summary>
        public bool DesignerEnabled => _zalnovioService.Status == RunningStatus.Stop;

        public int ZIndex
        {
            get => _zIndex;
            set
            {
                if (_zIndex != value)
                {
                    var old = _zIndex;
                    _zIndex = value;
                    RaisePropertyChanged(nameof(ZIndex));
                    ZIndexChanged?.Invoke(this, new ValueChangedEventArgs<int>(old, value));
                }
            }
        }

        public event EventHandler<ValueChangedEventArgs<int>> ZIndexChanged;

        /// <summary>
        /// Right-click menu of the item last passed to UpdateMenuItems.
        /// </summary>
        public ObservableCollection<MenuItemViewModelBase> MenuItems { get; }

        /// <summary>
        /// Rebuilds the right-click menu for the clicked item: copy the selected items, or remove
        /// the clicked one.
        /// </summary>
        public void UpdateMenuItems(DesignerCompositionViewModel context)
        {
            MenuItems.Clear();
            if (context == null)
            {
                return;
            }

            MenuItems.Add(new MenuItemViewModel()
            {
                Description = "Atom.Designer.MenuItem.Copy",
                Command = new Command("CopyItem", OnCopyCommandExecuted),
                Icon = IconEnum.Copy,
                KeyGestureText = "Ctrl+C",
            });
            MenuItems.Add(new MenuItemViewModel()
            {
                Description = "Atom.Designer.MenuItem.Remove",
                Command = context.RemoveCommand,
                Icon = IconEnum.Delete,
                KeyGestureText = "Del"
            });
        }

        public DesignerCompositionViewModel AddAtom(IAtom atom)
        {
            return atom is IAtomBranchStart branchStart
                ? new BranchAtomThumbnailViewModel(branchStart)
                : new AtomThumbnailViewModel(atom);
        }

        /// <summary>
        /// A connector between atoms whose view models the designer holds: its ends are their
        /// output and input anchors (a branch node's is that of its sub atom), which follow them.
        /// </summary>
        public DesignerCompositionViewModel AddConnector(IConnector connector)
        {
            var atoms = Items.OfType<AtomThumbnailViewModel>().ToList();
            return new ConnectorViewModel(connector)
            {
                StartPoint = atoms.Where(a => a.Atom == connector.SourceAtom).Select(a => a.OutputAnchor)
                    .Concat(atoms.OfType<BranchAtomThumbnailViewModel>().SelectMany(b => b.SubAtoms).Where(s => s.Atom == connector.SourceAtom).Select(s => s.AtomOutputAnchor))
                    .First(),
                EndPoint = atoms.First(a => a.Atom == connector.TargetAtom).InputAnchor,
            };
        }

        public DesignerCompositionViewModel AddNote(INote note)
        {
            return new NoteViewModel(note);
        }

        protected override void OnClean()
        {
            _zalnovioService.StatusChanged -= ZalnovioService_OnStatusChanged;
            if (FlowPage != null)
            {
                FlowPage.AtomsChanged -= FlowPage_OnAtomsChanged;
                FlowPage.ConnectorsChanged -= FlowPage_OnConnectorsChanged;
                FlowPage.NotesChanged -= FlowPage_OnNotesChanged;
            }

            foreach (var item in Items.ToList())
            {
                item.Clean();
            }

            MenuItems.Clear();
            base.OnClean();
        }

        private void OnAddAtomCommandExecuted(object obj)
        {
            if (obj is ToolViewModel toolVm && FlowPage != null)
            {
                FlowPage.AddAtom(toolVm.Info, DropPosition.Y, DropPosition.X);
            }
        }

        private void OnCopyCommandExecuted(object obj)
        {
            var copyItems = ServiceManager.Instance.GetService<IDiagramDesignerService>().CopyItems;
            copyItems.Clear();
            copyItems.AddRange(Items.Where(i => i.IsSelected).Select(i => i.DiagramDesignItem));
        }

        private void ZalnovioService_OnStatusChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(DesignerEnabled));
        }

        private void FlowPage_OnAtomsChanged(object sender, CollectionChangedArgs<IAtom> e)
        {
            OnPageItemsChanged(e.RemovedItems, e.AddedItems, AddAtom);
        }

        private void FlowPage_OnConnectorsChanged(object sender, CollectionChangedArgs<IConnector> e)
        {
            OnPageItemsChanged(e.RemovedItems, e.AddedItems, AddConnector);
        }

        private void FlowPage_OnNotesChanged(object sender, CollectionChangedArgs<INote> e)
        {
            OnPageItemsChanged(e.RemovedItems, e.AddedItems, AddNote);
        }

        private void OnPageItemsChanged<T>(IList<T> removedItems, IList<T> addedItems, Func<T, DesignerCompositionViewModel> create)
            where T : IDiagramDesignItem
        {
            // A cleared page reports its items as removed with no added list, and the reverse.
            foreach (var removed in removedItems ?? new T[0])
            {
                var vm = Items.FirstOrDefault(i => ReferenceEquals(i.DiagramDesignItem, removed));
                if (vm != null)
                {
                    Remove(vm);
                    vm.Clean();
                }
            }

            if (addedItems?.Count > 0)
            {
                AddRange(addedItems.Select(create).ToList());
            }
        }
    }
}
