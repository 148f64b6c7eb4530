/*
 * Builds the editable parameter page for a code decoder setting: one checkbox per code type, three
 * enum pickers and eight integer boxes, each bound directly to the AtomBRADADEXDecoderSetting
 * taken from the parent. Paired min/max boxes limit each other, so a value accepted in one moves
 * the opposite bound of its partner. Ticking a code type changes the setting's CodeType bit mask
 * through CodeTypeVM, which then raises IsChecked. The page responds by recomputing the version
 * ceilings, resetting the minimum versions to 1, and showing or hiding the QR and DataMatrix
 * version boxes. OnClean detaches every handler and drops the child models.
 */
namespace DALMELIO.Algorithm.ViewModels.BRADADEX
{
    using System;
    using DALMELIO.Algorithm.Models.BRADADEX;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Presentation.ViewModels.AtomSetting;
    using DALMELIO.Presentation.ViewModels.Property;
    using System.Collections.ObjectModel;
    using DALMELIO.Models.Base.ViewModels;
    using System.ComponentModel;

    /// <summary>
    /// 算法二维码参数页面
    /// </summary>
    public class AtomBRADADEXDecoderParamPageViewModel : AtomAlgoSettingPageViewModel
    {
        /// <summary>
        /// Cached at construction from Parent.Setting; the integer-box delegates and
        /// RefreshCodeTypeStatus read and write through it, and OnClean sets it to null, so those
        /// must not run after cleanup.
        /// </summary>
        private AtomBRADADEXDecoderSetting _setting;

        public override string DataTemplateKey
        {
            get { return "AtomAlgo.BRADADEXDecoder.ParamPage.DataTemplate"; }
        }


