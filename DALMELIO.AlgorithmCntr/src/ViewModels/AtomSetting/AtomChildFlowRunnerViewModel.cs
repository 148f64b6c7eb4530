using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DALMELIO.AlgorithmCntr.Models;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.AlgorithmCntr.ViewModels.AtomSetting
{
    /// <summary>
    /// Settings view model for a child-flow runner atom: it binds the runner's input references to
    /// a list editor, and its handler mirrors reference-list edits onto the runner's output items.
    /// </summary>
    public class AtomChildFlowRunnerViewModel : AtomSettingViewModelBase
    {
        public AtomRefInputItemCollectionControlViewModel RefInputItemCollectionControlViewModel { get; set; }

        /// <summary>
        /// Reads through Runner, so this and FlowTreeDisplayName are only usable while Runner is
        /// set; OnClean sets it to null.
        /// </summary>
        public AlgoFlowTree FlowTree
        {
            get
            {
                return Runner.FlowInstance;
            }
        }
        public string FlowTreeDisplayName
        {
            get
            {
                var translateKey = "AtomAlgoCntr.FlowTreeName.";
                // The custom name is looked up under a translation key prefix, and the result
                // still containing that prefix is taken as a missed lookup. Example: CustomName
                // "Main" with SequenceOfCntr 2 gives "<translation>_2" on a hit, or "Main_2" when
                // the returned text still contains "AtomAlgoCntr.FlowTreeName.".
                var disPlayName = (translateKey + FlowTree.CustomName).Translate() + "_" + FlowTree.SequenceOfCntr;
                if (disPlayName.Contains(translateKey))
                {
                    return FlowTree.CustomName + @"_" + FlowTree.SequenceOfCntr;
                }
                else
                {
                    return disPlayName;
                }
            }
        }

        /// <summary> 処理ユニット（保存対象データ） </summary>
        public AtomChildFlowRunner Runner { get; set; }

        /// <summary>
        /// Base cleanup runs first, then the runner reference is dropped and the input list view
        /// model is cleaned.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            Runner = null;
            RefInputItemCollectionControlViewModel.Clean();
        }

        /// <summary>
        /// The atom must be an AtomChildFlowRunner: the cast yields null otherwise, and
        /// OpenInputList dereferences Runner straight away.
        /// </summary>
        public AtomChildFlowRunnerViewModel(IAtom atom) : base(atom)
        {
            Runner = atom as AtomChildFlowRunner;
            OpenInputList();
        }

        protected virtual void OpenInputList()
        {
            // The editor is built over the runner's InputRefItems and may pick references from
            // variables, system variables, atoms or recipes.
            RefInputItemCollectionControlViewModel = new AtomRefInputItemCollectionControlViewModel(Runner, Runner.MySetting.InputRefItems, null, DataSource.Variable | DataSource.SystemVariable | DataSource.Atom | DataSource.Recipe);

            // New rows get the "Input_" prefix and type object, with name and type locked on the
            // collection.
            RefInputItemCollectionControlViewModel.DefaultName = "Input_";
            RefInputItemCollectionControlViewModel.DefaultType = typeof(object);
            RefInputItemCollectionControlViewModel.IsNameEditable = false;
            RefInputItemCollectionControlViewModel.ShowSelectType = false;
            // Rows already present when the list opens get the same locks individually.
            foreach (var item in RefInputItemCollectionControlViewModel.InputViewModels)
            {
                item.IsNameEditable = false;
                item.ShowSelectType = false;
            }
        }

        protected virtual void OpenOutPutList(object obj)
        {
        }

        /// <summary>
        /// Keeps Runner's output items in step with a reference list, matching outputs by name.
        /// </summary>
        private void RefOutputItemCollectionControlViewModel_RefInputItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.AddItem)
            {
                // For an added item, an output with the same name is removed first, so the name
                // stays unique, before a new output with the item's name and type is added.
                var item = e.NewValue as RefInputItem;
                var fit = Runner.OutputItems.Items.Where(x => x.Name == item.Name).FirstOrDefault();

                if (fit != null)
                {
                    Runner.RemoveOutputItem(fit.Id);
                }
                Runner.AddOutputItem(item.Name, false, item.Type, null, false);
            }
            else if (mode == RefChangeMode.RemoveItem)
            {
                var item = e.Source as RefInputItem;
                // Removal matches on both name and type, so an output with the same name but a
                // different type is left alone.
                var fit = Runner.OutputItems.Items.Where(x => x.Name == item.Name && x.Type == item.Type).FirstOrDefault();
                if (fit != null)
                {
                    var itemId = fit.Id;
                    Runner.RemoveOutputItem(itemId);
                    return;
                }
            }
            else if (mode == RefChangeMode.Renamed)
            {
                var item = e.Source;
                // A rename is located by the old name in e.OldValue, and the output takes
                // e.NewValue as its new name.
                var fit = Runner.OutputItems.Items.Where(x => x.Name == (e.OldValue.ToString())).FirstOrDefault();
                if (fit != null)
                {
                    var itemId = fit.Id;
                    Runner.RenameOutputItem(itemId, e.NewValue.ToString());
                    return;
                }
            }
            else if (mode == RefChangeMode.Type)
            {
                var item = e.Source as RefInputItem;
                // A type change finds the output by name only and assigns the item's new type.
                var fit = Runner.OutputItems.Items.Where(x => x.Name == item.Name).FirstOrDefault();
                if (fit != null)
                {
                    var itemId = fit.Id;
                    Runner.ChangeOutputItemType(itemId, item.Type);
                }
            }
        }

    }

    /// <summary>
    /// Settings view model for an IF block, editing the condition reference and the invert flag on
    /// the atom's AtomAlgoLogicIFSetting.
    /// </summary>
    public class AtomAlgoLogicIFViewModel : AtomSettingViewModelBase
    {
        public AtomRefItemControlViewModel ConditionRefItemViewModel { get; set; }
        public CheckBoxHeaderViewModel InvertConditionVM { get; set; }

        public AtomAlgoLogicIFViewModel(IAtom atom) : base(atom)
        {
            var setting = atom.Setting as AtomAlgoLogicIFSetting;
            ConditionRefItemViewModel = new AtomRefItemControlViewModel(atom, setting, setting.ConditionRefItem) { Description = "Atom.AlgoCntr.LogicIF.Condition".Translate() };
            // The getter and setter lambdas capture the setting object, so the checkbox reads and
            // writes InvertCondition on it directly.
            InvertConditionVM = new CheckBoxHeaderViewModel("Atom.AlgoCntr.LogicIF.InvertCondition", x =>
            {
                setting.InvertCondition = x;
            }, () =>
            {
                return setting.InvertCondition;
            });

            Items.Add(ConditionRefItemViewModel);
            Items.Add(InvertConditionVM);

        }
    }

    /// <summary>
    /// Reuses the IF editor unchanged, so an else-if atom's Setting must also be an
    /// AtomAlgoLogicIFSetting for the base constructor's cast and dereference to succeed.
    /// </summary>
    public class AtomAlgoLogicElseIFViewModel : AtomAlgoLogicIFViewModel
    {
        public AtomAlgoLogicElseIFViewModel(IAtom atom) : base(atom)
        {

        }
    }

    /// <summary>
    /// Settings view model for a loop block with an optional iteration count and a continue-flag
    /// reference.
    /// </summary>
    public class AtomAlgoLogicLoopViewModel : AtomSettingViewModelBase
    {
        public AtomRefItemControlViewModel LoopNumverRefItemViewModel { get; set; }
        public AtomRefItemControlViewModel LoopContinueFlagRefItemViewModel { get; set; }
        public CheckBoxHeaderViewModel LoopNumberEnableViewModel { get; set; }

        public AtomAlgoLogicLoopViewModel(IAtom atom) : base(atom)
        {
            // The loop count input is bounded to the range 1 to 999.
            LoopNumverRefItemViewModel = new AtomRefItemControlViewModel(atom, atom.Setting as AtomAlgoLogicLoopSetting, (atom.Setting as AtomAlgoLogicLoopSetting).LoopNumber)
            {
                Description = "Atom.AlgoCntr.LogicLOOP.LoopNumber".Translate(),
                MaxValue = 999,
                MinValue = 1,
            };
            LoopContinueFlagRefItemViewModel = new AtomRefItemControlViewModel(atom, atom.Setting as AtomAlgoLogicLoopSetting, (atom.Setting as AtomAlgoLogicLoopSetting).LoopContinueFlag)
            {
                Description = "Atom.AlgoCntr.LogicLOOP.LoopContinueFlag".Translate()
            };


            // Toggling count mode also enables or disables the count field and adds or removes an
            // int output named "TotalTimes", so that output is present only while counting is on.
            LoopNumberEnableViewModel = new CheckBoxHeaderViewModel("Atom.AlgoCntr.LogicLOOP.LoopNumberEnable", x =>
            {
                (atom.Setting as AtomAlgoLogicLoopSetting).LoopNumberEnable = x;
                LoopNumverRefItemViewModel.IsEnabled = x;
                if (x)
                {
                    this.Atom.AddOutputItem("TotalTimes", true, typeof(int), "Total Times", false);
                }
                else
                {
                    this.Atom.RemoveOutputItemByName("TotalTimes");
                }
            }, () =>
            {
                return (atom.Setting as AtomAlgoLogicLoopSetting).LoopNumberEnable;
            });
            // The count field's enabled state is set here from the stored flag, matching what the
            // toggle handler would set.
            LoopNumverRefItemViewModel.IsEnabled = (atom.Setting as AtomAlgoLogicLoopSetting).LoopNumberEnable;
            Items.Add(LoopNumberEnableViewModel);
            Items.Add(LoopNumverRefItemViewModel);
            Items.Add(LoopContinueFlagRefItemViewModel);
        }
    }
}
