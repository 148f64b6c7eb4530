/*
 * Holds the diagram designer's shared selection state: the current atom, algorithm atom, atom
 * group and flow page, plus the fit atoms, double-click info and copied items. Every settable slot
 * except GroupInnerFitAtom has its own change event.
 */
using System;
using System.Collections.Generic;

using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Interfaces;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific
{
    public interface IDiagramDesignerService : IResetService
    {
        event NotifyEventHandler<IAtom> CurrentAtomChanged; 

        event NotifyEventHandler<IAtomGroup> CurrentAtomGroupChanged;

        event NotifyEventHandler<IAtom> CurrentAlgAtomChanged;

        event ValueChangedEventHandler<IFlowPage> CurrentFlowPageChanged;

        event NotifyEventHandler<IAtom> FitAtomChanged;

        event NotifyEventHandler<object> DoubleClickAtomInfoChanged;

        /// <summary>
        /// The new modifier hides any ServiceReset inherited from IResetService, so a handler
        /// attached through an IResetService reference can reach a different event than one
        /// attached here when the two are implemented separately.
        /// </summary>
        new event EventHandler ServiceReset;

        IAtom CurrentAtom { get; set; }

        IAtom CurrentAlgAtom { get; set; }

        IAtomGroup CurrentAtomGroup { get; set; }

        IFlowPage CurrentFlowPage { get; set; }

        IAtom FitAtom { get; set; }

        IAtom GroupInnerFitAtom { get; set; }

        object DoubleClickAtomInfo { get; set; }

        /// <summary>
        /// CopyItems has no setter, but it returns a mutable List, so callers can still add and
        /// clear copied items on the list itself.
        /// </summary>
        List<IDiagramDesignItem> CopyItems { get; }
    }
}