        /// <summary>
        /// 初始化 <see cref="AtomBRADADEXDecoderParamPageViewModel"/> 类的新实例。
        /// </summary>
        /// <param name="parent">算法设置窗口虚拟机。</param>
        public AtomBRADADEXDecoderParamPageViewModel(AtomAlgoSettingViewModelBase parent)
        {
            Parent = parent;
            this.Description = "Atom.Algorithm2D.AlgorithmParameter";
            // The as cast yields null when the parent holds a different setting type, and the loop
            // below dereferences it at once, so this page needs a parent whose Setting is an
            // AtomBRADADEXDecoderSetting.
            this._setting = this.Parent.Setting as AtomBRADADEXDecoderSetting;

            // One checkbox is built per BRADADEXCodeType value, checked when all of that value's bits
            // are set in the setting's CodeType mask.
            this.CodeTypes = new ObservableCollection<CodeTypeVM>();
            foreach (BRADADEXCodeType item in Enum.GetValues(typeof(BRADADEXCodeType)))
            {
                int currentValue = (int)item;
                // Initializer members run in written order, so Type is set before IsChecked, whose
                // setter uses it. The initial assignment leaves the mask unchanged: true ORs in
                // bits that are already present, and false equals the field's default, so the
                // setter does nothing.
                CodeTypeVM vm = new CodeTypeVM(this._setting)
                { 
                    Type = item,
                    IsChecked = (this._setting.CodeType & currentValue) == currentValue,
                    Description = EnumDescriptionHelper.GetTranslaterDescription(item)
                };
                // Subscribed only after the initial IsChecked is set, so building the list
                // triggers no RefreshCodeTypeStatus; only later ticks do.
                vm.PropertyChanged += Vm_PropertyChanged;
                this.CodeTypes.Add(vm);
            }

            // Each enum picker starts on the setting's current value and writes the user's choice
            // back through its SelectItemChanged handler rather than through a setter delegate.
            this.DecoderCapacityVM = new EnumChoiceHeaderViewModel("Atom.BRADADEXDecoder.Capacity", typeof(BRADADEXDecoderCapacity), _setting.Capacity);
            this.DecoderCapacityVM.SelectItemChanged += DecoderCapacityVM_SelectItemChanged;

            this.CodePolarityVM = new EnumChoiceHeaderViewModel("Atom.BRADADEXDecoder.Polarity", typeof(BRADADEXCodePolarity), _setting.Polarity);
            this.CodePolarityVM.SelectItemChanged += CodePolarityVM_SelectItemChanged;

            this.CodeModeVM = new EnumChoiceHeaderViewModel("Atom.BRADADEXDecoder.Mode", typeof(BRADADEXCodeMode), _setting.Mode);
            this.CodeModeVM.SelectItemChanged += CodeModeVM_SelectItemChanged;

            // The Num and Timeout boxes write any value they receive straight into the setting,
            // with no range check in these delegates.
            this.CodeNumVM = new IntTextBoxHeaderViewModel("Atom.BRADADEXDecoder.Num",
               v => this._setting.Num = v,
                () => this._setting.Num);

            // A width outside this box's current bounds is dropped silently and the setting keeps
            // its old value. A stored value becomes the lower bound of the max box. The null check
            // covers the max box not existing yet or having been cleared.
            this.CodeMinWidthVM = new IntTextBoxHeaderViewModel("Atom.BRADADEXDecoder.CodeMinWidth",
            v => 
            {
                if (v > this.CodeMinWidthVM.MaxValue || v < this.CodeMinWidthVM.MinValue) return;
                this._setting.CodeMinWidth = v;
                    if (this.CodeMaxWidthVM != null)
                    {
                        this.CodeMaxWidthVM.MinValue = v;
                    }
                },
            () => this._setting.CodeMinWidth);

            // Mirror of the min-width box: an accepted maximum becomes the min box's upper bound.
            // For example, with min 50 and max 300, typing 40 here is rejected, and storing 200
            // narrows the min box to 10..200.
            this.CodeMaxWidthVM = new IntTextBoxHeaderViewModel("Atom.BRADADEXDecoder.CodeMaxWidth",
                v =>
                {
                    if (v < this.CodeMaxWidthVM.MinValue || v > this.CodeMaxWidthVM.MaxValue) return;
                    this._setting.CodeMaxWidth = v;
                    if (this.CodeMinWidthVM != null)
                    {
                        this.CodeMinWidthVM.MaxValue = v;
                    }
                },
                () => this._setting.CodeMaxWidth);

            this.TimeoutVM = new IntTextBoxHeaderViewModel("Atom.BRADADEXDecoder.Timeout",
               v => this._setting.Timeout = v,
                () => this._setting.Timeout);

            // The QR version boxes follow the same pairing. Both start with a floor of 1, and the
            // max box's ceiling is set further down from whichever QR family is ticked.
            this.QRVersionMaxVM = new IntTextBoxHeaderViewModel("Atom.BRADADEXDecoder.QRVersionMax",
                v => 
                {
                    if (v < this.QRVersionMaxVM.MinValue || v > this.QRVersionMaxVM.MaxValue) return;
                    this._setting.QRVersionMax = v;
                    if (this.QRVersionMinVM != null)
                    {
                        this.QRVersionMinVM.MaxValue = v;
                    }
                },
                () => this._setting.QRVersionMax)
            {
                MinValue = 1
            };

            this.QRVersionMinVM = new IntTextBoxHeaderViewModel("Atom.BRADADEXDecoder.QRVersionMin",
                v =>
                {
                    if (v > this.QRVersionMinVM.MaxValue || v < this.QRVersionMinVM.MinValue) return;
                    this._setting.QRVersionMin = v;
                    if (this.QRVersionMaxVM != null)
                    {
                        this.QRVersionMaxVM.MinValue = v;
                    }
                },
                () => this._setting.QRVersionMin)
            {
                MinValue = 1
            };

            // The DataMatrix version boxes use the same pattern, with their ceiling set further
            // down from the ticked DataMatrix family.
            this.DMVersionMaxVM = new IntTextBoxHeaderViewModel("Atom.BRADADEXDecoder.DMVersionMax",
                v =>
                {
                    if (v < this.DMVersionMaxVM.MinValue || v > this.DMVersionMaxVM.MaxValue) return;
                    this._setting.DMVersionMax = v;
                    if (this.DMVersionMinVM != null)
                    {
                        this.DMVersionMinVM.MaxValue = v;
                    }
                },
                () => this._setting.DMVersionMax)
            {
                MinValue = 1
            };

            this.DMVersionMinVM = new IntTextBoxHeaderViewModel("Atom.BRADADEXDecoder.DMVersionMin",
                v =>
                {
                    if (v > this.DMVersionMinVM.MaxValue || v < this.DMVersionMinVM.MinValue) return;
                    this._setting.DMVersionMin = v;
                    if (this.DMVersionMaxVM != null)
                    {
                        this.DMVersionMaxVM.MinValue = v;
                    }
                },
                () => this._setting.DMVersionMin)
            {
                MinValue = 1
            };



            // Bounds are seeded only once every box exists, using the stored values, so each limit
            // reflects the partner box. For example, CodeMinWidth 50 and CodeMaxWidth 300 give the
            // max box 50..9999 and the min box 10..300.
            this.CodeMaxWidthVM.MinValue = this._setting.CodeMinWidth;
            this.CodeMaxWidthVM.MaxValue = 9999;

            this.CodeMinWidthVM.MaxValue = this._setting.CodeMaxWidth;
            this.CodeMinWidthVM.MinValue = 10;

            // Checked in priority order: if both the QR and MICRO_QR bits are set, the QR ceiling
            // of 40 wins. With no QR family ticked, the boxes are hidden and keep whatever ceiling
            // they had.
            if ((this._setting.CodeType & (int)BRADADEXCodeType.QR) == (int)BRADADEXCodeType.QR)
            {
                this.QRVersionMaxVM.MaxValue = 40;
                this.QRVersionMaxVM.IsVisible = this.QRVersionMinVM.IsVisible = true;
            }
            else if ((this._setting.CodeType & (int)BRADADEXCodeType.MICRO_QR) == (int)BRADADEXCodeType.MICRO_QR)
            {
                this.QRVersionMaxVM.MaxValue = 14;
                this.QRVersionMaxVM.IsVisible = this.QRVersionMinVM.IsVisible = true;
            }
            else if ((this._setting.CodeType & (int)BRADADEXCodeType.QR384) == (int)BRADADEXCodeType.QR384)
            {
                this.QRVersionMaxVM.MaxValue = 4;
                this.QRVersionMaxVM.IsVisible = this.QRVersionMinVM.IsVisible = true;
            }
            else
            {
                this.QRVersionMaxVM.IsVisible = this.QRVersionMinVM.IsVisible = false;
            }

            // These stored values override the MinValue = 1 given to the max box at creation, so
            // its floor becomes the current QRVersionMin.
            this.QRVersionMaxVM.MinValue = this._setting.QRVersionMin;
            this.QRVersionMinVM.MaxValue = this._setting.QRVersionMax;


            // Same priority scheme for DataMatrix: DATA_MATRIX caps at 30 before MICRO_DATA_MATRIX
            // at 21, and the boxes are hidden when neither is ticked.
            if ((this._setting.CodeType & (int)BRADADEXCodeType.DATA_MATRIX) == (int)BRADADEXCodeType.DATA_MATRIX)
            {
                this.DMVersionMaxVM.MaxValue = 30;
                this.DMVersionMaxVM.IsVisible = this.DMVersionMinVM.IsVisible = true;
            }
            else if ((this._setting.CodeType & (int)BRADADEXCodeType.MICRO_DATA_MATRIX) == (int)BRADADEXCodeType.MICRO_DATA_MATRIX)
            {
                this.DMVersionMaxVM.MaxValue = 21;
                this.DMVersionMaxVM.IsVisible = this.DMVersionMinVM.IsVisible = true;
            }
            else
            {
                this.DMVersionMaxVM.IsVisible = this.DMVersionMinVM.IsVisible = false;
            }

            this.DMVersionMaxVM.MinValue = this._setting.DMVersionMin;
            this.DMVersionMinVM.MaxValue = this._setting.DMVersionMax;

        }

