/*
 * Builds the base settings page for geometry creation: a selector over GeometryType and, beneath
 * it, one child view model for the chosen type. Choosing a type calls InitCreationVM, which
 * records the type in the setting, cleans the old child, clears the parent's graphic display
 * items, builds the matching child from setting.GetCurrenteometrySetting() and lets the parent
 * refresh its run-result pages. The page reads the parent's ShowGraphicPageVM, so the parent must
 * create that before this page.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Creation
{
    public class AtomGeometryCreationSettingPageViewModel : AtomAlgoSettingPageViewModel
    {
        public GeometryCreationSettingBaseViewModel GemotryCreationSettingVM { get;set;}
        public EnumSettableChoiceHeaderViewModel GeometryTypeSelectorVM { get; set;}

        public AtomSettingGeometryCreation setting;
        public readonly AtomGeometryCreationSettingViewModel parentVM;

        public override string DataTemplateKey
        {
            get { return "AtomAlgo.Geometry.CreationSetting.DataTemplate"; }
        }



        /// <summary>
        /// The parent has to be an AtomGeometryCreationSettingViewModel; otherwise parentVM is null
        /// and the first InitCreationVM call fails.
        /// </summary>
        public AtomGeometryCreationSettingPageViewModel(AtomAlgoSettingViewModelBase parent, AtomSettingGeometryCreation _setting):base(parent)
        {
            this.Description = "Atom.Algorithm2D.BaseSetting";
            this.setting = _setting;
            this.parentVM = parent as AtomGeometryCreationSettingViewModel;

            // The selector writes through InitCreationVM, so each change rebuilds the child, and
            // it reads the current value back from setting.SelectedGemoetryTyp.
            this.GeometryTypeSelectorVM = new EnumSettableChoiceHeaderViewModel(
                TranslateHelper.Translate("Atom.Algorithm2D.GeometryType", true), typeof(GeometryType),
                x => { InitCreationVM((GeometryType)x); },
                () => { return this.setting.SelectedGemoetryTyp; });

            InitCreationVM(setting.SelectedGemoetryTyp);
        }


        void InitCreationVM(GeometryType type)
        {
            this.setting.SelectedGemoetryTyp = type;
            // The old child is cleaned before it is replaced; on the first call it is still null,
            // hence the null-conditional.
            this.GemotryCreationSettingVM?.Clean();
            this.GemotryCreationSettingVM = this.CreateCreationVM(type);
            parentVM.UpdateOperatorRunResultPageItems();
            // The property is raised by name so the view rebinds to the new child.
            this.RaisePropertyChanged("GemotryCreationSettingVM");
        }

        GeometryCreationSettingBaseViewModel CreateCreationVM(GeometryType type)
        {
            // This list is cleared here because each new child adds its own checkboxes to it from
            // its InitRefItems.
            parentVM.ShowGraphicPageVM.ResultGraphicItems.Clear();

            GeometryCreationSettingBaseViewModel gtvm = null;

            switch (type)
            {
                case GeometryType.Point:
                    {
                        gtvm = new GeometryCreationSettingViewModel_Point(parentVM, setting.GetCurrenteometrySetting());
                    }
                    break;
                case GeometryType.Line:
                    {
                        gtvm = new GeometryCreationSettingViewModel_StraightLine(parentVM, setting.GetCurrenteometrySetting());
                    }
                    break;
                case GeometryType.Segment:
                    {
                        gtvm = new GeometryCreationSettingViewModel_LineSegment(parentVM, setting.GetCurrenteometrySetting());
                    }
                    break;
                case GeometryType.Circle:
                    {
                        gtvm = new GeometryCreationSettingViewModel_Circle(parentVM, setting.GetCurrenteometrySetting());
                    }
                    break;
                case GeometryType.Ellipse:
                    {
                        gtvm = new GeometryCreationSettingViewModel_Ellipse(parentVM, setting.GetCurrenteometrySetting());
                    }
                    break;
                // A type with no case leaves gtvm null, so GemotryCreationSettingVM becomes null.
                default:
                    break;
            }
            return gtvm;
        }
    }
}
