/*
 * Moves a group of HMI display elements by a drag offset. When the HMI service asks for clipping,
 * the offset is first shrunk so the group's bounding box stays inside the given range. Then every
 * unlocked cell shifts by the same amount.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI
{
    class HMIMoveController : DisplayElementMoveController
    {
        private IHMIService _hmiService;
        /// <summary>
        /// The service is looked up on first use and then cached.
        /// </summary>
        private IHMIService HMIService
        {
            get
            {
                if (_hmiService == null)
                {
                    _hmiService = ServiceManager.Instance.GetService<IHMIService>();
                }
                return _hmiService;
            }
        }
        public HMIMoveController(IUndoRedoManager undoRedoManager) : base(undoRedoManager)
        {
        }

        /// <summary>
        /// When clipping is on, the elements must be non-empty, because Min and Max throw on an
        /// empty sequence. Every element's cell must also be an HMIDisplayCell for the lock check
        /// below.
        /// </summary>
        protected override void OnMoving(IEnumerable<IDisplayElement> displayElements, double x, double y, DSize range)
        {
            var deltaX = x;
            var deltaY = y;
            if (this.HMIService.ClipToBounds)
            {
                var width = range.Width;
                var height = range.Height;
                // The bounding box includes locked cells, so a locked cell at the edge still
                // limits how far the others can move.
                var xMin = displayElements.Min(t => t.DisplayCell.Left.Value);
                var yMin = displayElements.Min(t => t.DisplayCell.Top.Value);
                var xMax = displayElements.Max(t => t.DisplayCell.Left.Value + t.DisplayCell.Width.Value);
                var yMax = displayElements.Max(t => t.DisplayCell.Top.Value + t.DisplayCell.Height.Value);
                if (x < 0)
                {
                    // Example: xMin 10 with x -25 would reach -15, so the offset becomes -10 and
                    // the group stops at 0.
                    deltaX = xMin + x < 0 ? -xMin : x;
                }
                else
                {
                    // Example: xMax 780 in a width of 800 with x 40 would reach 820, so the offset
                    // becomes 20.
                    deltaX = xMax + x > width ? width - xMax : x;
                }
                if (y < 0)
                {
                    deltaY = yMin + y < 0 ? -yMin : y;
                }
                else
                {
                    deltaY = yMax + y > height ? height - yMax : y;
                }
            }
            foreach (var item in displayElements)
            {
                var displayCell = item.DisplayCell as HMIDisplayCell;
                if (!displayCell.IsLocked.Value)
                {
                    displayCell.Left.Value += deltaX;
                    displayCell.Top.Value += deltaY;
                }
            }
        }
    }
}
