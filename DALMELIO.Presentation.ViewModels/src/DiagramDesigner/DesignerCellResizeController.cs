/*
 * Applies a drag on a display element's resize handles to its cell, moving and resizing it by the
 * pointer delta. It keeps the cell at least the minimum size when shrinking and stops the top-left
 * corner from crossing 0. The result is written back to the cell's Left, Top, Width and Height.
 */
using DALMELIO.Core.DataTypes;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Presentation.ViewModels.DiagramDesigner
{
    public class DesignerCellResizeController : DisplayElementResizeControllerBase
    {
        /// <summary>
        /// Minimum width and height for shrinking: an edge drag that would leave the size at or
        /// below 7 is ignored, but growing is always allowed.
        /// </summary>
        double _min = 7;

        public DesignerCellResizeController(IUndoRedoManager undoRedoManager) : base(undoRedoManager)
        {
           
        }

    protected override void OnResizing(IDisplayElement displayElement, double detaX, double deltaY, ResizeDirectionEnums resizeDirection, DSize panelSize)
        {
            IDisplayCell cell = displayElement.DisplayCell;
            DRect drect = new DRect(cell.Left.Value, cell.Top.Value, cell.Width.Value, cell.Height.Value);

            // Left is checked before Right and Top before Bottom, so if both flags on an axis are
            // set only the left or top edge is moved.
            if ((resizeDirection & ResizeDirectionEnums.Left) == ResizeDirectionEnums.Left)
            {
                var r = drect.Left + drect.Width;
                var w = drect.Width - detaX;
                // Dragging the left edge keeps the right edge fixed. For example, with Left 5,
                // Width 20 and delta −10, the new left would be −5, so X clamps to 0 and Width
                // becomes 25. With Width 10 and delta +4, the width would be 6, so nothing
                // changes.
                if (w > _min || detaX < 0)
                {
                    var l = drect.Left + detaX;
                    if (l < 0)
                    {
                        drect.X = 0;
                        drect.Width = r;
                    }
                    else
                    {
                        drect.X = l;
                        drect.Width = w;
                    }
                }
            }
            else if ((resizeDirection & ResizeDirectionEnums.Right) == ResizeDirectionEnums.Right)
            {
                var w = drect.Width + detaX;
                if (w > _min || detaX > 0)
                {
                    drect.Width = w;
                }
            }

            if ((resizeDirection & ResizeDirectionEnums.Top) == ResizeDirectionEnums.Top)
            {
                var b = drect.Top + drect.Height;
                var h = drect.Height - deltaY;
                if (h > _min || deltaY < 0)
                {
                    var t = drect.Top + deltaY;
                    if (t < 0)
                    {
                        drect.Y = 0;
                        drect.Height = b;
                    }
                    else
                    {
                        drect.Y = t;
                        drect.Height = h;
                    }
                }
            }
            else if ((resizeDirection & ResizeDirectionEnums.Bottom) == ResizeDirectionEnums.Bottom)
            {
                // The bottom edge follows the same minimum rule as the right edge: shrinking to 7
                // or less is ignored, while any positive delta grows the cell.
                if (drect.Height + deltaY > _min || deltaY > 0)
                {
                    drect.Height = drect.Height + deltaY;
                }
            }

            // All four values are written back, even those this drag did not change.
            cell.Left.Value = drect.Left;
            cell.Top.Value = drect.Top;

            cell.Width.Value = drect.Width;
            cell.Height.Value = drect.Height;
        }
    }
}
