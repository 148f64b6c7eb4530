/*
 * Edits one ConverterItem: its source reference, its source, target and element types, and its
 * number, boolean, date-time and separator formatting options. Each option is written back to the
 * item as soon as it changes. Choosing a source type rebuilds the offered target types and may
 * reselect a target. Setting a target or element type asks the item's atom to UpdateOutput for
 * this item. The constructor subscribes to the service's status changes and to the source
 * reference's changes, and OnClean detaches both and cleans the child view models. FormatType is
 * derived from the current source and target pair.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting.MultiConverter;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Setting.MultiConverter
{
    public class ConverterItemViewModel : ViewModel
    {
        /// <summary>
        /// Obtained from the ServiceManager in the constructor. Its Status drives
        /// IsZALNOVIOStopped, and its StatusChanged handler is attached there and removed in
        /// OnClean.
        /// </summary>
        private IZalnovioService _zalnovioService;
        private ConverterItem _converterItem;
        private RefItemControlViewModel _sourceViewModel;
        private BindingData _selectedSourceType;
        private BindingData _selectedTargetType;
        /// <summary>
        /// These option fields start as copies of the item's values so that each setter can skip
        /// unchanged input; every setter that changes one also writes the new value to
        /// _converterItem.
        /// </summary>
        private bool _saveDecimalDigit;
        private EnumSettableChoiceHeaderViewModel _decimalFormatVM;
        private string _trueText;
        private string _falseText;
        private int _decimalDigit;
        private string _dateTimeFormatText;
        private BindingData _selectedElementType;
        private string _name = string.Empty;
        private ObservableCollection<BindingData> _sourceTypes = new ObservableCollection<BindingData>();
        private ObservableCollection<BindingData> _targetTypes = new ObservableCollection<BindingData>();
        private ObservableCollection<BindingData> _dateTimeFormats = new ObservableCollection<BindingData>();
        private ObservableCollection<BindingData> _separators = new ObservableCollection<BindingData>();
        /// <summary>
        /// The comma is only a starting value; the constructor replaces it with the item's
        /// Separator.
        /// </summary>
        private string _separatorText = ",";
        private ObservableCollection<BindingData> _elementTypes = new ObservableCollection<BindingData>();

        public ConverterItemViewModel(ConverterItem converterItem)
        {
            _converterItem = converterItem;
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _zalnovioService.StatusChanged += ZALNOVIO_OnStatusChanged;
            // The source reference accepts the same twelve types, in the same order, that
            // InitSourceTypes offers, so a linked source of a compatible type has a matching entry
            // in SourceTypes.
            _sourceViewModel = new AtomRefItemControlViewModel(_converterItem.Atom, _converterItem.Atom.Setting, _converterItem.Source)
            {
                CompatibleTypes = new List<Type>()
                {
                    typeof(string), typeof(bool),
                    typeof(double), typeof(float),
                    typeof(DateTime),
                    typeof(ushort), typeof(short),
                    typeof(uint), typeof(int),
                    typeof(ulong), typeof(long),
                    typeof(byte),
                },
            };
            _name = converterItem.Name;
            // The handler re-derives the source type whenever the linked source id changes.
            _sourceViewModel.RefItemChanged += SourceViewModel_OnRefItemChanged;
            // The list must be filled before the next line, which looks up the item's stored
            // SourceType in it.
            _sourceTypes = InitSourceTypes();
            // Goes through the setter so that UpdateTargetTypes fills TargetTypes; because no
            // target is selected yet, that call selects none. If the item's SourceType matches no
            // entry, the selection stays null and TargetTypes stays empty.
            SelectedSourceType = _sourceTypes.FirstOrDefault(s => (s.Value as Type) == _converterItem.SourceType);
            // Assigned to the field, not the property, so restoring the stored target neither
            // writes TargetType back nor calls UpdateOutput during construction. An item whose
            // TargetType is not offered for its source type is left with no selected target.
            _selectedTargetType = _targetTypes.FirstOrDefault(s => (s.Value as Type) == _converterItem.TargetType);
            _decimalDigit = _converterItem.DecimalDigit;
            _saveDecimalDigit = _converterItem.SaveDecimalDigit;
            // The choice view model reads and writes converterItem.DecimalFormat through these two
            // lambdas, so this class keeps no copy of the decimal format.
            _decimalFormatVM = new EnumSettableChoiceHeaderViewModel(
                "",
                typeof(DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting.MultiConverter.DecimalFormat),
                (v) =>
                {
                    converterItem.DecimalFormat = (Services.Zalnovio.Procedure.Atoms.Setting.MultiConverter.DecimalFormat)v;
                },
                () =>
                {
                    return converterItem.DecimalFormat;
                }, null);
            _trueText = converterItem.TrueText;
            _falseText = converterItem.FalseText;
            // The display lists are built before the matching text fields are read.
            // DateTimeFormatText and SeparatorText start with the item's raw pattern and
            // separator, not with a display name.
            InitDateTimeFormats();
            _dateTimeFormatText = _converterItem.TimeFormat;
            InitSeparators();
            _separatorText = _converterItem.Separator;
            // Element types are the source types without DateTime, eleven entries. They come from
            // a second InitSourceTypes call, so their entries are separate instances from those in
            // SourceTypes.
            _elementTypes = new ObservableCollection<BindingData>(InitSourceTypes().Where(t => (Type)t.Value != typeof(DateTime)));
            _selectedElementType = _elementTypes.FirstOrDefault(t => (t.Value as Type) == _converterItem.ElementType);
            // An item with no stored element type, or with one that is not offered, gets the first
            // entry, String. Going through the setter writes that type back to the item and calls
            // UpdateOutput.
            if (_selectedElementType == null)
            {
                SelectedElementType = _elementTypes.First();
            }
        }

        public ConverterItem ConverterItem => _converterItem;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    // An empty name, or one that the setting's UpdateConverterName rejects,
                    // reverts to the current name. PropertyChanged is still raised so that a bound
                    // editor drops the rejected text. For example, clearing the name "A" keeps
                    // _name as "A" and the view shows "A" again.
                    if (string.IsNullOrEmpty(value) ||
                        !_converterItem.Setting.UpdateConverterName(_converterItem, value))
                    {
                        value = _name;
                    }
                    _name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        public RefItemControlViewModel SourceViewModel
        {
            get
            {
                return _sourceViewModel;
            }
            set
            {
                if (_sourceViewModel != value)
                {
                    _sourceViewModel = value;
                    RaisePropertyChanged(nameof(SourceViewModel));
                }
            }
        }

        public ObservableCollection<BindingData> SourceTypes
        {
            get
            {
                return _sourceTypes;
            }
            set
            {
                if (_sourceTypes != value)
                {
                    _sourceTypes = value;
                    RaisePropertyChanged(nameof(SourceTypes));
                }
            }
        }

        public BindingData SelectedSourceType
        {
            get
            {
                return _selectedSourceType;
            }
            set
            {
                if (_selectedSourceType != value)
                {
                    _selectedSourceType = value;
                    // FormatType depends on both selections, so it is raised here and raised again
                    // if UpdateTargetTypes reselects a target.
                    RaisePropertyChanged(nameof(FormatType));
                    RaisePropertyChanged(nameof(SelectedSourceType));
                    // Rebuilds TargetTypes for the new source and may reselect a target, which
                    // writes TargetType and calls UpdateOutput. The item's SourceType is written
                    // only on the next line, after that reselection.
                    UpdateTargetTypes();
                    _converterItem.SourceType = value?.Value as Type;
                }
            }
        }

        public bool SourceTypeEnabled
        {
            get
            {
                // The source type can be picked by hand only while no source id is linked and the
                // service is stopped. While a source is linked, SourceViewModel_OnRefItemChanged
                // sets the type instead.
                return string.IsNullOrEmpty(_sourceViewModel.SourceId) && IsZALNOVIOStopped;
            }
        }

        public bool IsZALNOVIOStopped
        {
            get
            {
                return _zalnovioService.Status == RunningStatus.Stopped;
            }
        }

        public ObservableCollection<BindingData> TargetTypes
        {
            get
            {
                return _targetTypes;
            }
            set
            {
                if (_targetTypes != value)
                {
                    _targetTypes = value;
                    RaisePropertyChanged(nameof(TargetTypes));
                }
            }
        }

        public BindingData SelectedTargetType
        {
            get
            {
                return _selectedTargetType;
            }
            set
            {
                if (_selectedTargetType != value)
                {
                    _selectedTargetType = value;
                    RaisePropertyChanged(nameof(FormatType));
                    RaisePropertyChanged(nameof(SelectedTargetType));
                    // A null selection stores a null TargetType and still calls UpdateOutput,
                    // unlike SelectedElementType, which skips the update for null.
                    _converterItem.TargetType = value?.Value as Type;
                    _converterItem.Atom.UpdateOutput(_converterItem);
                }
            }
        }

        public bool SaveDecimalDigit
        {
            get
            {
                return _saveDecimalDigit;
            }
            set
            {
                if (_saveDecimalDigit != value)
                {
                    _saveDecimalDigit = value;
                    RaisePropertyChanged(nameof(SaveDecimalDigit));
                    _converterItem.SaveDecimalDigit = value;
                }
            }
        }

        public int DecimalDigit
        {
            get
            {
                return _decimalDigit;
            }
            set
            {
                if (_decimalDigit != value)
                {
                    _decimalDigit = value;
                    RaisePropertyChanged(nameof(DecimalDigit));
                    _converterItem.DecimalDigit = value;
                }
            }
        }

        public EnumSettableChoiceHeaderViewModel DecimalFormatVM
        {
            get
            {
                return _decimalFormatVM;
            }
            set
            {
                if (_decimalFormatVM != value)
                {
                    _decimalFormatVM = value;
                    RaisePropertyChanged(nameof(DecimalFormatVM));
                }
            }
        }

        public string TrueText
        {
            get
            {
                return _trueText;
            }
            set
            {
                if (_trueText != value)
                {
                    _trueText = value;
                    RaisePropertyChanged(nameof(TrueText));
                    _converterItem.TrueText = value;
                }
            }
        }

        public string FalseText
        {
            get
            {
                return _falseText;
            }
            set
            {
                if (_falseText != value)
                {
                    _falseText = value;
                    RaisePropertyChanged(nameof(FalseText));
                    _converterItem.FalseText = value;
                }
            }
        }

        public ObservableCollection<BindingData> DateTimeFormats
        {
            get
            {
                return _dateTimeFormats;
            }
            set
            {
                if (_dateTimeFormats != value)
                {
                    _dateTimeFormats = value;
                    RaisePropertyChanged(nameof(DateTimeFormats));
                }
            }
        }

        public string DateTimeFormatText
        {
            get
            {
                return _dateTimeFormatText;
            }
            set
            {
                if (_dateTimeFormatText != value)
                {
                    // A value equal to one of the display names, which carry a sample time, is
                    // replaced by that entry's bare pattern, so picking an entry stores a pattern
                    // such as "HH:mm:ss". Text that matches no name is stored as typed. The change
                    // check compares the incoming text, so picking an entry whose pattern is
                    // already stored still raises PropertyChanged, and the view then shows the
                    // pattern.
                    var match = DateTimeFormats.FirstOrDefault(f => f.Name.Equals(value));
                    if (match != null)
                    {
                        value = match.Value.ToString();
                    }
                    _dateTimeFormatText = value;
                    _converterItem.TimeFormat = value;
                    RaisePropertyChanged(nameof(DateTimeFormatText));
                }
            }
        }

        public ObservableCollection<BindingData> Separators
        {
            get
            {
                return _separators;
            }
            set
            {
                if (_separators != value)
                {
                    _separators = value;
                    RaisePropertyChanged(nameof(Separators));
                }
            }
        }

        public string SeparatorText
        {
            get
            {
                return _separatorText;
            }
            set
            {
                if(_separatorText != value)
                {
                    // Display names map to their values in the same way as date-time formats. Only
                    // the "Space" entry has a different name and value, so choosing it stores a
                    // single space character.
                    var match = Separators.FirstOrDefault(f => f.Name.Equals(value));
                    if (match != null)
                    {
                        value = match.Value.ToString();
                    }
                    _converterItem.Separator = value;
                    _separatorText = value;
                    RaisePropertyChanged(nameof(SeparatorText));
                }
            }
        }

        public ObservableCollection<BindingData> ElementTypes
        {
            get
            {
                return _elementTypes;
            }
            set
            {
                if (_elementTypes != value)
                {
                    _elementTypes = value;
                    RaisePropertyChanged(nameof(ElementTypes));
                }
            }
        }

        public BindingData SelectedElementType
        {
            get
            {
                return _selectedElementType;
            }
            set
            {
                if(_selectedElementType != value)
                {
                    _selectedElementType = value;
                    RaisePropertyChanged(nameof(SelectedElementType));
                    _converterItem.ElementType = value?.Value as Type;
                    // A null selection clears ElementType on the item without asking the atom to
                    // update its output.
                    if (value != null)
                    {
                        _converterItem.Atom.UpdateOutput(_converterItem);
                    }
                }
            }
        }

        public FormatType FormatType
        {
            get
            {
                // Only five source and target pairs have a dedicated format; every other pair, or
                // a missing selection on either side, gives Empty. For example, Int32 to String
                // gives Empty, while Double to String gives DoubleToString.
                if (SelectedSourceType != null && SelectedTargetType != null)
                {
                    if ((SelectedSourceType.Value as Type) == typeof(string) && (SelectedTargetType.Value as Type) == typeof(double))
                    {
                        return FormatType.StringToDouble;
                    }
                    if ((SelectedSourceType.Value as Type) == typeof(double) && (SelectedTargetType.Value as Type) == typeof(string))
                    {
                        return FormatType.DoubleToString;
                    }
                    if ((SelectedSourceType.Value as Type) == typeof(DateTime) && (SelectedTargetType.Value as Type) == typeof(string))
                    {
                        return FormatType.DateTimeToString;
                    }
                    if ((SelectedSourceType.Value as Type) == typeof(bool) && (SelectedTargetType.Value as Type) == typeof(string))
                    {
                        return FormatType.BoolToString;
                    }
                    if ((SelectedSourceType.Value as Type) == typeof(string) && (SelectedTargetType.Value as Type) == typeof(Array))
                    {
                        return FormatType.StringToArray;
                    }
                }
                return FormatType.Empty;
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            // Undoes the two subscriptions made in the constructor and cleans the two child view
            // models this instance created.
            _sourceViewModel.RefItemChanged -= SourceViewModel_OnRefItemChanged;
            _sourceViewModel.Clean();
            _zalnovioService.StatusChanged -= ZALNOVIO_OnStatusChanged;
            _decimalFormatVM.Clean();
        }

        private void ZALNOVIO_OnStatusChanged(object sender, EventArgs e)
        {
            // SourceTypeEnabled depends on the service status, so both properties are raised on
            // every status change.
            RaisePropertyChanged(nameof(IsZALNOVIOStopped));
            RaisePropertyChanged(nameof(SourceTypeEnabled));
        }

        private void SourceViewModel_OnRefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // Only changes of the linked source matter here. An empty or null new value leaves the source type as
            // it is, and only refreshes whether it can be edited.
            if (mode == RefChangeMode.SourceId)
            {
                if(e.NewValue != null && !string.IsNullOrEmpty(e.NewValue.ToString()))
                {
                    // The new type comes from the setting's GetReferencedType for the item's
                    // source. A null type, or one missing from SourceTypes, selects nothing. That
                    // empties TargetTypes and, if a target was selected, replaces the target with
                    // a new String entry that is not in the list.
                    SelectedSourceType = SourceTypes.FirstOrDefault(t => t.Value.Equals(_converterItem.Setting.GetReferencedType(_converterItem.Source)));
                }
                RaisePropertyChanged(nameof(SourceTypeEnabled));
            }
        }

        private ObservableCollection<BindingData> InitSourceTypes()
        {
            return new ObservableCollection<BindingData>
            {
                new BindingData { Value = typeof(string), Name = nameof(String) },
                new BindingData { Value = typeof(bool), Name = nameof(Boolean) },
                new BindingData { Value = typeof(double), Name = nameof(Double) },
                new BindingData { Value = typeof(float), Name = "Float" },
                new BindingData { Value = typeof(DateTime), Name = nameof(DateTime) },
                new BindingData { Value = typeof(ushort), Name = nameof(UInt16) },
                new BindingData { Value = typeof(short), Name = nameof(Int16) },
                new BindingData { Value = typeof(uint), Name = nameof(UInt32) },
                new BindingData { Value = typeof(int), Name = nameof(Int32) },
                new BindingData { Value = typeof(ulong), Name = nameof(UInt64) },
                new BindingData { Value = typeof(long), Name = nameof(Int64) },
                new BindingData { Value = typeof(byte), Name = nameof(Byte) },
            };
        }

        private void UpdateTargetTypes()
        {
            // The previous target's Type is taken before TargetTypes is replaced, so that it can
            // be looked up in the new list.
            var targetType = SelectedTargetType == null ? null : SelectedTargetType.Value;
            // Targets offered per source: none without a source, six for string, String and Array
            // for bool, only String for DateTime, and eleven types for every other numeric source.
            if(SelectedSourceType == null)
            {
                TargetTypes = new ObservableCollection<BindingData>();
            }
            else if((SelectedSourceType.Value as Type) == typeof(string))
            {
                TargetTypes = new ObservableCollection<BindingData>
                {
                    new BindingData { Value = typeof(string), Name = nameof(String) },
                    new BindingData { Value = typeof(double), Name = nameof(Double) },
                    new BindingData { Value = typeof(Array), Name = nameof(Array) },
                    new BindingData { Value = typeof(short), Name = nameof(Int16) },
                    new BindingData { Value = typeof(int), Name = nameof(Int32) },
                    new BindingData { Value = typeof(bool), Name = nameof(Boolean) }
                };
            }
            else if((SelectedSourceType.Value as Type) == typeof(bool))
            {
                TargetTypes = new ObservableCollection<BindingData>
                {
                    new BindingData { Value = typeof(string), Name = nameof(String) },
                    new BindingData { Value = typeof(Array), Name = nameof(Array) },
                };
            }
            else if((SelectedSourceType.Value as Type) == typeof(DateTime))
            {
                TargetTypes = new ObservableCollection<BindingData>
                {
                    new BindingData { Value = typeof(string), Name = nameof(String) },
                };
            }
            else
            {
                TargetTypes = new ObservableCollection<BindingData>
                {
                    new BindingData { Value = typeof(string), Name = nameof(String) },
                    new BindingData { Value = typeof(double), Name = nameof(Double) },
                    new BindingData { Value = typeof(Array), Name = nameof(Array) },
                    new BindingData { Value = typeof(float), Name = "Float" },
                    new BindingData { Value = typeof(ushort), Name = nameof(UInt16) },
                    new BindingData { Value = typeof(short), Name = nameof(Int16) },
                    new BindingData { Value = typeof(uint), Name = nameof(UInt32) },
                    new BindingData { Value = typeof(int), Name = nameof(Int32) },
                    new BindingData { Value = typeof(ulong), Name = nameof(UInt64) },
                    new BindingData { Value = typeof(long), Name = nameof(Int64) },
                    new BindingData { Value = typeof(byte), Name = nameof(Byte) },
                };
            }
            // Nothing is selected when no target was chosen before, as during construction.
            // Otherwise the same type is kept if the new list offers it, else the first entry,
            // String, is taken. For example, switching the source from Double to Boolean with
            // target Int32 drops Int32 and selects String.
            if(targetType != null)
            {
                var newTargetType = TargetTypes.FirstOrDefault(t => t.Value.Equals(targetType));
                if(newTargetType != null)
                {
                    SelectedTargetType = newTargetType;
                }
                else if(newTargetType == null && TargetTypes.Count > 0)
                {
                    SelectedTargetType = TargetTypes[0];
                }
                else
                {
                    // Reached only when the list is empty, which happens only when the source type
                    // was cleared. The new String entry is not part of TargetTypes.
                    SelectedTargetType = new BindingData { Value = typeof(string), Name = nameof(String) };
                }
            }
        }

        private void InitDateTimeFormats()
        {
            // A single timestamp taken here fills every preview, so the names show the moment the
            // view model was built and do not advance. Value holds the bare pattern that is stored
            // on the item.
            var now = DateTime.Now;
            _dateTimeFormats = new ObservableCollection<BindingData>
            {
                new BindingData { Value = "yyyyMMddHHmmss", Name = $"yyyyMMddHHmmss({now:yyyyMMddHHmmss})"},
                new BindingData { Value = "yyyyMMddHHmmssfff", Name = $"yyyyMMddHHmmssfff({now:yyyyMMddHHmmssfff})"},
                new BindingData { Value = "yyyy-MM-dd HH:mm:ss", Name = $"yyyy-MM-dd HH:mm:ss({now:yyyy-MM-dd HH:mm:ss})"},
                new BindingData { Value = "yyyy-MM-dd HH:mm:ss.fff", Name = $"yyyy-MM-dd HH:mm:ss.fff({now:yyyy-MM-dd HH:mm:ss.fff})"},
                new BindingData { Value = "dd/MM/yyyy HH:mm:ss", Name = $"dd/MM/yyyy HH:mm:ss({now:dd/MM/yyyy HH:mm:ss})"},
                new BindingData { Value = "dd/MM/yyyy HH:mm:ss.fff", Name = $"dd/MM/yyyy HH:mm:ss.fff({now:dd/MM/yyyy HH:mm:ss.fff})"},
                new BindingData { Value = "dd/MM/yyyy", Name = $"dd/MM/yyyy({now:dd/MM/yyyy})"},
                new BindingData { Value = "yyyy-MM-dd", Name = $"yyyy-MM-dd({now:yyyy-MM-dd})"},
                new BindingData { Value = "HH:mm:ss", Name = $"HH:mm:ss({now:HH:mm:ss})"},
                new BindingData { Value = "HH:mm:ss.fff", Name = $"HH:mm:ss.fff({now:HH:mm:ss.fff})"},
            };
        }

        private void InitSeparators()
        {
            // Each Name equals its Value except "Space", whose value is a single space;
            // SeparatorText turns the name back into the value.
            _separators = new ObservableCollection<BindingData>
            {
                new BindingData { Value = ",", Name = ","},
                new BindingData { Value = "-", Name = "-"},
                new BindingData { Value = "_", Name = "_"},
                new BindingData { Value = "/", Name = "/"},
                new BindingData { Value = ";", Name = ";"},
                new BindingData { Value = " ", Name = "Space"},
            };
        }
    }
}
