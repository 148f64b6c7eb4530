/*
 * Edits one label graphic of an atom and keeps three things in step: the LabelItem model, its
 * interactive graphic, and the LabelVM preview owned by the position reference view model. Each
 * property setter writes to LabelItem and calls UpdateInteractiveLabelGraphic. Display values such
 * as color, font and space name are also copied into LabelVM, and most setters raise Changed. The
 * constructor builds sub view models for position, bool-result reference and content list and
 * subscribes to them and to LabelItem. OnClean removes those subscriptions and cleans the sub view
 * models.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Services.Zalnovio;
using System;
using System.Linq;
using DALMELIO.Algorithm.Models.Record;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Algorithm.ViewModels.Record.LabelGraphic
{
    public class VPLabelItemViewModel : ViewModel
    {
        /// <summary>
        /// Raised, with null event args, when the label item reports that it was selected.
        /// </summary>
        public event EventHandler Selected;
        /// <summary>
        /// Relays content list changes with their event args, and property and location changes
        /// with null args through NotifyChanged.
        /// </summary>
        public event RefChangedEventHandler Changed;

        #region 字段

        /// <summary>
        /// Row number starting at 1; this class only stores and announces it.
        /// </summary>
        private int _index = 1;
        #endregion

        #region 属性

        public IAtom Atom { get; private set; } = null;
        public LabelItemBase LabelItem { get; }
        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            get => _index;
            set
            {
                if (_index == value)
                    return;

                _index = value;
                RaisePropertyChanged(nameof(Index));
            }
        }

        /// <summary>
        /// Label引用
        /// </summary>
        public RefLabelViewModel LabelROIVM { get; }

        /// <summary>
        /// 显示的ROIVM
        /// </summary>
        public VPLabelViewModel LabelVM { get; private set; }

        /// <summary>
        /// Holds the reference string taken away when BindingToBoolResult is switched off, so
        /// switching it back on restores the same binding; it lives only in this instance and stays
        /// empty until the first switch-off.
        /// </summary>
        private string _boolResultBindInfo = string.Empty;
        /// <summary>
        /// 是否绑定到BoolResult
        /// </summary>
        public bool BindingToBoolResult
        {
            get => LabelItem.BindingToBoolResult;
            set
            {
                if (LabelItem.BindingToBoolResult == value)
                    return;

                // The flag is written before the reference is moved, so it changes even if the
                // reference calls below throw; any exception there is swallowed and the
                // notification, graphic refresh and Changed event still follow.
                LabelItem.BindingToBoolResult = value;

                try
                {
                    if (!value)
                    {
                        // Switching off reads the current reference before removing it; switching
                        // on with nothing saved, for example when this instance never switched it
                        // off, leaves the references as they are.
                        _boolResultBindInfo = Atom.Setting.GetReference(LabelItem.BoolResult);
                        Atom.Setting.RemoveReference(LabelItem.BoolResult);
                    }
                    else if (!string.IsNullOrEmpty(_boolResultBindInfo))
                    {
                        Atom.Setting.SetReference(LabelItem.BoolResult, _boolResultBindInfo, "Atom.LabelGraphics.BoolResult");
                    }
                }
                catch
                {
                }

                RaisePropertyChanged(nameof(BindingToBoolResult));

                LabelItem.UpdateInteractiveLabelGraphic();

                NotifyChanged(RefChangeMode.PropertyChanged);
            }
        }

        public AtomRefItemControlViewModel BoolResultVM { get; }

        public AtomRefInputItemWithSpecialFormatCollectionControlViewModel ContentVMs { get; }

        /// <summary>
        /// Color, BackColor, FontSize, FontFamily and SpaceName are also copied into LabelVM so the
        /// preview matches; the OK/NG colors and visibility flags are written only to LabelItem and
        /// appear through the interactive graphic.
        /// </summary>
        public string Color
        {
            get => LabelItem.Color;
            set
            {
                if (LabelItem.Color == value)
                    return;

                LabelItem.Color = value;
                RaisePropertyChanged(nameof(Color));

                LabelItem.UpdateInteractiveLabelGraphic();

                LabelVM.Color = value;

                NotifyChanged(RefChangeMode.PropertyChanged);
            }
        }

        public string OKColor
        {
            get => LabelItem.OKColor;
            set
            {
                if (LabelItem.OKColor == value)
                    return;

                LabelItem.OKColor = value;
                RaisePropertyChanged(nameof(OKColor));

                LabelItem.UpdateInteractiveLabelGraphic();

                NotifyChanged(RefChangeMode.PropertyChanged);
            }
        }

        public string NGColor
        {
            get => LabelItem.NGColor;
            set
            {
                if (LabelItem.NGColor == value)
                    return;

                LabelItem.NGColor = value;
                RaisePropertyChanged(nameof(NGColor));

                LabelItem.UpdateInteractiveLabelGraphic();

                NotifyChanged(RefChangeMode.PropertyChanged);
            }
        }

        public string BackColor
        {
            get => LabelItem.BackColor;
            set
            {
                if (LabelItem.BackColor == value)
                    return;

                LabelItem.BackColor = value;
                RaisePropertyChanged(nameof(BackColor));

                LabelItem.UpdateInteractiveLabelGraphic();

                LabelVM.BackColor = value;

                NotifyChanged(RefChangeMode.PropertyChanged);
            }
        }

        public string OKBackColor
        {
            get => LabelItem.OKBackColor;
            set
            {
                if (LabelItem.OKBackColor == value)
                    return;

                LabelItem.OKBackColor = value;
                RaisePropertyChanged(nameof(OKBackColor));

                LabelItem.UpdateInteractiveLabelGraphic();

                NotifyChanged(RefChangeMode.PropertyChanged);
            }
        }

        public string NGBackColor
        {
            get => LabelItem.NGBackColor;
            set
            {
                if (LabelItem.NGBackColor == value)
                    return;

                LabelItem.NGBackColor = value;
                RaisePropertyChanged(nameof(NGBackColor));

                LabelItem.UpdateInteractiveLabelGraphic();

                NotifyChanged(RefChangeMode.PropertyChanged);
            }
        }

        /// <summary>
        /// This setter refreshes the graphic but raises no Changed event.
        /// </summary>
        public string LabelDescription
        {
            get => LabelItem.Description;
            set
            {
                if (LabelItem.Description == value)
                    return;

                LabelItem.Description = value;
                RaisePropertyChanged("Description");

                LabelItem.UpdateInteractiveLabelGraphic();
            }
        }

        public double FontSize
        {
            get => LabelItem.FontSize;
            set
            {
                if (LabelItem.FontSize == value)
                    return;

                LabelItem.FontSize = value;
                RaisePropertyChanged(nameof(FontSize));

                LabelItem.UpdateInteractiveLabelGraphic();
                LabelVM.FontSize = value;

                NotifyChanged(RefChangeMode.PropertyChanged);
            }
        }

        public string FontFamily
        {
            get => LabelItem.FontFamily;
            set
            {
                if (LabelItem.FontFamily == value)
                    return;

                LabelItem.FontFamily = value;
                RaisePropertyChanged(nameof(FontFamily));

                LabelItem.UpdateInteractiveLabelGraphic();
                LabelVM.FontFamily = value;

                NotifyChanged(RefChangeMode.PropertyChanged);
            }
        }

        public string SpaceName
        {
            get => LabelItem.SpaceName;
            set
            {
                if (LabelItem.SpaceName == value)
                    return;

                LabelItem.SpaceName = value;
                RaisePropertyChanged(nameof(SpaceName));

                LabelItem.UpdateInteractiveLabelGraphic();
                LabelVM.SpaceName = value;

                NotifyChanged(RefChangeMode.PropertyChanged);
            }
        }

        public bool OKVisible
        {
            get => LabelItem.OKVisible;
            set
            {
                if (LabelItem.OKVisible == value)
                    return;

                LabelItem.OKVisible = value;
                RaisePropertyChanged(nameof(OKVisible));

                LabelItem.UpdateInteractiveLabelGraphic();

                NotifyChanged(RefChangeMode.PropertyChanged);
            }
        }

        public bool NGVisible
        {
            get => LabelItem.NGVisible;
            set
            {
                if (LabelItem.NGVisible == value)
                    return;

                LabelItem.NGVisible = value;
                RaisePropertyChanged(nameof(NGVisible));

                LabelItem.UpdateInteractiveLabelGraphic();

                NotifyChanged(RefChangeMode.PropertyChanged);
            }
        }
        #endregion

        #region 构造

        /// <summary>
        /// 构造函数
        /// </summary>
        public VPLabelItemViewModel(IAtom atom, VPLabelItem labelItem)
        {
            // Kept because BindingToBoolResult reads and changes references on Atom.Setting.
            Atom = atom;

            //初始化LabelROI的RefROI
            LabelROIVM = new RefLabelViewModel(atom, labelItem.RefLabel);
            LabelROIVM.RefGeometryViewModelChanged += LabelROIVM_RefGeometryViewModelChanged;

            // The preview is the label view model owned by the position reference; it is seeded
            // from labelItem here, and the setters above keep it updated afterwards.
            LabelVM = LabelROIVM.LabelVM;
            LabelVM.Color = labelItem.Color;
            LabelVM.BackColor = labelItem.BackColor;
            LabelVM.FontSize = labelItem.FontSize;
            LabelVM.Text = labelItem.Text;
            LabelVM.FontFamily = labelItem.FontFamily;

            LabelItem = labelItem;
            // Handles first-content and selection changes; the subscription is removed in OnClean.
            LabelItem.Changed += LabelItem_Changed;

            //初始化条件
            BoolResultVM = new AtomRefItemControlViewModel(atom, atom.Setting, labelItem.BoolResult)
            {
                Description = "Atom.LabelGraphics.BoolResult",
                DataSourceFilter = RefItemControlViewModel.GetDataSourceFilterExcept(
                new System.Collections.Generic.List<DataSource>()
                { DataSource.SelectFlowPage })//不支持选择流程页
            };
            // Any change to the bool-result reference only refreshes the interactive graphic and
            // is not relayed through Changed.
            BoolResultVM.RefItemChanged += BoolResultVM_RefItemChanged;

            // labelItem.SpecialFormats is passed by ref, so the collection view model can replace
            // that field on the label item itself, not only edit the list. Entries default to
            // unnamed strings with names not editable, and the accepted types are string, bool and
            // the listed numeric types.
            ContentVMs = new AtomRefInputItemWithSpecialFormatCollectionControlViewModel(atom, labelItem.Contents, ref labelItem.SpecialFormats)
            {
                //初始化默认值
                DefaultType = typeof(string),
                DefaultName = "",
                IsNameEditable = false,
                ShowSelectType = false,
                Title = TranslateHelper.Translate("Atom.LabelGraphics.Content"),
                //初始化兼容类型
                CompatibleTypes = new System.Collections.Generic.List<System.Type>
                {
                    typeof(string),
                    typeof(bool),
                    typeof(int),
                    typeof(double),
                    typeof(short),
                    typeof(long),
                    typeof(uint),
                    typeof(float),
                    typeof(ushort),
                    typeof(ulong),
                },
            };
            ContentVMs.RefInputItemChanged += ContentVMs_RefInputItemChanged;
        }

        private void LabelROIVM_RefGeometryViewModelChanged(RefGeometryViewModel sender, VPGemoetryChangeMode mode)
        {
            //RefLabel更新坐标
            if (mode == VPGemoetryChangeMode.PropertyChanged)
            {
                // The custom X and Y values are cast straight to double, so they must hold boxed
                // doubles; other geometry change modes are ignored.
                LabelVM.X = (double)(sender as RefLabelViewModel).XVM.CustomValue;
                LabelVM.Y = (double)(sender as RefLabelViewModel).YVM.CustomValue;

                NotifyChanged(RefChangeMode.LocationChanged);
            }
        }

        private void LabelItem_Changed(LabelItemBase sender, LabelItemChangedMode mode, RefInputItem content)
        {
            if (mode == LabelItemChangedMode.FirstContentChanged)
            {
                //第一项改变时候 会导致文字区域一直变化 导致位置变化
                LabelROIVM.XVM.RaiseValue();
                LabelROIVM.YVM.RaiseValue();
            }
            else if (mode == LabelItemChangedMode.Selected)
            {
                // Selected carries null event args.
                Selected?.Invoke(this, null);
            }
        }

        private void ContentVMs_RefInputItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.AddItem)
            {
                // For an added entry the graphic is refreshed first, then the change is relayed
                // and the preview text copied from LabelItem.
                LabelItem.UpdateInteractiveLabelGraphic();
                Changed?.Invoke(this, RefChangeMode.AddItem, e);

                LabelVM.Text = LabelItem.Text;
            }
            else if (mode == RefChangeMode.RemoveItem)
            {
                //修改命名
                for (int i = 0; i < ContentVMs.InputViewModels.Count; i++)
                {
                    // Remaining entries are renamed from 1 in list order; for example, removing
                    // the second of three entries leaves the names "1" and "2".
                    ContentVMs.InputViewModels[i].Name = (i + 1).ToString();
                }
                LabelItem.UpdateInteractiveLabelGraphic();

                // The removed entry arrives as e.OldValue, and its special format is looked up by
                // the id of its inner Item, so a removed content does not leave its format behind.
                var fs = LabelItem.SpecialFormats.FirstOrDefault(x => x.RefItemID == (e.OldValue as RefInputItem).Item.Id);
                LabelItem.SpecialFormats.Remove(fs);

                Changed?.Invoke(this, RefChangeMode.RemoveItem, e);
                LabelVM.Text = LabelItem.Text;
            }
            else if (mode == RefChangeMode.PropertyChanged)
            {
                // Here the preview text is copied first, the change is relayed, and the graphic is
                // refreshed last.
                LabelVM.Text = LabelItem.Text;

                Changed?.Invoke(this, RefChangeMode.PropertyChanged, e);
                LabelItem.UpdateInteractiveLabelGraphic();
            }
        }

        private void XVM_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            LabelItem.UpdateInteractiveLabelGraphic();
        }

        private void YVM_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            LabelItem.UpdateInteractiveLabelGraphic();
        }

        private void BoolResultVM_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            LabelItem.UpdateInteractiveLabelGraphic();
        }

        /// <summary>
        /// Property and location changes carry null event args; only content list changes forward
        /// their own args.
        /// </summary>
        private void NotifyChanged(RefChangeMode mode)
        {
            Changed?.Invoke(this, mode, null);
        }
        #endregion

        #region 方法

        protected override void OnClean()
        {
            // Every subscription made in the constructor is removed before the sub view models are
            // cleaned, so their events no longer reach this instance.
            LabelItem.Changed -= LabelItem_Changed;
            LabelROIVM.RefGeometryViewModelChanged -= LabelROIVM_RefGeometryViewModelChanged;

            BoolResultVM.RefItemChanged -= BoolResultVM_RefItemChanged;
            BoolResultVM.Clean();

            ContentVMs.RefInputItemChanged -= ContentVMs_RefInputItemChanged;
            ContentVMs.Clean();

            LabelROIVM.Clean();
            LabelVM?.Clean();

            base.OnClean();

            // Atom is cleared last, after base cleanup; from then on BindingToBoolResult can no
            // longer reach the atom's references.
            Atom = null;
        }
        #endregion
    }
}
