/*
 * Adds the circle-specific controls to a geometry creation settings view. The constructor builds
 * nothing. InitRefItems creates two checkboxes that write the show-center and show-circle flags
 * into the circle setting and refresh the parent's result record. It registers both checkboxes on
 * the parent's shared graphic page. It also creates editors for center X, center Y and radius. All
 * of this happens only when the creation setting is a circle setting; otherwise every property
 * stays null. OnClean cleans all five view models, so it depends on InitRefItems having run with a
 * circle setting.
 */
using DALMELIO.Core.Geometry;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Models.Base.Specific.Procedure;


namespace DALMELIO.Algorithm.ViewModels.Geometry.Creation;

/// <summary>
/// 几何图形创建-圆视图模型
/// </summary>
public class GeometryCreationSettingViewModel_Circle : GeometryCreationSettingBaseViewModel
{
    /// <summary>
    /// 设置
    /// </summary>
    public GeometryCreationSetting_Circle Setting_Circle { get; set; }

    /// <summary>
    /// 参考圆心X坐标
    /// </summary>
    public RefItemControlViewModel RefCenterPointXViewModel { get; set; }

    /// <summary>
    /// 参考圆心Y坐标
    /// </summary>
    public RefItemControlViewModel RefCenterPointYViewModel { get; set; }

    /// <summary>
    /// 参考半径
    /// </summary>
    public RefItemControlViewModel RefRadiusViewModel { get; set; }

    /// <summary>
    /// 显示圆心的结果视图模型
    /// </summary>
    public CheckBoxHeaderViewModel ShowCenterVM { get; set; }

    /// <summary>
    /// 显示圆的结果视图模型
    /// </summary>
    public CheckBoxHeaderViewModel ShowCircleVM { get; set; }

    /// <summary>
    /// 创建图形视图模型-圆
    /// </summary>
    /// <param name="viewModelInput"></param>
    /// <param name="creationSettingInput"></param>
    public GeometryCreationSettingViewModel_Circle(AtomGeometryCreationSettingViewModel viewModelInput, GeometryCreationSettingBase creationSettingInput) : base(viewModelInput, creationSettingInput)
    {
    }

    /// <summary>
    /// 清除
    /// </summary>
    protected override void OnClean()
    {
        // Cleaning dereferences every child, which are null unless InitRefItems matched a circle
        // setting.
        RefCenterPointXViewModel.Clean();
        RefCenterPointYViewModel.Clean();
        RefRadiusViewModel.Clean();
        ShowCenterVM.Clean();
        ShowCircleVM.Clean();
        base.OnClean();
    }

    /// <summary>
    /// 初始化引用项
    /// </summary>
    public override void InitRefItems()
    {
        // A creation setting of any other shape type leaves this view model without children.
        if (CreationSettingInput is GeometryCreationSetting_Circle setting_Circle)
        {
            Setting_Circle = setting_Circle;

            // The checkbox takes a setter lambda for user changes and a getter lambda that reads
            // the current flag from the setting.
            ShowCenterVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowCenter",
                v =>
                {
                    setting_Circle.ShowCenter = v;
                    // The result record is refreshed after each write so that the drawn graphics
                    // follow the flag.
                    ViewModelInput.UpdateResultRecord();
                }, () => setting_Circle.ShowCenter);

            ShowCircleVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowCircle",
                v =>
                {
                    setting_Circle.ShowCircle = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => setting_Circle.ShowCircle);

            // Both checkboxes join the parent's shared list of result graphic toggles, next to
            // those of the parent's other pages.
            ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowCenterVM);
            ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowCircleVM);

            // Each editor is bound to the setting's algorithm atom, its setting and one reference
            // item, and is labelled by a resource key.
            RefCenterPointXViewModel = new AtomRefItemControlViewModel(setting_Circle._atomAlgo, setting_Circle._atomAlgoSetting, setting_Circle.RefCenterPointX) { Description = "Atom.Algorithm2D.CircleCenterX" };
            RefCenterPointYViewModel = new AtomRefItemControlViewModel(setting_Circle._atomAlgo, setting_Circle._atomAlgoSetting, setting_Circle.RefCenterPointY) { Description = "Atom.Algorithm2D.CircleCenterY" };
            RefRadiusViewModel = new AtomRefItemControlViewModel(setting_Circle._atomAlgo, setting_Circle._atomAlgoSetting, setting_Circle.RefRadius) { Description = "Atom.Algorithm2D.Radius" };
        }
    }
}
