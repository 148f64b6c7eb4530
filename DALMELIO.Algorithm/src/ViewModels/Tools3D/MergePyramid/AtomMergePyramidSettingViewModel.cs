/*
 * Settings view model for the merge-pyramid atom: it builds the basic page and the parameter page,
 * both taking itself as parent, adds them to PageVMs in that order and selects the basic page
 * first. Compatible input image types are limited to IVPImage and VPImage16Range, and the ROI and
 * input-image hooks are left empty. OnClean cleans both pages before the base cleanup.
 */
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Tools3D.MergePyramid;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using System;
using System.Collections.Generic;

namespace DALMELIO.Algorithm.ViewModels.Tools3D.MergePyramid
{
    public class AtomMergePyramidSettingViewModel : AtomAlgoSettingViewModelBase
    {
        private AtomMergePyramidBasicPageViewModel _basicPageVM;
        private AtomAlgoSettingPageViewModel _parameterPageVM;

        private List<Type> _inputImageCompatibleType = new List<Type>()
        {
            typeof(IVPImage),
            typeof(VPImage16Range),
        };

        public AtomMergePyramidSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            // The pages read parent.Atom in their constructors, so they are built only after
            // base(atom) has run.
            _basicPageVM = new AtomMergePyramidBasicPageViewModel(this);
            PageVMs.Add(_basicPageVM);

            _parameterPageVM = new AtomMergePyramidParameterPageViewModel(this);
            PageVMs.Add(_parameterPageVM);

            SelectedPageVM = _basicPageVM;
        }
        public AtomMergePyramidSetting Setting => base.Setting as AtomMergePyramidSetting;

        protected override List<Type> CompatibleImageType => _inputImageCompatibleType;

        protected override void CreateROIVM()
        {
        }

        protected override void OnInputImageChanged()
        {
        }

        protected override void OnClean()
        {
            // Pages are cleaned before the base cleanup, then their references are dropped.
            _basicPageVM?.Clean();
            _parameterPageVM?.Clean();
            base.OnClean();
            _basicPageVM = null;
            _parameterPageVM = null;
        }
    }
}
