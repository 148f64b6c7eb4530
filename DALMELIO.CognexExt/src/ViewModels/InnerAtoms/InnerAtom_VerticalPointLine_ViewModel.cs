/*
 * Edits an atom that pairs a chosen CogLine with a chosen Point and runs a CogFitLineTool. It
 * derives from the plain base, so it has no pass/fail limits. UpdateDisplay fills name-sorted
 * lists of the lines and points available at this atom's position, restores the selections from
 * the setting's Segment and Point ids, and redraws the segments graphics. Choosing an item stores
 * its ID, redraws and rechecks validity. RunAtom shows result graphics when the tool's run result
 * is Accept.
 */
using Cognex.VisionPro;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.Core.Collections;
using Cognex.VisionPro.Caliper;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    internal class InnerAtom_VerticalPointLine_ViewModel : InnerAtomViewModelBase
    {
        public InnerAtom_VerticalPointLine_ViewModel(DALMELIO.Models.Base.Specific.Procedure.IAtom atom)
                            : base(atom)
        {

            // Caches the typed atom and the setting object read here, and all later members use
            // these cached references.
            _atom = atom as InnerAtom_VerticalPointLine;
            _settings = _atom.Setting;
            if (_settings.UsingSpaceName != "#")
            {
                this._atom.UpdateSpaceNameToTool();
            }

            UpdateDisplay();
        }

        /// <summary>
        /// The base cleanup runs first to detach the status handler, then both lists are emptied
        /// and the display host is dropped.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            this.SegmentDatas.Clear();
            this.PointDatas.Clear();
            this.DisplayHost = null;
        }

        #region Settings
        private InnerAtomSetting_VerticalPointLine _settings { get; set; }
        private InnerAtom_VerticalPointLine _atom { get; set; }
        #endregion

        #region Properties

        private InnerRefAtomData selectedSegment = null;
        /// <summary>
        /// Assigning null only clears the field and leaves Segment in the setting as it was. Unlike
        /// the distance editor, no setting-status update runs before the validity check.
        /// </summary>
        public InnerRefAtomData SelectedSegment
        {
            get { return this.selectedSegment; }
            set
            {
                if (this.selectedSegment != value)
                {
                    this.selectedSegment = value;
                    if (value != null)
                    {
                        _settings.Segment = value.ID;
                        this._atom.TriggerToUpdateGraphic(_atom, this._atom.GetSegemtnsGraphics());
                        RaisePropertyChanged("SelectedSegment");
                        RaiseValidStateChanged(UpdataValidState());
                    }
                }
            }
        }

        private InnerRefAtomData selectedPoint = null;
        /// <summary>
        /// Mirrors SelectedSegment, but stores Point.
        /// </summary>
        public InnerRefAtomData SelectedPoint
        {
            get { return this.selectedPoint; }
            set
            {
                if (this.selectedPoint != value)
                {
                    this.selectedPoint = value;
                    if (value != null)
                    {
                        _settings.Point = value.ID;
                        this._atom.TriggerToUpdateGraphic(_atom, this._atom.GetSegemtnsGraphics());
                        RaisePropertyChanged("SelectedPoint");
                        RaiseValidStateChanged(UpdataValidState());
                    }
                }
            }
        }

        public RecordDisplayHost DisplayHost
        {
            get;
            private set;
        }


        /// <summary>
        /// These collection instances are created once and refilled in place, so bound views see
        /// their Clear and Add notifications and no property change is needed.
        /// </summary>
        public ObservableCollection<InnerRefAtomData> SegmentDatas
        {
            get;
            set;
        } = new ObservableCollection<InnerRefAtomData>();



        public ObservableCollection<InnerRefAtomData> PointDatas
        {
            get;
            set;
        } = new ObservableCollection<InnerRefAtomData>();
        #endregion

        #region Mtds

        public override void UpdateDisplay()
        {
            // Only CogLine items are offered as segments, and the query uses this atom's global
            // index.
            var avaliableLineDataItems = this._atom.ManagerBlongTo.UpdateAvaliableDataItems(this._atom.StepBlongTo.GetGlobalIndex(_atom), typeof(CogLine));
            var avaliablePointDataItems = this._atom.ManagerBlongTo.UpdateAvaliableDataItems(this._atom.StepBlongTo.GetGlobalIndex(_atom), typeof(Point));

            this.SegmentDatas.Clear();
            this.SegmentDatas.AddRange(avaliableLineDataItems);

            // ToList materializes the sorted copy before Clear runs. Because OrderBy is deferred,
            // clearing first would leave nothing to sort. For example, C, A, B becomes A, B, C.
            var sortedDatas = this.SegmentDatas.OrderBy(x => x.Name).ToList();
            this.SegmentDatas.Clear();
            this.SegmentDatas.AddRange(sortedDatas);

            this.PointDatas.Clear();
            this.PointDatas.AddRange(avaliablePointDataItems);

            sortedDatas = this.PointDatas.OrderBy(x => x.Name).ToList();
            this.PointDatas.Clear();
            this.PointDatas.AddRange(sortedDatas);

            // Selections go through the setters, so a restored item writes its ID back, redraws
            // and revalidates. A null lookup changes nothing.
            this.SelectedSegment = this._atom.ManagerBlongTo.GetInnerRefAtomData(this._settings.Segment);
            this.SelectedPoint = this._atom.ManagerBlongTo.GetInnerRefAtomData(this._settings.Point);

            this._atom.TriggerToRemoveGraphic(_atom, false);
            this._atom.TriggerToRemoveGraphic(_atom, true);
            this._atom.TriggerToUpdateImage(_atom, this._atom.GetToolImage());
            this._atom.TriggerToUpdateGraphic(_atom, this._atom.GetSegemtnsGraphics());
        }

        /// <summary>
        /// The display depends on the tool's own RunStatus.Result and not on the atom status. On
        /// Accept, the tool image and result graphics are drawn after both layers have been
        /// cleared.
        /// </summary>
        public override void RunAtom()
        {
            this._atom.Run(false);

            CogFitLineTool tmpTool = this._atom.CogTool;

            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);
            if (tmpTool.RunStatus.Result == CogToolResultConstants.Accept)
            {
                _atom.TriggerToUpdateImage(_atom, _atom.GetToolImage());
                _atom.TriggerToUpdateGraphic(_atom, _atom.GetResultGraphics(tmpTool));
            }

            AtomStatus = _atom.Status;
            // The setting's error text goes through the ErrorText setter, which notifies the view.
            ErrorText = Atom.Setting is InnerAtomInputSettingBase inputSetting ? inputSetting.ErrorText : null;
        }

        #endregion
    }
}
