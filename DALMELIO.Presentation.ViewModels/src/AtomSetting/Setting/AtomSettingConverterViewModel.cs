/*
 * Edits the settings of a converter atom: the source reference and source type, the target type,
 * decimal-digit options, a date/time format, a separator and an element type. Each setter writes
 * its value straight into the AtomConverterSetting held in _setting. InitializeSettingItems
 * fetches the service, builds the source reference view model and the option lists, and seeds the
 * selections from the stored setting. Choosing a source type rebuilds the target list and picks a
 * target again. Changing the target or element type asks the AtomConverter atom to refresh its
 * outputs. Changes to the source reference and to the service status re-evaluate whether the
 * source type can be edited, and OnClean detaches those handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting;


namespace DALMELIO.Presentation.ViewModels.AtomSetting.Setting
{
    public class AtomSettingConverterViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Its Status decides IsZALNOVIOStopped. It is subscribed in InitializeSettingItems and
        /// unsubscribed in OnClean.
        /// </summary>
        private DALMELIO.Models.Base.Specific.IZalnovioService _zalnovioService;
        /// <summary>
        /// Target of every setter below. It stays null until InitializeSettingItems assigns it, so
        /// the setters need that method to have run first.
        /// </summary>
        private AtomConverterSetting _setting;
        private RefItemControlViewModel _sourceViewModel;
        private ObservableCollection<BindingData> _sourceTypes = new ObservableCollection<BindingData>();
        private BindingData _selectedSourceType;
        /// <summary>
        /// Rebuilt by UpdateTargetTypes each time the source type changes, so its entries are never
        /// the same instances as those in _sourceTypes.
        /// </summary>
        private ObservableCollection<BindingData> _targetTypes = new ObservableCollection<BindingData>();
        private BindingData _selectedTargetType;
        private bool _saveDecimalDigit;
        private int _decimalDigit;
        private ObservableCollection<BindingData> _dateTimeFormats = new ObservableCollection<BindingData>();
        /// <summary>
        /// Holds either the pattern of a picked DateTimeFormats entry or free text typed by the
        /// user, and is stored as is in FormatTime.
        /// </summary>
        private string _dateTimeFormatText;
        private ObservableCollection<BindingData> _separators = new ObservableCollection<BindingData>();
        /// <summary>
        /// Holds either the value of a picked Separators entry or free text, and is stored as is in
        /// Separator.
        /// </summary>
        private string _separatorText;
        private ObservableCollection<BindingData> _elementTypes = new ObservableCollection<BindingData>();
        private BindingData _selectedElementType;

        public AtomSettingConverterViewModel(IAtom atom) : base(atom)
        {
        }

        #region Atom Settings
        public RefItemControlViewModel SourceViewModel
        {
            get => _sourceViewModel;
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
            get => _sourceTypes;
            set
            {
                if (_sourceTypes != value)
                {
                    _sourceTypes = value;
                    RaisePropertyChanged(nameof(SourceTypes));
                }
            }
        }

        /// <summary>
        /// The setter raises notifications, calls UpdateTargetTypes and only then writes
        /// SourceType. While the target is being picked again, the setting therefore still holds
        /// the old source type. A null value stores a null SourceType.
        /// </summary>
        public BindingData SelectedSourceType
        {
            get => _selectedSourceType;
            set
            {
                if (_selectedSourceType != value)
                {
                    _selectedSourceType = value;
                    RaisePropertyChanged(nameof(IsFormatVisibility));
                    RaisePropertyChanged(nameof(SelectedSourceType));
                    UpdateTargetTypes();
                    _setting.SourceType = value?.Value as Type;
                }
            }
        }

        /// <summary>
        /// Editable only while the source reference has no SourceId and the service is stopped.
        /// When a source item is referenced, its type is taken from that item instead (see
        /// SourceViewModel_OnRefItemChanged).
        /// </summary>
        public bool SourceTypeEnabled => string.IsNullOrEmpty(_sourceViewModel.SourceId) && IsZALNOVIOStopped;

        public bool IsZALNOVIOStopped
        {
            get
            {
                return _zalnovioService.Status == RunningStatus.STOPPED;
            }
        }

        public ObservableCollection<BindingData> TargetTypes
        {
            get => _targetTypes;
            set
            {
                if (_targetTypes != value)
                {
                    _targetTypes = value;
                    RaisePropertyChanged(nameof(TargetTypes));
                }
            }
        }

        /// <summary>
        /// Assumes Atom is an AtomConverter. The setter stores TargetType before calling
        /// UpdateOutputs, so the outputs are rebuilt with the new type.
        /// </summary>
        public BindingData SelectedTargetType
        {
            get => _selectedTargetType;
            set
            {
                if (_selectedTargetType != value)
                {
                    _selectedTargetType = value;
                    RaisePropertyChanged(nameof(IsFormatVisibility));
                    RaisePropertyChanged(nameof(SelectedTargetType));
                    _setting.TargetType = value?.Value as Type;
                    (Atom as AtomConverter).UpdateOutputs();
                }
            }
        }

        public bool SaveDecimalDigit
        {
            get { return _saveDecimalDigit; }
            set
            {
                if (_saveDecimalDigit != value)
                {
                    _saveDecimalDigit = value;
                    RaisePropertyChanged(nameof(SaveDecimalDigit));
                    _setting.SaveDecimalDigit = value;
                }
            }
        }

        /// <summary>
        /// No range check is made, so any int, including a negative one, is stored in DecimalDigit.
        /// </summary>
        public int DecimalDigit
        {
            get { return _decimalDigit; }
            set
            {
                if (_decimalDigit != value)
                {
                    _decimalDigit = value;
                    RaisePropertyChanged(nameof(DecimalDigit));
                    _setting.DecimalDigit = value;
                }
            }
        }

        public ObservableCollection<BindingData> DateTimeFormats
        {
            get => _dateTimeFormats;
            set
            {
                if (_dateTimeFormats != value)
                {
                    _dateTimeFormats = value;
                    RaisePropertyChanged(nameof(DateTimeFormats));
                }
            }
        }

        /// <summary>
        /// A value equal to an entry's display Name is replaced with that entry's pattern. For
        /// example, the entry named "HH:mm:ss(...)" stores "HH:mm:ss". Any other text is kept as a
        /// custom pattern. The inequality check compares the incoming text before that mapping.
        /// </summary>
        public string DateTimeFormatText
        {
            get { return _dateTimeFormatText; }
            set
            {
                if (_dateTimeFormatText != value)
                {
                    var format = DateTimeFormats.FirstOrDefault(f => f.Name.Equals(value));
                    if (format != null)
                    {
                        value = format.Value.ToString();
                    }

                    _dateTimeFormatText = value;
                    _setting.FormatTime = value;
                    RaisePropertyChanged(nameof(DateTimeFormatText));
                }
            }
        }

        public ObservableCollection<BindingData> Separators
        {
            get => _separators;
            set
            {
                if (_separators != value)
                {
                    _separators = value;
                    RaisePropertyChanged(nameof(Separators));
                }
            }
        }

        /// <summary>
        /// Maps a display name to its value, so picking "Space" stores " ". Other names equal their
        /// values, and unmatched text is stored as typed.
        /// </summary>
        public string SeparatorText
        {
            get => _separatorText;
            set
            {
                if (_separatorText != value)
                {
                    var separator = Separators.FirstOrDefault(f => f.Name.Equals(value));
                    if (separator != null)
                    {
                        value = separator.Value.ToString();
                    }
                    _setting.Separator = value;
                    _separatorText = value;
                    RaisePropertyChanged(nameof(SeparatorText));
                }
            }
        }

        public ObservableCollection<BindingData> ElementTypes
        {
            get => _elementTypes;
            set
            {
                if (_elementTypes != value)
                {
                    _elementTypes = value;
                    RaisePropertyChanged(nameof(ElementTypes));
                }
            }
        }

        /// <summary>
        /// A null value clears ElementType in the setting but does not call UpdateOutputs. A
        /// non-null value assumes Atom is an AtomConverter.
        /// </summary>
        public BindingData SelectedElementType
        {
            get => _selectedElementType;
            set
            {
                if (_selectedElementType != value)
                {
                    _selectedElementType = value;
                    RaisePropertyChanged(nameof(SelectedElementType));
                    _setting.ElementType = value?.Value as Type;
                    if (value != null)
                        (Atom as AtomConverter).UpdateOutputs();
                }
            }
        }

        /// <summary>
        /// True only for four source-to-target pairs: string→double, double→string, DateTime→string
        /// and string→Array. For example, float→string returns false, as does any state where
        /// either selection is null.
        /// </summary>
        public bool IsFormatVisibility
        {
            get
            {
                if (SelectedSourceType != null && SelectedTargetType != null)
                {
                    if ((SelectedSourceType.Value as Type) == typeof(string) && (SelectedTargetType.Value as Type) == typeof(double))
                    {
                        return true;
                    }
                    else if ((SelectedSourceType.Value as Type) == typeof(double) && (SelectedTargetType.Value as Type) == typeof(string))
                    {
                        return true;
                    }
                    else if ((SelectedSourceType.Value as Type) == typeof(DateTime) && (SelectedTargetType.Value as Type) == typeof(string))
                    {
                        return true;
                    }
                    else if ((SelectedSourceType.Value as Type) == typeof(string) && (SelectedTargetType.Value as Type) == typeof(Array))
                    {
                        return true;
                    }
                }
                return false;

            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// The order matters. _setting must be set before the properties that write into it, and
        /// the source type must be chosen before the target is looked up, because only then does
        /// _targetTypes hold a list for that source.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _zalnovioService.StatusChanged += ZALNOVIO_OnStatusChanged;
            _setting = InputSetting as AtomConverterSetting;
            // The reference view model accepts the same twelve types that InitSourceTypes offers.
            _sourceViewModel = new AtomRefItemControlViewModel(Atom, _setting, _setting.Source, null)
            {
                CompatibleTypes = new List<Type> {
                        typeof(string),
                        typeof(bool),
                        typeof(double),
                        typeof(float),
                        typeof(DateTime),
                        typeof(UInt16),
                        typeof(Int16),
                        typeof(UInt32),
                        typeof(Int32),
                        typeof(UInt64),
                        typeof(Int64),
                        typeof(byte)
                    }
            };
            _sourceViewModel.RefItemChanged += SourceViewModel_OnRefItemChanged;
            // Assigned to the field, so no SourceTypes change notification is raised here.
            _sourceTypes = InitSourceTypes();

            // Goes through the property so that UpdateTargetTypes fills _targetTypes. No target is
            // selected yet, so that call picks nothing. If the stored SourceType is not in the
            // list, the value stays null, the setter does nothing, and _targetTypes stays empty.
            SelectedSourceType = _sourceTypes.FirstOrDefault((s) => s.Value as Type == _setting.SourceType);
            // Set through the field, so the stored TargetType is neither rewritten nor passed to
            // UpdateOutputs. It stays null if that type is not offered for the source.
            _selectedTargetType = _targetTypes.FirstOrDefault((s) => s.Value as Type == _setting.TargetType);
            _decimalDigit = _setting.DecimalDigit;
            _saveDecimalDigit = _setting.SaveDecimalDigit;

            // The format and separator texts are assigned to their fields directly, so stored
            // values are shown unchanged, without name-to-value mapping.
            InitDateTimeFormats();
            _dateTimeFormatText = _setting.FormatTime;
            InitSeparators();
            _separatorText = _setting.Separator;

            // Element types are a fresh copy of the source types without DateTime, so each list
            // has its own entries. That leaves eleven entries, with String first.
            _elementTypes = new ObservableCollection<BindingData>(InitSourceTypes().Where(t=>t.Value as Type!=typeof(DateTime)));
            _selectedElementType = _elementTypes.FirstOrDefault((s) => s.Value as Type == _setting.ElementType);
            // With no matching stored ElementType, the first entry (String) is selected through
            // the property. That writes it to the setting and triggers UpdateOutputs.
            if (_selectedElementType == null)
            {
                SelectedElementType = _elementTypes.First();
            }
        }

        /// <summary>
        /// Both values depend on the service Status, so both are re-raised on each status change.
        /// </summary>
        private void ZALNOVIO_OnStatusChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(IsZALNOVIOStopped));
            RaisePropertyChanged(nameof(SourceTypeEnabled));
        }

        /// <summary>
        /// Only SourceId changes are handled. A non-empty id makes the source type follow the
        /// referenced item's type; if that type is not offered, the selection becomes null. A
        /// cleared id keeps the current type but makes it editable again.
        /// </summary>
        private void SourceViewModel_OnRefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.SourceId)
            {
                if (e.NewValue != null && !string.IsNullOrEmpty(e.NewValue.ToString()))
                {
                    SelectedSourceType = SourceTypes.FirstOrDefault(t => t.Value.Equals(_setting.GetReferencedType(_setting.Source)));
                }
                RaisePropertyChanged(nameof(SourceTypeEnabled));
            }
        }

        /// <summary>
        /// Returns new instances on each call. The twelve types match the reference view model's
        /// CompatibleTypes.
        /// </summary>
        private ObservableCollection<BindingData> InitSourceTypes()
        {
            return new ObservableCollection<BindingData>
                {
                    new BindingData{ Value = typeof(string), Name="String"},
                    new BindingData{ Value = typeof(bool), Name="Boolean"},
                    new BindingData{ Value = typeof(double), Name="Double"},
                    new BindingData{ Value = typeof(float), Name="Float"},
                    new BindingData{ Value = typeof(DateTime), Name="DateTime"},
                    new BindingData{ Value = typeof(UInt16), Name="UInt16"},
                    new BindingData{ Value = typeof(Int16), Name="Int16"},
                    new BindingData{ Value = typeof(UInt32), Name="UInt32"},
                    new BindingData{ Value = typeof(Int32), Name="Int32"},
                    new BindingData{ Value = typeof(UInt64), Name="UInt64"},
                    new BindingData{ Value = typeof(Int64), Name="Int64"},
                    new BindingData{ Value = typeof(byte), Name="Byte"},
                };
        }

        /// <summary>
        /// Keeps the previous target's type, rebuilds the list for the source (string: 6 entries,
        /// bool: 2, DateTime: 1, any other type: 11) and then picks a target again. For example,
        /// switching from Double to DateTime with target Double leaves only String, so String is
        /// selected.
        /// </summary>
        private void UpdateTargetTypes()
        {
            var targetType = SelectedTargetType == null ? null : SelectedTargetType.Value;
            if (SelectedSourceType == null)
            {
                TargetTypes = new ObservableCollection<BindingData>();
            }
            else if (SelectedSourceType.Value as Type == typeof(string))
            {
                TargetTypes = new ObservableCollection<BindingData>
                    {
                        new BindingData{ Value = typeof(string), Name="String"},
                        new BindingData{ Value = typeof(double), Name="Double"},
                        new BindingData{ Value = typeof(Array), Name="Array"},
                        new BindingData{ Value = typeof(Int16), Name="Int16"},
                        new BindingData{ Value = typeof(Int32), Name="Int32"},
                        new BindingData{ Value = typeof(bool), Name="Boolean"}
                    };
            }
            else if (SelectedSourceType.Value as Type == typeof(bool))
            {
                TargetTypes = new ObservableCollection<BindingData>
                    {
                        new BindingData{ Value = typeof(string), Name="String"},
                        new BindingData{ Value = typeof(Array), Name="Array"}
                    };
            }
            else if (SelectedSourceType.Value as Type == typeof(DateTime))
            {
                TargetTypes = new ObservableCollection<BindingData>
                    {
                        new BindingData{ Value = typeof(string), Name="String"}
                    };
            }
            else
            {
                TargetTypes = new ObservableCollection<BindingData>
                    {
                        new BindingData{ Value = typeof(string), Name="String"},
                        new BindingData{ Value = typeof(double), Name="Double"},
                        new BindingData{ Value = typeof(Array), Name="Array"},
                        new BindingData{ Value = typeof(float), Name="Float"},
                        new BindingData{ Value = typeof(UInt16), Name="UInt16"},
                        new BindingData{ Value = typeof(Int16), Name="Int16"},
                        new BindingData{ Value = typeof(UInt32), Name="UInt32"},
                        new BindingData{ Value = typeof(Int32), Name="Int32"},
                        new BindingData{ Value = typeof(UInt64), Name="UInt64"},
                        new BindingData{ Value = typeof(Int64), Name="Int64"},
                        new BindingData{ Value = typeof(byte), Name="Byte"},
                    };
            }

            // Without a previous target nothing is selected, which is the case during
            // InitializeSettingItems.
            if (targetType != null)
            {
                var type = TargetTypes.FirstOrDefault(t => t.Value.Equals(targetType));
                if (type != null)
                {
                    SelectedTargetType = type;
                    return;
                }

                // Falls back to the first entry. Changing the target this way passes through the
                // SelectedTargetType setter, which updates the setting and the outputs.
                if (type == null && TargetTypes.Count > 0)
                {
                    SelectedTargetType = TargetTypes[0];
                    return;
                }

                // Reached only when the list is empty, that is, when the source type is null. The
                // String entry chosen here is not part of TargetTypes.
                SelectedTargetType = new BindingData { Value = typeof(string), Name = "String" };
            }
        }

        /// <summary>
        /// Each Name shows the pattern followed by the current time formatted with it. The time is
        /// captured once, when the list is built. Value holds the bare pattern that
        /// DateTimeFormatText stores.
        /// </summary>
        private void InitDateTimeFormats()
        {
            var now = DateTime.Now;
            _dateTimeFormats = new ObservableCollection<BindingData>
                {
                    new BindingData{ Value = "yyyyMMddHHmmss", Name=string.Format("yyyyMMddHHmmss({0:yyyyMMddHHmmss})",now)},
                    new BindingData{ Value = "yyyyMMddHHmmssfff", Name=string.Format("yyyyMMddHHmmssfff({0:yyyyMMddHHmmssfff})",now)},
                    new BindingData{ Value = "yyyy-MM-dd HH:mm:ss", Name=string.Format("yyyy-MM-dd HH:mm:ss({0:yyyy-MM-dd HH:mm:ss})",now)},
                    new BindingData{ Value = "yyyy-MM-dd HH:mm:ss.fff", Name=string.Format("yyyy-MM-dd HH:mm:ss.fff({0:yyyy-MM-dd HH:mm:ss.fff})",now)},
                    new BindingData{ Value = "dd/MM/yyyy HH:mm:ss", Name=string.Format("dd/MM/yyyy HH:mm:ss({0:dd/MM/yyyy HH:mm:ss})",now)},
                    new BindingData{ Value = "dd/MM/yyyy HH:mm:ss.fff", Name=string.Format("dd/MM/yyyy HH:mm:ss.fff({0:dd/MM/yyyy HH:mm:ss.fff})",now)},
                    new BindingData{ Value = "dd/MM/yyyy", Name=string.Format("dd/MM/yyyy({0:dd/MM/yyyy})",now)},
                    new BindingData{ Value = "yyyy-MM-dd", Name=string.Format("yyyy-MM-dd({0:yyyy-MM-dd})",now)},
                    new BindingData{ Value = "HH:mm:ss", Name=string.Format("HH:mm:ss({0:HH:mm:ss})",now)},
                    new BindingData{ Value = "HH:mm:ss.fff", Name=string.Format("HH:mm:ss.fff({0:HH:mm:ss.fff})",now)},
                };
        }

        /// <summary>
        /// Only the space uses a Name different from its Value, so that it is readable in the list.
        /// </summary>
        private void InitSeparators()
        {
            _separators = new ObservableCollection<BindingData>
                {
                    new BindingData{ Value = ",", Name=","},
                    new BindingData{ Value = "-", Name="-"},
                    new BindingData{ Value = "_", Name="_"},
                    new BindingData{ Value = "/", Name="/"},
                    new BindingData{ Value = ";", Name=";"},
                    new BindingData{ Value = " ", Name="Space"},
                };
        }

        /// <summary>
        /// Detaches the reference and status handlers so this view model no longer receives their
        /// events.
        /// </summary>
        protected override void OnClean()
        {
            _sourceViewModel.RefItemChanged -= SourceViewModel_OnRefItemChanged;
            SourceViewModel.Clean();
            _zalnovioService.StatusChanged -= ZALNOVIO_OnStatusChanged;
            base.OnClean();
        }
        #endregion
    }

    public class BindingData
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }
}
