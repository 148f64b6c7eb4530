/*
 * Resizes one display element from the edges named by the resize direction. A resize that would
 * shrink a side to the minimum is refused, and the left and top edges are kept at or above zero.
 * The right and bottom edges are then trimmed to the panel before the result is written back to
 * the cell.
 */
using DALMELIO.Core.DataTypes;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI
{
    class HMIResizeController : DisplayElementResizeControllerBase
    {
        /// <summary>
        /// This is the minimum width and height. A change that would leave a side at or below it is
        /// dropped, but only when that change shrinks the side.
        /// </summary>
        private double _min = 7;
        public HMIResizeController(IUndoRedoManager undoRedoManager) : base(undoRedoManager)
        {
        }

        protected override void OnResizing(IDisplayElement displayElement, double detaX, double deltaY,
            ResizeDirectionEnums resizeDirection, DSize panelSize)
        {
            var displayCell = displayElement.DisplayCell;
            var rect = new DRect(displayCell.Left.Value, displayCell.Top.Value, displayCell.Width.Value,
                displayCell.Height.Value);
            // West and East are exclusive, as are North and South. The two axes are checked
            // separately, so a corner direction changes both.
            if ((resizeDirection & ResizeDirectionEnums.West) == ResizeDirectionEnums.West)
            {
                var right = rect.Left + rect.Width;
                var width = rect.Width - detaX;
                // A shrink past the minimum is ignored entirely, not clamped to the minimum.
                // Example: width 10 with detaX 5 gives width 5, so nothing changes, while a
                // negative detaX always grows the element.
                if (width > _min || detaX < 0)
                {
                    var left = rect.Left + detaX;
                    // Moving the left edge past zero pins X to 0 and keeps the right edge fixed.
                    // Example: Left 5, Width 50 and detaX -10 give left -5, so X becomes 0 and
                    // Width becomes 55.
                    if (left < 0)
                    {
                        rect.X = 0;
                        rect.Width = right;
                    }
                    else
                    {
                        rect.X = left;
                        rect.Width = width;
                    }
                }
            }
            else if ((resizeDirection & ResizeDirectionEnums.East) == ResizeDirectionEnums.East)
            {
                var width = rect.Width + detaX;
                if (width > _min || detaX > 0)
                {
                    rect.Width = width;
                }
            }
            if ((resizeDirection & ResizeDirectionEnums.North) == ResizeDirectionEnums.North)
            {
                var bottom = rect.Top + rect.Height;
                var height = rect.Height - deltaY;
                if (height > _min || deltaY < 0)
                {
                    var top = rect.Top + deltaY;
                    // The top edge is pinned the same way as the left edge: Top goes to 0 and
                    // Height becomes the old bottom.
                    if (top < 0)
                    {
                        rect.Y = 0;
                        rect.Height = bottom;
                    }
                    else
                    {
                        rect.Y = top;
                        rect.Height = height;
                    }
                }
            }
            else if ((resizeDirection & ResizeDirectionEnums.South) == ResizeDirectionEnums.South)
            {
                var height = rect.Height + deltaY;
                if (height > _min || deltaY > 0)
                {
                    rect.Height = rect.Height + deltaY;
                }
            }
            //right 和 bottom不能超出界面尺寸
            if (panelSize.Width > 0 && panelSize.Height > 0)
            {
                // Width is trimmed only when the left edge is still inside the panel; otherwise it
                // is kept. Example: panel width 800, Left 700 and Width 150 give Width 100.
                if (rect.Left + rect.Width > panelSize.Width)
                {
                    if (panelSize.Width > rect.Left)
                    {
                        rect.Width = panelSize.Width - rect.Left;
                    }
                }
                if (rect.Top + rect.Height > panelSize.Height)
                {
                    if (panelSize.Height > rect.Top)
                    {
                        rect.Height=panelSize.Height - rect.Top;
                    }
                }
            }
            // All four values are written back, even when no branch changed them.
            displayCell.Left.Value = rect.Left;
            displayCell.Top.Value = rect.Top;
            displayCell.Width.Value = rect.Width;
            displayCell.Height.Value = rect.Height;
        }
    }
}
