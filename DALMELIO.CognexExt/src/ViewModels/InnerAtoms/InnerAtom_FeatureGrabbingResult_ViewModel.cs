/*
 * Binds a feature-grabbing result atom's settings to the UI. It offers point and angle references
 * drawn from earlier steps' outputs, the chosen output image, a 180-degree rotation flag and two
 * visibility flags, and writes each change straight into the atom's setting object. Changing the
 * point or angle reference clears both graphic layers, redraws the result graphics and refreshes
 * the atom's setting status. UpdateDisplay brings both reference lists in line with what the step
 * manager currently offers, then pushes the tool image and the result graphics.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cognex.VisionPro;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    /// <summary>
    ///     特征抓取结果ViewModel
    /// </summary>
    public class InnerAtom_FeatureGrabbingResult_ViewModel : InnerAtomViewModelBase
    {
        #region Properties

        /// <summary>
        /// Updated in place by UpdateDisplay rather than replaced, so a bound list keeps the same
        /// collection instance.
        /// </summary>
        public ObservableCollection<InnerRefAtomData> PointsItems { get; set; } =
            new ObservableCollection<InnerRefAtomData>();

        /// <summary>
        /// Holds only double-typed outputs whose Name contains ".Angle".
        /// </summary>
        public ObservableCollection<InnerRefAtomData> AnglesItems { get; set; } =
            new ObservableCollection<InnerRefAtomData>();

        public string SelectedPointOutputId
        {
            get => _settings.PointOutputRefID;
            set
            {
                // A null value is ignored, so the stored reference ID stays as it was.
                if (value == null)
                    return;

                if (_settings.PointOutputRefID != value)
                {
                    _settings.PointOutputRefID = value;
                    // Both graphic layers (false and true) are removed before the result graphics
                    // are rebuilt, so graphics for the old reference are cleared first.
                    _atom.TriggerToRemoveGraphic(_atom, false);
                    _atom.TriggerToRemoveGraphic(_atom, true);
                    _atom.TriggerToUpdateGraphic(_atom, _atom.GetResultGraphics(null));
                    RaisePropertyChanged();
                    // Runs after the new ID is stored, so the status check sees the new selection.
                    _atom.UpdateSettingStatus();
                }
            }
        }

        public string SelectedAngleOutputId
        {
            get => _settings.AngleOutputRefID;
            set
            {
                if (value == null)
                    return;

                if (_settings.AngleOutputRefID != value)
                {
                    _settings.AngleOutputRefID = value;
                    _atom.TriggerToRemoveGraphic(_atom, false);
                    _atom.TriggerToRemoveGraphic(_atom, true);
                    _atom.TriggerToUpdateGraphic(_atom, _atom.GetResultGraphics(null));
                    RaisePropertyChanged();
                    _atom.UpdateSettingStatus();
                }
            }
        }

        private string _selectedResultImageOutput;

        public ObservableCollection<string> ResultImageOutputItems { get; set; } = new ObservableCollection<string>();

        public string SelectedResultImageOutput
        {
            get => _selectedResultImageOutput;
            set
            {
                // Skips unchanged text and text that Enum.TryParse cannot read as a
                // FeatureGrabbingOutputImage; only then are the field and the setting written.
                if (_selectedResultImageOutput == value ||
                    !System.Enum.TryParse(value, out FeatureGrabbingOutputImage outputImage))
                    return;

                _selectedResultImageOutput = value;
                _settings.ResultImageOutput = outputImage;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Mirrors _settings.Rotation_180; the constructor copies the setting into it at startup.
        /// </summary>
        private bool _rotation180;

        public bool Rotation180
        {
            get => _rotation180;
            set
            {
                if (_rotation180 != value)
                {
                    _rotation180 = value;
                    _settings.Rotation_180 = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Has no backing field; it reads and writes the setting directly.
        /// </summary>
        public bool IsRVisible
        {
            get => _settings.IsRVisible;
            set
            {
                if (_settings.IsRVisible == value)
                    return;
                _settings.IsRVisible = value;
                RaisePropertyChanged();
            }
        }

        public bool IsRotation180Visible
        {
            get => _settings.IsRotation180Visible;
            set
            {
                if (_settings.IsRotation180Visible == value)
                    return;
                _settings.IsRotation180Visible = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Fields

        private InnerAtomSetting_FeatureGrabbingResult _settings;

        private InnerAtom_FeatureGrabbingResult _atom;

        #endregion

        /// <summary>
        /// The atom must be an InnerAtom_FeatureGrabbingResult, or the as-cast yields null and
        /// reading Setting throws.
        /// </summary>
        public InnerAtom_FeatureGrabbingResult_ViewModel(IAtom atom) : base(atom)
        {
            _atom = atom as InnerAtom_FeatureGrabbingResult;
            _settings = _atom.Setting;

            // 初始化为使用默认坐标系空间名
            if (_settings.UsingSpaceName != "#")
                _atom.UpdateSpaceNameToTool();


            // 填充特征抓取,点，或者角度 输出图像
            ResultImageOutputItems.Clear();
            // Uses the enum's own member names, so every listed entry passes the TryParse in
            // SelectedResultImageOutput.
            ResultImageOutputItems.AddRange(System.Enum.GetNames(typeof(FeatureGrabbingOutputImage)));
            // The backing field starts null, so this assignment passes the equality check and puts
            // the stored enum's name on display.
            SelectedResultImageOutput = _settings.ResultImageOutput.ToString();
            Rotation180 = _settings.Rotation_180;

            UpdateDisplay();
        }

        protected override void OnClean()
        {
            base.OnClean();
            PointsItems.Clear();
            AnglesItems.Clear();
            ResultImageOutputItems.Clear();
        }

        public override void UpdateDisplay()
        {
            // Asks the manager for Point-typed items available at this atom's global index in its
            // step.
            var pointsItems = _atom.ManagerBlongTo.UpdateAvaliableDataItems(
                _atom.StepBlongTo.GetGlobalIndex(_atom), typeof(Point));

            // Stale entries are removed first and new ones appended, matched by ID; ToList takes a
            // snapshot before the collection is changed. Example: shown {A,B}, offered {B,C}
            // removes A and adds C, giving {B,C} with B untouched.
            foreach (var item in PointsItems.Where(x => pointsItems.All(y => y.ID != x.ID)).ToList())
                PointsItems.Remove(item);

            foreach (var item in pointsItems.Where(x => PointsItems.All(y => y.ID != x.ID)).ToList())
                PointsItems.Add(item);

            // The Where is deferred, so the ".Angle" name filter is applied again on each
            // enumeration below.
            var doubleItems = _atom.ManagerBlongTo.UpdateAvaliableDataItems(
                _atom.StepBlongTo.GetGlobalIndex(_atom), typeof(double)).Where(x => x.Name.Contains(".Angle"));

            foreach (var item in AnglesItems.Where(x => doubleItems.All(y => y.ID != x.ID)).ToList())
                AnglesItems.Remove(item);

            foreach (var item in doubleItems.Where(x => AnglesItems.All(y => y.ID != x.ID)).ToList())
                AnglesItems.Add(item);

            SelectedPointOutputId = PointsItems.Any(x => x.ID == _settings.PointOutputRefID)
                ? SelectedPointOutputId
                : null;
            SelectedAngleOutputId = AnglesItems.Any(x => x.ID == _settings.AngleOutputRefID)
                ? SelectedAngleOutputId
                : null;

            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);
            // The tool image is sent before the result graphics are drawn on it.
            _atom.TriggerToUpdateImage(_atom, _atom.GetToolImage());
            _atom.TriggerToUpdateGraphic(_atom, _atom.GetResultGraphics(null));
        }
    }
}
