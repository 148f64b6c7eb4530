/*
 * Else and Else-If branches of an If chain. Both implement IAlgoLogicElseAtom and share two
 * extension methods. Init scans the siblings just before the atom and records the opening If
 * together with any Else-Ifs between them. CheckRunAllowable then lets the branch run only when
 * none of those recorded atoms passed their condition. Init is called again in both Validate and
 * DoRun, so the chain is rebuilt from the current tree each time. Clone copies child atoms into
 * the flow that is the current paste target, and the setting's isOnClone flag stays true while
 * this happens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    internal class AtomAlgoLogicElse : ContainerAtomBase,IAlgoLogicElseAtom
    {

        public AtomAlgoLogicIF IfAtomBeforElse { get; set; }

        public List<AtomAlgoLogicElseIf> ElseIfAtomBeforElseList { get; set; } = new List<AtomAlgoLogicElseIf>();

        public override bool Validate()
        {
            CleanValidateResult();

            // The chain is rebuilt from the current sibling order; an Else with no If directly
            // before its Else-Ifs gets a build error.
            this.Init(this);
            if (IfAtomBeforElse == null)
            {
                AppendBuildMessage("0x004301A2", TranslateHelper.Translate("Atom.AlgoCntr.ElseLogic.IfAtomNotBeforElse", true, false), InfoType.Error);
                return false;
            }

            return base.Validate();
        }

        public override IAtom Clone()
        {
            (Setting as ContainerAtomSettingBase).isOnClone = true;
            var atom = new AtomAlgoLogicElse();
            // Settings are cloned first, then the child atoms are copied into the new atom
            // relative to the flow currently targeted for paste.
            DoClone(atom);
            var flowObject = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentPastTargetFlow;
            this.ExternCopyAtoms(atom, flowObject);
            (Setting as ContainerAtomSettingBase).isOnClone = false;
            return atom;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomAlgoLogicElseSetting(this);
        }

        protected override AtomStatus DoRun()
        {
            this.Init(this);
            // The branch runs its children only when every earlier condition in the chain failed;
            // otherwise it reports Skip.
            if (this.CheckRunAllowable())
            {
                return RunChildAtoms();
            }
            else
            {
                return AtomStatus.Skip;
            }
        }
    }


    public class AtomAlgoLogicElseSetting : ContainerAtomSettingBase
    {

        public AtomAlgoLogicElseSetting(ContainerAtomBase cntrAtomBase) : base(cntrAtomBase)
        {

        }

        #region Override Method

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
        }

        protected override XElement DoSerialize()
        {
            var element = base.DoSerialize();
            return element;
        }

        #endregion
    }

  

    /// <summary>
    /// Derives from the If atom, so when allowed to run it evaluates its own condition with the If
    /// logic. Init also treats it as an If type when scanning, which lets later Else-Ifs and the
    /// final Else see it.
    /// </summary>
    public class AtomAlgoLogicElseIf : AtomAlgoLogicIF,IAlgoLogicElseAtom
    {

        public AtomAlgoLogicIF IfAtomBeforElse { get; set; }

        public List<AtomAlgoLogicElseIf> ElseIfAtomBeforElseList { get; set; } = new List<AtomAlgoLogicElseIf>();

        public override IAtom Clone()
        {
            (Setting as ContainerAtomSettingBase).isOnClone = true;
            var atom = new AtomAlgoLogicElseIf();
            DoClone(atom);
            var flowObject = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentPastTargetFlow;
            this.ExternCopyAtoms(atom, flowObject);
            (Setting as ContainerAtomSettingBase).isOnClone = false;
            return atom;
        }


        public override bool Validate()
        {
            CleanValidateResult();

            this.Init(this);
            if (IfAtomBeforElse == null)
            {
                AppendBuildMessage("0x004301A2", TranslateHelper.Translate("Atom.AlgoCntr.ElseLogic.IfAtomNotBeforElse", true, false), InfoType.Error);
                return false;
            }

            // The base is the If validation, which also resets ConditionPass and checks this
            // atom's own condition reference.
            return base.Validate();
        }



        protected override AtomStatus DoRun()
        {
            this.Init(this);
            if (this.CheckRunAllowable())
            {
                // The If run evaluates this atom's condition, writes ConditionPass and runs
                // children only if it holds. When an earlier branch already passed, Skip is
                // returned and its own condition is not evaluated.
                return base.DoRun();
            }
            else
            {
                return AtomStatus.Skip;
            }
        }
    }


    public static class AlgoLogicElseAtomExtern
    {
        public static void Init(this IAlgoLogicElseAtom obj, IAtom atom)
        {

            // The previous results are cleared first, so a chain that is no longer valid leaves
            // IfAtomBeforElse null.
            obj.ElseIfAtomBeforElseList.Clear();
            obj.IfAtomBeforElse = null;

            var flowObject = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetOwnerFlow(atom);
            var afcFlow = flowObject as IAtomContainerObject;
            var parent = afcFlow.ExternFindParent(atom);

            if (parent != null)
            {
                // Walks backward from the sibling just before atom. For siblings [If, ElseIf A,
                // ElseIf B, Else], the Else collects B, then A, and stops at If. Because
                // AtomAlgoLogicElseIf derives from AtomAlgoLogicIF, the cast accepts both.
                for (int i = parent.Childs.IndexOf(atom) - 1; i >= 0; i--) 
                {
                    var curAtom = parent.Childs.ElementAt(i) as AtomAlgoLogicIF;
                    if (curAtom == null)
                    {
                        // Any sibling that is not an If type ends the scan, so a gap breaks the
                        // chain and leaves IfAtomBeforElse null.
                        break;
                    }

                    if (curAtom is AtomAlgoLogicElseIf ee)
                    {
                        obj.ElseIfAtomBeforElseList.Add(ee);
                    }
                    else
                    {
                        // Only a plain If (not an Else-If) closes the chain.
                        obj.IfAtomBeforElse = curAtom;
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Reads the ConditionPass values left by the earlier atoms in this run. Example: If false,
        /// ElseIf B true gives isPass true, so this returns false and the branch is skipped. The
        /// caller must have run Init with a non-null IfAtomBeforElse.
        /// </summary>
        public static bool CheckRunAllowable(this IAlgoLogicElseAtom obj)
        {
            bool isPass = obj.IfAtomBeforElse.ConditionPass;
            if (!isPass)
            {
                foreach (var elseif in obj.ElseIfAtomBeforElseList)
                {
                    isPass = elseif.ConditionPass;
                    if (isPass)
                    {
                        break;
                    }
                }
            }

            // Inverted, because a branch may run only when nothing before it passed.
            return !isPass;
        }
    }
}
