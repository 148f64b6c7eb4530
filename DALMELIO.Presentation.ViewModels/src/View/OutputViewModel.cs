/*
 * Output panel: it lists the common result items and output items of the atom selected in the
 * diagram designer and keeps the list in step with events. A change of current atom rebuilds the
 * rows. Status, data item and rename events of that atom update rows in place, and monitor changes
 * set IsMonitored flags. Page AtomsChanged events remove the atom from the panel when it, or the
 * group page holding it, is removed. RegisterEvents and UnregisterEvents must be called in pairs;
 * OnClean calls UnregisterEvents.
 */
using System;
using System.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.View
{
    public class OutputViewModel : ViewExplorerViewModelBase<OutputItemViewModel>
    {
        protected IDiagramDesignerService _diagramDesignerService;
        protected IMonitorService _monitorService;

        /// <summary>
        /// The atom whose items are shown, or null when nothing is shown. Every handler checks or
        /// replaces it.
        /// </summary>
        protected IAtom _currentAtom = null;
        /// <summary>
        /// Static, so one lock is shared by every OutputViewModel instance; it keeps a rebuild of
        /// the rows and a value update from running at the same time.
        /// </summary>
        static object lockObj = new object();

        public OutputViewModel(string name) : base(name)
        {
            this._diagramDesignerService = Core.ServiceManager.Instance.GetService<IDiagramDesignerService>();
            this._monitorService = Core.ServiceManager.Instance.GetService<IMonitorService>();

            this.RegisterEvents();
        }

        /// <summary>
        /// An empty FilterCondition accepts every object. Otherwise the match ignores case on
        /// SourceName, PropertyName or TypeName, so the filter "int" matches TypeName "Int32".
        /// Objects that are not OutputItemViewModel are rejected.
        /// </summary>
        public override bool IsMatchCondition(object obj)
        {
            if (string.IsNullOrEmpty(this.FilterCondition))
                return true;

            var item = obj as OutputItemViewModel;

            if (item != null)
            {
                string condition = this.FilterCondition.ToUpper();
                return item.SourceName.ToUpper().Contains(condition) ||
                       item.PropertyName.ToUpper().Contains(condition) ||
                       (item.TypeName?.ToUpper().Contains(condition) ?? false);
            }

            return false;
        }

        #region Override

        /// <summary>
        /// Each subscription removes the handler before adding it, so calling this more than once
        /// never doubles a handler. It also runs from the constructor, while _currentAtom is still
        /// null, so the atom events are first wired when an atom is selected.
        /// </summary>
        public virtual void RegisterEvents()
        {
            // Only the top-level child pages are subscribed here; pages inside groups are added by
            // OnCurrentPageAtomsChanged.
            Core.ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.ChildPages.ForEach(p =>
            {
                p.AtomsChanged -= new CollectionChangedEventHandler<IAtom>(OnCurrentPageAtomsChanged);
                p.AtomsChanged += new CollectionChangedEventHandler<IAtom>(OnCurrentPageAtomsChanged);
            });
            this._diagramDesignerService.CurrentAtomChanged -= new NotifyEventHandler<IAtom>(OnCurrentAtomChanged);
            this._diagramDesignerService.CurrentAtomChanged += new NotifyEventHandler<IAtom>(OnCurrentAtomChanged);

            this._monitorService.MonitoredItemChanged -= new CollectionChangedEventHandler<IMonitorItem>(OnMonitoredItemChanged);
            this._monitorService.MonitoredItemChanged += new CollectionChangedEventHandler<IMonitorItem>(OnMonitoredItemChanged);

            this.AtomRegisterEvents();
        }

        protected override void OnClean()
        {
            base.OnClean();

            this.UnregisterEvents();
        }

        /// <summary>
        /// Unsubscribes the top-level pages, the designer and the monitor service, and then the
        /// current atom. Group pages subscribed later in OnCurrentPageAtomsChanged are not listed
        /// here.
        /// </summary>
        public virtual void UnregisterEvents()
        {
            this._diagramDesignerService.CurrentAtomChanged -= new NotifyEventHandler<IAtom>(OnCurrentAtomChanged);
            Core.ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.ChildPages.ForEach(p =>
            {
                p.AtomsChanged -= new CollectionChangedEventHandler<IAtom>(OnCurrentPageAtomsChanged);
            });

            this._monitorService.MonitoredItemChanged -= new CollectionChangedEventHandler<IMonitorItem>(OnMonitoredItemChanged);

            this.AtomUnregisterEvents();

        }

        /// <summary>
        /// Does nothing when no atom is current.
        /// </summary>
        protected void AtomUnregisterEvents()
        {
            if (this._currentAtom != null)
            {
                this._currentAtom.StatusChanged -= new EventHandler(this.OnAtomStatusChanged);
                this._currentAtom.DataItemChanged -= new EventHandler<DataItemEventArgs>(this.OnAtomOutputItemChanged);
                this._currentAtom.DisplayNameChanged -= new EventHandler<ValueChangedEventArgs<string>>(this.OnAtomRenamed);

            }
        }

        /// <summary>
        /// Removing before adding keeps exactly one subscription per event, even if this runs twice
        /// for the same atom.
        /// </summary>
        protected void AtomRegisterEvents()
        {
            if (this._currentAtom != null)
            {
                this._currentAtom.StatusChanged -= new EventHandler(this.OnAtomStatusChanged);
                this._currentAtom.StatusChanged += new EventHandler(this.OnAtomStatusChanged);
                this._currentAtom.DataItemChanged -= new EventHandler<DataItemEventArgs>(this.OnAtomOutputItemChanged);
                this._currentAtom.DataItemChanged += new EventHandler<DataItemEventArgs>(this.OnAtomOutputItemChanged);
                this._currentAtom.DisplayNameChanged -= new EventHandler<ValueChangedEventArgs<string>>(this.OnAtomRenamed);
                this._currentAtom.DisplayNameChanged += new EventHandler<ValueChangedEventArgs<string>>(this.OnAtomRenamed);
            }
        }

        /// <summary>
        /// Handles atoms added to or removed from a page; groups carry their own page, which is
        /// tracked so that atoms nested inside groups are watched too.
        /// </summary>
        protected void OnCurrentPageAtomsChanged(object sender, CollectionChangedArgs<IAtom> e)
        {

            if (e.AddedItems != null)
            {
                foreach (var item in e.AddedItems)
                {
                    // For an added group, its inner page is subscribed to this same handler, so
                    // removals inside the group also reach the panel.
                    if (item is IAtomGroup group)
                    {
                        var vpb = group.GetGroupFlowPage();
                        vpb.AtomsChanged -= new CollectionChangedEventHandler<IAtom>(this.OnCurrentPageAtomsChanged);
                        vpb.AtomsChanged += new CollectionChangedEventHandler<IAtom>(this.OnCurrentPageAtomsChanged);
                    }
                }
            }

            if (e.RemovedItems != null)
            {
                foreach (var item in e.RemovedItems)
                {
                    IFlowPage vpb = null;
                    // For a removed group, its inner page is unsubscribed and kept in vpb for the
                    // check below.
                    if (item is IAtomGroup group)
                    {
                        vpb = group.GetGroupFlowPage();
                        vpb.AtomsChanged -= new CollectionChangedEventHandler<IAtom>(this.OnCurrentPageAtomsChanged);
                    }


                    if (this._currentAtom != null)
                    {
                        // && binds before ||, so this reads (vpb != null &&
                        // vpb.Atoms.Contains(current)) || item.Id == current.Id. The shown atom is
                        // dropped either when it sits in a removed group's page or when it is the
                        // removed atom itself.
                        if (vpb != null && vpb.Atoms.Contains(this._currentAtom) ||
                            item.Id == this._currentAtom.Id)
                        {
                            // The atom's events are unsubscribed before the reference is cleared,
                            // because AtomUnregisterEvents needs the reference; then the rows are
                            // cleared.
                            this.AtomUnregisterEvents();
                            this._currentAtom = null;
                            this.Clear();

                        }
                    }

                }
            }

        }

        /// <summary>
        /// Rows are matched by Id. Removals are applied before additions, so an Id that is both
        /// removed and added in one event ends up monitored.
        /// </summary>
        protected void OnMonitoredItemChanged(object sender, CollectionChangedArgs<IMonitorItem> e)
        {
            if (e.RemovedItems != null)
            {
                foreach (var item in e.RemovedItems)
                {
                    var ovm = this.Items.FirstOrDefault(i => i.Id == item.Id);
                    if (ovm != null)
                        ovm.IsMonitored = false;
                }
            }
            if (e.AddedItems != null)
            {
                foreach (var item in e.AddedItems)
                {
                    var ovm = this.Items.FirstOrDefault(i => i.Id == item.Id);
                    if (ovm != null)
                        ovm.IsMonitored = true;
                }
            }

        }

        /// <summary>
        /// A null event or a null instance is ignored, so the current atom stays as it is.
        /// </summary>
        protected void OnCurrentAtomChanged(object sender, NotifyEventArgs<IAtom> e)
        {
            if (e != null && e.Instance != null)
            {
                if (this._currentAtom != null)
                {
                    // The old atom's events are unsubscribed before the reference is replaced;
                    // otherwise they would keep updating the rows of the new atom.
                    this.AtomUnregisterEvents();
                }

                this._currentAtom = e.Instance;
                // Rows are rebuilt from the new atom first, because UpdateItemValues only fills
                // rows that already exist.
                this.ResetItems();
                // Values are filled at once only for a finished atom; any other status waits for a
                // status change.
                if (e.Instance.Status == AtomStatus.Done)
                {
                    this.UpdateItemValues();
                }

                this.AtomRegisterEvents();
            }
        }

        /// <summary>
        /// Runs under the shared lock, so a value update cannot interleave with a rebuild of the
        /// rows in ResetItems.
        /// </summary>
        private void OnAtomStatusChanged(object sender, EventArgs e)
        {
            lock (lockObj)
            {
                this.UpdateItemValues();
            }
        }

        /// <summary>
        /// Keeps the rows in step with the current atom's data items. Rows are found by matching
        /// the event's Source Id to the row Id.
        /// </summary>
        private void OnAtomOutputItemChanged(object sender, DataItemEventArgs e)
        {
            if (e.ChangeMode == DataItemChangeMode.Added)
            {
                // A row is added only if NewValue is an IDataItem; any other payload is ignored.
                if (e.NewValue is IDataItem newDataItem)
                {
                    this.Add(this.CreateOutputItemViewModel(newDataItem));
                }

            }

            else if (e.ChangeMode == DataItemChangeMode.Removed)
            {
                this.Remove(this.Items.FirstOrDefault(item => e.Source.Id.Equals(item.Id)));
            }
            else if (e.ChangeMode == DataItemChangeMode.ValueChanged)
            {
                // For ValueChanged, NewValue is read as the item's Type; if it is not a Type, the
                // row's Type becomes null and TypeName shows an empty string.
                var imodel = this.Items.FirstOrDefault(it => e.Source.Id.Equals(it.Id));
                if (imodel != null)
                    imodel.Type = e.NewValue as Type;
            }
            else if (e.ChangeMode == DataItemChangeMode.Renamed)
            {
                var item = this.Items.FirstOrDefault(it => e.Source.Id.Equals(it.Id));
                if (item != null)
                {
                    // The row's property name becomes the new name's string, or null when NewValue
                    // is null.
                    item.PropertyName = e.NewValue?.ToString();
                }
            }
        }

        /// <summary>
        /// Every row shows the atom's name as SourceName, so renaming the current atom renames
        /// every row.
        /// </summary>
        private void OnAtomRenamed(object sender, ValueChangedEventArgs<string> e)
        {
            if (this._currentAtom != null)
            {
                // The Id check ignores rename events from an atom that is no longer current.
                if (sender is IAtom atom && atom.Id.Equals(this._currentAtom.Id))
                {
                    foreach (var item in this.Items)
                    {
                        item.SourceName = e.NewValue?.ToString();
                    }

                }

            }
        }

        /// <summary>
        /// Copies current values into the existing rows, matched by Id, without adding or removing
        /// rows. It runs only for the statuses Done, Pending and None; for any other status the
        /// values stay as they were.
        /// </summary>
        private void UpdateItemValues()
        {
            if (this._currentAtom != null)
            {
                // The current atom is cast to IRunAtom, so it must implement that interface.
                var runAtom = (IRunAtom)this._currentAtom;
                if (runAtom.Status == AtomStatus.Done ||
                    runAtom.Status == AtomStatus.Pending ||
                    runAtom.Status == AtomStatus.None)
                {
                    foreach (var it in runAtom.CommonResultItems.Items)
                    {
                        var comItem = this.Items.FirstOrDefault(i => i.Id.Equals(it.Id));
                        if (comItem != null)
                            comItem.Value = it.Value;
                    }


                    foreach (var it in runAtom.OutputItems.Items)
                    {
                        var outputItem = this.Items.FirstOrDefault(i => i.Id.Equals(it.Id));
                        if (outputItem != null)
                            outputItem.Value = it.Value;
                    }
                }

            }
        }

        /// <summary>
        /// Clears the list, then adds the common result items followed by the output items in one
        /// AddRange, under the shared lock. With 2 common and 3 output items the panel shows 5 rows
        /// in that order; with no current atom it is just cleared.
        /// </summary>
        private void ResetItems()
        {
            lock (lockObj)
            {
                this.Clear();

                var items = new System.Collections.Generic.List<OutputItemViewModel>();
                if (this._currentAtom != null)
                {
                    foreach (var it in this._currentAtom.CommonResultItems.Items)
                    {
                        items.Add(this.CreateOutputItemViewModel(it));
                    }


                    foreach (var it in this._currentAtom.OutputItems.Items)
                    {
                        items.Add(this.CreateOutputItemViewModel(it));
                    }
                }

                this.AddRange(items);
            }
        }

        /// <summary>
        /// SourceName comes from the current atom rather than from the data item, so _currentAtom
        /// must not be null here; IsMonitored is taken from the monitor service by Id.
        /// </summary>
        private OutputItemViewModel CreateOutputItemViewModel(IDataItem it)
        {
            return new OutputItemViewModel(_currentAtom)
            {
                Id = it.Id,
                SourceName = this._currentAtom.DisplayName,
                PropertyName = it.DisplayName,
                Type = it.Type,
                IsMonitored = this._monitorService.Contains(it.Id),
                Value = it.Value
            };
        }

        #endregion Override
    }
}
