using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific.GlobalSignal;

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// A step that starts a flow when its signal triggers.
    /// </summary>
    public interface IAtomSignal : IAtom, IOnlineAtom
    {
        event EventHandler<EventArgs> Triggered;

        void Trigger();

        /// <summary>
        /// A trigger given by hand from the user interface.
        /// </summary>
        void UserTrigger();

        void Pause();

        void Resume();

        /// <summary>
        /// Starts and stops listening for the signal; false when that failed.
        /// </summary>
        bool Start();

        bool Stop();
    }

    /// <summary>
    /// The start of a branch block; each node is one branch, and End closes the block.
    /// </summary>
    public interface IAtomBranchStart : IAtom
    {
        IAtomBranchEnd End { get; set; }

        IReadableList<IAtomBranchNode> Nodes { get; }

        event CollectionChangedEventHandler<IAtomBranchNode> NodesChanged;

        /// <summary>
        /// The branch taken by the last run.
        /// </summary>
        IAtomBranchNode CurrentBranch { get; }

        bool IsNodesVisible { get; set; }
    }

    /// <summary>
    /// One branch of a branch block, chosen when its condition matches.
    /// </summary>
    public interface IAtomBranchNode : IAtom
    {
        /// <summary>
        /// The branch start the node belongs to.
        /// </summary>
        new IAtomBranchStart Owner { get; }

        ConditionInfo ConditionInfo { get; }

        void RefreshId();
    }

    /// <summary>
    /// The end of a branch block, where the branches join again.
    /// </summary>
    public interface IAtomBranchEnd : IAtom
    {
        IAtomBranchStart Start { get; set; }

        IAtomBranchNode CurrentBranch { get; set; }

        /// <summary>
        /// Updates the end after the block changed.
        /// </summary>
        void Refresh();
    }

    /// <summary>
    /// The start of a loop; the loop runs while IsMatched holds.
    /// </summary>
    public interface IAtomWhileStart : IAtomWhile
    {
        IAtomWhileEnd End { get; set; }

        bool IsMatched { get; }
    }

    /// <summary>
    /// The end of a loop.
    /// </summary>
    public interface IAtomWhileEnd : IAtomWhile
    {
        IAtomWhileStart Start { get; set; }

        /// <summary>
        /// Whether its run sets the wait handle; the flow turns it on only for the pass that
        /// leaves the loop.
        /// </summary>
        bool CanSetEvent { get; set; }
    }

    /// <summary>
    /// The start or end of a loop; Refresh updates it after the loop changed.
    /// </summary>
    public interface IAtomWhile : IAtom
    {
        void Refresh();
    }

    /// <summary>
    /// A step that gathers the data of several flows (queue, summary).
    /// </summary>
    public interface IAtomFlow : IAtomSignal
    {
        void Refresh();
    }

    public interface IAtomFlowQueue : IAtomFlow
    {
    }

    public interface IAtomFlowSummary : IAtomFlow
    {
    }

    /// <summary>
    /// A flow feeding a gathering step: the signal it starts from and the step it ends at.
    /// </summary>
    public interface IAtomFlowPairInfo
    {
        string Id { get; set; }

        string Name { get; }

        IAtomSignal Signal { get; }

        IAtom Atom { get; }
    }

    /// <summary>
    /// One flow that feeds a queue step: the signal it starts from and the step it ends at.
    /// </summary>
    public interface IFlowInfo
    {
        string Id { get; set; }

        string Name { get; set; }

        IAtomSignal Signal { get; }

        IAtom Atom { get; set; }
    }

    /// <summary>
    /// A step holding a group (module) flow page.
    /// </summary>
    public interface IAtomGroup : IAtom, IPasswordAtom
    {
        IFlowPage GetGroupFlowPage();

        IList<IAtom> GetActiveAtoms();

        /// <summary>
        /// Checks that the referenced data of the group's inputs comes from the given steps.
        /// </summary>
        bool ReferenceDataValidata(IList<IAtom> preAtoms, out string errorMessage);

        bool Start();

        bool Stop();

        bool OpenAsGroup();
    }

    /// <summary>
    /// The start step inside a group flow page.
    /// </summary>
    public interface IAtomGroupStart : IAtom
    {
    }

    /// <summary>
    /// A step built on a vision tool block.
    /// </summary>
    public interface IAtomToolBlock : IAtom
    {
    }

    public interface IAtomInitialize : IAtomSignal
    {
    }

    public interface IAtomUnInitialize : IAtomSignal
    {
    }

    /// <summary>
    /// A step with work of its own to start and stop, such as a timer.
    /// </summary>
    public interface IAtomStartStop
    {
        void Start();

        void Stop();
    }

    public interface IAtomDelay : IAtom, IAtomStartStop
    {
    }

    /// <summary>
    /// A step that exports to, and imports from, XML with its ids handled as isDeserializeID
    /// says.
    /// </summary>
    public interface IAtomImportExport
    {
        XElement Export();

        void Import(XElement ele, bool isDeserializeID);
    }

    /// <summary>
    /// A step that keeps files beside the project; NeedSaveAttachFile asks the save to write
    /// them.
    /// </summary>
    public interface IAttachFileAtom
    {
        bool NeedSaveAttachFile { get; set; }
    }

    /// <summary>
    /// A step that takes a long time to load or run.
    /// </summary>
    public interface IAtomHeavy
    {
    }

    /// <summary>
    /// A step whose output items change while it is set up, so views follow its DataItemChanged.
    /// </summary>
    public interface IDynamicOutputAtom
    {
    }

    /// <summary>
    /// Something whose run time is measured.
    /// </summary>
    public interface ITimeConsuming
    {
    }

    /// <summary>
    /// A logic step (and, or, not, ...).
    /// </summary>
    public interface IAtomLogic : IAtom
    {
    }

    /// <summary>
    /// A step showing whether its device is on line.
    /// </summary>
    public interface IOnlineAtom
    {
        OnLineStatus OnLineStatus { get; set; }

        event EventHandler<OnLineStatus> OnLineStatusChanged;
    }

    /// <summary>
    /// A step locked by a password.
    /// </summary>
    public interface IPasswordAtom
    {
        string Password { get; }

        event EventHandler<string> PasswordChanged;
    }

    /// <summary>
    /// Something standing in for an object that could not be loaded.
    /// </summary>
    public interface IFake
    {
    }

    /// <summary>
    /// The stand-in step loaded in place of a step whose tool or saved setting cannot be read.
    /// </summary>
    public interface IAtomFake : IAtom
    {
    }

    /// <summary>
    /// A step that takes images from a camera.
    /// </summary>
    public interface IAtomSnap : IAtom
    {
    }

    /// <summary>
    /// A step that takes 3D images from a 3D camera.
    /// </summary>
    public interface IAtom3DSnap : IAtom
    {
    }

    /// <summary>
    /// A step run by an algorithm of the platform's own 2D library.
    /// </summary>
    public interface IAtomAlgorithm2D : IAtom
    {
    }

    /// <summary>
    /// A step whose run produces a last run record shown in the algorithm preview.
    /// </summary>
    public interface IAtomAlgorithm : IAtom
    {
    }

    /// <summary>
    /// A step that produces images of its own.
    /// </summary>
    public interface IAtomOutputImage
    {
        IList<DALMELIO.Core.IVPImage> GetOutputImage();
    }

    /// <summary>
    /// A step built on the vision-library tools.
    /// </summary>
    public interface IAtomCog : IAtom
    {
    }

    /// <summary>
    /// A step built on the Halcon engine.
    /// </summary>
    public interface IAtomHalcon : IAtom
    {
    }

    /// <summary>
    /// The setting of a group (module) step.
    /// </summary>
    public interface IAtomGroupInputSetting : IAtomInputSetting
    {
    }

    /// <summary>
    /// A signal step driven by a PLC.
    /// </summary>
    public interface IAtomPLC : IAtomSignal
    {
    }

    /// <summary>
    /// A signal step driven by a timer.
    /// </summary>
    public interface IAtomTimer : IAtomSignal
    {
    }

    /// <summary>
    /// A step whose output items the user names; CanRename tells whether a name is free.
    /// </summary>
    public interface IAtomDataItem : IAtom
    {
        bool CanRename(string newName);
    }

    /// <summary>
    /// A step holding vision-library tools.
    /// </summary>
    public interface IAtomHasCog : IAtom
    {
    }

    /// <summary>
    /// A step that saves its own files apart from the project.
    /// </summary>
    public interface IAtomIndependentlySavable
    {
        void DoSave();
    }

    /// <summary>
    /// The setting of a 2D algorithm step, with the range and colour map its images are shown
    /// with.
    /// </summary>
    public interface IAtomAlgorithm2DSetting : IAtomInputSetting
    {
        int MinRange { get; set; }

        int MaxRange { get; set; }

        ColorMapMode ColorMapMode { get; set; }
    }
}
