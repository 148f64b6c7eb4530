/*
 * Backs the settings dialog of a constant atom, whose reference input items are mirrored one to
 * one by output items of the same name on the atom. The input collection view model raises change
 * events, and the handler turns each retype, rename, add or remove of an input into the matching
 * change on the output found under that input's name. A multi-select command adds inputs in bulk
 * from selected reference tree nodes, and it is enabled only while the service status is Edit. The
 * two subscriptions made in the constructor are removed again in OnClean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Setting
{
    public class AtomSettingConstantViewModel:AtomSettingViewModelBase
    {
        public AtomRefInputItemCollectionControlViewModel RefInputItemCollectionControlViewModel { get; set; }

        public ButtonCommand AddMultipleInputEXCommand { get; set; }

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.MediumLarge;

        public AtomSettingConstant MySetting { get; set; }

        public AtomConstant MyAtom { get; set; }

        /// <summary>
        /// Bound to the view to lock editing; it is set from UpdateControlStatus and raises a
        /// change notification on every assignment, even when the value does not change.
        /// </summary>
        private bool statusEnable = true;
        public bool StatusEnable
        {
            get { return statusEnable; }
            set
            { 
                statusEnable = value;
                RaisePropertyChanged("StatusEnable");
            }
        }

        public AtomSettingConstantViewModel(IAtom atom)
            : base(atom)
        {
            // The constructor expects an AtomConstant whose setting is an AtomSettingConstant,
            // because MySetting.InputItems is read a few lines below.
            MyAtom = atom as AtomConstant;
            MySetting = atom.Setting as AtomSettingConstant;
            AddMultipleInputEXCommand = new ButtonCommand("AlgoCntr.AddMulitInput",AddMulitInputEX) { Icon = IconEnum.SFAdd, IsShowText=false};
            // Inputs may draw from any of the DataSource flags OR-ed together here; a new input
            // starts with type object and the default name Data.
            RefInputItemCollectionControlViewModel = new AtomRefInputItemCollectionControlViewModel(atom, MySetting.InputItems, null, DataSource.Manual | DataSource.Atom| DataSource.Variable | DataSource.Recipe| DataSource.GroupInput | DataSource.SystemVariable | DataSource.AlgoCntrFlowInput | DataSource.AlgoCntrFlowVariable)
            {
                DefaultType = typeof(object),
                DefaultName = "Data"
            };

            // Hides the type picker only on inputs that exist now; inputs added later get the same
            // treatment in the Added branch of the change handler.
            foreach (AtomRefInputItemControlViewModel item in this.RefInputItemCollectionControlViewModel.InputViewModels)
            {
                item.ShowSelectType = false;
            }
            this.RefInputItemCollectionControlViewModel.RefInputItemChanged += RefInputItemCollectionControlViewModel_RefInputItemChanged;

            // The service holds this handler until OnClean removes it, so the view model stays
            // reachable through the service until then.
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += AtomSettingConstantViewModel_StatusChanged;
        }

        private void AtomSettingConstantViewModel_StatusChanged(object sender, EventArgs e)
        {
            // Re-evaluated on each status change: the bulk-add button is enabled only for Edit and
            // disabled for every other status.
            AddMultipleInputEXCommand.IsEnabled = ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Edit;
        }

        /// <summary>
        /// Static and mutable, so this single list is shared by every instance of the class.
        /// </summary>
        public static List<Type> ItemTypeList = new List<Type>()
        {
            typeof(IBitmap),
            typeof(bool),
            typeof(byte),
            typeof(char),
            typeof(VPColor),
            typeof(DateTime),
            typeof(double),
            typeof(short),
            typeof(int),
            typeof(string),
            typeof(ushort),
            typeof(uint),
            typeof(object)
        };

        /// <summary>
        /// Recomputed on every read: finds the flow page that owns MyAtom through the flow page
        /// service and asks FlowPage for the atoms available to this atom.
        /// </summary>
        public IEnumerable<IAtom> ContainerAtoms => GetAvailableAtoms();

        private IEnumerable<IAtom> GetAvailableAtoms()
        {
            FlowPage flowPage = ServiceManager.Instance
                .GetService<IFlowPageService>()
                .FlowPageSet.GetOwnerPage(MyAtom) as FlowPage;

            return FlowPage.GetAvailableAtoms(flowPage, MyAtom, false);
        }

        protected override void UpdateControlStatus()
        {
           base.UpdateControlStatus();

            // Inputs stay editable only while not at runtime.
            StatusEnable = !IsRuntime;
        }

        /// <summary>
        /// Keeps the atom's outputs in step with the inputs, matching each input to its output by
        /// name. Any exception thrown while doing so is logged and not rethrown, so the input
        /// change stays in place even when the output was not updated.
        /// </summary>
        private void RefInputItemCollectionControlViewModel_RefInputItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> args)
        {
            try
            {
                if (mode == RefChangeMode.Type)
                {
                    RefInputItem inputItem = args.Source as RefInputItem;
                    Type newType = (Type)args.NewValue;

                    // 先改寄存器 
                    string outputItemId = MyAtom.OutputItems.GetItemByName(inputItem.Name).Id;
                    // The output is located by the input's name and then changed through its id.
                    MyAtom.ChangeOutputItemType(outputItemId, newType);

                    // 再改VP
                    AtomRefInputItemControlViewModel atomRefInputItemControlViewModel = this.RefInputItemCollectionControlViewModel.InputViewModels.Where(x => x.RefInputItem == inputItem).FirstOrDefault();
                    // After a switch to char, the row's custom value is reset to the character
                    // '0'.
                    if(atomRefInputItemControlViewModel.Type == typeof(char))
                    {
                        atomRefInputItemControlViewModel.RefItemControlViewModel.CustomValue = '0';
                    }
                }
                else if (mode == RefChangeMode.Renamed)
                {
                    string oldName = args.OldValue as string;
                    string newName = args.NewValue as string;

                    // 改寄存器 
                    var outputItemId = MyAtom.OutputItems.GetItemByName(oldName).Id;
                    // The output still carries the old name, so it is looked up by args.OldValue
                    // and then given the new name.
                    MyAtom.OutputItems.GetItemByName(oldName).Rename(newName);
                }
                else if (mode == RefChangeMode.SourceId)
                {

                }
                else if (mode == RefChangeMode.Added)
                {
                    RefInputItem inputItem = args.Source as RefInputItem;

                    // Each new input gets an output of the same name and type, which later retype,
                    // rename and remove events find by that name.
                    MyAtom.AddOutputItem(inputItem.Name, false, inputItem.Type);

                    var atomRefInputItemControlViewModel = this.RefInputItemCollectionControlViewModel.InputViewModels.Where(x => x.RefInputItem == inputItem).FirstOrDefault();
                    if (atomRefInputItemControlViewModel != null) {
                        // New rows also hide the type picker, like the rows prepared in the
                        // constructor.
                        atomRefInputItemControlViewModel.ShowSelectType = false;
                    }

                }
                else if (mode == RefChangeMode.Removed)
                {
                    RefInputItem inputItem = args.Source as RefInputItem;

                    var outputItemId = MyAtom.OutputItems.GetItemByName(inputItem.Name).Id;
                    MyAtom.RemoveOutputItem(outputItemId);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }
        /// <summary>
        /// 多选
        /// </summary>
        /// <param name="obj"></param>
        private void AddMulitInputEX(object obj)
        {
            // The parameter must be a list of selected reference tree nodes; any other value, null
            // included, adds nothing.
            var list=(obj as IList<SelectableReferenceTreeData>);
            if (list != null)
            {
                foreach (SelectableReferenceTreeData node in list)
                {
                    // One input is added per node, typed after the node, and its reference is then
                    // pointed at the node's id.
                    var item=RefInputItemCollectionControlViewModel.AddInputItem(node.Type);
                    MySetting.SetReference(item.Item, node.Id, "");
                }
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            // Detaching both handlers lets the input collection and the service release this view
            // model; the child view model is cleaned after that.
            this.RefInputItemCollectionControlViewModel.RefInputItemChanged -= new RefChangedEventHandler(this.RefInputItemCollectionControlViewModel_RefInputItemChanged);
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= AtomSettingConstantViewModel_StatusChanged;
            RefInputItemCollectionControlViewModel.Clean();
        }
    }
}
