/*
 * Extension methods that walk the tree of flow view models depth-first. Only children that are
 * AlgoCntrDisplayItemViewModel are descended into, so other items such as breaks are visited but
 * never expanded. Insert creates a new atom through the atom factory using an ID and sequence
 * taken from the flow, then places it in the container's model. The lookup methods return the
 * first match found in pre-order, and the status update works through each subtree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.AlgorithmCntr.ViewModels.AtomSetting;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms
{
    public static class AtomContainerObjectViewModelExtern
    {
        /// <summary>
        /// Returns the container whose direct children include vm, searching obj first and then
        /// each nested container in order; a null vm or no match gives null.
        /// </summary>
        public static IAtomContainerObjectViewModel FindParent(this IAtomContainerObjectViewModel obj, IViewModel vm)
        {
            if (vm == null)
            {
                return null;
            }

            if (obj.ChildViewModels.Contains(vm))
            {
                return obj;
            }
            else
            {
                foreach (AlgoDisplaylItemViewModel child in obj.ChildViewModels)
                {
                    if (child is AlgoCntrDisplayItemViewModel childVm)
                    {
                        var parent = FindParent(childVm, vm);
                        if (parent != null)
                        {
                            return parent;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The ID and sequence come from the flow before the atom is created, and every new atom is
        /// created at position 0,0.
        /// </summary>
        public static void Insert(this IAtomContainerObjectViewModel obj, int index, ToolViewModel tool, AlgoFlowTree flow, out IAtom atom)
        {
            var factory = ServiceManager.Instance.GetService<IAtomFactoryManager>();

            flow.GenerateIDAndSequence(out string atomId, out int sequence);

            atom = null;
            atom = factory.Create(tool.Info, 0.0, 0.0, atomId, sequence);

            // A null result from the factory becomes an exception, so the caller never receives a
            // null atom.
            if(atom == null)
            {
                throw new Exception($"Can not create atom {tool.Info}");
            }

            if(atom is AtomChildFlowRunner runner)
            {
                // A child-flow runner takes its flow ID from InsertAtomDataContext; if the context
                // is not a string, FlowId becomes null. Inputs and outputs are then initialised
                // from that ID.
                runner.MySetting.FlowId = obj.InsertAtomDataContext as string;
                runner.InitInputAndOutput();
            }

            // The atom is inserted into the container model at the given index; the view models
            // are not touched here.
            obj.ContainerObject.InsertAtoms(index, new List<IAtom>(1) { atom });

            // A switch gets its default case only after it has been inserted into the container.
            if (atom is AtomAlgoLogicSwitch switchAtom)
            {
                switchAtom.AddDefaultCase();
            }
        }

        /// <summary>
        /// Collects matches in pre-order into viewModels and stops once the list holds findNum
        /// entries. Entries already in the list count toward that limit, and the default
        /// int.MaxValue collects every match.
        /// </summary>
        public static void GetItemViewModel(this IAtomContainerObjectViewModel obj, Func<AlgoDisplaylItemViewModel, bool> checKFunc, ref List<AlgoDisplaylItemViewModel> viewModels, int findNum = int.MaxValue) 
        {
            foreach (AlgoDisplaylItemViewModel vm in obj.ChildViewModels)
            {
                // Checked before each child and in each recursive call. With findNum 1, the first
                // match is added, the nested call returns at once, and the loop exits at the next
                // child.
                if (viewModels.Count >= findNum)
                {
                    return;
                }
                if (checKFunc(vm))
                {
                    viewModels.Add(vm);
                }

                if (vm is AlgoCntrDisplayItemViewModel childVm)
                {
                    childVm.GetItemViewModel(checKFunc, ref viewModels, findNum);
                }
            }
        }

        /// <summary>
        /// obj updates itself first; each container child is then handled recursively, so its
        /// descendants are updated before the child's own UpdateStatus call below.
        /// </summary>
        public static void UpdateChildsStatus(this IAtomContainerObjectViewModel obj)
        {
            if(obj is AlgoDisplaylItemViewModel current)
            {
                current.UpdateStatus();
            }

            foreach (AlgoDisplaylItemViewModel vm in obj.ChildViewModels)
            {
                if (vm is AlgoCntrDisplayItemViewModel subVm)
                {
                    subVm.UpdateChildsStatus();
                }
                vm.UpdateStatus();
            }
        }

        /// <summary>
        /// Pre-order, depth-first search by atom Id: a child is compared before its descendants,
        /// the first match wins, and null is returned when nothing matches.
        /// </summary>
        public static AlgoDisplaylItemViewModel FindItemViewModel(this IAtomContainerObjectViewModel obj, string atomId)
        {
            foreach (AlgoDisplaylItemViewModel vm in obj.ChildViewModels)
            {
                if(vm.AlgoAtom.Id == atomId)
                {
                    return vm;
                }

                if (vm is AlgoCntrDisplayItemViewModel childVm)
                {
                    var ret = childVm.FindItemViewModel(atomId);
                    if(ret !=null)
                    {
                        return ret;
                    }
                }
            } 
            return null;
        }
    }
}
