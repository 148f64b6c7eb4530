/*
 * Lets the user pick two Point inputs from earlier steps for a point-to-point distance atom,
 * choose a mode, run the atom and view its graphics. Atom and Setting are re-typed views of the
 * base members and are cast on every access. UpdateDisplay, called by the constructor, creates
 * both candidate lists and restores the picks from the stored IDs. Each new pick writes its ID
 * into the setting and redraws the input graphic. RunAtom draws the result graphics only when the
 * atom's status is OK.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    /// <summary>
    /// 點與點距離ViewModel
    /// </summary>
    public class InnerAtom_DistancePointPoint_ViewModel : InnerAtomGlueViewModelBase
    {
        /// <summary>
        /// Backing fields for the picks. As with the other input view models, a null pick does not
        /// clear the stored ID.
        /// </summary>
        InnerRefAtomData _point1, _point2;

        /// <summary>
        /// Base cleanup runs first. The lists are then emptied, and they are never null here
        /// because the constructor always fills them.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            Point1Datas.Clear();
            Point2Datas.Clear();
            DisplayHost = null;
        }

        /// <summary>
        /// The re-typed Atom and Setting properties work here because the base constructor has
        /// already stored the atom.
        /// </summary>
        public InnerAtom_DistancePointPoint_ViewModel(DALMELIO.Models.Base.Specific.Procedure.IAtom atom) : base(atom)
        {
            if (Setting.UsingSpaceName != "#")
            {
                Atom.UpdateSpaceNameToTool();
            }

            UpdateDisplay();
        }

        /// <summary>
        /// The new keyword hides the base members. Each read casts again and gives null if the atom
        /// or setting is of another type.
        /// </summary>
        internal new InnerAtomSetting_DistancePointPoint Setting => Atom.Setting as InnerAtomSetting_DistancePointPoint;
        internal new InnerAtom_DistancePointPoint Atom => base.Atom as InnerAtom_DistancePointPoint;

        /// <summary>
        /// These stay null until UpdateDisplay assigns them. Each refresh replaces them with new
        /// instances instead of changing them in place.
        /// </summary>
        public ObservableCollection<InnerRefAtomData> Point1Datas { get; set; }
        public ObservableCollection<InnerRefAtomData> Point2Datas { get; set; }

        public InnerRefAtomData Point1
        {
            get => _point1;
            set
            {
                // Acts only on a real change. The ID is stored, then the input graphic is redrawn,
                // the view is notified and the setting status is refreshed.
                if (_point1 != value)
                {
                    _point1 = value;
                    if (value is null)
                    {
                        return;
                    }
                    else
                    {
                        Setting.Point1Id = value.ID;
                        Atom.TriggerToUpdateGraphic(Atom, Atom.GetInputGraphic());
                        RaisePropertyChanged(nameof(Point1));
                        Atom.UpdateSettingStatus();
                    }
                }
            }
        }
        public InnerRefAtomData Point2
        {
            get => _point2;
            set
            {
                if (_point2 != value)
                {
                    _point2 = value;
                    if (value is null)
                    {
                        return;
                    }
                    else
                    {
                        Setting.Point2Id = value.ID;
                        Atom.TriggerToUpdateGraphic(Atom, Atom.GetInputGraphic());
                        RaisePropertyChanged(nameof(Point2));
                        Atom.UpdateSettingStatus();
                    }
                }
            }
        }

        /// <summary>
        /// Writes straight to the setting. Unlike the point setters, a change here causes no redraw
        /// and no status update.
        /// </summary>
        public DistancePointPointMode Mode 
        { 
            get => Setting.Mode; 
            set
            {
                if (Setting.Mode == value)
                {
                    return;
                }
                Setting.Mode = value;
                RaisePropertyChanged(nameof(Mode));
            }
        }

        public RecordDisplayHost DisplayHost { get; private set; }

        public override void UpdateDisplay()
        {
            // New collections replace the lists, so the view is told of both. Both hold the same
            // Point data from earlier steps, sorted by name.
            Point1Datas = new ObservableCollection<InnerRefAtomData>(Atom.ManagerBlongTo.UpdateAvaliableDataItems(Atom.StepBlongTo.GetGlobalIndex(Atom), typeof(System.Windows.Point)).OrderBy(x=>x.Name));
            Point2Datas = new ObservableCollection<InnerRefAtomData>(Atom.ManagerBlongTo.UpdateAvaliableDataItems(Atom.StepBlongTo.GetGlobalIndex(Atom), typeof(System.Windows.Point)).OrderBy(x => x.Name));
            RaisePropertyChanged(nameof(Point1Datas));
            RaisePropertyChanged(nameof(Point2Datas));

            // Restores the picks from the stored IDs. An ID that resolves to null or to the same
            // object leaves the setting as it was.
            Point1 = Atom.ManagerBlongTo.GetInnerRefAtomData(Setting.Point1Id);
            Point2 = Atom.ManagerBlongTo.GetInnerRefAtomData(Setting.Point2Id);

            Atom.TriggerToRemoveGraphic(Atom, false);
            Atom.TriggerToRemoveGraphic(Atom, true);
            Atom.TriggerToUpdateImage(Atom, Atom.GetToolImage());
            Atom.TriggerToUpdateGraphic(Atom, Atom.GetInputGraphic());
        }

        /// <summary>
        /// Success is judged by Atom.Status == OK, not by the tool's own run result. Otherwise only
        /// the cleared display remains.
        /// </summary>
        public override void RunAtom()
        {
            Atom.Run(false, false);

            Atom.TriggerToRemoveGraphic(Atom, false);
            Atom.TriggerToRemoveGraphic(Atom, true);
            if (Atom.Status == DALMELIO.Models.Base.Specific.Enums.AtomStatus.OK)
            {
                Atom.TriggerToUpdateImage(Atom, Atom.CogTool.InputImage);
                Atom.TriggerToUpdateGraphic(Atom, Atom.GetResultGraphics(Atom.CogTool));
            }

            // Copied after every run, whatever the result.
            base.AtomStatus = Atom.Status;
            ErrorText = (Atom.Setting as InnerAtomInputSettingBase)?.ErrorText;

        }

    }
}
