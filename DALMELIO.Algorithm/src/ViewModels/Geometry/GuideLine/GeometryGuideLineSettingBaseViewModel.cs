/*
 * Common base for the per-type guide-line option view models; it keeps the parent editor, the
 * type's geometry setting and the result-line checkbox. The constructor stores both inputs before
 * calling InitRefItems, so a derived class can read them there. InitRefItems runs before the
 * derived constructor body.
 */
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.GuideLine
{
    public abstract class GeometryGuideLineSettingBaseViewModel : ViewModel
    {
        public abstract void InitRefItems();//初始化参考元素+相关设置

        public AtomGeometryGuideLineSettingViewModel ViewModelInput { get; set; }

        public GeometryGuideLineSettingBase _GuideLineSettingInput { get; set; }   
       
        public CheckBoxHeaderViewModel ShownGuideLineVM { get; set; }
        

        public GeometryGuideLineSettingBaseViewModel(AtomGeometryGuideLineSettingViewModel viewModelInput, GeometryGuideLineSettingBase GuideLineSettingInput)
        {
            ViewModelInput = viewModelInput;
            _GuideLineSettingInput = GuideLineSettingInput;
            InitRefItems();
        }

        protected override void OnClean()
        {
            base.OnClean();
            // ShownGuideLineVM is set by a derived InitRefItems when the setting has that class's
            // type.
            ShownGuideLineVM.Clean();
        }
    }
}
