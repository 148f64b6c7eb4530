/*
 * Resizes display elements under undo/redo, either one by one through the subclass's OnResizing or
 * as a group scaled by its bounding box. The first Resize or CombineResize of a gesture creates
 * and records one resize action; later calls reuse it, and End refreshes and clears it so the next
 * call starts a new undo step. For a group, the bounding box is recomputed from current positions
 * on every call, a new box is derived from the deltas, direction flags and panel size, and each
 * element is mapped proportionally from the old box into the new one.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.DataTypes;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    public abstract class DisplayElementResizeControllerBase : IDisplayElementResizeController
    {
        private readonly IUndoRedoManager _undoRedoManager;
        /// <summary>
        /// Null between gestures; non-null from the first resize call until End.
        /// </summary>
        private UndoManager.DisplayElementsResizeChangeAction _currentResizeChangeAction;

        public bool IsResizing => _currentResizeChangeAction != null;

        /// <summary>
        /// Called once per element on each Resize call; the subclass applies the deltas, direction
        /// and panel bound itself.
        /// </summary>
        protected abstract void OnResizing(IDisplayElement displayElement, double detaX, double deltaY, ResizeDirectionEnums resizeDirection, DSize panelSize);


        public DisplayElementResizeControllerBase(IUndoRedoManager undoRedoManager)
        {
            _undoRedoManager = undoRedoManager;
        }
        public void End()
        {
            // Update runs only here, so unlike the move controller the recorded action is
            // refreshed once per gesture rather than on every step.
            _currentResizeChangeAction?.Update();

            _currentResizeChangeAction = null;
        }

        /// <summary>
        /// Reads the element's current bounds and passes that same rectangle as both of the
        /// action's rectangles.
        /// </summary>
        protected virtual UndoManager.DisplayElementResizeAction GenerateResizeAction(IDisplayElement displayElement)
        {
            var rect = new DRect(displayElement.DisplayCell.Left.Value, displayElement.DisplayCell.Top.Value,
                displayElement.DisplayCell.Width.Value, displayElement.DisplayCell.Height.Value);
            return new UndoManager.DisplayElementResizeAction(displayElement, rect, rect);
        }
        protected virtual UndoManager.DisplayElementsResizeChangeAction GenerateResizeAction(
            IEnumerable<IDisplayElement> displayElements)
        {
            return new UndoManager.DisplayElementsResizeChangeAction(displayElements);
        }

        protected virtual void OnCombineResizing(IDisplayElement displayElement, DRect combineOriginalRect, DRect combineResizeRect)
        {
            // Each element keeps its relative place in the group box: with an old box X 0, Width
            // 100 and a new box X 10, Width 200, an element at Left 20, Width 30 becomes Left
            // 2*20+10 = 50, Width 60. A zero-width or zero-height old box makes these divisions
            // give infinity or NaN.
            var width = displayElement.DisplayCell.Width.Value * combineResizeRect.Width / combineOriginalRect.Width;
            var height = displayElement.DisplayCell.Height.Value * combineResizeRect.Height / combineOriginalRect.Height;
            var left = combineResizeRect.Width / combineOriginalRect.Width * (displayElement.DisplayCell.Left.Value - combineOriginalRect.X) + combineResizeRect.X;
            var top = combineResizeRect.Height / combineOriginalRect.Height * (displayElement.DisplayCell.Top.Value - combineOriginalRect.Y) + combineResizeRect.Y;

            // All four values are computed before any write, because width and left must read the
            // element's original Width and Left.
            displayElement.DisplayCell.Width.Value = width;
            displayElement.DisplayCell.Height.Value = height;
            displayElement.DisplayCell.Left.Value = left;
            displayElement.DisplayCell.Top.Value = top;


        }

        public void Resize(IEnumerable<IDisplayElement> displayElements, double detaX, double deltaY,
            ResizeDirectionEnums resizeDirection, DSize panelSize)
        {
            // A null or empty list returns before the action state is touched, so it does not
            // start a gesture.
            if (displayElements == null || displayElements.Count() == 0)
            {
                return;
            }

            if (_currentResizeChangeAction == null) //只有在刚开始触发的时候才会记录
            {
                _currentResizeChangeAction = GenerateResizeAction(displayElements);
                _undoRedoManager.Record(_currentResizeChangeAction);
            }
            // Unlike CombineResize, each element is handled on its own, with no shared bounding
            // box.
            foreach (var displayElement in displayElements)
            {
                OnResizing(displayElement, detaX, deltaY, resizeDirection, panelSize);
            }
        }
        public void CombineResize(IEnumerable<IDisplayElement> displayElements, double detaX, double deltaY,
            ResizeDirectionEnums resizeDirection, DSize panelSize)
        {
            if (displayElements == null || displayElements.Count() == 0)
            {
                return;
            }
            if (_currentResizeChangeAction == null) //只有在刚开始触发的时候才会记录
            {
                _currentResizeChangeAction = GenerateResizeAction(displayElements);
                _undoRedoManager.Record(_currentResizeChangeAction);
            }
            // Group bounding box: X and Y are the smallest Left and Top, and Width and Height
            // reach the largest right and bottom edges. Because it is rebuilt on each call from
            // current positions, every delta applies to the box as left by the previous call.
            var originalCombineRect = new DRect(displayElements.Min(x => { return x.DisplayCell.Left.Value; }), displayElements.Min(x => { return x.DisplayCell.Top.Value; }), displayElements.Max(x => { return x.DisplayCell.Left.Value + x.DisplayCell.Width.Value; }) - displayElements.Min(x => { return x.DisplayCell.Left.Value; }), displayElements.Max(x => { return x.DisplayCell.Top.Value + x.DisplayCell.Height.Value; }) - displayElements.Min(x => { return x.DisplayCell.Top.Value; }));
            var newCombineRect = this.GetCombineResizeRect(originalCombineRect, detaX, deltaY, resizeDirection, panelSize);
            foreach (var displayElement in displayElements)
            {
                OnCombineResizing(displayElement, originalCombineRect, newCombineRect);
            }
        }

        private DRect GetCombineResizeRect(DRect combineRect, double detaX, double deltaY,
            ResizeDirectionEnums resizeDirection, DSize panelSize)
        {
            // Minimum box extent: a shrinking drag on an axis is ignored once it would leave that
            // extent at 7 or less, while a growing drag always applies.
            int minSize = 7;
            var combineResResizeRect = combineRect;

            // When both flags are set, LEFT wins over RIGHT and TOP wins over BOTTOM.
            if ((resizeDirection & ResizeDirectionEnums.LEFT) == ResizeDirectionEnums.LEFT)
            {
                double right = combineResResizeRect.Left + combineResResizeRect.Width;
                var width = combineResResizeRect.Width - detaX;
                if (width > minSize || detaX < 0)
                {
                    double left = combineResResizeRect.Left + detaX;
                    // Clamped at the panel's left edge: the box starts at 0 and keeps its right
                    // edge, e.g. X 10, Width 50 with detaX -20 gives X 0, Width 60.
                    if (left < 0)
                    {
                        combineResResizeRect.X = 0;
                        combineResResizeRect.Width = right;
                    }
                    else
                    {
                        combineResResizeRect.X = left;
                        combineResResizeRect.Width = width;
                    }
                }
            }
            else if ((resizeDirection & ResizeDirectionEnums.RIGHT) == ResizeDirectionEnums.RIGHT)
            {
                // The right edge moves by detaX while the left edge stays fixed.
                var width = combineResResizeRect.Width + detaX;
                if (width > minSize || detaX > 0)
                {
                    combineResResizeRect.Width = width;
                }
            }

            if ((resizeDirection & ResizeDirectionEnums.TOP) == ResizeDirectionEnums.TOP)
            {
                double bottom = combineResResizeRect.Top + combineResResizeRect.Height;
                var height = combineResResizeRect.Height - deltaY;
                if (height > minSize || deltaY < 0)
                {
                    double top = combineResResizeRect.Top + deltaY;
                    // Same clamp as the left case, keeping the bottom edge fixed at the top edge
                    // 0.
                    if (top < 0)
                    {
                        combineResResizeRect.Y = 0;
                        combineResResizeRect.Height = bottom;
                    }
                    else
                    {
                        combineResResizeRect.Y = top;
                        combineResResizeRect.Height = height;
                    }
                }
            }
            else if ((resizeDirection & ResizeDirectionEnums.BOTTOM) == ResizeDirectionEnums.BOTTOM)
            {
                var height = combineResResizeRect.Height + deltaY;
                if (height > minSize || deltaY > 0)
                {
                    combineResResizeRect.Height = height;
                }
            }

            // Applies only when the panel has a positive size. It trims the box to end at the
            // panel edge, but only if the box starts inside the panel, e.g. Left 80, Width 40 in a
            // panel 100 wide gives Width 20.
            if (panelSize.Width > 0 && panelSize.Height > 0)
            {
                if (combineResResizeRect.Left + combineResResizeRect.Width > panelSize.Width && panelSize.Width > combineResResizeRect.Left)
                {
                    combineResResizeRect.Width = panelSize.Width - combineResResizeRect.Left;
                }
                if (combineResResizeRect.Top + combineResResizeRect.Height > panelSize.Height && panelSize.Height > combineResResizeRect.Top)
                {
                    combineResResizeRect.Height = panelSize.Height - combineResResizeRect.Top;
                }
            }
            return combineResResizeRect;
        }
    }
}
