using System;
using System.Collections.Generic;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// The part of a flow that one signal starts: the signal, the connectors it reaches and the
    /// steps it runs.
    /// </summary>
    public interface IProcessUnit : IDisposable
    {
        string Name { get; set; }

        IAtomSignal Signal { get; set; }

        IList<IConnector> Connectors { get; set; }

        IAtom StartAtom { get; set; }

        /// <summary>
        /// True once a run started by the signal has gone through all its steps.
        /// </summary>
        bool IsCycleFinished { get; set; }

        /// <summary>
        /// Builds the run order from the connectors of the page.
        /// </summary>
        void PreBuild(IFlowPage flowPage);

        bool Contains(IAtom atom);

        bool Contains(string atomId);

        bool Validate();

        bool Start();

        bool Stop();
    }

    /// <summary>
    /// All process units of the project.
    /// </summary>
    public interface IProcessSet
    {
        IList<IProcessUnit> ProcessUnits { get; }

        void Reset();
    }

    /// <summary>
    /// A step in the run graph with the steps before and after it.
    /// </summary>
    public interface IExecuteAtom
    {
        IAtom Atom { get; }

        IList<IExecuteAtom> FromAtoms { get; }

        IList<IExecuteAtom> ToAtoms { get; }
    }

    /// <summary>
    /// The values the signals hand to their flows, kept by id while the flows run.
    /// </summary>
    public interface ISignalOutputItemsService
    {
        bool Contains(string id);

        T GetData<T>(string id, T defaultValue);

        object GetData(string id);

        void Add(string id, object defaultValue);

        void Remove(string id);

        void Clear();

        void UpdateValue(string id, object value);
    }
}
