/*
 * Edits an atom that measures the distance between a chosen point and a chosen line, on top of the
 * limit handling inherited from the glue base. UpdateDisplay lists the points, CogLines and
 * CogLineSegments available at this atom's position in the procedure, restores the selections from
 * the ids stored in the setting, and redraws the image and input graphic. Choosing a point or line
 * stores its ID in the setting, redraws, and rechecks validity. RunAtom runs the tool and shows
 * result graphics only when the atom passes.
 */
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using Cognex.VisionPro;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    public class InnerAtom_DistancePointLine_ViewModel : InnerAtomGlueViewModelBase
    {
        /// <summary>
        /// The base constructors have already attached the status handlers. The tool's space name
        /// is updated unless UsingSpaceName is "#", and then the lists and selections are filled.
        /// </summary>
        public InnerAtom_DistancePointLine_ViewModel(DALMELIO.Models.Base.Specific.Procedure.IAtom atom) :
            base(atom)
        {
            if (Setting.UsingSpaceName != "#")
            {
                this.Atom.UpdateSpaceNameToTool();
            }

            UpdateDisplay();
        }

        /// <summary>
        /// The base cleanup runs first to detach the handlers, then the line list is emptied and
        /// the display host is dropped.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            this.LineDatas.Clear();
            this.DisplayHost = null;
      
        }

        #region Properties

        /// <summary>
        /// Setting and Atom hide the base members with typed views made by "as", so in this class
        /// this.Atom refers to the typed atom.
        /// </summary>
        internal InnerAtomSetting_DistancePointLine Setting { get { return this.Atom.Setting as InnerAtomSetting_DistancePointLine; } }

        internal InnerAtom_DistancePointLine Atom { get { return base.Atom as InnerAtom_DistancePointLine; } }

        public ObservableCollection<InnerRefAtomData> PointDatas
        {
            get;
            set;
        }

        public ObservableCollection<InnerRefAtomData> LineDatas
        {
            get;
            set;
        }

        private InnerRefAtomData _point;
        /// <summary>
        /// Assigning null only clears the field and leaves PointId in the setting as it was. A
        /// non-null choice stores its ID, redraws the input graphic, notifies, updates the setting
        /// status, and only then rechecks validity and raises ValidStateChanged.
        /// </summary>
        public InnerRefAtomData Point
        {
            get { return this._point; }

            set
            {
                if (this._point != value)
                {
                    this._point = value;

                    if (null != value)
                    {
                        this.Setting.PointId = value.ID;
                        this.Atom.TriggerToUpdateGraphic(this.Atom, this.Atom.GetInputGraphic());
                        RaisePropertyChanged("Point");

                        this.Atom.UpdateSettingStatus();
                        RaiseValidStateChanged(UpdataValidState());
                    }
                }
            }
        }

        private InnerRefAtomData _line;
        /// <summary>
        /// Mirrors Point, but stores LineId.
        /// </summary>
        public InnerRefAtomData Line
        {
            get { return this._line; }

            set
            {
                if (this._line != value)
                {
                    this._line = value;

                    if (null != value)
                    {
                        this.Setting.LineId = value.ID;
                        this.Atom.TriggerToUpdateGraphic(this.Atom, this.Atom.GetInputGraphic());
                        RaisePropertyChanged("Line");

                        this.Atom.UpdateSettingStatus();
                        RaiseValidStateChanged(UpdataValidState());
                    }
                }
            }
        }

        public DALMELIO.CognexExt.UserControls.RecordDisplayHost DisplayHost
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike Point and Line, a change here redraws and updates the setting status but raises
        /// no validity check or ValidStateChanged.
        /// </summary>
        public bool EnableOrien
        {
            get
            {
                return this.Setting.EnableOrien;
            }

            set
            {
                if (this.Setting.EnableOrien != value)
                {
                    this.Setting.EnableOrien = value;
                    this.Atom.TriggerToUpdateGraphic(this.Atom, this.Atom.GetInputGraphic());
                    RaisePropertyChanged("EnableOrien");
                    this.Atom.UpdateSettingStatus();
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as EnableOrien: redraw, notify, then update the setting status.
        /// </summary>
        public bool SwapOrien
        {
            get
            {
                return this.Setting.SwapOrien;
            }

            set
            {
                if (this.Setting.SwapOrien != value)
                {
                    this.Setting.SwapOrien = value;
                    this.Atom.TriggerToUpdateGraphic(this.Atom, this.Atom.GetInputGraphic());
                    RaisePropertyChanged("SwapOrien");
                    this.Atom.UpdateSettingStatus();
                }
            }
        }

        #endregion

        #region Mtds

        /// <summary>
        /// Each query uses this atom's global index, so only data available at this atom's position
        /// is listed.
        /// </summary>
        public override void UpdateDisplay()
        {
            this.PointDatas = new ObservableCollection<InnerRefAtomData>(
                this.Atom.ManagerBlongTo.UpdateAvaliableDataItems(this.Atom.StepBlongTo.GetGlobalIndex(this.Atom), typeof(Point)).OrderBy(x => x.Name));

            var lineDataForCogLine = new ObservableCollection<InnerRefAtomData>(this.Atom.ManagerBlongTo.UpdateAvaliableDataItems(this.Atom.StepBlongTo.GetGlobalIndex(this.Atom), typeof(CogLine)).OrderBy(x => x.Name));
            var lineDataForCogLineSegement = new ObservableCollection<InnerRefAtomData>(this.Atom.ManagerBlongTo.UpdateAvaliableDataItems(this.Atom.StepBlongTo.GetGlobalIndex(this.Atom), typeof(CogLineSegment)).OrderBy(x => x.Name));

            // New collections replace both lists, so the view is told of both.
            LineDatas = new ObservableCollection<InnerRefAtomData>(lineDataForCogLine.Concat(lineDataForCogLineSegement));
            RaisePropertyChanged(nameof(PointDatas));
            RaisePropertyChanged(nameof(LineDatas));

            // Selections go through the setters, so a restored item that differs from the current
            // one writes its ID back, redraws and revalidates. A null lookup changes nothing.
            this.Point = this.Atom.ManagerBlongTo.GetInnerRefAtomData(this.Setting.PointId);
            this.Line = this.Atom.ManagerBlongTo.GetInnerRefAtomData(this.Setting.LineId);

            // Both graphic layers are cleared before the tool image and the input graphic are
            // drawn again.
            this.Atom.TriggerToRemoveGraphic(Atom, false);
            this.Atom.TriggerToRemoveGraphic(Atom, true);
            this.Atom.TriggerToUpdateImage(this.Atom, this.Atom.GetToolImage());
            this.Atom.TriggerToUpdateGraphic(this.Atom, this.Atom.GetInputGraphic());
        }

        /// <summary>
        /// Replaces the base run entirely. It clears both graphic layers and redraws the input
        /// image and result graphics only when the status is Pass, so any other outcome leaves the
        /// display cleared.
        /// </summary>
        public override void RunAtom()
        {
            this.Atom.Run(false);
            this.Atom.TriggerToRemoveGraphic(Atom, false);
            this.Atom.TriggerToRemoveGraphic(Atom, true);

            if (this.Atom.Status == DALMELIO.Models.Base.Specific.Enums.AtomStatus.Pass)
            {
                this.Atom.TriggerToUpdateImage(Atom, this.Atom.CogTool.InputImage);
                this.Atom.TriggerToUpdateGraphic(Atom, Atom.GetResultGraphics(Atom.CogTool));
            }

            AtomStatus = Atom.Status;
            // The setting's error text goes through the ErrorText setter, which notifies the view.
            ErrorText = Atom.Setting is InnerAtomInputSettingBase inputSetting ? inputSetting.ErrorText : null;
        }
        #endregion
    }
}
