/*
 * Binds a checkerboard calibration atom to a view, showing the feature-finder and fiducial enums
 * as translated strings. A helper class builds two-way maps between enum names and their
 * translated text. The calibration view model uses those maps to turn the view's selected strings
 * back into enum values on the setting. Advanced mode copies the setting into the Cognex
 * calibration tool, opens the Cognex editor modally, then reads the tool's values back through the
 * view model's setters so the setting and bindings both update. The DataMatrix timeout properties
 * are reached by reflection and are applied only where CogCalibCheckerboard exposes them.
 */
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.Display;
using System;
using System.Collections.Generic;
using System.Reflection;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    /// <summary>
    /// Builds both maps at construction from the names of the two checkerboard enums. Both enums
    /// share one SourceToTranslate dictionary, and Dictionary.Add throws on a duplicate key. So the
    /// constructor fails if a name appears in both enums or two names translate to the same text.
    /// </summary>
    public class CalibrationEnumTranslateViewModel : ViewModel
    {
        /// <summary>
        /// Empties every map and list after the base clean-up. Later lookups then return null.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            SourceToTranslate.Clear();
            TranslateToSource.Clear();
            Features.Clear();
            Marks.Clear();
        }

        public Dictionary<string, string> SourceToTranslate = new Dictionary<string, string>();

        public Dictionary<string, string> TranslateToSource = new Dictionary<string, string>();

        public List<string> Features = new List<string>();
        public List<string> Marks = new List<string>();

        public CalibrationEnumTranslateViewModel()
        {
            foreach (var feature in Enum.GetNames(typeof(CogCalibCheckerboardFeatureFinderConstants)))
            {
                // Each enum name is translated under the key "CalibrationEnum." followed by the
                // name. The translated text is both the list entry and the lookup key back to the
                // name.
                var trans = TranslateHelper.Translate($"CalibrationEnum.{feature}", true, false);
                Features.Add(trans);
                SourceToTranslate.Add(feature, trans);
                TranslateToSource.Add(trans, feature);
            }

            foreach (var mark in Enum.GetNames(typeof(CogCalibCheckerboardFiducialConstants)))
            {
                var trans = TranslateHelper.Translate($"CalibrationEnum.{mark}", true, false);
                Marks.Add(trans);
                SourceToTranslate.Add(mark, trans);
                TranslateToSource.Add(trans, mark);
            }
        }

        /// <summary>
        /// Maps the text back to its name, then tries to parse it as a feature-finder value before
        /// a fiducial value. Unknown text, or a name neither enum parses, yields null.
        /// </summary>
        public object GetSource(string translate)
        {
            if(TranslateToSource.TryGetValue(translate, out var source))
            {
                if (Enum.TryParse<CogCalibCheckerboardFeatureFinderConstants>(source, out var cogcalib))
                    return cogcalib;
                else if (Enum.TryParse<CogCalibCheckerboardFiducialConstants>(source, out var fidicalmark))
                    return fidicalmark;
            }
            return null;
        }

        /// <summary>
        /// Returns null for a name that has no entry, for example after OnClean.
        /// </summary>
        public string GetTranslate(string source)
        {
            if(SourceToTranslate.TryGetValue(source, out var translate))
            {
                return translate;
            }
            return null;
        }
    }

    public class InnerAtom_CheckBordCalibration_ViewModel : InnerAtomViewModelBase
    {
        /// <summary>
        /// Disposes an editor left over from advanced mode, detaching its subject first. It then
        /// cleans the translator and empties both item lists.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            if (mCalibEditer != null)
            {
                mCalibEditer.Subject = null;
                mCalibEditer.Dispose();
                mCalibEditer = null;
            }

            TranslteEnumViewModel.Clean();

            FeatureFinderItems.Clear();
            FiducialMarkItems.Clear();
        }

        public InnerAtomSetting_CheckBordCalibration MySetting { get; set; }
        public InnerAtom_CheckBordCalibration MyAtom { get; set; }

        /// <summary>
        /// Writes straight to the setting with no equality check, so every assignment raises the
        /// notification.
        /// </summary>
        public double X {
            get => MySetting.X;
            set
            {
                MySetting.X = value;
                RaisePropertyChanged(nameof(X));
            }
        }
        public double Y {
            get => MySetting.Y;
            set
            {
                MySetting.Y = value;
                RaisePropertyChanged(nameof(Y));
            }
        }
        private string featureFinder;
        public string FeatureFinder
        {
            get => featureFinder;
            set
            {
                featureFinder = value;
                // The value is cast from GetSource's result. Text with no entry gives null, and
                // unboxing null to the enum throws NullReferenceException. A value that parses as
                // the fiducial enum instead throws InvalidCastException.
                MySetting.FeatureFinder = (CogCalibCheckerboardFeatureFinderConstants)TranslteEnumViewModel.GetSource(value);
                RaisePropertyChanged(nameof(FeatureFinder));
            }
        }

        private string fiducialMark;
        public string FiducialMark
        {
            get => fiducialMark;
            set
            {
                fiducialMark = value;
                MySetting.FiducialMark = (CogCalibCheckerboardFiducialConstants)TranslteEnumViewModel.GetSource(value);
                RaisePropertyChanged(nameof(FiducialMark));
            }
        }

        public bool NeedTimeout {
            get => MySetting.NeedTimeout;
            set { MySetting.NeedTimeout = value; RaisePropertyChanged(nameof(NeedTimeout)); }
        }
        public double Timeout
        {
            get => MySetting.Timeout;
            set { MySetting.Timeout = value; RaisePropertyChanged(nameof(Timeout)); }
        }
        public ButtonCommand OpenAdvanceModeCommand { get; set; }

        /// <summary>
        /// Each view model builds its own translator. The item lists below are filled from its
        /// lists in the constructor.
        /// </summary>
        public CalibrationEnumTranslateViewModel TranslteEnumViewModel { get; set; } = new CalibrationEnumTranslateViewModel();
        public List<string> FeatureFinderItems { get; set; } = new List<string>();
        public List<string> FiducialMarkItems { get; set; } = new List<string>();

        public InnerAtom_CheckBordCalibration_ViewModel(IAtom atom) : base(atom)
        {
            MyAtom = atom as InnerAtom_CheckBordCalibration;
            MySetting = MyAtom.Setting;
            OpenAdvanceModeCommand = new ButtonCommand("OpenAdvanceMode", OpenAdvanceMode);
            FeatureFinderItems.AddRange(TranslteEnumViewModel.Features);
            FiducialMarkItems.AddRange(TranslteEnumViewModel.Marks);
            // The current setting is shown as translated text. Assigning through the setter
            // converts it back and writes the same enum value to the setting.
            FeatureFinder = TranslteEnumViewModel.GetTranslate(MySetting.FeatureFinder.ToString());
            FiducialMark = TranslteEnumViewModel.GetTranslate(MySetting.FiducialMark.ToString());
            MyAtom.UpdateRecord();
        }

        CogCalibCheckerboardEditV2 mCalibEditer;
        /// <summary>
        /// Prepares the calibration tool from the setting before opening the editor, so the editor
        /// starts from the saved values.
        /// </summary>
        private void OpenAdvanceMode(object obj)
        {
            MyAtom.InitCogTool();
            // Looked up by name, so on a CogCalibCheckerboard without these properties the timeout
            // settings are simply not applied.
            var pi = typeof(CogCalibCheckerboard).GetProperty("DataMatrixTimeoutEnabled");
            if (pi != null)
                pi.SetValue(MyAtom.CalibTool.Calibration, MySetting.NeedTimeout);
            pi = typeof(CogCalibCheckerboard).GetProperty("DataMatrixTimeout");
            if (pi != null)
                pi.SetValue(MyAtom.CalibTool.Calibration, MySetting.Timeout);
            MyAtom.CalibTool.Calibration.PhysicalTileSizeX = MySetting.X;
            MyAtom.CalibTool.Calibration.PhysicalTileSizeY = MySetting.Y;
            MyAtom.CalibTool.Calibration.FiducialMark = MySetting.FiducialMark;
            MyAtom.CalibTool.Calibration.FeatureFinder = MySetting.FeatureFinder;
            MyAtom.CalibTool.InputImage = MySetting.InputImage;

            // Disposes any editor still held before creating a new one, so only one editor ever
            // holds the tool.
            if (mCalibEditer != null)
            {
                mCalibEditer.Subject = null;
                mCalibEditer.Dispose();
                mCalibEditer = null;
            }
            mCalibEditer = new CogCalibCheckerboardEditV2();
            mCalibEditer.Subject = MyAtom.CalibTool;
            mCalibEditer.Dock = System.Windows.Forms.DockStyle.Fill;

            var dlg = new System.Windows.Forms.Form
            {
                MinimizeBox = false,
                Width = 1280,
                Height = 768,
                Text = TranslateHelper.Translate("AdvancedWindowHeader"),
                Controls = { mCalibEditer },
                StartPosition = System.Windows.Forms.FormStartPosition.CenterParent
            };

            // Blocks until the dialog closes. The control is removed before the form is disposed,
            // and then the tool is detached from it and the editor disposed.
            dlg.ShowDialog();
            dlg.Controls.Clear();
            dlg.Dispose();
            mCalibEditer.Subject = null;
            mCalibEditer.Dispose();
            mCalibEditer = null;

            // Values edited in the Cognex editor are copied back through the setters, which write
            // them into the setting and raise notifications.
            X = MyAtom.CalibTool.Calibration.PhysicalTileSizeX;
            Y = MyAtom.CalibTool.Calibration.PhysicalTileSizeY;
            var pi1 = typeof(CogCalibCheckerboard).GetProperty("DataMatrixTimeoutEnabled");
            // The GetValue results are unboxed as bool and double, matching how the timeout values
            // are handled when written to the tool.
            if (pi1 != null)
                NeedTimeout = (bool)pi1.GetValue(MyAtom.CalibTool.Calibration);
            pi1 = typeof(CogCalibCheckerboard).GetProperty("DataMatrixTimeout");
            if (pi1 != null)
                Timeout = (double)pi1.GetValue(MyAtom.CalibTool.Calibration);
            // The tool's enum values are turned back into translated text. The setters then
            // convert them again and store them on the setting.
            FeatureFinder = TranslteEnumViewModel.GetTranslate(MyAtom.CalibTool.Calibration.FeatureFinder.ToString());
            FiducialMark = TranslteEnumViewModel.GetTranslate(MyAtom.CalibTool.Calibration.FiducialMark.ToString());
        }
    }
}
