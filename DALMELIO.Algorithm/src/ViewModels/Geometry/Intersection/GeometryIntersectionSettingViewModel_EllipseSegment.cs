/*
 * Options for intersecting an ellipse with a segment. When the intersection setting is of that
 * type, it makes one checkbox for the intersection and one each for the input ellipse and segment,
 * and adds them to the parent's graphic page list. It also builds reference editors for the
 * ellipse and the segment. Each checkbox writes its flag into the setting and then refreshes the
 * parent's result record; ShownIntersectionVM and IntersectionSettingInput come from the base
 * class.
 */
using System.ComponentModel;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;


namespace DALMELIO.Algorithm.ViewModels.Geometry.Intersection
{
    public class GeometryIntersectionSettingViewModel_EllipseSegment : GeometryIntersectionSettingsBaseViewModel
    {
        public GeometryIntersectionSetting_EllipseSegment Setting_EllipseSegment { get; set; }
        public GeometryRefInputControlViewModel RefEllipseViewModel { get; set; }
        public GeometryRefInputControlViewModel RefSegmentViewModel { get; set; }
       
        public CheckBoxHeaderViewModel ShowInputEllipse { get; set; }

        public CheckBoxHeaderViewModel ShowInputSegment { get; set; }

        public GeometryIntersectionSettingViewModel_EllipseSegment(AtomGeometryIntersectionSettingViewModel viewModelInput, GeometryIntersectionSettingBase intersectionSettingInput) : base(viewModelInput, intersectionSettingInput)
        {
        }

        /// <summary>
        /// Cleans the editors and checkboxes made in InitRefItems, then calls the base cleanup
        /// last.
        /// </summary>
        protected override void OnClean()
        {
            RefEllipseViewModel.Clean();
            RefSegmentViewModel.Clean();
            ShowInputEllipse.Clean();
            ShowInputSegment.Clean();
            base.OnClean();
        }

        public override void InitRefItems()
        {
            // Any other setting type leaves these properties unset.
            if (IntersectionSettingInput is GeometryIntersectionSetting_EllipseSegment setting_EllipseSegment)
            {
                Setting_EllipseSegment = setting_EllipseSegment;
                
                //显示交点
                ShownIntersectionVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowIntersection",
                  v =>
                  {
                      // The flag is stored before the refresh, so the refreshed record sees the
                      // new value.
                      setting_EllipseSegment.ShowIntersection = v;
                      ViewModelInput.UpdateResultRecord();
                  }, 
                  () => setting_EllipseSegment.ShowIntersection);


                // These two checkboxes write ShowInputEllipse and ShowInputSegment, separate from
                // the intersection flag.
                ShowInputEllipse = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowEllipse",
                    v =>
                    {
                        setting_EllipseSegment.ShowInputEllipse = v;
                        ViewModelInput.UpdateResultRecord();
                    },
                    () => setting_EllipseSegment.ShowInputEllipse);    
                
                
                ShowInputSegment = new CheckBoxHeaderViewModel("Atom.Algorithm2D.GeometryIntersection.ShowSegment",
                    v =>
                    {
                        setting_EllipseSegment.ShowInputSegment = v;
                        ViewModelInput.UpdateResultRecord();
                    },
                    () => setting_EllipseSegment.ShowInputSegment);


                //添加到显示的元素中
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShownIntersectionVM);
                // The intersection checkbox goes in first, then the ellipse, then the segment.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputEllipse);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowInputSegment);


                // Both editors take the setting's algorithm and algorithm setting; only the
                // reference differs, RefEllipse or RefSegment.
                RefEllipseViewModel = new GeometryRefInputControlViewModel(setting_EllipseSegment._atomAlgo, setting_EllipseSegment._atomAlgoSetting, setting_EllipseSegment.RefEllipse)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Ellipse")
                };


                RefSegmentViewModel = new GeometryRefInputControlViewModel(setting_EllipseSegment._atomAlgo, setting_EllipseSegment._atomAlgoSetting, setting_EllipseSegment.RefSegment)
                {
                    Description = TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Segment")
                };
            }
        }
    }
}
