/*
 * Adds the straight-line controls to a geometry creation settings view. The line is defined by a
 * point and an angle. InitRefItems runs only when the creation setting is a straight-line setting.
 * It creates one checkbox that writes the show-line flag and refreshes the parent's result record,
 * and registers it on the parent's shared graphic page. It also creates editors for the point's X,
 * the point's Y and the angle. OnClean cleans those four children and relies on InitRefItems
 * having created them.
 */
using DALMELIO.Core.Geometry;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Models.Base.Specific.Procedure;


namespace DALMELIO.Algorithm.ViewModels.Geometry.Creation;

/// <summary>
/// 几何图形创建-直线(横线或竖线)视图模型
/// </summary>
public class GeometryCreationSettingViewModel_StraightLine : GeometryCreationSettingBaseViewModel
{
    /// <summary>
    /// 设置
    /// </summary>
    public GeometryCreationSetting_StraightLine Setting_StraightLine { get; set; }

    /// <summary>
    /// 参考点X坐标
    /// </summary>
    public RefItemControlViewModel RefPointXViewModel { get; set; }

    /// <summary>
    /// 参考点Y坐标
    /// </summary>
    public RefItemControlViewModel RefPointYViewModel { get; set; }

    /// <summary>
    /// 参考角度
    /// </summary>
    public RefItemControlViewModel RefAngleViewModel { get; set; }

    /// <summary>
    /// 显示线的结果视图模型
    /// </summary>
    public CheckBoxHeaderViewModel ShowLineVM { get; set; }

    /// <summary>
    /// 创建图形视图模型-直线(横线或竖线)
    /// </summary>
    /// <param name="viewModelInput"></param>
    /// <param name="creationSettingInput"></param>
    public GeometryCreationSettingViewModel_StraightLine(AtomGeometryCreationSettingViewModel viewModelInput, GeometryCreationSettingBase creationSettingInput) : base(viewModelInput, creationSettingInput)
    {
    }

    /// <summary>
    /// 清除
    /// </summary>
    protected override void OnClean()
    {
        // These children are null unless InitRefItems matched a straight-line setting.
        RefPointXViewModel.Clean();
        RefPointYViewModel.Clean();
        RefAngleViewModel.Clean();
        ShowLineVM.Clean();
        base.OnClean();
    }

    /// <summary>
    /// 初始化引用项
    /// </summary>
    public override void InitRefItems()
    {
        // Any other setting type leaves the view model empty.
        if (CreationSettingInput is GeometryCreationSetting_StraightLine setting_StraightLine)
        {
            Setting_StraightLine = setting_StraightLine;

            // The checkbox writes through to ShowLine and reads its state back from the setting.
            ShowLineVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.ShowLine",
                v =>
                {
                    setting_StraightLine.ShowLine = v;
                    // The result record is refreshed so that the drawn line appears or disappears
                    // at once.
                    ViewModelInput.UpdateResultRecord();
                }, () => setting_StraightLine.ShowLine);
            ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(ShowLineVM);

            // The point editors are bound to the setting's RefStartPointX and RefStartPointY items
            // and are labelled as a point on the line.
            RefPointXViewModel = new AtomRefItemControlViewModel(setting_StraightLine._atomAlgo, setting_StraightLine._atomAlgoSetting, setting_StraightLine.RefStartPointX) { Description = "Atom.Algorithm2D.GeometryDistance.PointInLineX" };
            RefPointYViewModel = new AtomRefItemControlViewModel(setting_StraightLine._atomAlgo, setting_StraightLine._atomAlgoSetting, setting_StraightLine.RefStartPointY) { Description = "Atom.Algorithm2D.GeometryDistance.PointInLineY" };
            // The angle editor is bound to RefAngle and labelled with the rotate key.
            RefAngleViewModel = new AtomRefItemControlViewModel(setting_StraightLine._atomAlgo, setting_StraightLine._atomAlgoSetting, setting_StraightLine.RefAngle) { Description = "Atom.Algorithm2D.Rotate" };
        }
    }
}
