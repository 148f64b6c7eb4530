/*
 * Builds the editing page for a blob tool's parameter object. The constructor wraps each field of
 * the BlobParameter in a header view model whose setter lambda writes into the parameter and whose
 * getter lambda reads it back, then adds these to Items in order. Several setters also correct a
 * partner field so low/high pairs stay consistent, and the threshold-mode setter calls
 * UpdateThresholdVMVisibility so only the boxes of the chosen binarization mode are shown. The
 * morphology list and the result-filter lists are mirrored in observable collections. Each command
 * handler edits the collection and the parameter list together, so their indices and contents stay
 * in step, and OnClean cleans and empties the child view models.
 */
using WelmeFen;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using DALMELIO.Algorithm.Wrapper.Tool.Blob;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Blob
{
    public class AtomBlobParameterPageViewModel : AtomAlgoSettingPageViewModel
    {
        /// <summary>
        /// The parameter is kept in Parameter and is also captured directly by every lambda below,
        /// so both refer to the same object and each box reads and writes it live.
        /// </summary>
        public AtomBlobParameterPageViewModel(AtomAlgoSettingViewModelBase parent, BlobParameter parameter) : base(parent)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoSetting;
            Parameter = parameter;

            // The morph commands act on SelectedMorphIndex and ignore their argument, while the
            // two result-filter commands take the item to add or remove as the command parameter.
            // Only the two remove commands get an icon and a "Delete" description.
            AddMorphCommand = new ButtonCommand("AddMorph", OnAddMorphCommandExecuted);
            RemoveMorphCommand = new ButtonCommand("RemoveMorph", OnRemoveMorphCommandExecuted) { Icon = IconEnum.Remove, Description = "Delete" };
            MoveUpMorphCommand = new ButtonCommand("MoveUpMorph", OnMoveUpMorphCommandExecuted);
            MoveDownMorphCommand = new ButtonCommand("MoveDownMorph", OnMoveDownMorphCommandExecuted);
            AddResultFilterCommand = new ButtonCommand("AddResultFilter", OnAddResultFilterCommandExecuted);
            RemoveResultFilterCommand =
                new ButtonCommand("RemoveResultFilter", OnRemoveResultFilterCommandExecuted) { Icon = IconEnum.Remove, Description = "Delete" };

            // Shared upper bound for the percentage boxes and the cap on each low-tail plus
            // high-tail pair; the lambdas below capture this local.
            int maxPercent = 99;


            // Choice values arrive boxed as object, so the setter casts them back to BlobPolarity
            // before storing.
            _polarityVM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.Blob.BlobPolarity", typeof(BlobPolarity),
                (v) =>
                {
                    parameter.BinaryParam.WhiteObject = (BlobPolarity)v;
                },
                () =>
                {
                    return parameter.BinaryParam.WhiteObject;
                });
            Items.Add(_polarityVM);

            // Besides storing the mode, this setter refreshes visibility at once, so switching
            // modes swaps the visible threshold boxes. The constructor makes the same call at its
            // end so the initial mode's boxes are set too.
            _thresholdModeVM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.Blob.ThresholdMode", typeof(DalreNo_Enum_BlobTool_ImageBinaryMethod),
                (v) =>
                {
                    parameter.BinaryParam.BinaryType = (DalreNo_Enum_BlobTool_ImageBinaryMethod)v;
                    UpdateThresholdVMVisibility(parameter.BinaryParam.BinaryType);
                },
                () =>
                {
                    return parameter.BinaryParam.BinaryType;
                });
            Items.Add(_thresholdModeVM);

            // Single fixed threshold, limited to whole numbers from 0 to 255.
            _hardFixedThresholdVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.Blob.Threshold", (value) =>
            {
                parameter.BinaryParam.HardFixedParam.Threshold = value;
            }, () => { return parameter.BinaryParam.HardFixedParam.Threshold; })
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = 255
            };
            Items.Add(_hardFixedThresholdVM);

            // Low and high tail percentages form a pair whose sum must stay at or below
            // maxPercent; when a new low value pushes the sum over, the high box is lowered to the
            // remainder. Example: high tail is 30 and the user enters 80, so 80 + 30 = 110 > 99
            // and high becomes 99 - 80 = 19. _hardRelativeHighTailPercentVM is assigned just
            // below, which works because the field is read when the lambda runs, not when it is
            // created.
            _hardRelativeLowTailPercentVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.Blob.LowTailPercentage", (value) =>
            {
                parameter.BinaryParam.HardRelateParam.LowTailPercent = value;
                // The check runs after the new value is stored, so the user's entry is kept and
                // only the partner is corrected.
                if (parameter.BinaryParam.HardRelateParam.LowTailPercent + parameter.BinaryParam.HardRelateParam.HighTailPercent > maxPercent)
                {
                    _hardRelativeHighTailPercentVM.Value = maxPercent - parameter.BinaryParam.HardRelateParam.LowTailPercent;
                }
            }, () => { return parameter.BinaryParam.HardRelateParam.LowTailPercent; })
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = maxPercent
            };
            Items.Add(_hardRelativeLowTailPercentVM);

            // Mirror of the low-tail rule: a high value that pushes the sum past 99 lowers the low
            // tail instead, e.g. low 50 with high entered as 60 gives low 39. If the partner's
            // Value setter runs its own lambda, that lambda finds the sum at exactly 99 and makes
            // no further change, so the two do not bounce.
            _hardRelativeHighTailPercentVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.Blob.HighTailPercentage", (value) =>
            {
                parameter.BinaryParam.HardRelateParam.HighTailPercent = value;
                if (parameter.BinaryParam.HardRelateParam.LowTailPercent + parameter.BinaryParam.HardRelateParam.HighTailPercent > maxPercent)
                {
                    _hardRelativeLowTailPercentVM.Value = maxPercent - parameter.BinaryParam.HardRelateParam.HighTailPercent;
                }
            }, () => { return parameter.BinaryParam.HardRelateParam.HighTailPercent; })
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = maxPercent
            };
            Items.Add(_hardRelativeHighTailPercentVM);

            // Threshold percentage for the same mode; it is not checked against the tail values.
            _hardRelativeThresholdPercentVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.Blob.ThresholdPercentage", (value) =>
            {
                parameter.BinaryParam.HardRelateParam.ThresholdPercent = value;
            }, () => { return parameter.BinaryParam.HardRelateParam.ThresholdPercent; })
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = maxPercent
            };
            Items.Add(_hardRelativeThresholdPercentVM);

            // Same tail-pair rule as the relative boxes above, applied to HardDynamicParam's own
            // fields, so changing one mode's tails never alters another mode's.
            _hardDynamicLowTailPercentVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.Blob.LowTailPercentage", (value) =>
            {
                parameter.BinaryParam.HardDynamicParam.LowTailPercent = value;
                if (parameter.BinaryParam.HardDynamicParam.LowTailPercent + parameter.BinaryParam.HardDynamicParam.HighTailPercent > maxPercent)
                {
                    _hardDynamicHighTailPercentVM.Value = maxPercent - parameter.BinaryParam.HardDynamicParam.LowTailPercent;
                }
            }, () => { return parameter.BinaryParam.HardDynamicParam.LowTailPercent; })
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = maxPercent
            };
            Items.Add(_hardDynamicLowTailPercentVM);

            _hardDynamicHighTailPercentVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.Blob.HighTailPercentage", (value) =>
            {
                parameter.BinaryParam.HardDynamicParam.HighTailPercent = value;
                if (parameter.BinaryParam.HardDynamicParam.LowTailPercent + parameter.BinaryParam.HardDynamicParam.HighTailPercent > maxPercent)
                {
                    _hardDynamicLowTailPercentVM.Value = maxPercent - parameter.BinaryParam.HardDynamicParam.HighTailPercent;
                }
            }, () => { return parameter.BinaryParam.HardDynamicParam.HighTailPercent; })
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = maxPercent
            };
            Items.Add(_hardDynamicHighTailPercentVM);

            // Soft fixed thresholds keep low at or below high: raising low past high drags high up
            // to the same value. For example, low entered as 150 with high at 100 gives high 150,
            // so the two may end up equal.
            _softFixedLowThresholdVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.Blob.LowThreshold", (value) =>
            {
                parameter.BinaryParam.SoftFixedParam.LowThreshold = value;
                if (parameter.BinaryParam.SoftFixedParam.LowThreshold > parameter.BinaryParam.SoftFixedParam.HighThreshold)
                {
                    _softFixedHighThresholdVM.Value = parameter.BinaryParam.SoftFixedParam.LowThreshold;
                }
            }, () => { return parameter.BinaryParam.SoftFixedParam.LowThreshold; })
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = 255
            };
            Items.Add(_softFixedLowThresholdVM);

            // Lowering high below low pulls low down to match, e.g. high entered as 40 with low at
            // 90 gives low 40.
            _softFixedHighThresholdVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.Blob.HighThreshold", (value) =>
            {
                parameter.BinaryParam.SoftFixedParam.HighThreshold = value;
                if (parameter.BinaryParam.SoftFixedParam.LowThreshold > parameter.BinaryParam.SoftFixedParam.HighThreshold)
                {
                    _softFixedLowThresholdVM.Value = parameter.BinaryParam.SoftFixedParam.HighThreshold;
                }
            }, () => { return parameter.BinaryParam.SoftFixedParam.HighThreshold; })
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = 255
            };
            Items.Add(_softFixedHighThresholdVM);

            // Step count for the soft fixed mode, 0 to 255, with no link to its two thresholds.
            _softFixedStepsVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.Blob.Soften", (value) =>
            {
                parameter.BinaryParam.SoftFixedParam.Steps = value;
            }, () => { return parameter.BinaryParam.SoftFixedParam.Steps; })
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = 255
            };
            Items.Add(_softFixedStepsVM);

            // Tail pair for the soft relative mode, using the same sum cap of 99 as the hard
            // modes.
            _softRelativeLowTailPercentVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.Blob.LowTailPercentage", (value) =>
            {
                parameter.BinaryParam.SoftRelateParam.LowTailPercent = value;
                if (parameter.BinaryParam.SoftRelateParam.LowTailPercent + parameter.BinaryParam.SoftRelateParam.HighTailPercent > maxPercent)
                {
                    _softRelativeHighTailPercentVM.Value = maxPercent - parameter.BinaryParam.SoftRelateParam.LowTailPercent;
                }
            }, () => { return parameter.BinaryParam.SoftRelateParam.LowTailPercent; })
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = maxPercent
            };
            Items.Add(_softRelativeLowTailPercentVM);

            _softRelativeHighTailPercentVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.Blob.HighTailPercentage", (value) =>
            {
                parameter.BinaryParam.SoftRelateParam.HighTailPercent = value;
                if (parameter.BinaryParam.SoftRelateParam.LowTailPercent + parameter.BinaryParam.SoftRelateParam.HighTailPercent > maxPercent)
                {
                    _softRelativeLowTailPercentVM.Value = maxPercent - parameter.BinaryParam.SoftRelateParam.HighTailPercent;
                }
            }, () => { return parameter.BinaryParam.SoftRelateParam.HighTailPercent; })
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = maxPercent
            };
            Items.Add(_softRelativeHighTailPercentVM);

            // The low threshold percent is clamped to 0..98 in the parameter itself, one below
            // maxPercent, so that a high value one greater still fits under 99. Only the upper
            // clamp is followed by RaiseValue on this box. If low then exceeds high, high is set
            // to low + 1. Example: the user types 120, 98 is stored, and with high at 50 the high
            // box becomes 99.
            _softRelativeLowThresholdPercentVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.Blob.LowThresholdPercentage", (value) =>
            {
                parameter.BinaryParam.SoftRelateParam.LowThresholdPercent = value;
                if (parameter.BinaryParam.SoftRelateParam.LowThresholdPercent < 0)
                {
                    parameter.BinaryParam.SoftRelateParam.LowThresholdPercent = 0;
                }
                else if (parameter.BinaryParam.SoftRelateParam.LowThresholdPercent > maxPercent - 1)
                {
                    parameter.BinaryParam.SoftRelateParam.LowThresholdPercent = maxPercent - 1;
                    _softRelativeLowThresholdPercentVM.RaiseValue();
                }
                if (parameter.BinaryParam.SoftRelateParam.LowThresholdPercent > parameter.BinaryParam.SoftRelateParam.HighThresholdPercent)
                {
                    _softRelativeHighThresholdPercentVM.Value = parameter.BinaryParam.SoftRelateParam.LowThresholdPercent + 1;
                }
            }, () => { return parameter.BinaryParam.SoftRelateParam.LowThresholdPercent; })
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = maxPercent - 1
            };
            Items.Add(_softRelativeLowThresholdPercentVM);

            // The high threshold percent is clamped to 1..99 so that a low value one smaller, at
            // least 0, always exists. If low then exceeds high, low becomes high - 1. Example:
            // high typed as 0 is stored as 1, and a low of 40 is pulled down to 0. The strict
            // greater-than test lets low and high be equal.
            _softRelativeHighThresholdPercentVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.Blob.HighThresholdPercentage", (value) =>
            {
                parameter.BinaryParam.SoftRelateParam.HighThresholdPercent = value;
                if (parameter.BinaryParam.SoftRelateParam.HighThresholdPercent < 1)
                {
                    parameter.BinaryParam.SoftRelateParam.HighThresholdPercent = 1;
                }
                else if (parameter.BinaryParam.SoftRelateParam.HighThresholdPercent > maxPercent)
                {
                    parameter.BinaryParam.SoftRelateParam.HighThresholdPercent = maxPercent;
                    _softRelativeHighThresholdPercentVM.RaiseValue();
                }
                if (parameter.BinaryParam.SoftRelateParam.LowThresholdPercent > parameter.BinaryParam.SoftRelateParam.HighThresholdPercent)
                {
                    _softRelativeLowThresholdPercentVM.Value = parameter.BinaryParam.SoftRelateParam.HighThresholdPercent - 1;
                }
            }, () => { return parameter.BinaryParam.SoftRelateParam.HighThresholdPercent; })
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 0,
                MinValue = 1,
                MaxValue = maxPercent
            };
            Items.Add(_softRelativeHighThresholdPercentVM);

            // Step count for the soft relative mode, kept separate from the soft fixed one.
            _softRelativeStepsVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.Blob.Soften", (value) =>
            {
                parameter.BinaryParam.SoftRelateParam.Steps = value;
            }, () => { return parameter.BinaryParam.SoftRelateParam.Steps; })
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = 255
            };
            Items.Add(_softRelativeStepsVM);


            // Clear operation choice. This box, the minimum area box, and the polarity and mode
            // choices are never hidden by UpdateThresholdVMVisibility.
            _clearModeVM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.Blob.ClearOperation", typeof(DalreNo_Enum_BlobTool_ClearOperation),
                (v) =>
                {
                    parameter.ClearParameter.ClearType = (DalreNo_Enum_BlobTool_ClearOperation)v;
                },
                () =>
                {
                    return parameter.ClearParameter.ClearType;
                });
            Items.Add(_clearModeVM);

            // Minimum area is shown with two decimals; its range runs from 0 up to
            // double.MaxValue.
            _minAreaThresholdVM = new DoubleTextBoxHeaderViewModel("Atom.Algorithm2D.Blob.MinAreaThreshold", (value) =>
            {
                parameter.ClearParameter.MinAreaThreshold = value;
            }, () => { return parameter.ClearParameter.MinAreaThreshold; })
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 2,
                MinValue = 0,
                MaxValue = double.MaxValue
            };
            Items.Add(_minAreaThresholdVM);

            // One MorphTypeViewModel per entry of parameter.Morphs, in the same order. The morph
            // commands rely on index i in MorphVMs matching index i in Parameter.Morphs.
            MorphVMs = new ObservableCollection<MorphTypeViewModel>(parameter.Morphs.Select(x => new MorphTypeViewModel(x)));
            // Every filter type the parameter does not already use, in the order Enum.GetValues
            // returns them, which is ascending by underlying value.
            // OnRemoveResultFilterCommandExecuted reinserts types so this ascending order holds.
            // Example: types A, B and C, with B already in ResultFilters, give [A, C].
            UnusedResultFilterVMs = new ObservableCollection<ResultFilterTypeViewModel>
                (
                from x in Enum.GetValues(typeof(BlobResultFilterType)).Cast<BlobResultFilterType>()
                where !Parameter.ResultFilters.Any(y => y.FilterType == x)
                select new ResultFilterTypeViewModel(x)
                );
            // One view model per existing filter, built by the BlobResultFilterViewModel.Create
            // factory; any type listed here is left out of the unused list above.
            ResultFilterVMs = new ObservableCollection<BlobResultFilterViewModel>
                (
                from x in parameter.ResultFilters
                select BlobResultFilterViewModel.Create(x)
                );
            // Sets the initial visibility from the stored mode; a mode that matches none of the
            // switch cases leaves visibility untouched.
            UpdateThresholdVMVisibility(parameter.BinaryParam.BinaryType);
        }
        public ICommand AddMorphCommand { get; }
        public ICommand RemoveMorphCommand { get; }
        public ICommand MoveUpMorphCommand { get; }
        public ICommand MoveDownMorphCommand { get; }
        public ICommand AddResultFilterCommand { get; }
        public ICommand RemoveResultFilterCommand { get; }

        public override string DataTemplateKey => "AtomAlgo.Blob.ParameterPage.DataTemplate";

        public BlobParameter Parameter { get; private set; }
        public ObservableCollection<MorphTypeViewModel> MorphVMs { get; private set; }
        public ObservableCollection<BlobResultFilterViewModel> ResultFilterVMs { get; private set; }
        public ObservableCollection<ResultFilterTypeViewModel> UnusedResultFilterVMs { get; private set; }

        /// <summary>
        /// -1 means nothing is selected; the morph commands read this index and write the new
        /// selection back.
        /// </summary>
        private int _selectedMorphIndex = -1;
        public int SelectedMorphIndex
        {
            get { return _selectedMorphIndex; }
            set
            {
                // Equal values return early, so no change notification is raised when the
                // selection does not move.
                if (_selectedMorphIndex == value)
                    return;
                _selectedMorphIndex = value;
                RaisePropertyChanged(nameof(SelectedMorphIndex));
            }
        }

        /// <summary>
        /// Rebuilt on every read: each morphology operator value maps to the translated text of its
        /// TranslaterDescriptionAttribute. Every enum member must carry that attribute, because
        /// GetCustomAttribute returns null for a missing one and the lookup then throws.
        /// </summary>
        public Dictionary<DalreNo_Enum_BlobTool_MorphologyOperatorType, string> MorphTypeDic => Enum.GetValues(typeof(DalreNo_Enum_BlobTool_MorphologyOperatorType))
            .Cast<DalreNo_Enum_BlobTool_MorphologyOperatorType>().ToDictionary(x => x, x => x.GetType().GetField(x.ToString()).GetCustomAttribute<TranslaterDescriptionAttribute>().TranslaterDescription.Translate());

        /// <summary>
        /// Same mapping for BlobType values, with the same attribute requirement.
        /// </summary>
        public Dictionary<BlobType, string> BlobTypeDic => Enum.GetValues(typeof(BlobType))
            .Cast<BlobType>().ToDictionary(x => x, x => x.GetType().GetField(x.ToString()).GetCustomAttribute<TranslaterDescriptionAttribute>().TranslaterDescription.Translate());



        /// <summary>
        /// The public wrapper properties expose the objects the constructor added to Items.
        /// Assigning a new one through a setter raises a change notification but does not replace
        /// the entry in Items, and the visibility switch and partner adjustments keep using the
        /// backing fields.
        /// </summary>
        private EnumSettableChoiceHeaderViewModel _polarityVM;
        public EnumSettableChoiceHeaderViewModel PolarityVM
        {
            get => _polarityVM;
            set
            {
                _polarityVM = value;
                RaisePropertyChanged(nameof(PolarityVM));
            }
        }

        private EnumSettableChoiceHeaderViewModel _thresholdModeVM;
        public EnumSettableChoiceHeaderViewModel ThresholdModeVM
        {
            get => _thresholdModeVM;
            set
            {
                _thresholdModeVM = value;
                RaisePropertyChanged(nameof(ThresholdModeVM));
            }
        }

        private IntTextBoxHeaderViewModel _hardFixedThresholdVM;
        public IntTextBoxHeaderViewModel HardFixedThresholdVM
        {
            get => _hardFixedThresholdVM;
            set
            {
                _hardFixedThresholdVM = value;
                RaisePropertyChanged(nameof(HardFixedThresholdVM));
            }
        }

        private IntTextBoxHeaderViewModel _hardRelativeLowTailPercentVM;
        public IntTextBoxHeaderViewModel HardRelativeLowTailPercentVM
        {
            get => _hardRelativeLowTailPercentVM;
            set
            {
                _hardRelativeLowTailPercentVM = value;
                RaisePropertyChanged(nameof(HardRelativeLowTailPercentVM));
            }
        }

        private IntTextBoxHeaderViewModel _hardRelativeHighTailPercentVM;
        public IntTextBoxHeaderViewModel HardRelativeHighTailPercentVM
        {
            get => _hardRelativeHighTailPercentVM;
            set
            {
                _hardRelativeHighTailPercentVM = value;
                RaisePropertyChanged(nameof(HardRelativeHighTailPercentVM));
            }
        }

        private IntTextBoxHeaderViewModel _hardRelativeThresholdPercentVM;
        public IntTextBoxHeaderViewModel HardRelativeThresholdPercentVM
        {
            get => _hardRelativeThresholdPercentVM;
            set
            {
                _hardRelativeThresholdPercentVM = value;
                RaisePropertyChanged(nameof(HardRelativeThresholdPercentVM));
            }
        }

        private IntTextBoxHeaderViewModel _hardDynamicLowTailPercentVM;
        public IntTextBoxHeaderViewModel HardDynamicLowTailPercentVM
        {
            get => _hardDynamicLowTailPercentVM;
            set
            {
                _hardDynamicLowTailPercentVM = value;
                RaisePropertyChanged(nameof(HardDynamicLowTailPercentVM));
            }
        }

        private IntTextBoxHeaderViewModel _hardDynamicHighTailPercentVM;
        public IntTextBoxHeaderViewModel HardDynamicHighTailPercentVM
        {
            get => _hardDynamicHighTailPercentVM;
            set
            {
                _hardDynamicHighTailPercentVM = value;
                RaisePropertyChanged(nameof(HardDynamicHighTailPercentVM));
            }
        }

        private IntTextBoxHeaderViewModel _softFixedLowThresholdVM;
        public IntTextBoxHeaderViewModel SoftFixedLowThresholdVM
        {
            get => _softFixedLowThresholdVM;
            set
            {
                _softFixedLowThresholdVM = value;
                RaisePropertyChanged(nameof(SoftFixedLowThresholdVM));
            }
        }

        private IntTextBoxHeaderViewModel _softFixedHighThresholdVM;
        public IntTextBoxHeaderViewModel SoftFixedHighThresholdVM
        {
            get => _softFixedHighThresholdVM;
            set
            {
                _softFixedHighThresholdVM = value;
                RaisePropertyChanged(nameof(SoftFixedHighThresholdVM));
            }
        }

        private IntTextBoxHeaderViewModel _softFixedStepsVM;
        public IntTextBoxHeaderViewModel SoftFixedStepsVM
        {
            get => _softFixedStepsVM;
            set
            {
                _softFixedStepsVM = value;
                RaisePropertyChanged(nameof(SoftFixedStepsVM));
            }
        }

        private IntTextBoxHeaderViewModel _softRelativeLowTailPercentVM;
        public IntTextBoxHeaderViewModel SoftRelativeLowTailPercentVM
        {
            get => _softRelativeLowTailPercentVM;
            set
            {
                _softRelativeLowTailPercentVM = value;
                RaisePropertyChanged(nameof(SoftRelativeLowTailPercentVM));
            }
        }

        private IntTextBoxHeaderViewModel _softRelativeHighTailPercentVM;
        public IntTextBoxHeaderViewModel SoftRelativeHighTailPercentVM
        {
            get => _softRelativeHighTailPercentVM;
            set
            {
                _softRelativeHighTailPercentVM = value;
                RaisePropertyChanged(nameof(SoftRelativeHighTailPercentVM));
            }
        }

        private IntTextBoxHeaderViewModel _softRelativeLowThresholdPercentVM;
        public IntTextBoxHeaderViewModel SoftRelativeLowThresholdPercentVM
        {
            get => _softRelativeLowThresholdPercentVM;
            set
            {
                _softRelativeLowThresholdPercentVM = value;
                RaisePropertyChanged(nameof(SoftRelativeLowThresholdPercentVM));
            }
        }

        private IntTextBoxHeaderViewModel _softRelativeHighThresholdPercentVM;
        public IntTextBoxHeaderViewModel SoftRelativeHighThresholdPercentVM
        {
            get => _softRelativeHighThresholdPercentVM;
            set
            {
                _softRelativeHighThresholdPercentVM = value;
                RaisePropertyChanged(nameof(SoftRelativeHighThresholdPercentVM));
            }
        }

        private IntTextBoxHeaderViewModel _softRelativeStepsVM;
        public IntTextBoxHeaderViewModel SoftRelativeStepsVM
        {
            get => _softRelativeStepsVM;
            set
            {
                _softRelativeStepsVM = value;
                RaisePropertyChanged(nameof(SoftRelativeStepsVM));
            }
        }

        private EnumSettableChoiceHeaderViewModel _clearModeVM;
        public EnumSettableChoiceHeaderViewModel ClearModeVM
        {
            get => _clearModeVM;
            set
            {
                _clearModeVM = value;
                RaisePropertyChanged(nameof(ClearModeVM));
            }
        }

        private DoubleTextBoxHeaderViewModel _minAreaThresholdVM;
        public DoubleTextBoxHeaderViewModel MinAreaThresholdVM
        {
            get => _minAreaThresholdVM;
            set
            {
                _minAreaThresholdVM = value;
                RaisePropertyChanged(nameof(MinAreaThresholdVM));
            }
        }

        /// <summary>
        /// Writes a new operator type into Parameter.Morphs at index and leaves MorphVMs untouched.
        /// The index must be valid for Morphs, which matches MorphVMs through the shared-index
        /// invariant.
        /// </summary>
        public void UpdateMorphType(int index, DalreNo_Enum_BlobTool_MorphologyOperatorType type)
        {
            Parameter.Morphs[index] = type;
        }

        /// <summary>
        /// Appends an entry with the enum's default value, numeric zero, to both lists so indices
        /// stay aligned, then selects it. With three entries, the new one lands at index 3 and
        /// becomes the selection.
        /// </summary>
        private void OnAddMorphCommandExecuted(object obj)
        {
            var viewModel = new MorphTypeViewModel(default(DalreNo_Enum_BlobTool_MorphologyOperatorType));
            MorphVMs.Add(viewModel);
            Parameter.Morphs.Add(viewModel.Value);
            SelectedMorphIndex = MorphVMs.Count - 1;
        }

        /// <summary>
        /// Removes the selected entry from both lists at the same index. The selection stays at
        /// that index when another entry has slid into it and otherwise steps back one. Removing
        /// index 2 of three leaves two entries and selects 1; removing the only entry selects -1.
        /// The removed view model is cleaned after it is out of the collection.
        /// </summary>
        private void OnRemoveMorphCommandExecuted(object obj)
        {
            var index = SelectedMorphIndex;
            if (index >= 0)
            {
                var viewModel = MorphVMs[index];
                MorphVMs.RemoveAt(index);
                Parameter.Morphs.RemoveAt(index);
                if (index < MorphVMs.Count)
                {
                    SelectedMorphIndex = index;
                }
                else
                {
                    SelectedMorphIndex = index - 1;
                }
                viewModel.Clean();
            }
        }

        /// <summary>
        /// Index 0 cannot move up and -1 means no selection, so both are skipped.
        /// ObservableCollection.Move reorders the view models, while the parameter list is
        /// reordered by remove and insert, with the same result. For example, selected index 2
        /// swaps with 1 in both lists and the selection follows to 1.
        /// </summary>
        private void OnMoveUpMorphCommandExecuted(object obj)
        {
            var index = SelectedMorphIndex;
            if (index > 0)
            {
                MorphVMs.Move(index, index - 1);
                var type = Parameter.Morphs[index];
                Parameter.Morphs.RemoveAt(index);
                Parameter.Morphs.Insert(index - 1, type);
                SelectedMorphIndex = index - 1;
            }
        }

        /// <summary>
        /// The upper check stops the last entry from moving down. With four entries, only indices 0
        /// to 2 move; index 1 moves to 2 and the selection follows.
        /// </summary>
        private void OnMoveDownMorphCommandExecuted(object obj)
        {
            var index = SelectedMorphIndex;
            if (index >= 0 && index < MorphVMs.Count - 1)
            {
                MorphVMs.Move(index, index + 1);
                var type = Parameter.Morphs[index];
                Parameter.Morphs.RemoveAt(index);
                Parameter.Morphs.Insert(index + 1, type);
                SelectedMorphIndex = index + 1;
            }
        }

        /// <summary>
        /// The command parameter must be the chosen ResultFilterTypeViewModel; anything else,
        /// including null, does nothing. A new filter model and its view model are added to the
        /// parameter and the visible list. The type then leaves the unused list, so the same type
        /// cannot be added from it twice, and its view model is cleaned because it is no longer in
        /// any collection.
        /// </summary>
        private void OnAddResultFilterCommandExecuted(object obj)
        {
            var filterType = obj as ResultFilterTypeViewModel;
            if (filterType != null)
            {
                var filter = BlobResultFilter.CreateFilter(filterType.Value);
                var filterVM = BlobResultFilterViewModel.Create(filter);
                ResultFilterVMs.Add(filterVM);
                Parameter.ResultFilters.Add(filter);
                UnusedResultFilterVMs.Remove(filterType);
                filterType.Clean();
            }
        }

        /// <summary>
        /// Reverses an add: the view model leaves the visible list, and the first parameter filter
        /// with the same FilterType is removed.
        /// </summary>
        private void OnRemoveResultFilterCommandExecuted(object obj)
        {
            var filterVM = obj as BlobResultFilterViewModel;
            if (filterVM != null)
            {
                if (filterVM != null)
                {
                    ResultFilterVMs.Remove(filterVM);
                    var orgFilter = Parameter.ResultFilters.FirstOrDefault(x => x.FilterType == filterVM.FilterType);
                    if (orgFilter != null)
                    {
                        Parameter.ResultFilters.Remove(orgFilter);
                    }
                    // Finds the first unused type with a larger value so the type can be inserted
                    // before it, keeping the unused list ascending; if none is larger, i ends at
                    // Count and the type is appended. Example: unused [0, 2] and removed type 1
                    // stops at i = 1, giving [0, 1, 2].
                    int i = 0;
                    for (i = 0; i < UnusedResultFilterVMs.Count; ++i)
                    {
                        if (UnusedResultFilterVMs[i].Value > filterVM.FilterType)
                        {
                            break;
                        }
                    }
                    // A new type view model is created here, since none is kept for filters that
                    // are in use.
                    UnusedResultFilterVMs.Insert(i, new ResultFilterTypeViewModel(filterVM.FilterType));
                    filterVM.Clean();
                }
            }
        }

        /// <summary>
        /// Each case makes visible only the boxes bound to that mode's parameter group and hides
        /// the rest: one for HardFixed, three for HardRelative, two for HardDynamic, three for
        /// SoftFixed and five for SoftRelative. With no default branch, any other value leaves
        /// visibility as it was. A new threshold box has to be set in every case.
        /// </summary>
        public void UpdateThresholdVMVisibility(DalreNo_Enum_BlobTool_ImageBinaryMethod binaryType)
        {
            switch (binaryType)
            {
                case DalreNo_Enum_BlobTool_ImageBinaryMethod.HardFixed:
                    {
                        _hardFixedThresholdVM.IsVisible = true;
                        _hardRelativeLowTailPercentVM.IsVisible = false;
                        _hardRelativeHighTailPercentVM.IsVisible = false;
                        _hardRelativeThresholdPercentVM.IsVisible = false;
                        _hardDynamicLowTailPercentVM.IsVisible = false;
                        _hardDynamicHighTailPercentVM.IsVisible = false;
                        _softFixedLowThresholdVM.IsVisible = false;
                        _softFixedHighThresholdVM.IsVisible = false;
                        _softFixedStepsVM.IsVisible = false;
                        _softRelativeLowTailPercentVM.IsVisible = false;
                        _softRelativeHighTailPercentVM.IsVisible = false;
                        _softRelativeLowThresholdPercentVM.IsVisible = false;
                        _softRelativeHighThresholdPercentVM.IsVisible = false;
                        _softRelativeStepsVM.IsVisible = false;
                        break;
                    }
                case DalreNo_Enum_BlobTool_ImageBinaryMethod.HardRelative:
                    {
                        _hardFixedThresholdVM.IsVisible = false;
                        _hardRelativeLowTailPercentVM.IsVisible = true;
                        _hardRelativeHighTailPercentVM.IsVisible = true;
                        _hardRelativeThresholdPercentVM.IsVisible = true;
                        _hardDynamicLowTailPercentVM.IsVisible = false;
                        _hardDynamicHighTailPercentVM.IsVisible = false;
                        _softFixedLowThresholdVM.IsVisible = false;
                        _softFixedHighThresholdVM.IsVisible = false;
                        _softFixedStepsVM.IsVisible = false;
                        _softRelativeLowTailPercentVM.IsVisible = false;
                        _softRelativeHighTailPercentVM.IsVisible = false;
                        _softRelativeLowThresholdPercentVM.IsVisible = false;
                        _softRelativeHighThresholdPercentVM.IsVisible = false;
                        _softRelativeStepsVM.IsVisible = false;
                        break;
                    }
                case DalreNo_Enum_BlobTool_ImageBinaryMethod.HardDynamic:
                    {
                        _hardFixedThresholdVM.IsVisible = false;
                        _hardRelativeLowTailPercentVM.IsVisible = false;
                        _hardRelativeHighTailPercentVM.IsVisible = false;
                        _hardRelativeThresholdPercentVM.IsVisible = false;
                        _hardDynamicLowTailPercentVM.IsVisible = true;
                        _hardDynamicHighTailPercentVM.IsVisible = true;
                        _softFixedLowThresholdVM.IsVisible = false;
                        _softFixedHighThresholdVM.IsVisible = false;
                        _softFixedStepsVM.IsVisible = false;
                        _softRelativeLowTailPercentVM.IsVisible = false;
                        _softRelativeHighTailPercentVM.IsVisible = false;
                        _softRelativeLowThresholdPercentVM.IsVisible = false;
                        _softRelativeHighThresholdPercentVM.IsVisible = false;
                        _softRelativeStepsVM.IsVisible = false;
                        break;
                    }
                case DalreNo_Enum_BlobTool_ImageBinaryMethod.SoftFixed:
                    {
                        _hardFixedThresholdVM.IsVisible = false;
                        _hardRelativeLowTailPercentVM.IsVisible = false;
                        _hardRelativeHighTailPercentVM.IsVisible = false;
                        _hardRelativeThresholdPercentVM.IsVisible = false;
                        _hardDynamicLowTailPercentVM.IsVisible = false;
                        _hardDynamicHighTailPercentVM.IsVisible = false;
                        _softFixedLowThresholdVM.IsVisible = true;
                        _softFixedHighThresholdVM.IsVisible = true;
                        _softFixedStepsVM.IsVisible = true;
                        _softRelativeLowTailPercentVM.IsVisible = false;
                        _softRelativeHighTailPercentVM.IsVisible = false;
                        _softRelativeLowThresholdPercentVM.IsVisible = false;
                        _softRelativeHighThresholdPercentVM.IsVisible = false;
                        _softRelativeStepsVM.IsVisible = false;
                        break;
                    }
                case DalreNo_Enum_BlobTool_ImageBinaryMethod.SoftRelative:
                    {
                        _hardFixedThresholdVM.IsVisible = false;
                        _hardRelativeLowTailPercentVM.IsVisible = false;
                        _hardRelativeHighTailPercentVM.IsVisible = false;
                        _hardRelativeThresholdPercentVM.IsVisible = false;
                        _hardDynamicLowTailPercentVM.IsVisible = false;
                        _hardDynamicHighTailPercentVM.IsVisible = false;
                        _softFixedLowThresholdVM.IsVisible = false;
                        _softFixedHighThresholdVM.IsVisible = false;
                        _softFixedStepsVM.IsVisible = false;
                        _softRelativeLowTailPercentVM.IsVisible = true;
                        _softRelativeHighTailPercentVM.IsVisible = true;
                        _softRelativeLowThresholdPercentVM.IsVisible = true;
                        _softRelativeHighThresholdPercentVM.IsVisible = true;
                        _softRelativeStepsVM.IsVisible = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Cleans every header box, skipping null entries, then every morph view model and every
        /// filter view model, and empties the three collections before the base clean runs.
        /// </summary>
        protected override void OnClean()
        {
            foreach (var item in Items)
            {
                item?.Clean();
            }
            Items.Clear();

            foreach (var item in MorphVMs)
            {
                item.Clean();
            }
            MorphVMs.Clear();

            foreach (var item in ResultFilterVMs)
            {
                item.Clean();
            }
            ResultFilterVMs.Clear();
            base.OnClean();
        }


        /// <summary>
        /// Holds one morphology operator type for a row in MorphVMs; change notification fires only
        /// when the value actually differs.
        /// </summary>
        public class MorphTypeViewModel : Infrastructure.ViewModels.ViewModel
        {
            public MorphTypeViewModel(DalreNo_Enum_BlobTool_MorphologyOperatorType value)
            {
                Value = value;
            }

            private DalreNo_Enum_BlobTool_MorphologyOperatorType _value;
            public DalreNo_Enum_BlobTool_MorphologyOperatorType Value
            {
                get => _value;
                set
                {
                    if (_value != value)
                    {
                        _value = value;
                        RaisePropertyChanged(nameof(Value));
                    }
                }
            }
        }

        /// <summary>
        /// Wraps one unused filter type, with a translated Description taken from the enum member's
        /// TranslaterDescriptionAttribute, which every member must carry.
        /// </summary>
        public class ResultFilterTypeViewModel : Infrastructure.ViewModels.ViewModel
        {
            public ResultFilterTypeViewModel(BlobResultFilterType filterType)
            {
                Value = filterType;

                // Reading _value right after assigning Value is correct even for the enum's
                // default member: the setter then skips the write, but _value already holds that
                // default.
                this.Description = _value.GetType().GetField(_value.ToString()).GetCustomAttribute<Core.Utilities.TranslaterDescriptionAttribute>().
                    TranslaterDescription.Translate();
            }

            private BlobResultFilterType _value;
            public BlobResultFilterType Value
            {
                get => _value;
                set
                {
                    if (_value != value)
                    {
                        _value = value;
                        RaisePropertyChanged(nameof(Value));
                    }
                }
            }
        }
    }
}
