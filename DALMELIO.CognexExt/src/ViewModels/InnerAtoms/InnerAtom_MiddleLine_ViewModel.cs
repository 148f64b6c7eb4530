/*
 * Edit view model for an inner atom that uses an intersect-line-line tool. It lists the lines and
 * line segments available at this atom's position in its step, lets the user pick two of them, and
 * runs the tool. Each pick is written as an ID into the settings object taken from the atom, then
 * the segment graphics are redrawn and validity is refreshed. The constructor calls UpdateDisplay,
 * so the atom's manager and step must already be set when this view model is built.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    public class InnerAtom_MiddleLine_ViewModel : InnerAtomViewModelBase
    {
        /// <summary>
        /// Runs after the base cleanup and empties the candidate list and the display host; the
        /// selected fields and the settings IDs keep their values.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            SegmentDatas.Clear();
            this.DisplayHost = null;
        }
        private InnerAtomSetting_MiddleLine _settings { get; set; }
        private InnerAtom_MiddleLine _atom { get; set; }
        public ObservableCollection<InnerRefAtomData> SegmentDatas { get; set; } = new ObservableCollection<InnerRefAtomData>();

        InnerRefAtomData selectedSegment1;
        InnerRefAtomData selectedSegment2;
        public InnerRefAtomData SelectedSegment1
        {
            get
            {
                return selectedSegment1;
            }
            set
            {
                if (selectedSegment1 != value)
                {
                    selectedSegment1 = value;

                    // A null value is stored in the field but returns here, so the settings keep
                    // the previous ID and no change or validity notification is raised.
                    if (value == null)
                        return;
                    _settings.Segment1 = value.ID;
                    this._atom.TriggerToUpdateGraphic(_atom, _atom.GetSegemtnsGraphics());
                    this.RaisePropertyChanged(nameof(SelectedSegment1));
                    this.RaiseValidStateChanged(UpdataValidState());
                }
            }
        }
        /// <summary>
        /// Same flow as SelectedSegment1, writing the ID to Segment2.
        /// </summary>
        public InnerRefAtomData SelectedSegment2
        {
            get
            {
                return selectedSegment2;
            }
            set
            {
                if (selectedSegment2 != value)
                {
                    selectedSegment2 = value;
                    if (value == null)
                        return;
                    _settings.Segment2 = value.ID;
                    this._atom.TriggerToUpdateGraphic(_atom, _atom.GetSegemtnsGraphics());
                    this.RaisePropertyChanged(nameof(SelectedSegment2));
                    this.RaiseValidStateChanged(UpdataValidState());
                }
            }
        }




        /// <summary>
        /// The atom must be an InnerAtom_MiddleLine, because its Setting is read right after the as
        /// cast. A UsingSpaceName other than "#" is pushed to the tool before the first
        /// UpdateDisplay.
        /// </summary>
        public InnerAtom_MiddleLine_ViewModel(DALMELIO.Models.Base.Specific.Procedure.IAtom atom) : base(atom)
        {
            _atom = atom as InnerAtom_MiddleLine;
            this._settings = _atom.Setting;
            if (_settings.UsingSpaceName != "#")
            {
                this._atom.UpdateSpaceNameToTool();
            }
            UpdateDisplay();
        }

        public RecordDisplayHost DisplayHost { get; private set; }
        public override void UpdateDisplay()
        {
            // Both queries use the atom's global index in its step, so the list holds only what
            // the manager offers for that position, with CogLine and CogLineSegment items merged
            // into one list.
            var lines = _atom.ManagerBlongTo.UpdateAvaliableDataItems(this._atom.StepBlongTo.GetGlobalIndex(this._atom),typeof(Cognex.VisionPro.CogLine));
            var lineSegs = _atom.ManagerBlongTo.UpdateAvaliableDataItems(this._atom.StepBlongTo.GetGlobalIndex(this._atom),typeof(Cognex.VisionPro.CogLineSegment));
            SegmentDatas.Clear();
            SegmentDatas.AddRange(lines);
            SegmentDatas.AddRange(lineSegs);

            // Sorted by Name into a copy and then refilled, so a bound list shows lines and
            // segments mixed in name order.
            var Orderitems = SegmentDatas.OrderBy(x => x.Name).ToList();
            this.SegmentDatas.Clear();
            this.SegmentDatas.AddRange(Orderitems);
            // Saved IDs are resolved through the setters, so each non-null match writes its ID
            // back, redraws and raises validity. A null result leaves the earlier ID in settings.
            SelectedSegment1 = _atom.ManagerBlongTo.GetInnerRefAtomData(_settings.Segment1);
            SelectedSegment2 = _atom.ManagerBlongTo.GetInnerRefAtomData(_settings.Segment2);
            // Graphics are cleared for both flag values before the tool image and then the segment
            // graphics are pushed.
            this._atom.TriggerToRemoveGraphic(_atom, false);
            this._atom.TriggerToRemoveGraphic(_atom, true);
            this._atom.TriggerToUpdateImage(_atom, _atom.GetToolImage());
            this._atom.TriggerToUpdateGraphic(_atom, _atom.GetSegemtnsGraphics());
        }

        public override void RunAtom()
        {
            _atom.Run(false, false);
            Cognex.VisionPro.Dimensioning.CogIntersectLineLineTool cogTool = _atom.IntersetLineLineTool;
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);

            // The image and result graphics are shown only when the tool reports Accept. After a
            // failed run the display is left cleared.
            if (cogTool.RunStatus.Result == Cognex.VisionPro.CogToolResultConstants.Accept)
            {
                this._atom.TriggerToUpdateImage(_atom, _atom.GetToolImage());
                this._atom.TriggerToUpdateGraphic(_atom, _atom.GetResultGraphics(cogTool));
            }

            // Status and error text are copied on every run; a setting that is not an
            // InnerAtomInputSettingBase gives a null ErrorText.
            AtomStatus = _atom.Status;
            ErrorText = (Atom.Setting as DALMELIO.CognexExt.Models.InnerAtoms.Base.InnerAtomInputSettingBase)?.ErrorText;
        }
    }
}
