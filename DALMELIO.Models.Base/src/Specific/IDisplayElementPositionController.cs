/*
 * Declares how display elements are dragged: Move shifts one element or many by an X and Y delta,
 * IsMoving reports a move in progress and EndMove ends it. The alignment methods give a set of
 * elements a shared left or top.
 */
using System.Collections.Generic;

using DALMELIO.Core.DataTypes;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific
{
    public interface IDisplayElementPositionController
    {
        bool IsMoving { get; }

        void Move(IDisplayElement displayElement, double detaX, double deltaY);

        void Move(IEnumerable<IDisplayElement> displayElements, double detaX, double deltaY, DSize range = default);

        void EndMove();

        void SetHorizontalAlignment(IEnumerable<IDisplayElement> displayElements, double left);

        void SetVerticalAlignment(IEnumerable<IDisplayElement> displayElements, double top);
    }
}
