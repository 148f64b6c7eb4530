/*
 * The shared base for inner-atom editors: it wraps one IAtom and exposes its names, a status copy
 * and the setting's error text. RunAtom runs the atom and copies its status and error back.
 * UpdataValidState reconciles the setting's validity with the atom status, and subclasses report
 * its result through ValidStateChanged. Subclasses override UpdateDisplay, FitToImage and RunAtom
 * to add display work. The status handler attached in the constructor is detached in OnClean.
 */
using System;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.UserControls;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms.Base
{
    public abstract class InnerAtomViewModelBase : ViewModel
    {
        public InnerAtomViewModelBase(IAtom atom)
        {
            this.Atom = atom;
            // Removing before adding ensures this instance's handler is attached at most once.
            this.Atom.StatusChanged -= Atom_StatusChanged;
            this.Atom.StatusChanged += Atom_StatusChanged;
        }

        private void Atom_StatusChanged(object sender, EventArgs e)
        {
            if (this.Atom.Status == AtomStatus.Pass || this.Atom.Status == AtomStatus.NotPass)
            {
                if (this.UpdateDisplayEnabled)
                {
                }
            }
        }

        protected override void OnClean()
        {
            this.Atom.StatusChanged -= Atom_StatusChanged;
            base.OnClean();
        }

        /// <summary>
        /// 原子
        /// </summary>
        public IAtom Atom { get; private set; }

        public bool UpdateDisplayEnabled { get; set; } = true;

        #region Properties
        private AtomStatus _atomStatus;
        /// <summary>
        /// A view-side copy that does not track Atom.Status on its own. RunAtom and
        /// UpdataValidState set it explicitly, and every assignment notifies even when the value is
        /// unchanged.
        /// </summary>
        public AtomStatus AtomStatus
        {
            get { return _atomStatus; }
            set
            {
                _atomStatus = value;
                RaisePropertyChanged("AtomStatus");
            }
        }

        public string ErrorText
        {
            // The getter returns null when the setting is not an InnerAtomInputSettingBase.
            get { return (this.Atom.Setting as InnerAtomInputSettingBase)?.ErrorText; }
            set
            {
                (this.Atom.Setting as InnerAtomInputSettingBase).ErrorText = value;
                RaisePropertyChanged("ErrorText");
            }
        }

        public string ToolType
        {
            get
            {
                return this.Atom.Tool.Name;
            }
        }

        public string DisplayName
        {
            get
            {
                return this.Atom.DisplayName;
            }
        }

        /// <summary>
        /// DisplayName is notified too because it is read from the atom, so bindings re-read it
        /// after a rename.
        /// </summary>
        public string CustomizedName
        {
            get { return this.Atom.CustomizedName; }
            set
            {
                if (this.Atom.CustomizedName != value)
                {
                    this.Atom.CustomizedName = value;
                    RaisePropertyChanged("CustomizedName");

                    RaisePropertyChanged("DisplayName");
                }
            }
        }

        public IAtom CurrentAtom
        {
            get { return this.Atom; }
        }
        #endregion

        #region Mtds

        /// <summary>
        /// For an input setting, ErrorText is assigned through its setter, which writes back the
        /// same text and notifies. For any other setting, only a notification is raised.
        /// </summary>
        public virtual void RunAtom()
        {
            this.Atom.Run(false);
            AtomStatus = CurrentAtom.Status;
            if (Atom.Setting is InnerAtomInputSettingBase inputSetting)
                ErrorText = inputSetting.ErrorText;
            else
                RaisePropertyChanged("ErrorText");
        }

        public virtual void UpdateDisplay()
        {

        }

        /// <summary>
        /// Subclasses raise this with the result of UpdataValidState after an input selection
        /// changes.
        /// </summary>
        public event EventHandler<bool> ValidStateChanged;
        public virtual void RaiseValidStateChanged(bool validState)
        {
            ValidStateChanged?.Invoke(this, validState);
        }

        /// <summary>
        /// There are four outcomes. If the setting is invalid, both statuses become Error, a
        /// translated message is set, and false is returned. If it is valid and the status was
        /// Error, both become NotMeasured and the text is cleared. If it is NotPass, the status and
        /// error text are kept. In any other case, such as Pass, the status is copied and the error
        /// text is cleared.
        /// </summary>
        public virtual bool UpdataValidState()
        {
            // 有效性检查
            bool retVal = (this.CurrentAtom as InnerAtomBase).GetSettingValidState();

            // Syncs the copy first, so the branches below test the atom's current status.
            AtomStatus = Atom.Status;

            if (retVal == false)
            {
                AtomStatus = AtomStatus.Error;
                CurrentAtom.Status = AtomStatus.Error;
                ErrorText = TranslateHelper.Translate("InnerAtom.CheckValidyFailed", true, false);
                return retVal;
            }

            // Here the setting is valid again after an earlier Error, so the atom returns to not
            // measured until it is run again.
            if (AtomStatus == AtomStatus.Error)
            {
                AtomStatus = AtomStatus.NotMeasured;
                CurrentAtom.Status = AtomStatus.NotMeasured;
                ErrorText = string.Empty;
                return retVal;
            }

            // A NotPass result keeps its error text, because only a valid setting reaches this
            // line.
            if (AtomStatus != AtomStatus.NotPass)
            {
                AtomStatus = CurrentAtom.Status;
                ErrorText = string.Empty;
            }
            return retVal;
        }

        public virtual void FitToImage()
        {

        }

        #endregion

    }
}
