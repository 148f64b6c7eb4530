/*
 * Edits one axis limit. The view model holds a LimitData and offers separate minimum and maximum
 * operator lists, each with None, LT and LE entries whose descriptions are translated when the
 * view model is built. Choosing an operator or toggling IsEnabled writes straight back into the
 * LimitData. The Min and Max reference editors are supplied from outside after construction and
 * are cleaned in OnClean.
 */
using System.Collections.ObjectModel;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation
{
    public class LimitRangeViewModel : ViewModel
    {
        #region 构造函数
        /// <summary>
        /// The two lists hold distinct EnumElementVM instances even for the same operator, so a
        /// minimum selection must come from MinOperators and a maximum selection from MaxOperators.
        /// No selection is made here, and both start as null.
        /// </summary>
        public LimitRangeViewModel(LimitData limit)
        {
            _limit = limit;
            _minOperators = new ObservableCollection<EnumElementVM>();
            _maxOperators = new ObservableCollection<EnumElementVM>();

            _minOperators.Add(new EnumElementVM(LimitOperator.None)
            {
                Description = TranslateHelper.GetTranslation("Atom.GuideCalculation.Limit.Operator.None")
            });
            _minOperators.Add(new EnumElementVM(LimitOperator.LT)
            {
                Description = TranslateHelper.GetTranslation("Atom.GuideCalculation.Limit.Operator.LT")
            });
            _minOperators.Add(new EnumElementVM(LimitOperator.LE)
            {
                Description = TranslateHelper.GetTranslation("Atom.GuideCalculation.Limit.Operator.LE")
            });
            _maxOperators.Add(new EnumElementVM(LimitOperator.None)
            {
                Description = TranslateHelper.GetTranslation("Atom.GuideCalculation.Limit.Operator.None")
            });
            _maxOperators.Add(new EnumElementVM(LimitOperator.LT)
            {
                Description = TranslateHelper.GetTranslation("Atom.GuideCalculation.Limit.Operator.LT")
            });
            _maxOperators.Add(new EnumElementVM(LimitOperator.LE)
            {
                Description = TranslateHelper.GetTranslation("Atom.GuideCalculation.Limit.Operator.LE")
            });
        }
        #endregion

        #region 属性
        /// <summary>
        /// The model this view model writes into; only the constructor sets it, and nothing
        /// replaces it.
        /// </summary>
        private LimitData _limit;

        private RefItemControlViewModel _min;
        /// <summary>
        /// Min and Max are not created here and stay null until a caller assigns them;
        /// LimitViewModel fills them through an object initializer.
        /// </summary>
        public RefItemControlViewModel Min
        {
            get
            {
                return _min;
            }
            set
            {
                if (_min != value)
                {
                    _min = value;
                    RaisePropertyChanged("Min");
                }
            }
        }

        private ObservableCollection<EnumElementVM> _minOperators;
        public ObservableCollection<EnumElementVM> MinOperators
        {
            get
            {
                return _minOperators;
            }
            set
            {
                if (_minOperators != value)
                {
                    _minOperators = value;
                    RaisePropertyChanged("MinOperators");
                }
            }
        }

        private EnumElementVM _selectedMinOperator;
        public EnumElementVM SelectedMinOperator
        {
            get
            {
                return _selectedMinOperator;
            }
            set
            {
                // A null selection updates the view but leaves _limit.MinOperator untouched, so
                // clearing the selection keeps the last stored operator. For example, picking the
                // LE entry stores LimitOperator.LE in _limit.MinOperator.
                if (_selectedMinOperator != value)
                {
                    _selectedMinOperator = value;
                    RaisePropertyChanged("SelectedMinOperator");
                    if (value != null)
                    {
                        _limit.MinOperator = (LimitOperator)value.Value;
                    }

                }
            }
        }

        private RefItemControlViewModel _max;
        public RefItemControlViewModel Max
        {
            get
            {
                return _max;
            }
            set
            {
                if (_max != value)
                {
                    _max = value;
                    RaisePropertyChanged("Max");
                }
            }
        }

        private ObservableCollection<EnumElementVM> _maxOperators;
        public ObservableCollection<EnumElementVM> MaxOperators
        {
            get
            {
                return _maxOperators;
            }
            set
            {
                if (_maxOperators != value)
                {
                    _maxOperators = value;
                    RaisePropertyChanged("MaxOperators");
                }
            }
        }

        private EnumElementVM _selectedMaxOperator;
        public EnumElementVM SelectedMaxOperator
        {
            get
            {
                return _selectedMaxOperator;
            }
            set
            {
                if (_selectedMaxOperator != value)
                {
                    _selectedMaxOperator = value;
                    RaisePropertyChanged("SelectedMaxOperator");
                    // Same rule as the minimum: a null selection keeps the stored MaxOperator.
                    if (value != null)
                    {
                        _limit.MaxOperator = (LimitOperator)value.Value;
                    }
                }
            }
        }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged("IsEnabled");

                    // The model is written only when the value actually changes. Because
                    // _isEnabled starts false, initializing with false writes nothing, and
                    // initializing with true writes true back into _limit.Enable.
                    _limit.Enable = value;

                }
            }
        }
        #endregion

        protected override void OnClean()
        {
            base.OnClean();

            // Min and Max must both have been assigned before cleanup, otherwise these Clean calls
            // throw; the operator lists are not cleaned.
            _min.Clean();
            _max.Clean();
        }
    }
}
