/*
 * Hosts the settings dialog of the geometry creation atom: it casts the atom and its setting once,
 * builds the space-name chooser and four pages, and listens to the atom's StatusChanged event
 * until cleaned. The pages share this object as parent and reach _setting and ShowGraphicPageVM
 * through it. The settings page and its children need ShowGraphicPageVM in place when they are
 * built, which fixes the order of the constructor. OnInputImageChanged rebuilds the space-name
 * chooser from the new image.
 */
using System;
using System.ComponentModel;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Common;
using System.Windows;
using System.Collections.Generic;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Algorithm.Models;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Creation
{
    public class AtomGeometryCreationSettingViewModel : AtomAlgoSettingViewModelBase
    {
        #region Properties
        public AtomGeometryCreation _atom;
        public AtomSettingGeometryCreation _setting;

        public AtomGeometryCreationSettingPageViewModel SettingPageVM { get; set; }
        public AtomAlgoSettingShowGraphicPageViewModel ShowGraphicPageVM { get; set; }
        public AtomGeometryCreationResultPageViewModel ResultPageVM { get; set; }



        public StringSettableChoiceHeaderViewModel SpaceNameVM { get; set; }

        #endregion

        #region Clean

        protected override void OnClean()
        {
            base.OnClean();
            // A fresh EventHandler on the same instance method equals the one added in the
            // constructor, so this removal detaches it.
            _atom.StatusChanged -= new EventHandler(this._atom_StatusChanged);
            PageVMs.Foreach(x => x.Clean());
        }
        #endregion Clean

        #region Methods
        /// <summary>
        /// With no referenced input image the choices fall back to Pixel and Root; otherwise they
        /// are the image's own space names. The old chooser is cleaned before a new one replaces
        /// it.
        /// </summary>
        public void InitSpaceName()
        {
            List<string> items = new List<string>() { "Pixel", "Root" };
            IVPImage image = this._setting.GetReferencedData<IVPImage>(this._setting.InputImage);
            if (image != null)
            {
                items = image.GetAllSpaceNames();
            }

            SpaceNameVM?.Clean();
            // The setter ignores writes while _setting is null, and the getter then returns null.
            this.SpaceNameVM = new StringSettableChoiceHeaderViewModel(
                "Atom.Algorithm2D.LocateSpace", items,
                 v => { if (this._setting != null) { this._setting.SelectedSpaceName = v; }; }, () => { return this._setting?.SelectedSpaceName; });
            this.RaisePropertyChanged("SpaceNameVM");
        }
        #endregion

        #region Constructor


        public AtomGeometryCreationSettingViewModel(AtomAlgoBase atom)
            : base(atom)
        {
            this._atom = atom as AtomGeometryCreation;
            this._setting = atom.Setting as AtomSettingGeometryCreation;

            this.InitSpaceName();
            // This must come before SettingPageVM, whose child view models add checkboxes to
            // ShowGraphicPageVM.ResultGraphicItems while they are built.
            this.ShowGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);
            AtomAlgoSettingPageCommonViewModel settingCommonPage = new AtomAlgoSettingPageCommonViewModel(this, AlgoPageViewModelType.AlgoSetting) { Description = "Atom.Algorithm2D.AlgorithmParameter" };
            this.SettingPageVM = new AtomGeometryCreationSettingPageViewModel(this, this._setting);
            this.ResultPageVM = new AtomGeometryCreationResultPageViewModel(this, this.ResultRecordVM);

            // The order of these adds is the order of the pages in PageVMs.
            this.PageVMs.Add(SettingPageVM);
            this.PageVMs.Add(settingCommonPage);
            this.PageVMs.Add(ResultPageVM);
            this.PageVMs.Add(ShowGraphicPageVM);

            AddOperatorRunResultPageToPages();

            UpdateResultRecord();
            this.SelectedPageVM = this.SettingPageVM;
            _atom.StatusChanged += new EventHandler(this._atom_StatusChanged);
        }

        private void _atom_StatusChanged(object sender, EventArgs e)
        {

        }
        #endregion Constructor


        #region override的方法

        protected override void CreateROIVM()
        {
        }

        protected override void OnInputImageChanged()
        {
            this.InitSpaceName();
        }

        #endregion
    }
}
