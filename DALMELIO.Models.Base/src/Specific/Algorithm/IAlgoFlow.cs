using System;
using System.Collections.Generic;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific.Algorithm
{
    /// <summary>
    /// One flow inside an algorithm container; the main flow has SequenceOfCntr 0.
    /// </summary>
    public interface IAlgoFlow
    {
        string Id { get; }

        string CustomName { get; set; }

        int SequenceOfCntr { get; }

        bool IsBreakTriggered { get; set; }

        List<string> RunningErrorMessages { get; }

        IReadableList<IAtom> GetAllAtoms();

        bool ContainsAtom(string id);

        IAtom GetAtom(string id);

        IAtom GetAlgoCntr();

        IList<IAtom> GetPreAtoms(IAtom atom);

        IList<IDataItem> GetAlgoInputItems();

        IList<IDataItem> GetAlgoLocalVariables();

        /// <summary>
        /// Gives a new step of this flow its id and sequence number.
        /// </summary>
        void GenerateIDAndSequence(out string id, out int seq);

        void RaiseAtomsChanged(IList<IAtom> adds, IList<IAtom> removes);

        string GetComment(string atomId);

        void SetComment(string atomId, string comment);
    }

    /// <summary>
    /// The algorithm container step, which holds and runs its flows.
    /// </summary>
    public interface IAtomAlgoCntr : IAtom
    {
        /// <summary>
        /// Called before a run of the flow that holds the step starts.
        /// </summary>
        void PreStart();

        bool ReferenceDataValidata(IList<IAtom> preAtoms, out string errorMessage);
    }

    /// <summary>
    /// A step that runs another flow of its container; its inputs and outputs follow those of
    /// the flow it runs.
    /// </summary>
    public interface IAlgoFlowRunner : IAtom
    {
        void ClearInputItems();

        void AddInput(RefInputItem item);

        void RemoveInput(RefInputItem item);

        void RenameInput(string oldName, string newName);

        void RetypeInput(string name, Type type);

        void AddOutput(RefInputItem item);

        void RemoveOutput(RefInputItem item);

        void RenameOutput(string oldName, string newName);

        void RetypeOutput(string name, Type type);

        /// <summary>
        /// Id of the flow this runner runs; the flow service groups runners by it.
        /// </summary>
        string GetConnectedFlowId();
    }
}
