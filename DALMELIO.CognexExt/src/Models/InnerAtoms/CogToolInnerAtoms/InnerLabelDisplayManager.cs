/*
 * Keeps the ordered list of label display items for an inner atom and mirrors atom additions,
 * deletions and moves in the inspect step. It saves the list to XML and reloads it, and reports
 * adds, removals and selections through ItemsChanged. Subclasses seed default labels in
 * Initialize, while the base class hands out ids from a counter and stacks each new label one row
 * below the lowest. The constructor subscribes to the inspect step and Dispose unsubscribes and
 * disposes every item. Reordering changes only list order and raises no event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    public enum LabelDisplayItemChangeMode
    {
        Add,
        Remove,
        Selected
    }

    /// <summary>
    /// For Add and Selected, OldValue is null and NewValue is the item; for Remove, OldValue is the
    /// removed item and NewValue is null.
    /// </summary>
    public class LabelDisplayChangedEventArgs : ValueChangedEventArgs<InnerLabelDisplayItem>
    {
        public LabelDisplayChangedEventArgs(InnerLabelDisplayItem oldValue, InnerLabelDisplayItem newValue, LabelDisplayItemChangeMode mode) : base(oldValue, newValue)
        {
            Mode = mode;
        }

        public LabelDisplayItemChangeMode Mode { get; }
    }

    public abstract class InnerLabelDisplayManager : ISerialize, IDisposable
    {
        public const string SegLabelDisplayManager = "LabelDisplayManager";
        private const string SegItems = "Items";

        protected IInnerAtomStep _inspectStep;
        protected IInnerAtomStep _resultStep;

        public IAtom ParentAtom { get; set; }
        public List<InnerLabelDisplayItem> Items { get; set; } = new List<InnerLabelDisplayItem>();

        /// <summary>
        /// Vertical gap added below the lowest label when placing a new one.
        /// </summary>
        private double _rowSpace = 35.0;
        /// <summary>
        /// Next id to hand out; starts at 1 and is pushed past every id loaded by Deserialize.
        /// </summary>
        private int _labelItemIdIndex = 1;

        public event EventHandler<LabelDisplayChangedEventArgs> ItemsChanged;

        public InnerLabelDisplayManager(IInnerAtomStep inspectStep, IInnerAtomStep resultStep)
        {
            _inspectStep = inspectStep;
            _resultStep = resultStep;
            // The step keeps a reference to this manager until Dispose removes the handler;
            // _inspectStep must be non-null.
            _inspectStep.StepInnerAtomChanged += _inspectStep_StepInnerAtomChanged;
        }

        public abstract void Initialize(IAtom parentAtom);

        /// <summary>
        /// The sender is the affected atom, not the step; senders that are not InnerAtomGlueBase
        /// are ignored, and labels are matched to atoms by SourceId equal to the atom Id.
        /// </summary>
        private void _inspectStep_StepInnerAtomChanged(object sender, StepInnerAtomChangeMode e)
        {
            switch (e)
            {
                case StepInnerAtomChangeMode.Add:
                    InnerAtomGlueBase addAtom = sender as InnerAtomGlueBase;
                    if (addAtom == null) return;
                    InnerLabelDisplayItem addItem = new InnerLabelDisplayItem(ParentAtom, _inspectStep, _resultStep);
                    addItem.Title = addAtom.DisplayName;
                    addItem.Mode = LabelDisplayMode.Inspect;
                    addItem.SourceId = addAtom.Id;
                    addItem.Selected += Item_Selected;
                    // The label joins the list before GetNextY, so the list is never empty there
                    // and the maximum includes this label's own initial Y; no id is drawn from the
                    // counter for atom-sourced labels.
                    Items.Add(addItem);
                    addItem.Y = this.GetNextY();
                    addItem.UpdateCogInteractiveGraphic();
                    if (ItemsChanged != null)
                    {
                        ItemsChanged(this, new LabelDisplayChangedEventArgs(null, addItem, LabelDisplayItemChangeMode.Add));
                    }
                    break;
                // The removed label is disposed here, as in RemoveItem, so its graphic is released.
                case StepInnerAtomChangeMode.Delete:
                    InnerAtomGlueBase deleteAtom = sender as InnerAtomGlueBase;
                    if (deleteAtom == null) return;
                    // Only the first label with this SourceId is removed.
                    InnerLabelDisplayItem deleteItem = Items.FirstOrDefault(x => x.SourceId == deleteAtom.Id);
                    if (deleteItem == null) return;
                    deleteItem.Selected -= Item_Selected;
                    Items.Remove(deleteItem);
                    deleteItem.Dispose();
                    if (ItemsChanged != null)
                    {
                        ItemsChanged(this, new LabelDisplayChangedEventArgs(deleteItem, null, LabelDisplayItemChangeMode.Remove));
                    }
                    break;
                // Only the list order changes: Y values stay as they are, no event is raised, and
                // the first label cannot move up.
                case StepInnerAtomChangeMode.MoveUp:
                    InnerAtomGlueBase foreAtom = sender as InnerAtomGlueBase;
                    if (foreAtom == null) return;
                    InnerLabelDisplayItem foreItem = Items.FirstOrDefault(x => x.SourceId == foreAtom.Id);
                    if (foreItem == null) return;
                    int forewardIndex = Items.IndexOf(foreItem);
                    if (forewardIndex > 0)
                    {
                        Items.Remove(foreItem);
                        Items.Insert(forewardIndex - 1, foreItem);
                    }
                    break;
                case StepInnerAtomChangeMode.MoveDown:
                    InnerAtomGlueBase backAtom = sender as InnerAtomGlueBase;
                    if (backAtom == null) return;
                    InnerLabelDisplayItem backItem = Items.FirstOrDefault(x => x.SourceId == backAtom.Id);
                    if (backItem == null) return;
                    int backwardIndex = Items.IndexOf(backItem);
                    // The last label cannot move down.
                    if (backwardIndex < Items.Count - 1)
                    {
                        Items.Remove(backItem);
                        Items.Insert(backwardIndex + 1, backItem);
                    }
                    break;
            }
        }

        /// <summary>
        /// Expects an Items child element and a ParentAtom already set, since each loaded label is
        /// built with it; one Add event is raised per loaded label.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            Items.Clear();
            foreach (XElement itemNode in ele.Element(SegItems).Elements())
            {
                InnerLabelDisplayItem item = new InnerLabelDisplayItem(ParentAtom, _inspectStep, _resultStep);
                item.Deserialize(itemNode);
                item.Selected += Item_Selected;
                Items.Add(item);
                // Keeps later AddItem ids above every loaded id.
                UpdateLabelItemIdIndex(item.Id);
                if (ItemsChanged != null)
                {
                    ItemsChanged(this, new LabelDisplayChangedEventArgs(null, item, LabelDisplayItemChangeMode.Add));
                }
            }
        }

        /// <summary>
        /// Produces LabelDisplayManager containing Items, the shape Deserialize reads back from the
        /// element it is given.
        /// </summary>
        public XElement Serialize()
        {
            XElement ele = new XElement(SegLabelDisplayManager);
            XElement items = new XElement(SegItems);
            ele.Add(items);
            foreach (InnerLabelDisplayItem item in Items)
            {
                items.Add(item.Serialize());
            }
            return ele;
        }

        /// <summary>
        /// The Y is taken before the item joins the list, so it lands one row below the lowest
        /// label; on an empty list the item keeps its default Y.
        /// </summary>
        public InnerLabelDisplayItem AddItem()
        {
            InnerLabelDisplayItem item = new InnerLabelDisplayItem(ParentAtom, _inspectStep, _resultStep);
            item.Y = Items.Count > 0 ? this.GetNextY() : item.Y;
            item.Id = GetNextLabelItemIdIndex();
            // Picks the lowest unused LabelN title.
            item.Title = GetNewLabelTitle();
            item.Selected += Item_Selected;
            item.UpdateCogInteractiveGraphic();
            Items.Add(item);
            if (ItemsChanged != null)
            {
                ItemsChanged(this, new LabelDisplayChangedEventArgs(null, item, LabelDisplayItemChangeMode.Add));
            }
            return item;
        }

        /// <summary>
        /// Items not in the list are ignored; the Remove event carries the item after it has been
        /// disposed.
        /// </summary>
        public void RemoveItem(InnerLabelDisplayItem item)
        {
            if (Items.Contains(item))
            {
                item.Selected -= Item_Selected;
                Items.Remove(item);
                item.Dispose();
                if (ItemsChanged != null)
                {
                    ItemsChanged(this, new LabelDisplayChangedEventArgs(item, null, LabelDisplayItemChangeMode.Remove));
                }
            }
        }

        /// <summary>
        /// Index 0 stays put, and so does an item not in the list (index -1).
        /// </summary>
        public void Foreward(InnerLabelDisplayItem item)
        {
            int index = Items.IndexOf(item);
            if (index > 0)
            {
                Items.Remove(item);
                Items.Insert(index - 1, item);
            }
        }

        /// <summary>
        /// The last item stays put.
        /// </summary>
        public void Backward(InnerLabelDisplayItem item)
        {
            int index = Items.IndexOf(item);
            if (index < Items.Count - 1)
            {
                Items.Remove(item);
                Items.Insert(index + 1, item);
            }
        }

        /// <summary>
        /// True when every Custom-mode label has a non-blank CustomValue or has its Content
        /// referenced by the parent atom's setting; with no Custom labels it is true.
        /// </summary>
        public bool Validate()
        {
            return Items.Where(x => x.Mode == LabelDisplayMode.Custom).All(x => !string.IsNullOrWhiteSpace(x.Content.CustomValue) || ParentAtom.Setting.ContainsReference(x.Content));
        }


        #region IDispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Items stay in the list after being disposed; only the handlers are detached.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            foreach (InnerLabelDisplayItem item in Items)
            {
                item.Selected -= Item_Selected;
                item.Dispose();
            }
            _inspectStep.StepInnerAtomChanged -= _inspectStep_StepInnerAtomChanged;
        }



        #endregion

        /// <summary>
        /// Throws InvalidOperationException on an empty list; with labels at 20 and 55 it returns
        /// 90.
        /// </summary>
        protected double GetNextY()
        {
            return Items.Max(x => x.Y) + _rowSpace;
        }

        /// <summary>
        /// Keeps the counter strictly above any id seen: loading ids 3 then 1 leaves it at 4.
        /// </summary>
        private void UpdateLabelItemIdIndex(int newId)
        {
            if (_labelItemIdIndex <= newId)
            {
                _labelItemIdIndex = newId + 1;
            }
        }

        /// <summary>
        /// Returns the current value and then increments it, so after a load whose largest id is 5,
        /// the next new label gets 6.
        /// </summary>
        protected int GetNextLabelItemIdIndex()
        {
            return _labelItemIdIndex++;
        }

        /// <summary>
        /// Returns the first free number, so with Label1 and Label3 present it returns Label2.
        /// </summary>
        private string GetNewLabelTitle()
        {
            int index = 1;
            while (Items.Any(x => x.Title == $"Label{index}"))
            {
                index++;
            }
            return $"Label{index}";
        }

        /// <summary>
        /// Relays a label's own Selected event as a Selected change with that label as NewValue.
        /// </summary>
        protected void Item_Selected(object sender, EventArgs e)
        {
            if (ItemsChanged != null)
            {
                ItemsChanged(this, new LabelDisplayChangedEventArgs(null, sender as InnerLabelDisplayItem, LabelDisplayItemChangeMode.Selected));
            }
        }
    }
}
