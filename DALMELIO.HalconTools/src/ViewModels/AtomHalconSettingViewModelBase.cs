/*
 * Shared base for Halcon atom settings view models. It keeps the selected preview name and page,
 * and redraws the Current or Result record when the selection changes or when the atom changes
 * status while debugging. Other previews are left to UpdateOtherRecords in subclasses. It
 * subscribes to the atom's StatusChanged on construction, and OnClean detaches it.
 */
using HalconDotNet;
using System;
using System.Windows;
using DALMELIO.HalconTools.Models;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;

namespace DALMELIO.HalconTools.ViewModels
{
    public abstract class AtomHalconSettingViewModelBase : AtomSettingViewModelBase
    {
        private void HalconAtom_StatusChanged(object sender, EventArgs e)
        {
            // Refreshes only while the atom is in Debuging status, and only for Current or Result.
            // Any other selection gets no redraw from here.
            if (HalconAtom.Status == AtomStatus.Debuging)
            {
                if (SelectedPreviewName == SegCurrentName)
                {
                    UpdateCurrentRecord();
                }
                else if (SelectedPreviewName == SegResultName)
                {
                    UpdateResultRecord();
                }
            }
        }

        public const string SegCurrentName = @"Current";
        public const string SegResultName = @"Result";
        public const string SegOperatorName = @"Runtime";

        private AtomHalconSettingPageViewModelBase selectedPageVM;
        public AtomHalconSettingPageViewModelBase SelectedPageVM
        {
            get
            {
                return this.selectedPageVM;
            }

            set
            {
                this.selectedPageVM = value;
                this.RaisePropertyChanged(nameof(this.SelectedPageVM));
            }
        }

        public abstract void UpdateCurrentRecord();

        public abstract void UpdateResultRecord();

        public AtomHalconBase HalconAtom { get; set; }

        public virtual System.Collections.ObjectModel.ObservableCollection<string> PreviewNames { get; set; } = new System.Collections.ObjectModel.ObservableCollection<string> { "Current", "Result" };
        public System.Collections.ObjectModel.ObservableCollection<AtomHalconSettingPageViewModelBase> PageVMs { get; set; } = new System.Collections.ObjectModel.ObservableCollection<AtomHalconSettingPageViewModelBase>();
        /// <summary>
        /// Starts at Current through the field rather than the setter, so nothing is drawn until
        /// the selection is first set.
        /// </summary>
        private string _selectedPreviewName = SegCurrentName;

        protected AtomHalconSettingViewModelBase(IAtom atom) : base(atom)
        {
            // The handler and HalconAtom are set only for an AtomHalconBase. InstanceUsedByAtom is
            // one static host, so building any such view model wipes whatever that host showed.
            if (atom is AtomHalconBase halconAtom)
            {
                this.HalconAtom = halconAtom;
                HalconAtom.StatusChanged += HalconAtom_StatusChanged;
                UserControls.HalconRecordDisplayHost.InstanceUsedByAtom.Clear();
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            // Detaching keeps the atom's event from holding on to this view model and redrawing
            // after it is closed.
            HalconAtom.StatusChanged -= HalconAtom_StatusChanged;
        }

        public string SelectedPreviewName
        {
            get
            {
                return _selectedPreviewName;
            }

            set
            {
                // Stored first because the update methods and overrides read SelectedPreviewName.
                // There is no equality check, so setting the same name again redraws. Example:
                // setting Result calls UpdateResultRecord, then UpdateOtherRecords, then raises
                // the change.
                _selectedPreviewName = value;

                if (value == SegCurrentName)
                {
                    UpdateCurrentRecord();
                }
                else if (value == SegResultName)
                {
                    UpdateResultRecord();
                }

                UpdateOtherRecords();

                RaisePropertyChanged(nameof(SelectedPreviewName));
            }
        }

        public virtual void UpdateOtherRecords()
        {
        }
    }
}
