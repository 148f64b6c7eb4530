/*
 * Wraps an InnerAtomStepManager for the UI. It builds one step view model per model step, tracks
 * the selected step and mirrors the manager's image and graphic events onto the shared display in
 * RecordDisplayHost.InstanceUsedByAtom. Graphics go onto the display in Z-order groups named by
 * GenerateGroupName, and mGraphics maps the same names to their GraphicInfo so Changed handlers
 * can be detached whenever a group leaves the display. The constructor subscribes to manager and
 * service events and OnClean undoes that. The view model is disabled while the service is Running,
 * and selecting a step while it is paused redraws that step's results.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Display;
using System;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using System.Collections.ObjectModel;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    public class InnerAtomStepManager_ViewModel : ViewModel
    {
        /// <summary>
        /// Suffixes appended to every group name; ClearGraphics and RemoveGraphics pick interactive
        /// or static groups by substring match on these.
        /// </summary>
        public const string INTERACTIVE_GRAPHIC_NAME = "@Interactive";
        public const string STATIC_GRAPHIC_NAME = "@Static";

        public InnerAtomStepManager Manager { get; set; }

        /// <summary>
        /// Last interactive graphic reported as selected by Graphic_Changed.
        /// </summary>
        private ICogGraphicInteractive mTempGraphic;
        #region properties

        private InnerAtomStep_ViewModel _selectedStep;
        /// <summary>
        /// Group name to the GraphicInfo currently shown under that group; kept in step with the
        /// display so handlers can be unhooked and static outputs recolored.
        /// </summary>
        Dictionary<string, GraphicInfo> mGraphics = new Dictionary<string, GraphicInfo>();

        public ObservableCollection<InnerAtomStep_ViewModel> InnerAtomSteps { get; set; } = new ObservableCollection<InnerAtomStep_ViewModel>();

        #endregion
        #region constructors

        /// <summary>
        /// Order matters: steps are wrapped and subscribed first, then the first step is selected
        /// through the setter, then events are registered. The status handler is called directly to
        /// set IsEnabled from the current status, and SetImage(null) shows Manager.CogImage.
        /// </summary>
        public InnerAtomStepManager_ViewModel(InnerAtomStepManager manager)
        {
            Manager = manager;
            foreach (var step in manager.InnerAtomStepsList)
            {
                InnerAtomStep_ViewModel idocViewModel = new InnerAtomStep_ViewModel(step);

                InnerAtomSteps.Add(idocViewModel);

                step.StepInnerAtomChanged += InnerAtomStep_StepInnerAtomChanged;
                idocViewModel.UpdateStatus();
            }
            // Null when the manager has no steps; otherwise going from null to the first step runs
            // the setter's pause logic.
            SelectedStep = InnerAtomSteps.FirstOrDefault();

            RegisterEvents();
            InnerAtomStepManager_ViewModel_StatusChanged(null, null);
            SetImage(null);
        }

        #endregion
        /// <summary>
        /// Clears tracked graphics, blanks the display's image and record for the parent atom,
        /// detaches manager, service and per-step handlers, then empties the step list.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            ClearGraphics();

            var display = RecordDisplayHost.InstanceUsedByAtom;
            display.SetImage(null, Manager.ParentAtom as IAtomCog);
            display.SetRecord(null, Manager.ParentAtom as IAtomCog);

            UnregisterEvents();
            foreach (var step in this.InnerAtomSteps)
            {
                step.Clean();
                step._step.StepInnerAtomChanged -= InnerAtomStep_StepInnerAtomChanged;
            }
            this.InnerAtomSteps.Clear();
        }

        #region public methods
        /// <summary>
        /// The setter acts only when the reference changes, and it redraws only when the new value
        /// is non-null and the service is paused.
        /// </summary>
        public InnerAtomStep_ViewModel SelectedStep
        {
            get => _selectedStep;
            set
            {
                if (!ReferenceEquals(_selectedStep, value))
                {
                    var originSelect = _selectedStep;
                    _selectedStep = value;
                    RaisePropertyChanged(nameof(SelectedStep));

                    if (SelectedStep!=null&&ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Pause)
                    {
                        originSelect?._step.ClearAllResultGrapic();
                        // The stored results are shown again only if the step last ran on the
                        // image that is current now, compared by hash code; otherwise the previous
                        // step's graphics are just cleared.
                        if (this.SelectedStep._step.LastRunImageHashCode == this.SelectedStep._step.GetCurrentImageHashCode())
                        {
                            SelectedStep?._step.DispAllResultGrapic();
                            _selectedStep?.UpdateStatus();
                            if (InnerAtomSteps.IndexOf(_selectedStep)==InnerAtomSteps.Count-1)
                            {
                                SelectedStep.UpdateDisplay();
                            }
                            SelectedStep?._step.DispAllResultGrapic();
                            _selectedStep?.UpdateStatus();
                           
                        }
                        
                        // The last two steps always refresh their display on selection; with 5
                        // steps, indexes 3 and 4 qualify because Count - 2 is 3.
                        if (InnerAtomSteps.IndexOf(_selectedStep) >= InnerAtomSteps.Count - 2)
                        {
                            SelectedStep.UpdateDisplay();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches by reference on the wrapped step; null if the step is not in this manager.
        /// </summary>
        public InnerAtomStep_ViewModel GetStepViewModel(InnerAtomStep step)
        {
            return InnerAtomSteps.Where(x => ReferenceEquals(x._step, step)).FirstOrDefault();
        }

        #endregion

        /// <summary>
        /// Any step's inner atom change makes the manager recompute its setting status and raise
        /// it.
        /// </summary>
        private void InnerAtomStep_StepInnerAtomChanged(object sender, StepInnerAtomChangeMode e)
        {
            Manager.RaiseManagerSettingStatusChanged(Manager.GetSettingStatus());
        }

        #region events

        /// <summary>
        /// Unregisters first so that repeated calls never attach a handler twice.
        /// </summary>
        private void RegisterEvents()
        {
            if (Manager != null)
            {
                UnregisterEvents();
                Manager.UpdateGraphic += MManager_UpdateGraphic;
                Manager.RemoveGraphic += MManager_RemoveGraphic;
                Manager.RemoveGraphicByID += MManager_RemoveGraphicByID;
                Manager.UpdateImage += MManager_UpdateImage;
                Manager.CurrentInputImageChanged += MManager_CurrentInputImageChanged;
                Manager.AtomSelectedParameterChanged += Manager_AtomSelectedParameterChanged;
                ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += InnerAtomStepManager_ViewModel_StatusChanged;
            }
        }

        /// <summary>
        /// Enabled for every status except Running, including Pause.
        /// </summary>
        private void InnerAtomStepManager_ViewModel_StatusChanged(object sender, EventArgs e)
        {
            if (ServiceManager.Instance.GetService<IZalnovioService>().Status==RunningStatus.Running)
            {
                IsEnabled = false;
            }
            else
            {
                IsEnabled = true;
            }
        }

        private void UnregisterEvents()
        {
            if (Manager != null)
            {
                Manager.UpdateGraphic -= MManager_UpdateGraphic;
                Manager.RemoveGraphic -= MManager_RemoveGraphic;
                Manager.RemoveGraphicByID -= MManager_RemoveGraphicByID;
                Manager.UpdateImage -= MManager_UpdateImage;
                Manager.CurrentInputImageChanged -= MManager_CurrentInputImageChanged;
                Manager.AtomSelectedParameterChanged -= Manager_AtomSelectedParameterChanged;
                ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= InnerAtomStepManager_ViewModel_StatusChanged;
            }
        }

        private void Manager_AtomSelectedParameterChanged(InnerAtomBase sourceIdoc, Guid targetIdocID, string outputName, GraphicStatus status)
        {
        }

        /// <summary>
        /// A new input image discards all groups before the image is shown; a null image falls back
        /// to Manager.CogImage in SetImage.
        /// </summary>
        private void MManager_CurrentInputImageChanged(InnerAtomStepManager manager, ICogImage image)
        {
            ClearGraphics();
            SetImage(image);
        }

        /// <summary>
        /// Unlike CurrentInputImageChanged, this keeps the existing graphics.
        /// </summary>
        private void MManager_UpdateImage(InnerAtomBase atom, ICogImage image)
        {
            SetImage(image);
           
        }

        private void MManager_UpdateGraphic(InnerAtomBase atom, List<GraphicInfo> graphics)
        {
            AddGraphics(graphics);
        }

        /// <summary>
        /// Removes by the atom's Id; the flag chooses the interactive or the static groups.
        /// </summary>
        private void MManager_RemoveGraphic(InnerAtomBase atom, bool isInteractiveGraphic)
        {
            RemoveGraphics(atom.Id, isInteractiveGraphic);
        }

        private void MManager_RemoveGraphicByID(Guid id, bool isInteractiveGraphic)
        {

        }
        #endregion events

        #region private methods
        public void ClearGraphics(bool? isInteractive = null)
        {
            var display = RecordDisplayHost.InstanceUsedByAtom.RecordDisplay as CogRecordDisplay;
            if (display == null) return;

            if (!isInteractive.HasValue)
            {

                // Only tracked entries whose group is on the display are dropped from mGraphics;
                // Clear then removes untracked groups as well.
                foreach (var group in display.InteractiveGraphics.ZOrderGroups)
                {
                    if (mGraphics.ContainsKey(group))
                    {
                        var graphicItem = mGraphics[group];

                        if (graphicItem.NeedNotify && graphicItem.Graphics.Count > 0)
                        {
                            foreach (var item in graphicItem.Graphics)
                            {
                                item.Changed -= Graphic_Changed;
                            }
                        }
                        mGraphics.Remove(group);
                    }
                }
                display.InteractiveGraphics.Clear();
            }
            else
            {
                foreach (var group in display.InteractiveGraphics.ZOrderGroups)
                {
                    // In each dictionary entry below, handlers are detached before the entry is
                    // removed.
                    if ((group.Contains(INTERACTIVE_GRAPHIC_NAME) && isInteractive.Value)
                       || (group.Contains(STATIC_GRAPHIC_NAME) && !isInteractive.Value))
                    {
                        if (mGraphics.ContainsKey(group))
                        {
                            var graphicItem = mGraphics[group];
                            if(graphicItem.NeedNotify && graphicItem.Graphics.Count>0)
                            {
                               foreach(var item in graphicItem.Graphics)
                                {
                                    item.Changed -= Graphic_Changed;
                                }
                            }
                            mGraphics.Remove(group);
                        }
                        display.InteractiveGraphics.Remove(group);
                    }
                }
            }
        }

        public void RemoveGraphics(string id, bool? isInteractive = null)
        {
            var display = RecordDisplayHost.InstanceUsedByAtom.RecordDisplay;
            foreach (var group in display.InteractiveGraphics.ZOrderGroups)
            {
                // Each clause tests the id first, so isInteractive.Value is read only after
                // HasValue is known, or when the group already matched without it.
                if ((group.Contains(id.ToString()) && !isInteractive.HasValue)
                    || group.Contains(id.ToString()) && group.Contains(INTERACTIVE_GRAPHIC_NAME) && isInteractive.Value
                    || group.Contains(id.ToString()) && group.Contains("Train") && !isInteractive.Value
                    || group.Contains(id.ToString()) && group.Contains(STATIC_GRAPHIC_NAME) && !isInteractive.Value)
                {
                    display.InteractiveGraphics.Remove(group);

                    if (mGraphics.ContainsKey(group))
                    {
                        GraphicInfo info = mGraphics[group];
                        if (info.NeedNotify && info.Graphics.Count > 0)
                        {
                            foreach (var item in info.Graphics)
                            {
                                item.Changed -= Graphic_Changed;
                            }
                        }
                        mGraphics.Remove(group);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing without a display. A null image falls back to Manager.CogImage, and if that
        /// is null too, the display keeps its current image.
        /// </summary>
        public void SetImage(ICogImage image)
        {
            var display = RecordDisplayHost.InstanceUsedByAtom;
            if (display.RecordDisplay == null)
            {
                return;
            }

            if (image == null)
            {
                image = Manager.CogImage;
            }

            if (image == null)
            {
                return;
            }

            display.SetImage(image, Manager.ParentAtom as IAtomCog);
        }

        /// <summary>
        /// Each GraphicInfo replaces any group of the same name: the old group is removed and
        /// unhooked, and the new graphics are added only if there are any. An item with an empty
        /// Graphics list therefore only removes its group. Elapsed time is written to the console.
        /// </summary>
        public void AddGraphics(List<GraphicInfo> graphics)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            if (graphics == null)
            {
                return;
            }

            var display = RecordDisplayHost.InstanceUsedByAtom.RecordDisplay;
            foreach (var item in graphics)
            {
                string groupName = GenerateGroupName(item.InnerAtomID, item.Output, item.IsInteractive);
                foreach (var group in display.InteractiveGraphics.ZOrderGroups)
                {
                    if (group == groupName)
                    {
                        display.InteractiveGraphics.Remove(group);
                        if (!mGraphics.ContainsKey(groupName))
                        {
                            // The untracked group is still removed from the display; there are
                            // simply no handlers to detach.
                            break;
                        }
                        var graphicItem = mGraphics[group];

                        if (graphicItem.NeedNotify && graphicItem.Graphics.Count > 0)
                        {
                            foreach (var update in graphicItem.Graphics)
                            {
                                update.Changed -= Graphic_Changed;
                            }
                        }
                        mGraphics.Remove(groupName);
                        break;
                    }
                }
                if (item.Graphics.Count > 0)
                {
                    display.InteractiveGraphics.AddList(item.Graphics, groupName, false);
                    // An entry can remain when its group was not on the display; Dictionary.Add
                    // would throw on the duplicate key.
                    if (mGraphics.ContainsKey(groupName))
                    {
                        mGraphics.Remove(groupName);
                    }

                    mGraphics.Add(groupName, item);

                    if (item.NeedNotify)
                    {
                        foreach (var graphic in item.Graphics) 
                        {
                            // Detaching before attaching keeps exactly one subscription even if
                            // the same graphic object is added twice.
                            graphic.Changed -= Graphic_Changed;
                            graphic.Changed += Graphic_Changed;
                        }
                    }
                   
                    // Static outputs that ask for color are painted with GraphicStatus.Available
                    // once they are on the display.
                    if (!item.IsInteractive && item.NeedSetColor)
                    {
                        SetOutputGraphicColor(item.InnerAtomID, item.Output, GraphicStatus.Available);
                    }
                }
            }
            stopwatch.Stop();
            Console.WriteLine($"AddGraphics {stopwatch.ElapsedMilliseconds}");

        }

        /// <summary>
        /// Only static groups are recolored; an untracked name is ignored.
        /// </summary>
        private void SetOutputGraphicColor(string atomID, string outputName, GraphicStatus status)
        {
            string groupName = GenerateGroupName(atomID, outputName, false);

            if(mGraphics.ContainsKey(groupName))
            {
                mGraphics[groupName].SetColor(status);
            }
        }

        /// <summary>
        /// Reacts only when the change's StateFlags contain the bit in selectedStateFlag and the
        /// graphic reports Selected.
        /// </summary>
        private void Graphic_Changed(object sender, CogChangedEventArgs e)
        {
            const long selectedStateFlag = 128L;
            e.GetStateFlagNames(sender);
            var icogGrap = sender as ICogGraphicInteractive;

            if ((e.StateFlags & selectedStateFlag) == 0 || icogGrap.Selected == false)
            {
                return;
            }
            mTempGraphic = icogGrap;
            // Finds the first tracked entry holding the sender; when none matches, the default
            // pair has a null Value and nothing further happens.
            var graphic = this.mGraphics.FirstOrDefault(x => (x.Value.Graphics.Count > 0 && ContainsGraphic(x.Value.Graphics, sender as ICogGraphicInteractive)));
            if (graphic.Value != null)
            {
                // The owning atom is looked up by the entry's InnerAtomID, and only interactive
                // entries are passed on to it.
                var atom= Manager.Atoms.FirstOrDefault(x => x.Id == graphic.Value.InnerAtomID);

                if (graphic.Value.IsInteractive)
                {
                    ((InnerAtomBase)atom).UpdateInteractiveGraphicWhenGraphicChanged(graphic.Value);
                }
            }
        }

        /// <summary>
        /// Linear scan using Equals; false for an empty collection.
        /// </summary>
        public bool ContainsGraphic(CogGraphicInteractiveCollection graphics, ICogGraphicInteractive graphic)
        {
            foreach(var item in graphics)
            {
                if(item.Equals(graphic))
                {
                    return true;
                }
            }
            return false;
        }

        private string GenerateGroupName(string atomID, string outputName, bool isInteractive)
        {
            string key = isInteractive ? INTERACTIVE_GRAPHIC_NAME : STATIC_GRAPHIC_NAME;
            return atomID + "@" + outputName + "@" + key;
        }

        #endregion
        /// <summary>
        /// Moves through the setter, so the pause redraw runs; returns false with no selection or
        /// on the last step.
        /// </summary>
        public bool NextStep()
        {
            if (this.SelectedStep != null)
            {
                int stepIndex = this.InnerAtomSteps.IndexOf(this.SelectedStep);
                if (stepIndex < this.InnerAtomSteps.Count() - 1)
                {
                    this.SelectedStep = this.InnerAtomSteps[stepIndex + 1];

                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns false with no selection or on the first step; otherwise selects index - 1
        /// through the setter.
        /// </summary>
        public bool PreviousStep()
        {
            if (this.SelectedStep != null)
            {
                int stepIndex = this.InnerAtomSteps.IndexOf(this.SelectedStep);
                if (stepIndex >0)
                {
                    this.SelectedStep = this.InnerAtomSteps[stepIndex - 1];

                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
