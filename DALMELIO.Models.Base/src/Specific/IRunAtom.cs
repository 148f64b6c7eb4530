using System;
using System.Threading;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// A step that runs: its status, its outputs and common results, and the wait handle a flow
    /// uses to join parallel branches.
    /// </summary>
    public interface IRunAtom
    {
        AtomStatus Status { get; set; }

        event EventHandler StatusChanged;

        /// <summary>
        /// Raised when an output or common result item changes.
        /// </summary>
        event EventHandler<DataItemEventArgs> DataItemChanged;

        IOutputItems OutputItems { get; }

        ICommonResultItems CommonResultItems { get; }

        /// <summary>
        /// Set when the step has finished a run, so the steps waiting for it go on.
        /// </summary>
        ManualResetEvent ManualResetEvent { get; }

        /// <summary>
        /// Returns whether the run succeeded. The flags hide the result graphics and their
        /// interactive parts.
        /// </summary>
        bool Run(bool hideGraphics, bool hideGraphicInteractives = false);

        /// <summary>
        /// Of several callers only the first gets true, until the status is reset.
        /// </summary>
        bool TryLock();

        void ResetStatus();

        void Reset();

        IOutputItem AddOutputItem(string name, bool isFixed, Type type, string displayName = null, bool isOtherItem = false);

        IOutputItem InsertOutputItem(int index, string name, bool isFixed, Type type);

        void MoveOutputItem(int oldIndex, int newIndex);

        void RemoveOutputItem(string id);

        void RemoveOutputItemByName(string name);

        void RenameOutputItem(string id, string newName);

        void ChangeOutputItemType(string id, Type newType);
    }
}
