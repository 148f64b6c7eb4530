/*
 * Keeps a list of preview entries, one for each step output whose type the derived class accepts,
 * and keeps it in step with the flow pages, the designer's current step and the selection. Mount
 * hooks the pages' AtomsChanged events and the designer's current-step and reset events, and
 * Unmount, which OnClean calls, detaches them again. Added or removed steps add or drop entries,
 * and per-step DataItemChanged events add, drop, retype or rename them. A status change of the
 * selected step calls UpdatePreviewSource. Derived classes supply the type filter, the preview
 * refresh and the mount and reset hooks. A designer reset and the preview service's ZalnovioClosed
 * both clear the list through Reset.
 */
namespace DALMELIO.Presentation.ViewModels.Preview
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using DALMELIO.Core;
    using DALMELIO.Core.Collections;
    using DALMELIO.Core.CustomEventArgs;
    using DALMELIO.Infrastructure;
    using DALMELIO.Infrastructure.Commands;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Enums;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Services.Zalnovio;

    public abstract class PreviewViewModelBase : ViewModel, IPreviewViewModel
    {
        #region Fields

        protected object _lockObj = new();

        /// <summary>
        /// Fetched once in the constructor before Mount runs. Mount and Unmount both dereference it
        /// without a null check.
        /// </summary>
        private IDiagramDesignerService _diagramDesignerService;

        private ObservableCollection<PreviewData> _itemsSource = new();

        // 是否锁定
        private bool _isLocked;

        private PreviewData _selectedItem;

        private string _frequency;

        /// <summary>
        /// Counts the Done statuses seen since the last PreviewUpdateCallback, which copies the
        /// count into Frequency and sets it back to zero.
        /// </summary>
        private int _updateCount;

        /// <summary>
        /// The step last chosen through OnSelectedAtomChanged, whose DataItemChanged handler this
        /// class attaches and removes. Unmount and Reset set it back to null.
        /// </summary>
        private IAtom _currentAtom;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Commands are created first so bindings find them, and Mount runs before ZalnovioClosed is
        /// hooked; Mount needs the designer service fetched just above.
        /// </summary>
        public PreviewViewModelBase(PreviewType snapType)
        {
            this.InitCommands();

            this.PreviewType = snapType;
            this.Description = snapType.ToString();

            //handle particular service events
            this._diagramDesignerService = ServiceManager.Instance.GetService<IDiagramDesignerService>();

            this.Mount();

            var previewService = ServiceManager.Instance.GetService<IPreviewService>();
            if (previewService != null)
            {
                // Removing before adding keeps the handler from being attached twice to the same
                // service.
                previewService.ZalnovioClosed -= this.PreviewService_ZalnovioClosed;
                previewService.ZalnovioClosed += this.PreviewService_ZalnovioClosed;
            }
        }

        #endregion Constructors

        #region Properties

        // 锁定
        public ICommand LockCommand { get; set; }

        // 适应容器
        public ICommand FitContainerCommand { get; set; }

        // 复位大小
        public ICommand ResetSizeCommand { get; set; }

        // 适应全局
        public ICommand FitScreenCommand { get; set; }

        public PreviewType CurrentPreviewType { get; set; }

        // 是否锁定
        public bool IsLocked
        {
            get => this._isLocked;
            set
            {
                if (this._isLocked != value)
                {
                    this._isLocked = value;
                    this.RaisePropertyChanged(nameof(IsLocked));
                }
            }
        }

        // 快照类型资源
        public ObservableCollection<PreviewData> ItemsSource
        {
            get => this._itemsSource;
            set
            {
                if (this._itemsSource != value)
                {
                    this._itemsSource = value;
                    this.RaisePropertyChanged(nameof(ItemsSource));
                }
            }
        }

        public PreviewData SelectedItem
        {
            get => this._selectedItem;
            set
            {
                if (this._selectedItem != value)
                {
                    //移除
                    if (this._selectedItem != null)
                    {
                        // Only the selected entry's step is hooked to StatusChanged, so the
                        // outgoing one is detached before the field changes.
                        this._selectedItem.Atom.StatusChanged -= this.Atom_OnStatusChanged;
                    }

                    this._selectedItem = value;

                    var rtis = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                    if (rtis != null)
                    {
                        // The interop tool block is cleared on every change and set again only
                        // when the new entry's step is an IAtomToolBlock. Selecting null or
                        // another kind of step therefore leaves it null.
                        rtis.PreviewToolBlock = null;
                    }

                    if (this._selectedItem != null)
                    {
                        this._selectedItem.Atom.StatusChanged += this.Atom_OnStatusChanged;
                        if (this._selectedItem.Atom != null)
                        {
                            if (this._selectedItem.Atom is IAtomToolBlock block && rtis != null)
                            {
                                rtis.PreviewToolBlock = block;
                            }
                        }
                    }

                    this.RaisePropertyChanged(nameof(SelectedItem));
                    // Runs after the field and the interop service are updated, so
                    // UpdatePreviewSource in a derived class sees the new selection.
                    this.OnSelectedPreviewChanged();
                }
            }
        }

        public string Frequency
        {
            get => this._frequency;
            set
            {
                if (this._frequency != value)
                {
                    this._frequency = value;
                    this.RaisePropertyChanged(nameof(Frequency));
                }
            }
        }

        /// <summary>
        /// Fixed at construction. Description holds its ToString text.
        /// </summary>
        public PreviewType PreviewType { get; }

        #endregion Properties

        #region Protected Methods

        /// <summary>
        /// Each handler is removed before it is added, so a second Mount still leaves one
        /// subscription. Only the top-level child pages are hooked here; a group's inner page is
        /// hooked later, when CurrentPage_OnAtomsChanged sees the group added. DoMount runs last,
        /// after the base hooks.
        /// </summary>
        public void Mount()
        {
            ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.ChildPages.ForEach(
                p =>
                    {
                        p.AtomsChanged -= this.CurrentPage_OnAtomsChanged;
                        p.AtomsChanged += this.CurrentPage_OnAtomsChanged;
                    });

            this._diagramDesignerService.CurrentAtomChanged -= this.DiagramDesignerService_OnCurrentAtomChanged;
            this._diagramDesignerService.CurrentAtomChanged += this.DiagramDesignerService_OnCurrentAtomChanged;

            this._diagramDesignerService.ServiceReset -= this.DiagramDesignerService_ServiceReset;
            this._diagramDesignerService.ServiceReset += this.DiagramDesignerService_ServiceReset;
            this.DoMount();
        }

        // 解除与流程的关系
        public void Unmount()
        {
            // Detaches only the top-level pages' handlers; inner pages of groups that are still
            // present stay hooked.
            ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.ChildPages.ForEach(
                p => p.AtomsChanged -= this.CurrentPage_OnAtomsChanged);

            this._diagramDesignerService.CurrentAtomChanged -= this.DiagramDesignerService_OnCurrentAtomChanged;
            this._diagramDesignerService.ServiceReset -= this.DiagramDesignerService_ServiceReset;

            if (this._currentAtom != null)
            {
                // Only the current step's output handler is removed here. A dynamic-output step
                // hooked from CurrentPage_OnAtomsChanged keeps its handler unless it is also the
                // current step.
                this._currentAtom.DataItemChanged -= this.Atom_OnOutputItemChanged;
            }

            this._currentAtom = null;

            this.DoUnmount();
        }

        /// <summary>
        /// Removals are handled before additions, so a step that is removed and added back in the
        /// same event ends up with fresh entries.
        /// </summary>
        public virtual void CurrentPage_OnAtomsChanged(
            object sender,
            CollectionChangedArgs<IAtom> e)
        {
            if (e.RemovedItems != null)
            {
                foreach (IAtom removedAtom in e.RemovedItems)
                {
                    // 当移除的Atom是IAtomGroup时，需要先递归的内置流程中的子Atom
                    if (removedAtom is IAtomGroup atomGroup)
                    {
                        // When a group goes away, its inner page stops reporting to this class.
                        // Entries for any step inside that page are dropped, and both of their
                        // handlers are detached.
                        var childFlowPage = atomGroup.GetGroupFlowPage();
                        childFlowPage.AtomsChanged -= this.CurrentPage_OnAtomsChanged;
                        // Walking backwards keeps RemoveAt from shifting indexes that have not
                        // been visited yet.
                        for (var i = this.ItemsSource.Count - 1; i >= 0; i--)
                        {
                            if (childFlowPage.Atoms.Contains(this.ItemsSource[i].Atom))
                            {
                                this.ItemsSource[i].Atom.DataItemChanged -= this.Atom_OnOutputItemChanged;
                                this.ItemsSource[i].Atom.StatusChanged -= this.Atom_OnStatusChanged;
                                this.ItemsSource.RemoveAt(i);
                            }
                        }
                    }

                    // A step can own several entries, one for each matching output, so the loop
                    // keeps going after a match.
                    for (var i = this.ItemsSource.Count - 1; i >= 0; i--)
                    {
                        if (this.ItemsSource[i].Atom.Equals(removedAtom))
                        {
                            removedAtom.DataItemChanged -= this.Atom_OnOutputItemChanged;
                            removedAtom.StatusChanged -= this.Atom_OnStatusChanged;
                            this.ItemsSource.RemoveAt(i);
                        }
                    }
                }
            }

            if (e.AddedItems != null)
            {
                // 确保修改前已将所有的原数据移除，避免流程倒回重新添加产生的错误
                var targetSource = new ObservableCollection<PreviewData>();
                foreach (IAtom addedAtom in e.AddedItems)
                {
                    // 当添加的Atom是IAtomGroup时，需要递归内置流程中的所有Atom
                    if (addedAtom is IAtomGroup atomGroup)
                    {
                        var childFlowPage = atomGroup.GetGroupFlowPage();
                        childFlowPage.AtomsChanged -= this.CurrentPage_OnAtomsChanged;
                        // Hooking the group's inner page lets later additions and removals inside
                        // the group reach this handler as well. Steps already inside get entries,
                        // but unlike top-level steps they are not checked for being groups or for
                        // having dynamic outputs.
                        childFlowPage.AtomsChanged += this.CurrentPage_OnAtomsChanged;

                        foreach (var atom in childFlowPage.Atoms)
                        {
                            var childAtomSnaps = this.AddAtomSnaps(atom);
                            if (childAtomSnaps.Any())
                            {
                                targetSource.AddRange(childAtomSnaps);
                            }
                        }
                    }

                    //先移除后添加
                    if (addedAtom is IDynamicOutputAtom)
                    {
                        // A dynamic-output step is hooked for output changes at once, so outputs
                        // it gains or loses later update the list even while it is not selected.
                        // Other steps get this handler only while they are current through
                        // OnSelectedAtomChanged.
                        addedAtom.DataItemChanged -= this.Atom_OnOutputItemChanged;
                        addedAtom.DataItemChanged += this.Atom_OnOutputItemChanged;
                    }

                    // A step with no output of an accepted type contributes nothing and does not
                    // appear in the list.
                    var atomSnaps = this.AddAtomSnaps(addedAtom);
                    //若Atom有输出项，则展示到界面；否则不展示
                    if (atomSnaps.Any())
                    {
                        targetSource.AddRange(atomSnaps);
                    }
                }

                this.ItemsSource.AddRange(targetSource);
            }
        }

        protected virtual void Atom_OnOutputItemChanged(
            object sender,
            DataItemEventArgs e)
        {
            // Records the step whose entry was dropped, so that its StatusChanged handler can be
            // released at the end if no entry for it remains.
            IAtom removedAtom = null;

            var selectId = this.SelectedItem?.OutputId;

            if (e.ChangeMode == DataItemChangeMode.Added)
            {
                // An added output gets an entry only if its type passes the derived filter. The
                // entry is appended at the end of the list.
                if (e.NewValue is IDataItem outputItem && this.IsOutputItemMatch(outputItem.Type))
                {
                    this.ItemsSource.Add(new PreviewData(sender as IAtom, outputItem.Id, outputItem.Name));
                }
            }
            else if (e.ChangeMode == DataItemChangeMode.Removed)
            {
                var outputItem = e.OldValue as IDataItem;
                if (outputItem != null)
                {
                    // Entries are matched by output id alone, and only the first match is removed.
                    var tempItem = this.ItemsSource.FirstOrDefault(s => s.OutputId.Equals(outputItem.Id));
                    if (tempItem != null)
                    {
                        removedAtom = tempItem.Atom;
                        this.ItemsSource.Remove(tempItem);
                    }
                }
            }
            else if (e.ChangeMode == DataItemChangeMode.TypeChanged)
            {
                // A type change always drops the old entry. If the new type passes the filter, a
                // new entry is appended, with its name read from the step's current output list.
                // The entry therefore moves to the end of the list.
                var tempItem = this.ItemsSource.FirstOrDefault(s => s.OutputId.Equals(e.Source.Id));

                var typeValue = e.NewValue as Type;

                if (tempItem != null)
                {
                    removedAtom = tempItem.Atom;
                    this.ItemsSource.Remove(tempItem);
                }

                if (this.IsOutputItemMatch(typeValue))
                {
                    var atom = sender as IAtom;
                    var outputName = atom.OutputItems.Items
                        .FirstOrDefault(i => i.Id.Equals(e.Source.Id)).Name;
                    this.ItemsSource.Add(new PreviewData(atom, e.Source.Id, outputName));
                }
            }
            else if (e.ChangeMode == DataItemChangeMode.Renamed)
            {
                var tempItem = this.ItemsSource.FirstOrDefault(s => s.OutputId.Equals(e.Source.Id));
                if (tempItem != null)
                {
                    // The OutputName setter also raises DisplayName, so the bound label follows
                    // the rename. A null new value gives a null name.
                    tempItem.OutputName = e.NewValue?.ToString();
                }
            }

            //移除消息时，若移除的atom不在有满足条件的输出项
            if (removedAtom != null &&
                !this.ItemsSource.Any(s => s.Atom.Equals(removedAtom)))
            {
                // StatusChanged is detached only when no entry for that step remains. A step that
                // still has another matching output keeps driving refreshes.
                removedAtom.StatusChanged -= this.Atom_OnStatusChanged;
            }
        }

        protected virtual void OnSelectedPreviewChanged()
        {
            this.UpdatePreviewSource();
        }

        /// <summary>
        /// The preview refreshes only when the selected entry's step reaches Done or Error. Each
        /// Done reported by the sender is also counted toward Frequency.
        /// </summary>
        protected virtual void Atom_OnStatusChanged(object sender, EventArgs e)
        {
            if (this.SelectedItem.Atom.Status == AtomStatus.Done ||
                this.SelectedItem.Atom.Status == AtomStatus.Error)
            {
                this.UpdatePreviewSource();
            }

            if (sender is IAtom atom && atom.Status == AtomStatus.Done)
            {
                this._updateCount++;
            }
        }

        /// <summary>
        /// Decides which output types get entries; AddAtomSnaps, IsAtomMatch and the output-change
        /// handler all call it. In the TypeChanged case it receives the new value cast to Type,
        /// which is null when that value is not a Type.
        /// </summary>
        public abstract bool IsOutputItemMatch(Type type);

        /// <summary>
        /// Called whenever the selection changes, including to null, and when the selected step
        /// finishes with Done or Error.
        /// </summary>
        public abstract void UpdatePreviewSource();

        /// <summary>
        /// Only one step at a time gets its output-change handler from here; the previous one is
        /// detached first, except a step with dynamic outputs, which keeps the handler hooked when
        /// it was added. A null step leaves the old one stored but unhooked.
        /// </summary>
        public void OnSelectedAtomChanged(IAtom newAtom)
        {
            if (this._currentAtom != null && !(this._currentAtom is IDynamicOutputAtom))
            {
                this._currentAtom.DataItemChanged -= this.Atom_OnOutputItemChanged;
            }

            if (newAtom != null)
            {
                newAtom.DataItemChanged -= this.Atom_OnOutputItemChanged;
                newAtom.DataItemChanged += this.Atom_OnOutputItemChanged;

                this._currentAtom = newAtom;
            }

            // Picks the step's first entry, that is, its first matching output in list order. When
            // no entry belongs to the step, the current selection stays as it is.
            var tempItems = this.ItemsSource.Where(s => s.Atom.Equals(newAtom));
            if (tempItems.Any())
            {
                this.SelectedItem = tempItems.FirstOrDefault();
            }
        }

        #endregion Protected Methods

        #region Private Methods

        private void DiagramDesignerService_OnCurrentAtomChanged(
            object sender,
            NotifyEventArgs<IAtom> e)
        {
            // Designer selection changes are ignored while IsLocked is set, so the preview stays
            // on its step. Events without a step are dropped as well.
            if (e != null && e.Instance != null && !this.IsLocked)
            {
                this.OnSelectedAtomChanged(e.Instance);
            }
        }

        private void DiagramDesignerService_ServiceReset(object sender, EventArgs e)
        {
            this.Reset();
        }

        private void PreviewUpdateCallback(object obj)
        {
            //用于统计频率的方法
            this.Frequency = $"{this._updateCount}".PadLeft(4, '0');
            this._updateCount = 0;
        }

        /// <summary>
        /// Runs at the end of every Mount, including the one made from this base constructor. An
        /// override therefore runs before the derived constructor body has set its fields.
        /// </summary>
        protected virtual void DoMount()
        {
        }

        // 解除内部消息传递机制
        protected virtual void DoUnmount()
        {
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            var previewService = ServiceManager.Instance.GetService<IPreviewService>();
            if (previewService != null)
            {
                previewService.ZalnovioClosed -= this.PreviewService_ZalnovioClosed;
            }

            // Unmount runs after ZalnovioClosed is detached so no reset can arrive while the panel is
            // being torn down.
            this.Unmount();
        }

        #region Base Command

        // 锁定命令
        private void OnLock(object obj)
        {
            // While this is true, designer selection changes no longer move the preview to another
            // step.
            this.IsLocked = !this.IsLocked;
        }

        // 适应容器命令
        protected virtual void OnFitContainer(object obj)
        {
        }

        // 适应全局命令
        protected virtual void OnFitScreen(object obj)
        {
        }

        // 设置大小命令
        protected virtual void OnResetSize(object obj)
        {
        }

        // 初始化窗体控制命令
        private void InitCommands()
        {
            this.LockCommand = new Command("Lock", this.OnLock, null, null);
            this.FitContainerCommand = new Command("FitContainer", this.OnFitContainer, null, null);
            this.FitScreenCommand = new Command("FitScreen", this.OnFitScreen, null, null);
            this.ResetSizeCommand = new Command("ResetSize", this.OnResetSize, null, null);
        }

        #endregion Base Command

        /// <summary>
        /// 添加Atom的输出项到Items属性中，方便绑定
        /// </summary>
        /// <param name="atom">Atom对象</param>
        protected virtual ObservableCollection<PreviewData> AddAtomSnaps(IAtom atom)
        {
            // Builds one entry per accepted output, in the step's output order, without touching
            // ItemsSource; the callers decide where the entries go. A step with no accepted
            // outputs yields an empty collection.
            var result = new ObservableCollection<PreviewData>();

            foreach (var item in atom.OutputItems.Items)
            {
                if (this.IsOutputItemMatch(item.Type))
                {
                    result.Add(new PreviewData(atom, item.Id, item.Name));
                }
            }

            return result;
        }

        // 刷新视图
        private void Reset()
        {
            // The list is replaced before the selection is cleared. Setting SelectedItem to null
            // then detaches the old step's StatusChanged handler, clears the interop tool block
            // and calls UpdatePreviewSource with no selection.
            this.ItemsSource = new ObservableCollection<PreviewData>();
            this.SelectedItem = null;

            if (this._currentAtom != null)
            {
                // Unlike OnSelectedAtomChanged, this also detaches the handler of a dynamic-output
                // step.
                this._currentAtom.DataItemChanged -= this.Atom_OnOutputItemChanged;
            }

            this._currentAtom = null;

            this.OnReset();
        }

        /// <summary>
        /// Called last, after the list, the selection and the current step have all been cleared.
        /// </summary>
        protected abstract void OnReset();

        // VPS关闭时清除图像显示
        private void PreviewService_ZalnovioClosed(object sender, EventArgs e)
        {
            // Errors during the reset are discarded, so closing the ZALNOVIO never throws out of this
            // handler.
            try
            {
                this.Reset();
            }
            catch
            {
            }
        }

        public virtual bool IsAtomMatch(IAtom atom)
        {
            // True when at least one of the step's outputs passes the type filter. A step with no
            // outputs gives false.
            return atom.OutputItems.Items.Any(i => this.IsOutputItemMatch(i.Type));
        }

        #endregion Private Methods
    }
}
