/*
 * Defines an abstract container atom whose child atoms live in its setting's ChildAtoms list, not
 * in a field of its own. Editing operations such as copying, inserting, removing and temporary
 * removal for move or cut are all passed to AtomContainerObjectExtern, as are running and stopping
 * the children. Validation walks the children, marks enabled children that fail and stamps each
 * enabled child with an owner path. RunChildAtoms turns a failure report or an exception from the
 * shared runner into error info on this container.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Helpers;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    public abstract class ContainerAtomBase : AtomBase, IContainerAtom
    {
        #region Extent Event
        /// <summary>subAtom changed event</summary>
        public event CollectionChangedEventHandler<IAtom> ChildChanged
        {
            // Subscribers are combined directly onto the child list's CollectionChangedCallback,
            // so Childs must be a NotificationList or the cast throws InvalidCastException.
            add { ((NotificationList<IAtom>)Childs).CollectionChangedCallback = (CollectionChangedEventHandler<IAtom>)Delegate.Combine(((NotificationList<IAtom>)Childs).CollectionChangedCallback, value); }
            remove { ((NotificationList<IAtom>)Childs).CollectionChangedCallback = (CollectionChangedEventHandler<IAtom>)Delegate.Remove(((NotificationList<IAtom>)Childs).CollectionChangedCallback, value); }
        }
        #endregion

        #region Extend IAtomContainer
        protected Stopwatch ContainerTimeRecorder = new Stopwatch();
        /// <summary>
        /// This reads through Setting on each access, so Setting must be a
        /// ContainerAtomSettingBase, and replacing the setting's list changes what Childs returns.
        /// </summary>
        public IList<IAtom> Childs => ((ContainerAtomSettingBase)Setting).ChildAtoms;
        public double ContainerTimeUsed { get; set; }
        public bool RunChildsContinueFlag { get; set; }

        /// <summary>copy specified atoms into target container -> this for AtomDesktop Run</summary>
        public void CopyChildAtoms(IContainerAtom newCntrAtom, IAlgoFlow targetFlow)
        {
            AtomContainerObjectExtern.ExternCopyAtoms(this, newCntrAtom, targetFlow);
        }
        /// <summary>insert specified atoms into container -> this for drag-drap</summary>
        public void InsertAtoms(int index, IList<IAtom> atoms)
        {
            AtomContainerObjectExtern.ExternInsertAtoms(this, index, atoms);
        }
        /// <summary>remove specified atoms from container -> this for drag-drap</summary>
        public void RemoveAtoms(IList<IAtom> atoms)
        {
            AtomContainerObjectExtern.ExternRemoveAtoms(this, atoms);
        }
        /// <summary>Only for move/cut. After drag and drop, we dealing sub-atom's saving, so need to known is or not atom remove from contained</summary>
        public void TempRemove(IAtom sourceAtom)
        {
            AtomContainerObjectExtern.ExternTempRemoveAtom(this, sourceAtom);
        }
        /// <summary>Only for move/cut. After drag and drop, after dealing without error, we revert temp-removed atom</summary>
        public void TempInsert(int targetIndex, IAtom sourceAtom)
        {
            AtomContainerObjectExtern.ExternTempInsertAtom(this, targetIndex, sourceAtom);
        }
        #endregion


        #region Self/ISelf
        /// <summary>
        /// An empty child list yields true, and the loop does not stop at the first failure, so
        /// every enabled child is validated and marked.
        /// </summary>
        private bool ValidateChilds()
        {
            Boolean vResult = true;
            foreach (var subAtom in this.Childs)
            {
                // The old result is cleared for disabled children too, so they carry no stale
                // failure after validation.
                subAtom.CleanValidateResult();
                if (subAtom.IsEnabled)
                {
                    var v = subAtom.Validate();
                    // The child's Validate has already run, so a false from one child only clears
                    // the overall result and does not skip later children.
                    vResult &= v;
                    if (!v)
                        subAtom.Status = AtomStatus.Fail;
                    // The owner is set after validation whether it passed or failed, and only for
                    // enabled children.
                    SetOwner(subAtom);
                }
            }
            return vResult;
        }

        private void SetOwner(IAtom atom)
        {
            // Branch nodes keep whatever owner they already have.
            if (atom is IAtomBranchNode)
                return;
            // For example, a container named "Loop1" holding a child named "Add" gives
            // LogKeyWords.ToolBox + ".Loop1.Add".
            atom.Owner = LogKeyWords.ToolBox + "." + DisplayName + "." + atom.DisplayName;
        }

        public override bool Validate() { return ValidateChilds(); }
        public virtual AtomStatus RunChildAtoms()
        {
            try
            {
                //don't check IsEnable here
                //if container disable all chiles atom cannot run

                //run
                AtomStatus RunStatus = AtomContainerObjectExtern.ExternRunAtoms(this, this.IsInteruptIfFailed, out IAtom failedAtom, out String failedInfo);
                // A non-empty failure text is recorded as an error, but the status from the runner
                // is still returned unchanged.
                if (failedInfo != String.Empty)
                    SetErrorInfo("0x004301A9", failedInfo, null);
                return RunStatus;
            }
            catch (Exception vExp)
            {
                // Any exception is reported through SetErrorInfo and becomes AtomStatus.Error, so
                // callers get a status instead of an exception.
                SetErrorInfo("0x004301AA", vExp.Message, null);
                return AtomStatus.Error;
            }
        }
        /// <summary>request child atom don't run ant have benn run won't run again.</summary>
        public void StopRun() { AtomContainerObjectExtern.ExternStopRun(this); }
        public void OnDelete() { OnDeleted(); }
        public virtual void Start()
        {
            DoRun();
        }

        /// <summary>
        /// This calls the same stop path as StopRun.
        /// </summary>
        public virtual void Stop()
        {
            AtomContainerObjectExtern.ExternStopRun(this);
        }

        #endregion

        #region IRefInitiator
        /// <summary>
        /// The source id is looked up in the referenced-data service; if it is missing, a
        /// translated build error naming this container is appended, and the lookup result is
        /// returned either way.
        /// </summary>
        protected Boolean ValidateRefSource(RefInfo info)
        {
            var refSrc = ServiceManager.Instance.GetService<IReferencedDataService>().Contains(info.SourceId);
            if (!refSrc)
            {
                // An empty or null info text is shown as "<Null>" in the message instead of being
                // translated.
                string txt = String.IsNullOrEmpty(info?.Info) ? "<Null>" : TranslateHelper.Translate(info.Info, true, false);
                var msg = TranslateHelper.GetTranslation("ErrorList.Build.AtomRefError", this.DisplayName, txt);
                AppendBuildMessage("0x004301A8", msg, InfoType.Error);
            }
            return refSrc;
        }
        #endregion
    }
}
