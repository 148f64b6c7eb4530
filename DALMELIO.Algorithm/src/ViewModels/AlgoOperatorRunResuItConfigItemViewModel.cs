/*
 * Wraps one run-result config item for editing: it builds three reference-value editors for the
 * measured value, the upper tolerance and the lower tolerance. It keeps the two tolerance editors
 * bounded by each other: the upper editor's minimum is the resolved lower value, and the lower
 * editor's maximum is the resolved upper value. Values are resolved through
 * `_setting.GetReferencedDataOrCustomValue`, once in the constructor and again each time either
 * tolerance editor raises `RefItemChanged`. `OnClean` must run to drop those subscriptions and
 * clean the child editors.
 */
using System;
using DALMELIO.Algorithm.Models;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.ViewModels;

public class AlgoOperatorRunResuItConfigItemViewModel : ViewModel
{
    private RefItemControlViewModel _measuredValueViewModel;

    private RefItemControlViewModel _upperToleranceValueViewModel;

    private RefItemControlViewModel _downToleranceValueViewModel;

    private Func<string, bool> NameExistsCheck { get; set; }

    /// <summary>
    /// Unsubscribes before cleaning the editors, so a late `RefItemChanged` cannot write bounds
    /// into an editor that is already cleaned. The measured-value editor has no handler attached
    /// and is only cleaned.
    /// </summary>
    protected override void OnClean()
    {
        base.OnClean();
        NameExistsCheck = null;
        UpperToleranceValueViewModel.RefItemChanged -= UpperToleranceValueViewModel_RefItemChanged;
        DownToleranceValueViewModel.RefItemChanged -= DownToleranceValueViewModel_RefItemChanged;
        MeasuredValueViewModel.Clean();
        UpperToleranceValueViewModel.Clean();
        DownToleranceValueViewModel.Clean();
    }

    public AlgoOperatorRunResultConfig DataItem { get; set; }

    private AtomAlgoSettingSpecBase _setting { get; set; }

    private AtomAlgoSpecBase _atom { get; set; }


    public AlgoOperatorRunResuItConfigItemViewModel(string _name, AtomAlgoSpecBase atom, AtomAlgoSettingSpecBase setting, AlgoOperatorRunResultConfig dataItem, Func<string, bool> nameExistsCheck)
    {
        DataItem = dataItem;
        _setting = setting;
        _atom = atom;
        NameExistsCheck = nameExistsCheck;

        // Both bounds are resolved before any editor exists, so each tolerance editor starts out
        // limited by the other. For example, upper 5 and lower 1 give the upper editor a minimum
        // of 1 and the lower editor a maximum of 5.
        double UpperToleranceValueMaxVal = (double)_setting.GetReferencedDataOrCustomValue(DataItem.UpperToleranceValue);
        double DownToleranceValueMinVal = (double)_setting.GetReferencedDataOrCustomValue(DataItem.DownToleranceValue);

        // The measured-value editor gets no min/max limits and is restricted to the
        // `DataSource.Manual` source filter.
        MeasuredValueViewModel = new AtomRefItemControlViewModel(_atom, _setting, DataItem.MeasuredValue, null)
        {
            DataSourceFilter = DataSource.Manual
        };

        UpperToleranceValueViewModel = new AtomRefItemControlViewModel(_atom, _setting, DataItem.UpperToleranceValue, null)
        {
            MaxValue = double.MaxValue,
            MinValue = DownToleranceValueMinVal
        };

        DownToleranceValueViewModel = new AtomRefItemControlViewModel(_atom, _setting, DataItem.DownToleranceValue, null)
        {
            MaxValue = UpperToleranceValueMaxVal,
            MinValue = double.MinValue
        };
        // Subscribed only after all three editors are assigned, because each handler writes to the
        // other tolerance editor.
        UpperToleranceValueViewModel.RefItemChanged += UpperToleranceValueViewModel_RefItemChanged;
        DownToleranceValueViewModel.RefItemChanged += DownToleranceValueViewModel_RefItemChanged;
    }

    /// <summary>
    /// Re-resolves the lower tolerance after it changes and makes it the upper editor's minimum.
    /// For example, setting the lower value to 2 makes 2 the smallest value the upper editor
    /// accepts.
    /// </summary>
    private void DownToleranceValueViewModel_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
    {
        double upperToleranceValueMaxVal = (double)_setting.GetReferencedDataOrCustomValue(DataItem.DownToleranceValue);
        UpperToleranceValueViewModel.MinValue = upperToleranceValueMaxVal;
    }

    /// <summary>
    /// Mirror of the lower-tolerance handler: the resolved upper tolerance becomes the lower
    /// editor's maximum, so the lower value cannot be set above it.
    /// </summary>
    private void UpperToleranceValueViewModel_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
    {
        double downToleranceValueMinVal = (double)_setting.GetReferencedDataOrCustomValue(DataItem.UpperToleranceValue);
        DownToleranceValueViewModel.MaxValue = downToleranceValueMinVal;
    }

    /// <summary>
    /// Forces bindings to re-read all three editors and `Judgement`. `Judgement` has no setter and
    /// reads `DataItem` directly, so within this class this call is its only change notification.
    /// </summary>
    public void UpdateProperties()
    {
        this.RaisePropertyChanged("MeasuredValueViewModel");
        this.RaisePropertyChanged("UpperToleranceValueViewModel");
        this.RaisePropertyChanged("DownToleranceValueViewModel");
        this.RaisePropertyChanged("Judgement");
    }

    public RefItemControlViewModel MeasuredValueViewModel
    {
        get => _measuredValueViewModel;
        set
        {
            if (_measuredValueViewModel != value)
            {
                _measuredValueViewModel = value;
                this.RaisePropertyChanged("MeasuredValueViewModel");
            }
        }
    }

    public RefItemControlViewModel UpperToleranceValueViewModel
    {
        get => _upperToleranceValueViewModel;
        set
        {
            if (_upperToleranceValueViewModel != value)
            {
                _upperToleranceValueViewModel = value;
                this.RaisePropertyChanged("UpperToleranceValueViewModel");
            }
        }
    }

    public RefItemControlViewModel DownToleranceValueViewModel
    {
        get => _downToleranceValueViewModel;
        set
        {
            if (_downToleranceValueViewModel != value)
            {
                _downToleranceValueViewModel = value;
                this.RaisePropertyChanged("DownToleranceValueViewModel");
            }
        }
    }

    public string DisplayName
    {
        get => DataItem.DisplayName;
    }

    /// <summary>
    /// Writes straight through to `DataItem.EnabledForJudgement` and raises the notification even
    /// when the value is unchanged.
    /// </summary>
    public bool IsORR_Active
    {
        get => DataItem.EnabledForJudgement;
        set
        {
            DataItem.EnabledForJudgement = value;
            this.RaisePropertyChanged("IsORR_Active");
        }
    }

    public bool Judgement
    {
        get => DataItem.JudgementResult;
    }

    /// <summary>
    /// Follows `DataItem.IsNumber` and has no notification of its own.
    /// </summary>
    public bool IsORR_Enabled
    {
        get => DataItem.IsNumber;
    }

}
