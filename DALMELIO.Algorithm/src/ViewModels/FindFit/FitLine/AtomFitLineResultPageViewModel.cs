/*
 * Shows the outcome of a line fit. The result is read from the parent's atom, which must be an
 * AtomFitLine, and exposed through pass-through properties for the points, line, segment and
 * segment length. These properties are computed getters that raise no notifications of their own.
 * UpdateResult therefore re-reads the result and raises a change for each of them.
 */
using System.Collections.Generic;
using DALMELIO.Algorithm.Models.FindFit;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit;
using DALMELIO.Core.Geometry;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.FitLine;

namespace DALMELIO.Algorithm.ViewModels.FindFit.FitLine;

/// <summary>
/// 直线拟合算法结果视图模型
/// </summary>
internal class AtomFitLineResultPageViewModel : AtomAlgoSettingResultPageViewModel
{
    /// <summary>
    /// 构造函数
    /// </summary>
    public AtomFitLineResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM) : base(parent, resultRecordVM)
    {
        Description = "Atom.Algorithm2D.ResultData";
        // A result that is not a FitLineResult becomes null here. Every derived property then
        // yields null, or NaN for the length.
        Result = (Parent.Atom as AtomFitLine).Result as FitLineResult;
    }

    /// <summary>
    /// 数据模板键
    /// </summary>
    public override string DataTemplateKey => "AtomAlgo.FitLine.ResultPage.DataTemplate";

    /// <summary>
    /// 拟合结果
    /// </summary>
    public FitLineResult Result { get; private set; }

    /// <summary>
    /// 拟合点
    /// </summary>
    public List<ResultPoint> Points => Result?.Points;

    /// <summary>
    /// 选中的拟合点
    /// </summary>
    public ResultPoint SelectedPoint { get; set; }

    /// <summary>
    /// 拟合直线
    /// </summary>
    public VPLine Line => Result?.Line;

    /// <summary>
    /// 拟合线段
    /// </summary>
    public VPLineSegment Segment => Result?.Segment;

    /// <summary>
    /// 拟合线段长度
    /// </summary>
    public double SegmentLength => Segment?.GetLength() ?? double.NaN;

    /// <summary>
    /// 更新结果
    /// </summary>
    protected override void UpdateResult()
    {
        // The result is re-read because the atom may hold a new result object after each run. Each
        // dependent getter is notified so that bindings re-evaluate.
        Result = (Parent.Atom as AtomFitLine).Result as FitLineResult;
        RaisePropertyChanged(nameof(Result));
        RaisePropertyChanged(nameof(Points));
        RaisePropertyChanged(nameof(Line));
        RaisePropertyChanged(nameof(Segment));
        RaisePropertyChanged(nameof(SegmentLength));
    }
}
