/*
 * Owns the settings panel of a geometry-distance algorithm and its pages. The constructor casts
 * the algorithm and its setting, then creates the graphics page before the base-setting page,
 * because that page's constructor clears the graphics page's items. It then registers the setting,
 * parameter, result and graphics pages in that order, adds the run-result page, refreshes the
 * result record and selects the setting page. OnClean cleans the setting and graphics pages and
 * detaches from the algorithm's StatusChanged event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Algorithm.Models;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Distance
{
    public class AtomGeometryDistanceSettingViewModel : AtomAlgoSettingViewModelBase
    {
        public AtomGeometryDistance _atom;
        public AtomSettingGeometryDistance _setting;
        public AtomGeometryDistanceSettingPageViewModel SettingPageVM { get; set; }
        public AtomAlgoSettingShowGraphicPageViewModel ShowGraphicPageVM { get; set; }
        public AtomGeometryDistanceResultPageViewModel ResultPageVM { get; set; }

        protected override void OnClean()
        {
            SettingPageVM.Clean();
            ShowGraphicPageVM.Clean();
            base.OnClean();
            // Removing the handler means the algorithm's event no longer keeps a reference to this
            // view model after cleanup.
            _atom.StatusChanged -= this._atom_StatusChanged;
        }

        public AtomGeometryDistanceSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            // Both casts give null if the algorithm or its setting is of another type. Later
            // members, including OnClean, use _atom and _setting without a check.
            _atom = atom as AtomGeometryDistance;
            _setting = atom.Setting as AtomSettingGeometryDistance;

            this.ShowGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);

            var algoSetting = new AtomAlgoSettingPageCommonViewModel(this, AlgoPageViewModelType.AlgoSetting) { Description = "Atom.Algorithm2D.AlgorithmParameter" };

            SettingPageVM = new AtomGeometryDistanceSettingPageViewModel(this, _setting, AlgoPageViewModelType.BaseSetting);
            ResultPageVM = new AtomGeometryDistanceResultPageViewModel(this, this.ResultRecordVM);

            // The order of these Add calls sets the order of the pages in PageVMs, with the base
            // settings first and the graphics page last.
            this.PageVMs.Add(SettingPageVM);
            this.PageVMs.Add(algoSetting);
            this.PageVMs.Add(ResultPageVM);
            this.PageVMs.Add(ShowGraphicPageVM);

            this.AddOperatorRunResultPageToPages();

            UpdateResultRecord();
            // The setting page is selected last, after all pages are registered, so the panel
            // opens on the distance type choice.
            this.SelectedPageVM = SettingPageVM;


            _atom.StatusChanged += this._atom_StatusChanged;
        }

        private void _atom_StatusChanged(object sender, EventArgs e)
        {

        }
        protected override void CreateROIVM()
        {

        }
        protected override void OnInputImageChanged()
        {
        }
    }
}