        #region 属性

        #region 算法相关参数设置

        /// <summary>
        /// Bound to the code-type checkbox list; OnClean empties it after detaching each item.
        /// </summary>
        public ObservableCollection<CodeTypeVM> CodeTypes { get; set; }

        public EnumChoiceHeaderViewModel DecoderCapacityVM { get; set; }

        public EnumChoiceHeaderViewModel CodePolarityVM { get; set; }

        public EnumChoiceHeaderViewModel CodeModeVM { get; set; }

        public IntTextBoxHeaderViewModel CodeNumVM { get; set; }

        public IntTextBoxHeaderViewModel CodeMinWidthVM { get; set; }
        public IntTextBoxHeaderViewModel CodeMaxWidthVM { get; set; }

        public IntTextBoxHeaderViewModel TimeoutVM { get; set; }

        public IntTextBoxHeaderViewModel QRVersionMaxVM { get; set; }
        public IntTextBoxHeaderViewModel QRVersionMinVM { get; set; }

        public IntTextBoxHeaderViewModel DMVersionMaxVM { get; set; }
        public IntTextBoxHeaderViewModel DMVersionMinVM { get; set; }

        #endregion

        #endregion

        /// <summary>
        /// 清理资源。
        /// </summary>
        protected override void OnClean()
        {
            // Each item's handler is removed before Clean, so a late IsChecked change cannot reach
            // RefreshCodeTypeStatus once this page is torn down.
            foreach (var item in this.CodeTypes)
            {
                item.PropertyChanged -= Vm_PropertyChanged;
                item.Clean();
            };
            this.CodeTypes.Clear();
            this.QRVersionMaxVM?.Clean();
            this.QRVersionMinVM?.Clean();
            this.DMVersionMaxVM?.Clean();
            this.DMVersionMinVM?.Clean();
            this.CodeNumVM?.Clean();
            this.TimeoutVM?.Clean();
            this.CodeMinWidthVM?.Clean();
            this.CodeMaxWidthVM?.Clean();
            base.OnClean();
            // Picker handlers are detached before the pickers themselves are cleaned.
            this.DecoderCapacityVM.SelectItemChanged -= DecoderCapacityVM_SelectItemChanged;
            this.CodePolarityVM.SelectItemChanged -= CodePolarityVM_SelectItemChanged;
            this.CodeModeVM.SelectItemChanged -= CodeModeVM_SelectItemChanged;

            this.DecoderCapacityVM.Clean();
            this.CodePolarityVM.Clean();
            this.CodeModeVM.Clean();

            // After these assignments, any integer-box delegate or RefreshCodeTypeStatus would
            // find null fields, which is why the handlers were removed first.
            this.QRVersionMaxVM = null;
            this.QRVersionMinVM = null;
            this.DMVersionMaxVM = null;
            this.DMVersionMinVM = null;
            this.CodeMinWidthVM = null;
            this.CodeMaxWidthVM = null;
            this.CodeNumVM = null;
            this.TimeoutVM = null;
            this._setting = null;

        }

