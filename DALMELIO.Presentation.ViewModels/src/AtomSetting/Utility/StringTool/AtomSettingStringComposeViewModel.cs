/*
 * Drives the format settings of a string parameter: ParameterFormatSettingViewModel watches the
 * selected parameter item, works out the type of the value it references and, when that type is
 * not string, builds a conversion format context and a view model over it. Selecting a parameter,
 * or changing its reference, runs UpdateContext, which sets SourceType and FormatContextVm; the
 * FormatContextVm setter moves the ContexValueChanged subscription and recomputes the demo
 * strings. TypeConversionFormatContextViewModelFactory maps each of three format context types to
 * a view model whose setters write through to the model context and raise ContexValueChanged, so
 * each edit refreshes the before and after demo.
 */
using System;
using System.ComponentModel;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.DataFormatConversion;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using ServiceManager = DALMELIO.Core.ServiceManager;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    public class ParameterFormatSettingViewModel : Infrastructure.ViewModels.ViewModel
    {
        /// <summary>
        /// String is both the fallback source type and the target type of every conversion here;
        /// values already of this type need no format context.
        /// </summary>
        static readonly Type _defaultSourceType = typeof(string);
        /// <summary>
        /// Shown on both sides of the demo when there is nothing to convert.
        /// </summary>
        static readonly string _defaultDemoValue = "a";

        private readonly StringOperationCombineEditParametersViewModel _owner;

        private TypeConversionFormatContextViewModel _contextVm;
        private Type _sourceType;
        private IParameterItemViewModel _parameterItemViewModel;
        private string _demoStringValue;
        private string _convertedDemoStringValue;

        public string SourceTypeName
        {
            get { return SourceType?.Name ?? string.Empty; }
        }

        public Type SourceType
        {
            get { return _sourceType; }
            private set
            {
                _sourceType = value;
                RaisePropertyChanged(nameof(SourceType));
                RaisePropertyChanged(nameof(SourceTypeName));
            }
        }

        public string DemoStringValue
        {
            get => _demoStringValue;
            set
            {
                _demoStringValue = value;
                RaisePropertyChanged(nameof(DemoStringValue));
            }
        }

        public string ConvertedDemoStringValue
        {
            get => _convertedDemoStringValue;
            set
            {
                _convertedDemoStringValue = value;
                RaisePropertyChanged(nameof(ConvertedDemoStringValue));
            }
        }

        public TypeConversionFormatContextViewModel FormatContextVm
        {
            get { return _contextVm; }
            private set
            {
                if (!ReferenceEquals(_contextVm, value))
                {
                    // Moving the subscription means only the current context view model can
                    // refresh the demo.
                    if (_contextVm != null)
                    {
                        _contextVm.ContexValueChanged -= OnContexValueChanged;
                    }

                    _contextVm = value;
                    if (_contextVm != null)
                    {
                        _contextVm.ContexValueChanged += OnContexValueChanged;
                    }

                    // Recomputes the demo at once, also when the new value is null, so the preview
                    // never shows a conversion from the previous context.
                    OnContexValueChanged(null, null);
                    RaisePropertyChanged(nameof(FormatContextVm));
                }
            }
        }

        public IParameterItemViewModel CurrentSelectedParamItemVm
        {
            get { return _parameterItemViewModel; }
            set
            {
                if (!ReferenceEquals(_parameterItemViewModel, value))
                {
                    // Only convertable reference items have a reference picker whose SourceId and
                    // IsReferenceMode changes alter the context, so only they are watched.
                    if (_parameterItemViewModel is ConvertableRefParameterItemFilterViewModel oldItem)
                    {
                        oldItem.RefInputItemControlViewModel.PropertyChanged -= OnConvertableRefParameterItemPropertyChanged;
                    }

                    if (value is ConvertableRefParameterItemFilterViewModel newItem)
                    {
                        newItem.RefInputItemControlViewModel.PropertyChanged += OnConvertableRefParameterItemPropertyChanged;
                    }

                    _parameterItemViewModel = value;
                    // false keeps the FormatContext already stored on the item and only rebuilds
                    // the view model. The explicit demo refresh covers cases where FormatContextVm
                    // stays null: selecting a ConstStringValueViewModel after nothing was selected
                    // skips the setter, so without it the demo would stay empty instead of showing
                    // "a".
                    UpdateContext(false);
                    OnContexValueChanged(null, null);
                    RaisePropertyChanged(nameof(CurrentSelectedParamItemVm));
                }
            }
        }

        public ParameterFormatSettingViewModel(StringOperationCombineEditParametersViewModel owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// A new SourceId means a different referenced value, so a fresh format context is forced;
        /// toggling IsReferenceMode only re-evaluates with the stored one. Other properties are
        /// ignored.
        /// </summary>
        private void OnConvertableRefParameterItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SourceId")
            {
                UpdateContext(true);
            }
            else if (e.PropertyName == "IsReferenceMode")
            {
                UpdateContext(false);
            }
        }

        /// <summary>
        /// Derives SourceType and FormatContextVm from the selected item; needCreateNewContext
        /// replaces any FormatContext already stored on the parameter's setting. Parameter view
        /// models of any other type leave both properties unchanged.
        /// </summary>
        private void UpdateContext(bool needCreateNewContext)
        {
            if (_parameterItemViewModel == null)
            {
                this.SourceType = null;
                this.FormatContextVm = null;
                return;
            }

            // Constant strings are already strings, so no conversion is offered.
            if (_parameterItemViewModel is ConstStringValueViewModel)
            {
                this.SourceType = _defaultSourceType;
                this.FormatContextVm = null;
                return;
            }

            if (_parameterItemViewModel is ConvertableRefParameterItemFilterViewModel refItemVm)
            {
                var paramItem = (IConvertableParameterItem)refItemVm.ParameterItem;
                var sourceId = refItemVm.RefInputItemControlViewModel.SourceId;

                // Only an item in reference mode with a source id has a referenced type to
                // convert; otherwise it is treated as a plain string.
                if (!String.IsNullOrEmpty(sourceId) && refItemVm.RefInputItemControlViewModel.IsReferenceMode)
                {
                    var referencedDataService = ServiceManager.Instance.GetService<IReferencedDataService>();
                    var sourceType = referencedDataService.GetSourceType(sourceId);
                    // A source type the service cannot resolve falls back to string.
                    this.SourceType = sourceType ?? _defaultSourceType;

                    var sourceConverterService = ServiceManager.Instance.GetService<ITypeConverterService>();

                    // GetAvailableType maps the source type to one the converter service handles
                    // before the converter and context are created; SourceType keeps the unmapped
                    // type.
                    if (sourceType != null && sourceType != _defaultSourceType)
                    {
                        sourceType = sourceConverterService.GetAvailableType(sourceType);
                        var sourceConverter = sourceConverterService.CreateConverter(sourceType, _defaultSourceType);

                        // An existing FormatContext is kept so the format choices survive
                        // reselection; a new one is created only when none exists or the source id
                        // changed.
                        if (paramItem.Setting.FormatContext == null || needCreateNewContext)
                        {
                            var formatContext = sourceConverterService.CreateTypeConversionFormatContext(sourceType, _defaultSourceType);
                            paramItem.Setting.FormatContext = formatContext;
                        }

                        // Without both a converter and a context there is nothing to configure.
                        if (sourceConverter == null || paramItem.Setting.FormatContext == null)
                        {
                            this.FormatContextVm = null;
                            return;
                        }

                        // The factory returns null for context types it does not know, and the
                        // as-cast also gives null for other view model types, so FormatContextVm
                        // becomes null in both cases.
                        var contextVm = TypeConversionFormatContextViewModelFactory.Create(paramItem.Setting.FormatContext);
                        this.FormatContextVm = contextVm as TypeConversionFormatContextViewModel;
                    }
                    else
                    {
                        this.FormatContextVm = null;;
                    }

                }
                else
                {
                    this.SourceType = _defaultSourceType;
                    this.FormatContextVm = null;
                }
            }
        }

        /// <summary>
        /// Rebuilds the demo pair from SourceType and the current context view model. With a
        /// context, the subclass's GetDemoValue supplies a sample and its label, and the sample is
        /// converted to string under the context: for a number context the pair is (1, "1"), so
        /// DemoStringValue is "1" and ConvertedDemoStringValue is 1 converted with the current
        /// settings. If no converter exists both sides show "a". Without a context the demo is
        /// empty when nothing is selected, and "a" on both sides otherwise.
        /// </summary>
        private void OnContexValueChanged(object sender, EventArgs e)
        {
            void UpdateDemoString(string srcValue, string destValue)
            {
                this.DemoStringValue = srcValue;
                this.ConvertedDemoStringValue = destValue;
            }

            if (_contextVm != null)
            {
                var sourceConverterService = ServiceManager.Instance.GetService<ITypeConverterService>();
                // SourceType is mapped again here because it stores the unmapped type.
                var sourceType = sourceConverterService.GetAvailableType(this.SourceType);
                var sourceConverter = sourceConverterService.CreateConverter(sourceType, _defaultSourceType);

                if (sourceConverter == null)
                {
                    UpdateDemoString(_defaultDemoValue, _defaultDemoValue);
                }
                else
                {
                    var demoValue = _contextVm.GetDemoValue();
                    var destValue = sourceConverter.Convert(demoValue.Item1, _contextVm.Context).ToString();
                    UpdateDemoString(demoValue.Item2, destValue);
                }
            }
            else
            {
                if (this.CurrentSelectedParamItemVm == null)
                {
                    UpdateDemoString(string.Empty, string.Empty);
                }
                else
                {
                    UpdateDemoString(_defaultDemoValue, _defaultDemoValue);
                }
            }
        }

        /// <summary>
        /// Detaches the two subscriptions this view model owns before the base cleanup.
        /// </summary>
        protected override void OnClean()
        {
            if (_contextVm != null)
            {
                _contextVm.ContexValueChanged -= OnContexValueChanged;
            }

            if (_parameterItemViewModel != null)
            {
                if (_parameterItemViewModel is ConvertableRefParameterItemFilterViewModel oldItem)
                {
                    oldItem.RefInputItemControlViewModel.PropertyChanged -= OnConvertableRefParameterItemPropertyChanged;
                }
            }

            base.OnClean();
        }
    }

    /// <summary>
    /// Maps the three known context types to their view models; any other context, including null,
    /// gives null.
    /// </summary>
    public static class TypeConversionFormatContextViewModelFactory
    {
        public static ITypeConversionFormatContextViewModel Create(ITypeConversionFormatContext context)
        {
            switch (context)
            {
                case BooleanToStringFormatContext booleanCtx:
                    return new BooleanToStringFormatContextViewModel(booleanCtx);
                case CharToStringFormatContext charCtx:
                    return new CharToStringFormatContextViewModel(charCtx);
                case NumberToStringFormatContext numberContext:
                    return new NumberToStringFormatContextViewModel(numberContext);
            }

            return null;
        }
    }

    /// <summary>
    /// Base for context view models: holds the model context, lets subclasses supply a demo sample,
    /// and raises ContexValueChanged for listeners such as ParameterFormatSettingViewModel.
    /// </summary>
    public class TypeConversionFormatContextViewModel : Infrastructure.ViewModels.ViewModel, ITypeConversionFormatContextViewModel
    {
        public TypeConversionFormatContextViewModel(ITypeConversionFormatContext context)
        {
            this.Context = context;
        }

        public event EventHandler ContexValueChanged;

        public ITypeConversionFormatContext Context { get; }

        /// <summary>
        /// The default sample is a bare object with an empty label; subclasses return a value of
        /// their source type and its text.
        /// </summary>
        public virtual (object, string) GetDemoValue()
        {
            return (new object(), string.Empty);
        }

        protected virtual void OnContexValueChanged()
        {
            this.ContexValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BooleanToStringFormatContextViewModel : TypeConversionFormatContextViewModel
    {
        /// <summary>
        /// The cast always succeeds because the constructor only accepts a
        /// BooleanToStringFormatContext.
        /// </summary>
        public new BooleanToStringFormatContext Context => (BooleanToStringFormatContext)base.Context;

        public BooleanToStringModeEnum Mode
        {
            get => this.Context.Mode;
            set
            {
                // The equality check keeps ContexValueChanged, and the demo recompute it triggers,
                // from firing when the value is unchanged; the context event is raised before
                // PropertyChanged.
                if (this.Context.Mode != value)
                {
                    this.Context.Mode = value;
                    this.OnContexValueChanged();
                    this.RaisePropertyChanged();
                }
            }
        }

        public BooleanToStringFormatContextViewModel(BooleanToStringFormatContext context) : base(context)
        {
        }

        /// <summary>
        /// The demo converts the sample true, labelled "true".
        /// </summary>
        public override (object, string) GetDemoValue()
        {
            return (true, "true");
        }
    }

    /// <summary>
    /// Same write-through pattern as the boolean view model, over a CharToStringFormatContext with
    /// the sample 'a'.
    /// </summary>
    public class CharToStringFormatContextViewModel : TypeConversionFormatContextViewModel
    {
        public new CharToStringFormatContext Context => (CharToStringFormatContext)base.Context;

        public CharToStringModeEnum Mode
        {
            get => this.Context.Mode;
            set
            {
                if (this.Context.Mode != value)
                {
                    this.Context.Mode = value;
                    this.OnContexValueChanged();
                    this.RaisePropertyChanged();
                }
            }
        }

        public CharToStringFormatContextViewModel(CharToStringFormatContext context) : base(context)
        {
        }

        public override (object, string) GetDemoValue()
        {
            return ('a', "a");
        }
    }

    /// <summary>
    /// Exposes the regular-format, width, decimal digit and padding settings of a
    /// NumberToStringFormatContext; each setter writes through to the context and raises
    /// ContexValueChanged only when the value changes.
    /// </summary>
    public class NumberToStringFormatContextViewModel : TypeConversionFormatContextViewModel
    {
        public new NumberToStringFormatContext Context => (NumberToStringFormatContext)base.Context;

        public bool IsRegularFormat
        {
            get => this.Context.IsRegularFormat;
            set
            {
                if (value != this.Context.IsRegularFormat)
                {
                    this.Context.IsRegularFormat = value;
                    this.OnContexValueChanged();
                    this.RaisePropertyChanged();
                }
            }
        }

        public int TotalWidth
        {
            get => this.Context.TotalWidth;
            set
            {
                if (this.Context.TotalWidth != value)
                {
                    this.Context.TotalWidth = value;
                    this.OnContexValueChanged();
                    this.RaisePropertyChanged();
                }
            }
        }

        public int NumberDecimalDigits
        {
            get => this.Context.NumberDecimalDigits;
            set
            {
                if (this.Context.NumberDecimalDigits != value)
                {
                    this.Context.NumberDecimalDigits = value;
                    this.OnContexValueChanged();
                    this.RaisePropertyChanged();
                }
            }
        }

        public string PaddingChar
        {
            get => this.Context.PaddingChar;
            set
            {
                // PaddingChar is a string, so != compares content, not reference.
                if (this.Context.PaddingChar != value)
                {
                    this.Context.PaddingChar = value;
                    this.OnContexValueChanged();
                    this.RaisePropertyChanged();
                }
            }
        }

        public PaddingModeEnum PaddingMode
        {
            get => this.Context.PaddingMode;
            set
            {
                if (this.Context.PaddingMode != value)
                {
                    this.Context.PaddingMode = value;
                    this.OnContexValueChanged();
                    this.RaisePropertyChanged();
                }
            }
        }

        public NumberToStringFormatContextViewModel(NumberToStringFormatContext context) : base(context)
        {
        }

        /// <summary>
        /// The demo sample is the int 1, labelled "1".
        /// </summary>
        public override (object, string) GetDemoValue()
        {
            return (1, "1");
        }
    }
}
