/*
 * Lets the user pick the two line references for a line-line intersection atom and shows them over
 * the tool image. Each selection writes its ID into the setting and redraws the atom's segment
 * graphics. UpdateDisplay reloads the choices and restores both selections from the saved IDs.
 * RunAtom runs the atom and shows its result graphics only on Accept.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.Display;
using Cognex.VisionPro.PMAlign;

using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.UserControls.InnerAtoms.Base;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;

using System.Collections.ObjectModel;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    public class InnerAtom_IntersectLineLine_ViewModel : InnerAtomViewModelBase
    {
        #region Implementation
        /// <summary>
        /// Empties the reference list and drops the display host; the saved Segment1 and Segment2
        /// IDs are kept.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            SegmentDatas.Clear();
            DisplayHost = null;
        }
        #endregion
        public ObservableCollection<InnerRefAtomData> SegmentDatas { get; set; } = new ObservableCollection<InnerRefAtomData>();
        private InnerAtomSetting_IntersectLineLine _settings { get; set; }
        private InnerAtom_IntersectLineLine _atom { get; set; }

        private InnerRefAtomData selectedSegment1;
        /// <summary>
        /// A non-null new value is saved as Segment1, redraws the segment graphics and refreshes
        /// the valid state. A null value is stored in the field but returns early, so the saved ID
        /// stays, no change is raised and nothing is redrawn.
        /// </summary>
        public InnerRefAtomData SelectedSegment1
        {
            get => selectedSegment1;
            set
            {
                if (selectedSegment1 != value)
                {
                    selectedSegment1 = value;
                    if (value == null) return;
                    _settings.Segment1 = value.ID;
                    _atom.TriggerToUpdateGraphic(_atom, _atom.GetSegemtnsGraphics());
                    RaisePropertyChanged(nameof(SelectedSegment1));
                    RaiseValidStateChanged(UpdataValidState());
                }
            }
        }
        private InnerRefAtomData selectedSegment2;
        /// <summary>
        /// Same as SelectedSegment1, but saving into Segment2.
        /// </summary>
        public InnerRefAtomData SelectedSegment2
        {
            get => selectedSegment2;
            set
            {
                if (selectedSegment2 != value)
                {
                    selectedSegment2 = value;
                    if (value == null) return;
                    _settings.Segment2 = value.ID;
                    _atom.TriggerToUpdateGraphic(_atom, _atom.GetSegemtnsGraphics());
                    RaisePropertyChanged(nameof(SelectedSegment2));
                    RaiseValidStateChanged(UpdataValidState());
                }
            }
        }

        public RecordDisplayHost DisplayHost { get; private set; }

        public InnerAtom_IntersectLineLine_ViewModel(IAtom atom)
            : base(atom)
        {
            _atom = atom as InnerAtom_IntersectLineLine;
            _settings = _atom.Setting;
            // Only a space name other than "#" is pushed to the tool before the first display.
            if (_settings.UsingSpaceName != "#")
            {
                _atom.UpdateSpaceNameToTool();
            }
            UpdateDisplay();
        }

        /// <summary>
        /// Reloads the available references, then restores the selections from the saved IDs; each
        /// non-null lookup goes through the setter and writes the same ID back. If a lookup gives
        /// null, the setter returns early and the saved ID is kept.
        /// </summary>
        public override void UpdateDisplay()
        {
            var segmentInfos = _atom.GetAvalibRefrenceCollection();
            SegmentDatas.Clear();
            SegmentDatas.AddRange(segmentInfos);
            SelectedSegment1 = _atom.ManagerBlongTo.GetInnerRefAtomData(_settings.Segment1);
            SelectedSegment2 = _atom.ManagerBlongTo.GetInnerRefAtomData(_settings.Segment2);
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);
            _atom.TriggerToUpdateImage(_atom, _atom.GetToolImage());
            _atom.TriggerToUpdateGraphic(_atom, _atom.GetSegemtnsGraphics());
        }
        /// <summary>
        /// Clears both graphic layers after the run; image and result graphics return only when the
        /// tool accepts, while status and error text are always copied.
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
