/*
 * Extends the feature-grabbing result view model with the line reference and axis options of a
 * set-fixture result atom. UpdateDisplay rebuilds the list of selectable CogLine outputs and
 * redraws the atom's image and graphics. Choosing a different line clears and redraws the result
 * graphics and refreshes the setting status. The remaining properties write straight into the
 * atom's setting and notify only when the value actually changes.
 */
namespace DALMELIO.CognexExt.ViewModels.InnerAtoms;

using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.Models.Atoms.Connector;

internal class InnerAtom_SetFixtureResult_ViewModel : InnerAtom_FeatureGrabbingResult_ViewModel
{
    public  ObservableCollection<InnerRefAtomData> LinesItems { get;set; }=new ObservableCollection<InnerRefAtomData>();
    public InnerAtom_SetFixtureResult_ViewModel(InnerAtom_SetFixtureResult atom) : base(atom)
    {
    }
    

    /// <summary>
    /// Null when the atom's setting is of another type, and every setting-backed property below
    /// would then throw.
    /// </summary>
    public InnerAtomSetting_SetFixtureResult Setting => Atom.Setting as InnerAtomSetting_SetFixtureResult;

    public string SelectedLineOutputId
    {
        get => Setting.LineOutputRefID;
        set
        {
            // A null value is ignored, so the stored line reference is never cleared through this
            // setter.
            if(value == null)
            {
                return;
            }
            if (Setting.LineOutputRefID != value)
            {
                Setting.LineOutputRefID = value;
                var atom = Atom as InnerAtom_SetFixtureResult;
                // Old graphics are removed with both flag values before the result graphics for
                // the newly chosen line are drawn.
                atom.TriggerToRemoveGraphic(atom);
                atom.TriggerToRemoveGraphic(atom ,true);
                atom.TriggerToUpdateGraphic(atom, atom.GetResultGraphics());
                RaisePropertyChanged(nameof(SelectedLineOutputId));
                atom.UpdateSettingStatus();
            }
        }
    }
    public BaseLineMode BaseLineMode
    {
        get => Setting.BaseLineMode;
        set
        {
            if (Setting.BaseLineMode == value)
            {
                return;
            }
            Setting.BaseLineMode = value;
            RaisePropertyChanged(nameof(BaseLineMode));
        }
    }

    public bool InverseAxisX
    {
        get => Setting.InverseAxisX;
        set
        {
            if (Setting.InverseAxisX == value)
            {
                return;
            }
            Setting.InverseAxisX = value;
            RaisePropertyChanged(nameof(InverseAxisX));
        }
    }

    public bool InverseAxisY
    {
        get => Setting.InverseAxisY;
        set
        {
            if (Setting.InverseAxisY == value)
            {
                return;
            }
            Setting.InverseAxisY = value;
            RaisePropertyChanged(nameof(InverseAxisY));
        }
    }

    protected override void OnClean()
    {
        base.OnClean();
    }

    public override void UpdateDisplay()
    {
        base.UpdateDisplay();
        var atom = Atom as InnerAtom_SetFixtureResult;
        // Asks the manager for data items of type CogLine available at this atom's global position
        // in its step; the list is replaced as a whole, so LinesItems is reassigned and then
        // announced instead of being edited in place.
        var items = atom.ManagerBlongTo.UpdateAvaliableDataItems(atom.StepBlongTo.GetGlobalIndex(atom), typeof(Cognex.VisionPro.CogLine));
        LinesItems = new ObservableCollection<InnerRefAtomData>(items);
        RaisePropertyChanged(nameof(LinesItems));
        SelectedLineOutputId = PointsItems.Any(x => x.ID == Setting.LineOutputRefID) ? SelectedLineOutputId : null;
        atom.TriggerToRemoveGraphic(atom);
        atom.TriggerToRemoveGraphic(atom, true);
        atom.TriggerToUpdateImage(atom, atom.GetToolImage());
        atom.TriggerToUpdateGraphic(atom, atom.GetResultGraphics());
    }
}
