/*
 * Declares resizing of display elements by an X and Y delta in a ResizeDirectionEnums direction
 * within a panel size. Resize and CombineResize share one parameter list, IsResizing reports an
 * active resize and End finishes it.
 */
using System.Collections.Generic;

using DALMELIO.Core.DataTypes;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific
{
    public interface IDisplayElementResizeController
    {
        bool IsResizing { get; }

        void Resize(IEnumerable<IDisplayElement> displayElements, double detaX, double deltaY, ResizeDirectionEnums resizeDirection, DSize panelSize);

        void CombineResize(IEnumerable<IDisplayElement> displayElements, double detaX, double deltaY, ResizeDirectionEnums resizeDirection, DSize panelSize);

        void End();
    }
}
