/*
 * Edit view model for an inner atom built on a fit-line tool that takes one line and one point. It
 * offers CogLine items and System.Windows.Point items available at this atom's position in its
 * step as two lists, each sorted by name on its own. Each pick stores the item's ID in the
 * settings object shared with the atom, redraws the input graphics and refreshes validity. RunAtom
 * runs the atom and, on an accepted result, shows the tool image with its result graphics. The
 * constructor refreshes the display, so the atom's manager and step must be set beforehand.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly.
    /// </summary>
    class InnerAtom_ParallelPointLine_ViewModel : InnerAtomViewModelBase
    {
        /// <summary>
        /// Empties both candidate lists and the display host; the selections and settings IDs stay
        /// as they are.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            this.SegmentDatas.Clear();
            this.PointDatas.Clear();   
            this.DisplayHost = null;
        }
        private InnerAtomSetting_ParallelPointLine _settings { get; set; }
        private DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms.InnerAtom_ParallelPointLine _atom { get; set; }

        public ObservableCollection<InnerRefAtomData> SegmentDatas { get; set; } = new ObservableCollection<InnerRefAtomData>();
        public ObservableCollection<InnerRefAtomData> PointDatas { get; set; } = new ObservableCollection<InnerRefAtomData>();

        InnerRefAtomData selectedSegment;
        InnerRefAtomData selectedPoint;
        public InnerRefAtomData SelectedSegment
        {
            get
            {
                return selectedSegment;
            }
            set
            {
                if (selectedSegment != value)
                {
                    selectedSegment = value;

                    // A null value is kept in the field but stops here, so Segment keeps its old
                    // ID and no notification or validity update is raised.
                    if (value == null)
                        return;
                    _settings.Segment = value.ID;
                    this._atom.TriggerToUpdateGraphic(_atom, _atom.GetSegemtnsGraphics());
                    this.RaisePropertyChanged(nameof(SelectedSegment));
                    this.RaiseValidStateChanged(UpdataValidState());
                }
            }
        }
        /// <summary>
        /// Same flow as SelectedSegment, with the ID written to Point.
        /// </summary>
        public InnerRefAtomData SelectedPoint
        {
            get
            {
                return selectedPoint;
            }
            set
            {
                if (selectedPoint != value)
                {
                    selectedPoint = value;
                    if (value == null)
                        return;
                    _settings.Point = value.ID;
                    this._atom.TriggerToUpdateGraphic(_atom, _atom.GetSegemtnsGraphics());
                    this.RaisePropertyChanged(nameof(SelectedPoint));
                    this.RaiseValidStateChanged(UpdataValidState());
                }
            }
        }




        /// <summary>
        /// The atom must be an InnerAtom_ParallelPointLine, because its Setting is read right after
        /// the as cast. A UsingSpaceName other than "#" is pushed to the tool first.
        /// </summary>
        public InnerAtom_ParallelPointLine_ViewModel(DALMELIO.Models.Base.Specific.Procedure.IAtom atom) : base(atom)
        {
            _atom = atom as DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms.InnerAtom_ParallelPointLine;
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
            // Only CogLine items are offered as lines here, not CogLineSegment items; points are
            // the items typed System.Windows.Point.
            var lines = _atom.ManagerBlongTo.UpdateAvaliableDataItems(this._atom.StepBlongTo.GetGlobalIndex(this._atom), typeof(Cognex.VisionPro.CogLine));
            var points = _atom.ManagerBlongTo.UpdateAvaliableDataItems(this._atom.StepBlongTo.GetGlobalIndex(this._atom),typeof(System.Windows.Point));

            SegmentDatas.Clear();
            SegmentDatas.AddRange(lines);
            // Each list is sorted by Name into a copy and refilled, and Orderitems is reused for
            // the point list, so the two orders are independent.
            var Orderitems = SegmentDatas.OrderBy(x => x.Name).ToList();
            this.SegmentDatas.Clear();
            this.SegmentDatas.AddRange(Orderitems);

            PointDatas.Clear();
            PointDatas.AddRange(points);
            Orderitems = PointDatas.OrderBy(x => x.Name).ToList();
            this.PointDatas.Clear();
            this.PointDatas.AddRange(Orderitems);

            // Saved IDs are restored through the setters, so each match writes its ID back,
            // redraws and refreshes validity.
            SelectedSegment = _atom.ManagerBlongTo.GetInnerRefAtomData(_settings.Segment);
            SelectedPoint = _atom.ManagerBlongTo.GetInnerRefAtomData(_settings.Point);
            //显示特征线段
            this._atom.TriggerToRemoveGraphic(_atom, false);
            this._atom.TriggerToRemoveGraphic(_atom, true);
            this._atom.TriggerToUpdateImage(_atom, _atom.GetToolImage());
            this._atom.TriggerToUpdateGraphic(_atom, _atom.GetSegemtnsGraphics());
        }

        public override void RunAtom()
        {
            _atom.Run(false, false);
            Cognex.VisionPro.Caliper.CogFitLineTool cogTool = _atom.CogTool;
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);

            // RunStatus is read from the CogFitLineTool after Run, and the image and result
            // graphics are drawn only on Accept.
            if (cogTool.RunStatus.Result == Cognex.VisionPro.CogToolResultConstants.Accept)
            {
                this._atom.TriggerToUpdateImage(_atom, _atom.GetToolImage());
                this._atom.TriggerToUpdateGraphic(_atom, _atom.GetResultGraphics(cogTool));
            }

            // Status and error text are copied whether or not the run was accepted.
            AtomStatus = _atom.Status;
            ErrorText = (Atom.Setting as DALMELIO.CognexExt.Models.InnerAtoms.Base.InnerAtomInputSettingBase)?.ErrorText;
        }
    }
}
