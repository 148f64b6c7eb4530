/*
 * Edits an ordered list of atom editor items held in the tool's HMIAdvanceCommonAtomEditorSetting,
 * and keeps an ObservableCollection of item view models in the same order so that index i in both
 * lists refers to the same item. The add, delete and move commands change the model list first and
 * the view-model list second. An atom change in any of the flow page set's child pages makes every
 * item view model refresh its atom choices, and OnClean detaches those handlers.
 * ShowAtomSettingWindow opens an editing dialog for the display-selected item's atom and saves
 * only when that dialog returns true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.StartPage;
using DALMELIO.Services.Zalnovio.HMI.Tools.Advance;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;

namespace DALMELIO.Presentation.ViewModels.HMI.Advance
{
    public class HMIAdvanceCommonAtomEditorViewModel : HMIToolThumbnailViewModel
    {
        /// <summary>
        /// Cast from the tool's InputSetting in the constructor; its HMIAtomEditorItems list is the
        /// model that the item view models wrap.
        /// </summary>
        private HMIAdvanceCommonAtomEditorSetting _setting;

        public ObservableCollection<HMIAtomEditorItemViewModel> HMIAtomEditorItemsViewModels { get; private set; }
                    = new ObservableCollection<HMIAtomEditorItemViewModel>();
        public IconEnum EditButtonIcon { get; set; }
        = IconEnum.GLGuanLiYuan_ShuZu_ChaKanZuJian;
        public ButtonCommand EditAtomCommand { get; set; }
        public ButtonCommand AddCommand { get; set; }
        public ButtonCommand UpCommand { get; set; }
        public ButtonCommand DownCommand { get; set; }
        public ButtonCommand DeleteCommand { get; set; }

        private string _searchText = "";
        /// <summary>
        /// Null is stored as an empty string, so the getter never returns null.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (value == null)
                {
                    _searchText = string.Empty;
                }
                else
                {
                    _searchText = value;
                }
                RaisePropertyChanged(nameof(SearchText));
            }
        }
        private ObservableCollection<IAtom> _atomList = new ObservableCollection<IAtom>();
        private HMIAtomEditorItemViewModel _selectedEditorItemVM;
        /// <summary>
        /// The item picked in the editing list; Delete, UpMove and DownMove act on it and do
        /// nothing while it is null.
        /// </summary>
        public HMIAtomEditorItemViewModel SelectedEditorItemVM
        {
            get => _selectedEditorItemVM;
            set
            {
                _selectedEditorItemVM = value;
                RaisePropertyChanged(nameof(SelectedEditorItemVM));
            }
        }
        private HMIAtomEditorItemViewModel _selectedDisplayItemVM;
        /// <summary>
        /// The getter reads the model, not the backing field: it returns the first item view model
        /// whose CurrentItem has DisplaySelected set. The setter clears the flag on every model
        /// item and then sets it on the new value. Assigning null only raises the notification and
        /// leaves the flags as they are, so the getter keeps returning the item that was flagged
        /// before.
        /// </summary>
        public HMIAtomEditorItemViewModel SelectedDisplayItemVM
        {
            get => HMIAtomEditorItemsViewModels.Where(x => x.CurrentItem.DisplaySelected == true).FirstOrDefault();
            set
            {
                _selectedDisplayItemVM = value;
                RaisePropertyChanged(nameof(SelectedDisplayItemVM));
                if (value != null)
                {
                    foreach (var item in _setting.HMIAtomEditorItems)
                    {
                        item.DisplaySelected = false;
                    }
                    _selectedDisplayItemVM.CurrentItem.DisplaySelected = true;
                } 
            }
        }

        public IFlowPageService FlowPageService => ServiceManager.Instance.GetService<IFlowPageService>();

        public HMIAdvanceCommonAtomEditorViewModel(IHMITool tool) : base(tool)
        {
            // Only the child pages present at construction are subscribed, so pages added later
            // are not watched by this instance.
            FlowPageService.FlowPageSet.ChildPages.ForEach(x => { x.AtomsChanged += HMIAdvanceCommonAtomEditorViewModel_AtomsChanged; });

            _setting = tool.InputSetting as HMIAdvanceCommonAtomEditorSetting;
            EditAtomCommand = new ButtonCommand("HMI.EditToolBlock", EditAtom) { Icon = IconEnum.GLGuanLiYuan_ShuZu_ChaKanZuJian };
            AddCommand = new ButtonCommand("HMI.AddTB", Add);
            UpCommand = new ButtonCommand("HMI.UpTB", UpMove);
            DownCommand = new ButtonCommand("HMI.DownTB", DownMove);
            DeleteCommand = new ButtonCommand("HMI.DeleteTB", Delete) { Icon = IconEnum.XinJianDaoMoBan };

            // Builds one view model per model item, in the same order, which sets up the index
            // match that the commands keep.
            foreach (var set in _setting.HMIAtomEditorItems)
            {
                HMIAtomEditorItemsViewModels.Add(new HMIAtomEditorItemViewModel(set));
            }
        }
        protected override void OnClean()
        {
            // Detaches from the pages present now, mirroring the constructor, so the pages stop
            // calling into a cleaned view model.
            FlowPageService.FlowPageSet.ChildPages.ForEach(p => { p.AtomsChanged -= HMIAdvanceCommonAtomEditorViewModel_AtomsChanged; });

            foreach (var item in HMIAtomEditorItemsViewModels)
            {
                item.Clean();
            }

            HMIAtomEditorItemsViewModels.Clear();
            _atomList.Clear();
            base.OnClean();
        }
        private void SelectAtom(object obj)
        {
            bool? result = ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.AlgoFlowContainer, this);
        }
        private void EditAtom(object obj)
        {
            ShowAtomSettingWindow();
        }
        /// <summary>
        /// Removes both the model item and its view model so that the two lists stay aligned.
        /// </summary>
        private void Delete(object obj)
        {
            if (SelectedEditorItemVM != null)
            {
                _setting.HMIAtomEditorItems.Remove(SelectedEditorItemVM.CurrentItem);
                HMIAtomEditorItemsViewModels.Remove(SelectedEditorItemVM);
            }
        }
        /// <summary>
        /// The model item and its view model move by the same step. The selection is captured
        /// before the view-model move and assigned back afterwards, because the remove-and-insert
        /// inside MoveUp can make a bound list control clear its selection.
        /// </summary>
        private void UpMove(object obj)
        {
            if (SelectedEditorItemVM != null)
            {
                this.MoveUp(_setting.HMIAtomEditorItems, SelectedEditorItemVM.CurrentItem);
                var selectedItemVM = SelectedEditorItemVM;
                this.MoveUp(HMIAtomEditorItemsViewModels, SelectedEditorItemVM);
                SelectedEditorItemVM = selectedItemVM;
            }
        }
        private void DownMove(object obj)
        {
            if (SelectedEditorItemVM != null)
            {
                this.MoveDown(_setting.HMIAtomEditorItems, SelectedEditorItemVM.CurrentItem);
                var selectedItemVM = SelectedEditorItemVM;
                this.MoveDown(HMIAtomEditorItemsViewModels, SelectedEditorItemVM);
                SelectedEditorItemVM = selectedItemVM;
            }
        }
        /// <summary>
        /// A new item is named Atom followed by the lowest free number. Only names that are exactly
        /// Atom plus digits are parsed, and GetName picks the number. For example, with Atom1 and
        /// Atom3 present the new item is Atom2, and names such as MyAtom or Atom2a are ignored.
        /// </summary>
        private void Add(object obj)
        {
            string nameStart = "Atom";
            var nameIndexList = _setting.HMIAtomEditorItems.Where(x => Regex.Match(x.ItemName, "^" + nameStart + @"\d+$").Success).Select(x => int.Parse(x.ItemName.Replace(nameStart, ""))).ToList();
            string itemName = GetName(nameIndexList, nameStart);

            HMIAtomEditorItem item = new HMIAtomEditorItem() { ItemName = itemName };

            _setting.HMIAtomEditorItems.Add(item);
            HMIAtomEditorItemsViewModels.Add(new HMIAtomEditorItemViewModel(item));
        }
        /// <summary>
        /// Removes the item and reinserts it one place nearer the front. At index 0, or when
        /// IndexOf gives -1, the list is unchanged. For example, moving B in [A, B, C] gives [B, A,
        /// C].
        /// </summary>
        public void MoveUp<T>(IList<T> objects, T item)
        {
            int nIndex = objects.IndexOf(item);
            if (nIndex > 0)
            {
                objects.Remove(item);
                objects.Insert(--nIndex, item);
            }
        }
        /// <summary>
        /// Moves the item one place nearer the end, and the last item stays put. For example, B in
        /// [A, B, C] is removed to leave [A, C] and reinserted at index 2, giving [A, C, B].
        /// </summary>
        public void MoveDown<T>(IList<T> objects, T item)
        {
            int nIndex = objects.IndexOf(item);
            if (nIndex < objects.Count - 1)
            {
                objects.Remove(item);
                objects.Insert(++nIndex, item);
            }
        }
        /// <summary>
        /// Returns nameStart plus the smallest positive number missing below the current maximum,
        /// or the maximum plus one when there is no gap; an empty list gives nameStart1. For
        /// example, [1, 2] checks only 1, finds no gap and returns Atom3. [5] returns Atom1. [0]
        /// also returns Atom1, because the loop does not run and 0 + 1 is used. The passed list is
        /// emptied before returning.
        /// </summary>
        private string GetName(List<int> nameIndexList, string nameStart)
        {
            string itemName = string.Empty;
            if (!nameIndexList.Any())
            {
                itemName = nameStart + "1";
            }
            else
            {
                for (int i = 1; i < nameIndexList.Max(); i++)
                {
                    if (!nameIndexList.Contains(i))
                    {
                        itemName = $"{nameStart}{i}";
                        break;
                    }
                }
                if (itemName == string.Empty)
                {
                    itemName = $"{nameStart}{nameIndexList.Max() + 1}";
                }
            }
            nameIndexList.Clear();

            return itemName;
        }
        /// <summary>
        /// Works only when a display-selected item has an atom; otherwise it shows a warning. The
        /// atom is put on the real-time interop service before the dialog opens, and after a true
        /// result it is read back from that service. Whatever atom the service holds at that point
        /// is the one that gets saved.
        /// </summary>
        public void ShowAtomSettingWindow()
        {
            var messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
            if (SelectedDisplayItemVM != null && SelectedDisplayItemVM.CurrentItem.Atom != null)
            {
                var windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();
                var interopService = ServiceManager.Instance.GetService<IRealTimeInteropService>();

                bool? result = false;
                interopService.Atom = SelectedDisplayItemVM?.CurrentItem?.Atom;
                // A group module opens the flow editor with its own view model, and any other atom
                // opens the appearance window.
                if (SelectedDisplayItemVM.CurrentItem.Atom is AtomGroupModule atomGroupModule)
                {
                    result = windowPopupService.ShowDialogWindow(WindowType.EditAtomGroupModuleFlow, new EditAtomGroupModuleViewModel(atomGroupModule));
                }
                else
                {
                    result = windowPopupService.ShowDialogWindow(WindowType.EditAppearance); 
                }

                if (result == true)
                {
                    var atom = interopService.Atom;
                    // An atom that saves itself is saved on a background task while the wizard
                    // window shows a saving message; any other atom goes through
                    // ZalnovioSaveHelper.
                    if (atom is IAtomIndependentlySavable idSaveAtom)
                    {
                        var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
                        wizardManager.Startup("AlgoFlowSave", TranslateHelper.Translate("AlgoCntr.Saving") ?? "", () =>
                        {
                            ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("AlgoFlowSave", () =>
                            {
                                try
                                {
                                    var sw = new System.Diagnostics.Stopwatch();
                                    sw.Start();
                                    idSaveAtom.DoSave();
                                    sw.Stop();
                                    // When the save finishes within 500 ms the task waits another
                                    // 500 ms, so the saving window stays open long enough to be
                                    // seen before finally closes it.
                                    if (sw.ElapsedMilliseconds <= 500)
                                    {
                                        System.Threading.Thread.Sleep(500);
                                    }
                                }
                                catch (Exception e)
                                {
                                    wizardManager.Close();
                                    // The failure is logged with the full exception text and is
                                    // not rethrown.
                                    DALMELIO.Models.Base.Specific.Log.RunningLog.ShowError("0x00D00009", this.GetType().Name, e.ToString());
                                }
                                finally
                                {
                                    wizardManager.Close();
                                }
                            });
                        });
                    }
                    else
                    {
                        ZalnovioSaveHelper.Save();
                    }
                }
            }
            else
            {
                // The warning says which condition failed: no item is display-selected, or the
                // selected item has no atom.
                if (SelectedDisplayItemVM == null)
                {
                    messageBoxService.ShowMessageBox(TranslateHelper.Translate("HMI.Advance.CommonAtomEditor.SettingView.MessageTitle"),
                    TranslateHelper.Translate("HMI.Advance.CommonAtomEditor.SettingView.MessageContent2"), MessageBoxButtonEnum.Warning);
                }
                else if (SelectedDisplayItemVM.CurrentItem.Atom == null)
                {
                    messageBoxService.ShowMessageBox(TranslateHelper.Translate("HMI.Advance.CommonAtomEditor.SettingView.MessageTitle"),
                    TranslateHelper.Translate("HMI.Advance.CommonAtomEditor.SettingView.MessageContent3"), MessageBoxButtonEnum.Warning);
                }
                else
                {
                    messageBoxService.ShowMessageBox(TranslateHelper.Translate("HMI.Advance.CommonAtomEditor.SettingView.MessageTitle"),
                    TranslateHelper.Translate("HMI.Advance.CommonAtomEditor.SettingView.MessageContent4"), MessageBoxButtonEnum.Warning);
                }
            }
        }
        /// <summary>
        /// Any atom change in a watched page makes every item rebuild its atom choices, whichever
        /// page or atom changed.
        /// </summary>
        private void HMIAdvanceCommonAtomEditorViewModel_AtomsChanged(object sender, CollectionChangedArgs<IAtom> e)
        {
            foreach (var item in HMIAtomEditorItemsViewModels)
            {
                item.UpdateSelectAtomVMItems();
            }
        }
    }
}
