/*
 * Edits the settings of a fit-fixture atom. It builds reference editors for the image, X, Y and a
 * base line, and it exposes the base-line mode and two axis-inversion flags, which write straight
 * into the atom's setting object. It also keeps a shared record display in step with the atom. The
 * display gets a freshly created record at construction, whenever the image reference's value or
 * source changes, and whenever the atom's status becomes Done or Wrong. OnClean detaches both
 * event handlers and cleans the child editors, so the atom stops calling back into this view
 * model.
 */
using Cognex.VisionPro;
using System;
using System.Collections.Generic;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.CognexExt.Models.Atoms.Connector;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Models.Base.Specific;


namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector
{
    public class AtomFitFixtureSettingViewModel : AtomSettingViewModelBase
    {
        public AtomFitFixtureSettingViewModel(IAtom atom) : base(atom)
        {
            // Only the image reference is subscribed to; changes to the X, Y and base-line
            // references do not refresh the display.
            ImageVM = new AtomRefItemControlViewModel(atom, Setting, Setting.Image, null) { Description = Translate("Image") };
            ImageVM.RefItemChanged += ImageVM_RefItemChanged;

            XVM = new AtomRefItemControlViewModel(atom, Setting, Setting.X, null) { Description = Translate("X") };
            YVM = new AtomRefItemControlViewModel(atom, Setting, Setting.Y, null) { Description = Translate("Y") };
            // CompatibleTypes limits what the base-line reference can bind to: a VisionPro CogLine
            // or the core VPLine geometry.
            BaseLineVM = new AtomRefItemControlViewModel(atom, Setting, Setting.BaseLine, null)
            {
                Description = Translate("BaseLine"),
                CompatibleTypes = new List<Type>()
                {
                    typeof(CogLine),
                    typeof(Core.Geometry.VPLine),
                }
            };


            // Seeds the shared display with a record built from the atom's current state. The
            // window therefore shows something before any reference changes or the atom runs.
            ICogRecord InputData = (Atom as AtomFitFixture).CreateRecord();
            RecordDisplayHost.InstanceUsedByAtomFitFixture.SetRecord(InputData, Atom as IAtomCog, null);
            atom.StatusChanged += Atom_StatusChanged;
        }

        /// <summary>
        /// Re-read from the atom on every access through an as-cast. The atom's setting must be an
        /// AtomFitFixtureSetting, or this is null and every property below fails.
        /// </summary>
        public AtomFitFixtureSetting Setting => Atom.Setting as AtomFitFixtureSetting;

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Size2;

        public RefItemControlViewModel ImageVM { get; set; }

        public RefItemControlViewModel XVM { get; set; }

        public RefItemControlViewModel YVM { get; set; }

        public RefItemControlViewModel BaseLineVM { get; set; }

        /// <summary>
        /// This property and the two inversion flags share one pattern. They write straight to the
        /// setting, and they raise PropertyChanged only when the value differs, so re-binding the
        /// same value sends no notification.
        /// </summary>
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
                RaisePropertyChanged();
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
                RaisePropertyChanged();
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
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nothing to do here; all reference editors are created in the constructor.
        /// </summary>
        protected override void InitializeSettingItems()
        {
        }

        /// <summary>
        /// Handlers are detached before the editors are cleaned and released, and the base cleanup
        /// runs last.
        /// </summary>
        protected override void OnClean()
        {
            Atom.StatusChanged -= Atom_StatusChanged;

            ImageVM.RefItemChanged -= ImageVM_RefItemChanged;
            ImageVM?.Clean();
            ImageVM = null;

            XVM?.Clean();
            XVM = null;

            YVM?.Clean();
            YVM = null;

            BaseLineVM?.Clean();
            BaseLineVM = null;
            base.OnClean();
        }

        /// <summary>
        /// Keys are prefixed with "Atom.FitFixture."; for example, "X" looks up
        /// "Atom.FitFixture.X".
        /// </summary>
        private string Translate(string key)
        {
            return TranslateHelper.Translate("Atom.FitFixture." + key, true, false);
        }

        private void ImageVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // Only Value and SourceId changes rebuild the record; other change modes leave the
            // display as it is.
            if (mode == RefChangeMode.Value || mode == RefChangeMode.SourceId)
            {
                ICogRecord InputData = (Atom as AtomFitFixture).CreateRecord();
                RecordDisplayHost.InstanceUsedByAtomFitFixture.SetRecord(InputData, Atom as IAtomCog, null);
            }
        }

        private void Atom_StatusChanged(object sender, EventArgs e)
        {
            // Refreshes once a run finishes, whether it succeeded or not. Unlike the other two
            // refresh points, this one passes null instead of the atom as the second argument.
            if (Atom.Status == AtomStatus.Done ||
                Atom.Status == AtomStatus.Wrong)
            {
                ICogRecord InputData = (Atom as AtomFitFixture).CreateRecord();
                RecordDisplayHost.InstanceUsedByAtomFitFixture.SetRecord(InputData, null, null);
            }
        }
    }
}
