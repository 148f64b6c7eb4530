/*
 * Tracks one process-wide set of selected ISelectable objects through the Instance singleton. It
 * keeps each object's IsSelected flag in step with membership and raises SelectionChanged when an
 * item is added or removed. Clear resets flags and empties the set without raising the event, so
 * SetCurrentSelection raises a single event for the new item.
 */
using System.Collections.Generic;
using DALMELIO.Core.Collections;
using System;

namespace DALMELIO.Infrastructure.ViewModels
{
    public class SelectionHelp
    {
        public static SelectionHelp Instance
        {
            get{return _selectionHelp; }
        }
        private static readonly SelectionHelp _selectionHelp = new SelectionHelp();

        private IList<ISelectable> _currentSelection = new List<ISelectable>();

        public void Add(ISelectable selectable)
        {
            // The flag is set even when the item is already in the selection; the event fires only
            // for a real addition.
            selectable.IsSelected = true;
            if (!_currentSelection.Contains(selectable))
            {
                _currentSelection.Add(selectable);
                if (SelectionChanged != null)
                {
                    // Handlers receive the internal list itself, the same instance that
                    // CurrentSelection returns.
                    SelectionChanged(this,_currentSelection);
                }
            }
        }

        public void SetCurrentSelection(ISelectable selectable)
        {
            // Clear raises no event, so listeners get one SelectionChanged call, with a list
            // holding only the new item.
            Clear();
            Add(selectable);
        }

        public void Remove(ISelectable selectable)
        {
            selectable.IsSelected = false;
            if (_currentSelection.Contains(selectable))
            {
                _currentSelection.Remove(selectable);
                if (SelectionChanged != null)
                {
                    SelectionChanged(this,_currentSelection);
                }
            }
        }

        public void Clear()
        {
            // Each item is deselected before the list is emptied, so no item stays flagged after
            // it leaves the selection.
            _currentSelection.Foreach(p=>p.IsSelected = false);
            _currentSelection.Clear();
        }

        public IList<ISelectable> CurrentSelection
        {
            get{ return _currentSelection; }
        }

        public event EventHandler<IList<ISelectable>> SelectionChanged;
    }
}