        /// <summary>
        /// Re-reads the setting from the parent on each change; a null SelectedItem is ignored and
        /// leaves Polarity unchanged.
        /// </summary>
        private void CodePolarityVM_SelectItemChanged(object sender, EventArgs e)
        {
            var setting = this.Parent.Setting as AtomBRADADEXDecoderSetting;
            if (this.CodePolarityVM.SelectedItem != null)
            {
                setting.Polarity = (BRADADEXCodePolarity)this.CodePolarityVM.SelectedItem.Value;
            }
        }
        /// <summary>
        /// Same pattern as the polarity handler, writing Mode only when an item is selected.
        /// </summary>
        private void CodeModeVM_SelectItemChanged(object sender, EventArgs e)
        {
            var setting = this.Parent.Setting as AtomBRADADEXDecoderSetting;
            if (this.CodeModeVM.SelectedItem != null)
            {
                setting.Mode = (BRADADEXCodeMode)this.CodeModeVM.SelectedItem.Value;
            }
        }
        /// <summary>
        /// Same pattern again, writing Capacity only when an item is selected.
        /// </summary>
        private void DecoderCapacityVM_SelectItemChanged(object sender, EventArgs e)
        {
            var setting = this.Parent.Setting as AtomBRADADEXDecoderSetting;
            if (this.DecoderCapacityVM.SelectedItem != null)
            {
                setting.Capacity = (BRADADEXDecoderCapacity)this.DecoderCapacityVM.SelectedItem.Value;
            }
        }

        /// <summary>
        /// Only IsChecked changes from code-type items trigger a refresh. By the time this fires,
        /// the item's setter has already updated CodeType, so the refresh sees the new mask.
        /// </summary>
        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked" && sender is CodeTypeVM)
            {
                this.RefreshCodeTypeStatus();
            }
        }


