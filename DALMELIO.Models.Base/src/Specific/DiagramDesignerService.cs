using System;
using System.Collections.Generic;

using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Holds the flow diagram's current atom, group, page and focus requests. Setting a value that
    /// differs from the held one raises its event; Reset clears them all and the copied items and
    /// raises ServiceReset.
    /// </summary>
    public class DiagramDesignerService : IDiagramDesignerService
    {
        private IAtom _currentAtom;
        private IAtom _currentAlgAtom;
        private IAtomGroup _currentAtomGroup;
        private IFlowPage _currentFlowPage;
        private IAtom _fitAtom;
        private object _doubleClickAtomInfo;

        public event NotifyEventHandler<IAtom> CurrentAtomChanged;

        public event NotifyEventHandler<IAtomGroup> CurrentAtomGroupChanged;

        public event NotifyEventHandler<IAtom> CurrentAlgAtomChanged;

        public event ValueChangedEventHandler<IFlowPage> CurrentFlowPageChanged;

        public event NotifyEventHandler<IAtom> FitAtomChanged;

        public event NotifyEventHandler<object> DoubleClickAtomInfoChanged;

        public event EventHandler ServiceReset;

        public IAtom CurrentAtom
        {
            get => _currentAtom;
            set
            {
                if (_currentAtom == value) return;
                _currentAtom = value;
                CurrentAtomChanged?.Invoke(this, new NotifyEventArgs<IAtom>(value));
            }
        }

        public IAtom CurrentAlgAtom
        {
            get => _currentAlgAtom;
            set
            {
                if (_currentAlgAtom == value) return;
                _currentAlgAtom = value;
                CurrentAlgAtomChanged?.Invoke(this, new NotifyEventArgs<IAtom>(value));
            }
        }

        public IAtomGroup CurrentAtomGroup
        {
            get => _currentAtomGroup;
            set
            {
                if (_currentAtomGroup == value) return;
                _currentAtomGroup = value;
                CurrentAtomGroupChanged?.Invoke(this, new NotifyEventArgs<IAtomGroup>(value));
            }
        }

        public IFlowPage CurrentFlowPage
        {
            get => _currentFlowPage;
            set
            {
                if (_currentFlowPage == value) return;
                var old = _currentFlowPage;
                _currentFlowPage = value;
                CurrentFlowPageChanged?.Invoke(this, new ValueChangedEventArgs<IFlowPage>(old, value));
            }
        }

        public IAtom FitAtom
        {
            get => _fitAtom;
            set
            {
                _fitAtom = value;
                FitAtomChanged?.Invoke(this, new NotifyEventArgs<IAtom>(value));
            }
        }

        /// <summary>
        /// The atom a group designer zooms to when it opens; the designer clears it after use.
        /// </summary>
        public IAtom GroupInnerFitAtom { get; set; }

        public object DoubleClickAtomInfo
        {
            get => _doubleClickAtomInfo;
            set
            {
                _doubleClickAtomInfo = value;
                DoubleClickAtomInfoChanged?.Invoke(this, new NotifyEventArgs<object>(value));
            }
        }

        public List<IDiagramDesignItem> CopyItems { get; } = new List<IDiagramDesignItem>();

        public void Reset()
        {
            _currentAtom = null;
            _currentAlgAtom = null;
            _currentAtomGroup = null;
            _currentFlowPage = null;
            _fitAtom = null;
            _doubleClickAtomInfo = null;
            GroupInnerFitAtom = null;
            CopyItems.Clear();
            ServiceReset?.Invoke(this, EventArgs.Empty);
        }
    }
}
