/*
 * Keeps the fit's list of input points in step between the setting model and the view models that
 * edit it. Points come in two modes: manual points, each with its own X and Y editors, or
 * reference points that are each bound to one input item. The constructor builds view models from
 * the setting's existing lists. The Add and Remove commands change the setting's collection and
 * the matching view model collection together. A mode change writes the new mode back to the
 * setting and switches IsManuPoints. OnClean detaches handlers, cleans the child view models and
 * then drops the collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.FindFit;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Infrastructure.Commands;
using System.Linq;

namespace DALMELIO.Algorithm.ViewModels.FindFit;

/// <summary>
/// 拟合基本参数视图模型
/// </summary>
public class AtomFitBasicPageViewModel : AtomAlgoSettingPageViewModel
{
    /// <summary>
    /// 构造函数
    /// </summary>
    public AtomFitBasicPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
    {
        Description = "Atom.Algorithm2D.BaseSetting";
        // The radio list starts from the stored mode. Its change handler is attached afterwards,
        // and IsManuPoints is set directly below instead of through that handler.
        InputPointModeVM = new EnumRadiosHeaderViewModel("Atom.FitLine.InputPointMode", typeof(InputPointMode), Setting.InputPointMode);
        InputPointModeVM.SelectItemChanged += OnInputPointModeChanged;
        // Because _isManuPoints starts as true, Manual mode leaves the setter with no
        // notification, while any other mode switches it to false and raises PropertyChanged.
        IsManuPoints = Setting.InputPointMode == InputPointMode.Manual;

        AddCommand = new ButtonCommand("Add", OnAddExecuted);
        RemoveCommand = new ButtonCommand("Remove", OnRemoveExecuted) { Icon = IconEnum.Delete };
        RefPointsVM = [];
        ManuPointsVM = [];
        // Each reference editor is bound to the Item of a setting entry and labelled with that
        // entry's Name. Removal later finds the model entry by matching this label.
        foreach (var p in Setting.RefPoints)
        {
            RefPointsVM.Add(new AtomRefItemControlViewModel(parent.Atom, Setting, p.Item) { Description = p.Name });
        }
        // Each manual point gets change handlers on X and Y so that edits refresh the current
        // record. OnRemoveExecuted and OnClean undo these subscriptions.
        foreach (var p in Setting.ManuPoints)
        {
            var manualPoint = new ManuPointViewModel(parent.Atom, p);
            manualPoint.XVM.RefItemChanged += ManualPoint_RefItemChanged;
            manualPoint.YVM.RefItemChanged += ManualPoint_RefItemChanged;
            ManuPointsVM.Add(manualPoint);
        }
    }

    /// <summary>
    /// 数据模板键
    /// </summary>
    public override string DataTemplateKey => "AtomAlgo.FindFit.BasicPage.DataTemplate";

    /// <summary>
    /// 拟合参数
    /// </summary>
    public AtomFitSettingBase Setting => Parent.Setting as AtomFitSettingBase;

    /// <summary>
    /// 添加拟合点命令
    /// </summary>
    public ButtonCommand AddCommand { get; private set; }

    /// <summary>
    /// 移除拟合点命令
    /// </summary>
    public ButtonCommand RemoveCommand { get; private set; }

    private bool _isManuPoints = true;

    /// <summary>
    /// 手动输入模式
    /// </summary>
    public bool IsManuPoints
    {
        get => _isManuPoints;
        set
        {
            if (_isManuPoints == value)
            {
                return;
            }
            _isManuPoints = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// 引用拟合点
    /// </summary>
    public ObservableCollection<AtomRefItemControlViewModel> RefPointsVM { get; set; }

    /// <summary>
    /// 手动拟合点
    /// </summary>
    public ObservableCollection<ManuPointViewModel> ManuPointsVM { get; set; }

    /// <summary>
    /// 拟合方式
    /// </summary>
    public EnumRadiosHeaderViewModel InputPointModeVM { get; set; }

    /// <summary>
    /// 清除
    /// </summary>
    protected override void OnClean()
    {
        base.OnClean();
        // Handlers are detached before each child is cleaned, so a cleaned editor no longer calls
        // back into this page.
        ManuPointsVM.Foreach(p =>
        {
            p.XVM.RefItemChanged -= ManualPoint_RefItemChanged;
            p.YVM.RefItemChanged -= ManualPoint_RefItemChanged;
            p.Clean();
        });
        ManuPointsVM.Clear();
        RefPointsVM.Foreach(p => p.Clean());
        RefPointsVM.Clear();
        InputPointModeVM.Clean();

        // After this, the collections and the mode list are null. OnClean must be the last call on
        // the page, because a later command or mode change would dereference them.
        ManuPointsVM = null;
        RefPointsVM = null;
        InputPointModeVM = null;
    }

    /// <summary>
    /// 添加拟合点命令触发
    /// </summary>
    private void OnAddExecuted(object obj)
    {
        // IsManuPoints follows Setting.InputPointMode through OnInputPointModeChanged, so this
        // branch matches the stored mode.
        if (IsManuPoints)
        {
            Setting.GetName(false);
            // The name from GetName(false) also becomes the view model's Description.
            // OnRemoveExecuted relies on that to find this ManuPoint again.
            var p = new ManuPoint(Setting) { Name = Setting.GetName(false) };
            Setting.ManuPoints.Add(p);

            var vm = new ManuPointViewModel(Parent.Atom, p);
            vm.XVM.RefItemChanged += ManualPoint_RefItemChanged;
            vm.YVM.RefItemChanged += ManualPoint_RefItemChanged;
            ManuPointsVM.Add(vm);
            // Only the manual branch refreshes the current record. Adding a reference point does
            // not.
            Parent.UpdateCurrentRecord();
        }
        else
        {
            // The entry is created expecting a List<VPPoint>. CompatibleTypes then lets it also
            // accept a single VPPoint.
            var p = Setting.CreateRefInputItem(Setting.GetName(true), typeof(List<VPPoint>));
            p.CompatibleTypes = new List<Type> { typeof(VPPoint), typeof(List<VPPoint>) };
            Setting.RefPoints.Add(p);
            RefPointsVM.Add(new AtomRefItemControlViewModel(Parent.Atom, Setting, p.Item) { Description = p.Name });
        }
    }

    /// <summary>
    /// 移除拟合点命令触发
    /// </summary>
    private void OnRemoveExecuted(object obj)
    {
        // The command parameter is the row's view model. Any other object, including null, makes
        // the command do nothing.
        if (obj is ViewModel vm)
        {
            // The branch is chosen by the stored mode. The row view model is then cast to that
            // mode's view model type.
            if (Setting.InputPointMode == InputPointMode.Manual)
            {
                // The model entry is matched by Name equal to the row's Description. With
                // duplicate names, the first match is removed. With no match, only the view model
                // is removed.
                var dp = Setting.ManuPoints.FirstOrDefault(p => p.Name == vm.Description);
                if (dp != null)
                {
                    Setting.ManuPoints.Remove(dp);
                }

                (vm as ManuPointViewModel).XVM.RefItemChanged -= ManualPoint_RefItemChanged;
                (vm as ManuPointViewModel).YVM.RefItemChanged -= ManualPoint_RefItemChanged;
                ManuPointsVM.Remove(vm as ManuPointViewModel);
            }
            else
            {
                var dp = Setting.RefPoints.FirstOrDefault(p => p.Name == vm.Description);
                if (dp != null)
                {
                    Setting.RefPoints.Remove(dp);
                }
                RefPointsVM.Remove(vm as AtomRefItemControlViewModel);
            }
            // The row is cleaned after it leaves the collection, whichever mode it belonged to.
            vm.Clean();
        }
    }

    /// <summary>
    /// All X and Y editors share this handler. It ignores sender, mode and arguments, so any change
    /// refreshes the current record.
    /// </summary>
    void ManualPoint_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e) => Parent.UpdateCurrentRecord();

    /// <summary>
    /// 拟合方式变化
    /// </summary>
    private void OnInputPointModeChanged(object sender, System.EventArgs e)
    {
        // The selected radio item holds the boxed InputPointMode. The setting is updated first,
        // then the view flag, and the record is refreshed last.
        var newMode = (InputPointMode)InputPointModeVM.SelectedItem.Value;
        Setting.InputPointMode = newMode;
        IsManuPoints = newMode == InputPointMode.Manual;
        Parent.UpdateCurrentRecord();
    }
}

/// <summary>
/// 手动拟合点视图模型
/// </summary>
public class ManuPointViewModel : ViewModel
{
    /// <summary>
    /// X坐标视图
    /// </summary>
    public AtomRefItemControlViewModel XVM { get; private set; }

    /// <summary>
    /// Y坐标视图
    /// </summary>
    public AtomRefItemControlViewModel YVM { get; private set; }

    /// <summary>
    /// 构造函数
    /// </summary>
    public ManuPointViewModel(IAtom atom, ManuPoint manuPoint)
    {
        // Description carries the point's name and is the key used to remove the matching
        // ManuPoint.
        Description = manuPoint.Name;
        // Both editors take direct values (IsReferenceMode false) filtered to the manual data
        // source. They are bound to the point's X and Y items with the atom's own Setting.
        XVM = new AtomRefItemControlViewModel(atom, atom.Setting, manuPoint.X)
        {
            IsReferenceMode = false,
            DataSourceFilter = DataSource.Manual
        };
        YVM = new AtomRefItemControlViewModel(atom, atom.Setting, manuPoint.Y)
        {
            IsReferenceMode = false,
            DataSourceFilter = DataSource.Manual
        };
    }

    /// <summary>
    /// 清除
    /// </summary>
    protected override void OnClean()
    {
        // Children are cleaned and released before the base cleanup runs.
        XVM.Clean();
        YVM.Clean();
        XVM = null;
        YVM = null;
        base.OnClean();
    }
}
