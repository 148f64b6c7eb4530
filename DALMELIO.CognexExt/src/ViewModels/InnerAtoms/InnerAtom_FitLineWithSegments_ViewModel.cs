/*
 * Lets the user pick which point-list references feed a line fit by moving items between a source
 * list and a choosing list. UpdateDisplay loads every IList<Point> item available at the atom's
 * position and splits them by the IDs saved in the setting's SegmentPoints. The add and remove
 * commands keep those IDs and the two lists in step. Selecting an item in either list redraws the
 * segment graphics with that item's points marked as filled stars. RunAtom runs the atom and shows
 * its image and result graphics only when the tool accepts.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Display;
using Cognex.VisionPro.ToolGroup;

using OpenCvSharp;

using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

using Point = System.Windows.Point;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    internal class InnerAtom_FitLineWithSegments_ViewModel : InnerAtomViewModelBase
    {
        #region Implementation
        /// <summary>
        /// Empties both lists and drops the display host; the saved SegmentPoints IDs are left as
        /// they are.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            SourceSegmentDatas.Clear();
            ChoosingSegmentDatas.Clear();
            DisplayHost = null;
        }
        #endregion
        public ObservableCollection<InnerRefAtomData> SourceSegmentDatas { get; set; } = new ObservableCollection<InnerRefAtomData>();
        public ObservableCollection<InnerRefAtomData> ChoosingSegmentDatas { get; set; } = new ObservableCollection<InnerRefAtomData>();
        private InnerAtomSetting_FitLineWithSegments _settings { get; set; }
        private InnerAtom_FitLineWithSegments _atom { get; set; }
        public ButtonCommand AddToChoosingCommand { get; set; }
        public ButtonCommand RemoveToSourceCommand { get; set; }
        private InnerRefAtomData sourceSelectedSegment;
        /// <summary>
        /// A new selection redraws the graphics through GetSegemtnsGraphics so the item's points
        /// show as stars, then refreshes the valid state; setting the same item again does nothing.
        /// </summary>
        public InnerRefAtomData SourceSelectedSegment
        {
            get => sourceSelectedSegment;
            set
            {
                if (sourceSelectedSegment != value)
                {
                    sourceSelectedSegment = value;
                    _atom.TriggerToUpdateGraphic(_atom, GetSegemtnsGraphics());
                    RaisePropertyChanged(nameof(SourceSelectedSegment));
                    RaiseValidStateChanged(UpdataValidState());
                }
            }
        }
        /// <summary>
        /// Works like SourceSelectedSegment, but for the list of chosen items.
        /// </summary>
        private InnerRefAtomData choosingSelectedSegment;
        public InnerRefAtomData ChoosingSelectedSegment
        {
            get => choosingSelectedSegment;
            set
            {
                if (choosingSelectedSegment != value)
                {
                    choosingSelectedSegment = value;
                    _atom.TriggerToUpdateGraphic(_atom, GetSegemtnsGraphics());
                    RaisePropertyChanged(nameof(ChoosingSelectedSegment));
                    RaiseValidStateChanged(UpdataValidState());
                }
            }
        }

        public RecordDisplayHost DisplayHost { get; private set; }

        /// <summary>
        /// Adds star markers for each selected item whose value is a point list; a null or
        /// other-typed value is skipped. With one item selected in each list, both sets of points
        /// are marked.
        /// </summary>
        public void GetSelectSegment(CogGraphicInteractiveCollection graphic)
        {
            if ((SourceSelectedSegment != null)                          
                && (SourceSelectedSegment.DataItem?.Value != null) 
                && (SourceSelectedSegment.DataItem.Value is IList<Point> segments) )
            {          
                _atom.AddPointsGrapic(graphic, segments, CogPointMarkerGraphicTypeConstants.StarFilled);
            }
            if ((ChoosingSelectedSegment != null)
                  && (ChoosingSelectedSegment.DataItem?.Value != null)
                  && (ChoosingSelectedSegment.DataItem.Value is IList<Point> segments1))
            {
                _atom.AddPointsGrapic(graphic, segments1, CogPointMarkerGraphicTypeConstants.StarFilled);
            }
        }

        /// <summary>
        /// Builds one non-interactive cyan entry from the atom's segment graphics plus the star
        /// markers of the current selections.
        /// </summary>
        public List<GraphicInfo> GetSegemtnsGraphics()
        {
            var graphicInfos = new List<GraphicInfo>();
            var graphics = _atom.GetSegment();
            GetSelectSegment(graphics);
            var info = new GraphicInfo();
            info.InnerAtomID = _atom.Id;
            info.Output = "";
            info.IsInteractive = false;
            info.Graphics = graphics;
            info.NeedNotify = true;
            info.Color = info.SelectedColor = CogColorConstants.Cyan;
            graphicInfos.Add(info);
            return graphicInfos;
        }

        public InnerAtom_FitLineWithSegments_ViewModel(IAtom atom)
            : base(atom)
        {
            _atom = atom as InnerAtom_FitLineWithSegments;
            _settings = _atom.Setting;
            AddToChoosingCommand = new ButtonCommand("AddToChoosing", AddToChoosing, null, null, null)
            {
                Icon = IconEnum.Continue,
            };
            RemoveToSourceCommand = new ButtonCommand("RemoveToSource", RemoveToSource, null, null, null)
            {
                Icon = IconEnum.Pause,
            };
            // The tool's space name is only updated when UsingSpaceName differs from "#";
            // UpdateDisplay then fills the lists from the saved setting.
            if (_settings.UsingSpaceName != "#")
            {
                _atom.UpdateSpaceNameToTool();
            }
            UpdateDisplay();
        }

        /// <summary>
        /// Moves the chosen selection back to the source list and drops its ID from SegmentPoints,
        /// which UpdateDisplay later rebuilds the choosing list from; with nothing selected it does
        /// nothing. The item is appended, so the source list is out of name order until the next
        /// UpdateDisplay.
        /// </summary>
        private void RemoveToSource(object obj)
        {
            if (ChoosingSelectedSegment != null)
            {
                SourceSegmentDatas.Add(ChoosingSelectedSegment);
                _settings.SegmentPoints.Remove(ChoosingSelectedSegment.ID);
                ChoosingSegmentDatas.Remove(ChoosingSelectedSegment);
                RaiseValidStateChanged(UpdataValidState());

            }
        }

        /// <summary>
        /// This is the reverse move: the source selection joins the choosing list and its ID is
        /// added to SegmentPoints.
        /// </summary>
        private void AddToChoosing(object obj)
        {
            if (SourceSelectedSegment != null)
            {
                ChoosingSegmentDatas.Add(SourceSelectedSegment);
                _settings.SegmentPoints.Add(SourceSelectedSegment.ID);
                SourceSegmentDatas.Remove(SourceSelectedSegment);
                RaiseValidStateChanged(UpdataValidState()); 

            }
        }

        public override void UpdateDisplay()
        {
            var SourceDatas = _atom.ManagerBlongTo.UpdateAvaliableDataItems(_atom.StepBlongTo.GetGlobalIndex(_atom),
                    typeof(IList<Point>));
            SourceSegmentDatas.Clear();
            SourceSegmentDatas.AddRange(SourceDatas);
            // Splitting the already sorted items keeps both lists in name order. For example, with
            // available items A, B and C and only B's ID in SegmentPoints, choosing gets [B] and
            // source gets [A, C]. Saved IDs that match no available item show in neither list but
            // stay in the setting.
            var sortedSegments = SourceSegmentDatas.OrderBy(x => x.Name).ToList();
            var chosenSegments = sortedSegments.Where(a => _settings.SegmentPoints.Any(b => b == a.ID)).ToList();
            ChoosingSegmentDatas.Clear();
            ChoosingSegmentDatas.AddRange(chosenSegments);
            var remainingSegments = sortedSegments.Where(a => !ChoosingSegmentDatas.Any(b => b.ID == a.ID)).ToList();
            SourceSegmentDatas.Clear();
            SourceSegmentDatas.AddRange(remainingSegments);
            // Both graphic layers are cleared before the tool image and the atom's segment
            // graphics are pushed again.
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);
            _atom.TriggerToUpdateImage(_atom, _atom.GetToolImage());
            _atom.TriggerToUpdateGraphic(_atom, _atom.GetSegemtnsGraphics());
        }

        /// <summary>
        /// Runs the atom and clears both graphic layers; image and result graphics come back only
        /// on Accept, so a failed run leaves the display empty. Status and error text are copied
        /// every time.
        /// </summary>
        public override void RunAtom()
        {
            _atom.Run(false);
            var tool = _atom.CogTool;
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);
            if (tool.RunStatus.Result == CogToolResultConstants.Accept)
            {
                _atom.TriggerToUpdateImage(_atom, tool.InputImage);
                _atom.TriggerToUpdateGraphic(_atom, _atom.GetResultGraphics(tool));
            }
            AtomStatus = _atom.Status;
            ErrorText = (Atom.Setting as InnerAtomInputSettingBase)?.ErrorText;
        }
    }
}
