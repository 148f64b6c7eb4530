/*
 * Ends the nearest enclosing loop. During validation it walks up the owner flow's tree from itself
 * to the closest AtomAlgoLogicLoop and stores it in LoopAtom. If no loop is found, it reports a
 * build error. At run time it sets IsBreakTriggered on the owner AlgoFlowTree, and the loop reads
 * that flag after its children return. Validate must run before DoRun, because the debug log line
 * reads LoopAtom.DisplayName.
 */
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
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
    public class AtomAlgoLogicBreak : AtomBase
    {
        public AtomAlgoLogicLoop LoopAtom { get; set; }
        public override IAtom Clone()
        {

            var atom = new AtomAlgoLogicBreak();
            DoClone(atom);

            return atom;
        }

        public override bool Validate()
        {
            CleanValidateResult();

            // LoopAtom is cleared first so a loop found in an earlier validation can't survive
            // after the atom has been moved out of it.
            LoopAtom = null;

            // The search starts from the flow that owns this atom, looked up through the flow
            // service.
            var root = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetOwnerFlow(this) as IAtomContainerObject;
            if (root != null)
            {
                var loop = GetNearlyLoopAtom(root, this) as AtomAlgoLogicLoop;
                if (loop != null)
                {
                    LoopAtom = loop;
                }
            }

            if (LoopAtom == null)
            {
                AppendBuildMessage("0x004301A1", TranslateHelper.Translate("Atom.AlgoCntr.BreakLogic.NoLoopAtom", true, false), InfoType.Error);
                return false;
            }

            return base.Validate();
        }


        /// <summary>
        /// Recursive walk upward: ExternFindParent gives the container holding cntr. A loop parent
        /// is returned at once, and any other atom parent is searched again from that parent. A
        /// parent that is not an IAtom, such as the flow itself, ends the walk with null. For
        /// example, a Break inside an If inside a Loop returns the Loop after two steps.
        /// </summary>
        public IAtomContainerObject GetNearlyLoopAtom(IAtomContainerObject flow, IAtom cntr)
        {

            var parent = flow.ExternFindParent(cntr);

            if (parent is AtomAlgoLogicLoop loopAtom)
            {
                return loopAtom;
            }
            else if (parent is IAtom atom)
            {
                return GetNearlyLoopAtom(flow, atom);
            }

            return null;
        }




        protected override void CreateSetting()
        {
            Setting = new AtomSettingAlgoLogicBreak();
        }

        protected override AtomStatus DoRun()
        {

            // The flag below is set on the owner flow rather than on LoopAtom; the loop checks it,
            // clears it and leaves its do-while.
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.AlgorithmEditor, GetType().Name, Owner, $"Algo Break工具通知{LoopAtom.DisplayName}终止循环");
            }
            ((ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetOwnerFlow(this)) as AlgoFlowTree).IsBreakTriggered = true;

            return base.DoRun();
        }
    }

    public class AtomSettingAlgoLogicBreak : AtomInputSettingBase
    {

        #region Override Method

        protected override void DoDeserialize(XElement ele)
        {
        }

        protected override XElement DoSerialize()
        {
            // The setting has no state, so it writes an empty Setting element and its deserializer
            // ignores the input.
            return new XElement("Setting");
        }

        #endregion

    }




}