        /// <summary>
        /// 更新编码类型状态
        /// </summary>
        private void RefreshCodeTypeStatus()
        {
            // Unlike the constructor, a refresh also writes the chosen ceiling into the setting,
            // so ticking QR resets QRVersionMax to 40 even if the user had lowered it. For
            // example, a mask with only MICRO_QR gives QRVersionMax 14 and a max box of 1..14.
            if ((this._setting.CodeType & (int)BRADADEXCodeType.QR) == (int)BRADADEXCodeType.QR)
            {
                this._setting.QRVersionMax = 40;
                this.QRVersionMaxVM.MaxValue = 40;
                this.QRVersionMaxVM.IsVisible = this.QRVersionMinVM.IsVisible = true;
            }
            else if ((this._setting.CodeType & (int)BRADADEXCodeType.MICRO_QR) == (int)BRADADEXCodeType.MICRO_QR)
            {
                this._setting.QRVersionMax = 14;
                this.QRVersionMaxVM.MaxValue = 14;
                this.QRVersionMaxVM.IsVisible = this.QRVersionMinVM.IsVisible = true;
            }
            else if ((this._setting.CodeType & (int)BRADADEXCodeType.QR384) == (int)BRADADEXCodeType.QR384)
            {
                this._setting.QRVersionMax = 4;
                this.QRVersionMaxVM.MaxValue = 4;
                this.QRVersionMaxVM.IsVisible = this.QRVersionMinVM.IsVisible = true;
            }
            else
            {
                // With no QR family ticked, the boxes are hidden but QRVersionMax keeps its
                // previous value.
                this.QRVersionMaxVM.IsVisible = this.QRVersionMinVM.IsVisible = false;
            }

            // The minimum version is reset to 1 on every refresh, whether or not a QR type is
            // ticked, and the cross bounds are then rebuilt from the setting.
            this._setting.QRVersionMin = 1;
            this.QRVersionMaxVM.MinValue = this._setting.QRVersionMin;
            this.QRVersionMinVM.MaxValue = this._setting.QRVersionMax;


            if ((this._setting.CodeType & (int)BRADADEXCodeType.DATA_MATRIX) == (int)BRADADEXCodeType.DATA_MATRIX)
            {
                this._setting.DMVersionMax = 30;
                this.DMVersionMaxVM.MaxValue = 30;
                this.DMVersionMaxVM.IsVisible = this.DMVersionMinVM.IsVisible = true;
            }
            else if ((this._setting.CodeType & (int)BRADADEXCodeType.MICRO_DATA_MATRIX) == (int)BRADADEXCodeType.MICRO_DATA_MATRIX)
            {
                this._setting.DMVersionMax = 21;
                this.DMVersionMaxVM.MaxValue = 21;
                this.DMVersionMaxVM.IsVisible = this.DMVersionMinVM.IsVisible = true;
            }
            else
            {
                this.DMVersionMaxVM.IsVisible = this.DMVersionMinVM.IsVisible = false;
            }

            // The DataMatrix minimum is likewise reset to 1 on every refresh.
            this._setting.DMVersionMin = 1;
            this.DMVersionMaxVM.MinValue = this._setting.DMVersionMin;
            this.DMVersionMinVM.MaxValue = this._setting.DMVersionMax;

            // The setting fields above were written directly rather than through the boxes' setter
            // delegates, so each box is told to raise its value afterwards.
            this.QRVersionMaxVM.RaiseValue();
            this.QRVersionMinVM.RaiseValue();
            this.DMVersionMaxVM.RaiseValue();
            this.DMVersionMinVM.RaiseValue();

        }

    }

    /// <summary>
    /// Checkbox item for one code type. It edits the shared setting's CodeType mask itself, so all
    /// items built with the same setting change one mask.
    /// </summary>
    public class CodeTypeVM : ViewModel
    {
        private AtomBRADADEXDecoderSetting _setting;
        private bool _isChecked;

        public CodeTypeVM(AtomBRADADEXDecoderSetting setting)
        {
            this._setting = setting;
        }

        public bool IsChecked
        {
            get => this._isChecked;
            set
            {
                // Equal values return early, so assigning the same state again neither touches the
                // mask nor raises PropertyChanged.
                if (this._isChecked != value)
                {
                    this._isChecked = value;
                    if (value)
                    {
                        // OR sets every bit of this type; for example, mask 0b0101 with type
                        // 0b0010 gives 0b0111.
                        this._setting.CodeType = this._setting.CodeType | (int)this.Type;
                    }
                    else
                    {
                        // XOR flips this type's bits; for example, 0b0111 with type 0b0010 gives
                        // 0b0101.
                        this._setting.CodeType = this._setting.CodeType ^ (int)this.Type;
                    }
                    // Raised after the mask is written, so the page's Vm_PropertyChanged sees the
                    // updated CodeType.
                    this.RaisePropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// 元素枚举类型。
        /// </summary>
        public BRADADEXCodeType Type { get; set; }

    }
}
