/*
 * Adds the ellipse-specific controls to a geometry creation settings view. Nothing is built in the
 * constructor. When the creation setting is an ellipse setting, InitRefItems creates one checkbox
 * and five reference editors: center X, center Y, radius X, radius Y and angle. The checkbox
 * writes the show-ellipse flag into the setting and refreshes the parent's result record. It is
 * also added to the parent's shared list of result graphic toggles. OnClean cleans all six
 * children, so it depends on InitRefItems having created them.
 */
using DALMELIO.Core.Geometry;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Models.Base.Specific.Procedure;


namespace DALMELIO.Algorithm.ViewModels.Geometry.Creation;

/// <summary>
/// 几何图形创建-椭圆视图模型
/// </summary>
public class GeometryCreationSettingViewModel_Ellipse : GeometryCreationSettingBaseViewModel
{
    /// <summary>
    /// 设置
    /// </summary>
    public GeometryCreationSetting_Ellipse Setting_Ellipse { get; set; }

    /// <summary>
    /// 参考圆心X坐标
    /// </summary>
    public RefItemControlViewModel RefCenterPointXViewModel { get; set; }

    /// <summary>
    /// 参考圆心Y坐标
    /// </summary>
    public RefItemControlViewModel RefCenterPointYViewModel { get; set; }

    /// <summary>
    /// 参考半径X
    /// </summary>
    public RefItemControlViewModel RefRadiusXViewModel { get; set; }

    /// <summary>
    /// 参考半径Y
    /// </summary>
    public RefItemControlViewModel RefRadiusYViewModel { get; set; }

    /// <summary>
    /// 参考角度
    /// </summary>
    public RefItemControlViewModel RefAngleViewModel { get; set; }

    /// <summary>
    /// 显示椭圆的结果视图模型
    /// </summary>
    public CheckBoxHeaderViewModel ShowEllipseVM { get; set; }

    /// <summary>
    /// 创建图形视图模型-椭圆
    /// </summary>
    /// <param name="viewModelInput"></param>
    /// <param name="creationSettingInput"></param>
    public GeometryCreationSettingViewModel_Ellipse(AtomGeometryCreationSettingViewModel viewModelInput, GeometryCreationSettingBase creationSettingInput) : base(viewModelInput, creationSettingInput)
    {
    }

    /// <summary>
    /// 清除
    /// </summary>
    protected override void OnClean()
    {
        // Each child is dereferenced here and stays null unless InitRefItems matched an ellipse
        // setting.
        RefCenterPointXViewModel.Clean();
        RefCenterPointYViewModel.Clean();
        RefRadiusXViewModel.Clean();
        RefRadiusYViewModel.Clean();
        RefAngleViewModel.Clean();
        ShowEllipseVM.Clean();
        base.OnClean();
    }

    /// <summary>
    /// 初始化引用项
    /// </summary>
    public override void InitRefItems()
    {
        // For a creation setting of any other type, nothing is created or registered.
        if (CreationSettingInput is GeometryCreationSetting_Ellipse setting_Ellipse)
        {
            Setting_Ellipse = setting_Ellipse;

            // The setter lambda stores the user's choice and refreshes the record. The getter
            // lambda reads the stored flag back.
            ShowEllipseVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowEllipse",
                v =>
                {
                    setting_Ellipse.ShowEllipse = v;
                    ViewModelInput.UpdateResultRecord();
                }, () => setting_Ellipse.ShowEllipse);

            // The checkbox is registered on the parent's graphic page next to toggles from other
            // parts of the view.
            ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowEllipseVM);

            // All editors share the setting's algorithm atom and algorithm setting, and each is
            // bound to one reference item of the ellipse.
            RefCenterPointXViewModel = new AtomRefItemControlViewModel(setting_Ellipse._atomAlgo, setting_Ellipse._atomAlgoSetting, setting_Ellipse.RefCenterPointX) { Description = "Atom.Algorithm2D.CircleCenterX" };
            RefCenterPointYViewModel = new AtomRefItemControlViewModel(setting_Ellipse._atomAlgo, setting_Ellipse._atomAlgoSetting, setting_Ellipse.RefCenterPointY) { Description = "Atom.Algorithm2D.CircleCenterY" };
            // The radius X item is labelled with the major-axis key and the radius Y item with the
            // minor-axis key.
            RefRadiusXViewModel = new AtomRefItemControlViewModel(setting_Ellipse._atomAlgo, setting_Ellipse._atomAlgoSetting, setting_Ellipse.RefRadiusX) { Description = "Atom.Algorithm2D.MajorAxis" };
            RefRadiusYViewModel = new AtomRefItemControlViewModel(setting_Ellipse._atomAlgo, setting_Ellipse._atomAlgoSetting, setting_Ellipse.RefRadiusY) { Description = "Atom.Algorithm2D.MinorAxis" };
            // The angle editor completes the five values that define the ellipse.
            RefAngleViewModel = new AtomRefItemControlViewModel(setting_Ellipse._atomAlgo, setting_Ellipse._atomAlgoSetting, setting_Ellipse.RefAngle) { Description = "Atom.Algorithm2D.Angle" };
        }
    }
}
