/*
 * Wraps one LabelItem for editing. Each scalar property reads and writes the item directly and,
 * only when the value really changes, raises PropertyChanged and calls UpdateCogInteractiveGraphic
 * so the drawn label follows. X and Y are edited through reference editors limited to manual
 * input, the bool result through one that excludes manual input, and the text through a collection
 * of reference inputs with special formats; change events from all of these also redraw the
 * graphic. The item's own Changed event flows the other way, refreshing the X/Y editors or raising
 * Selected, and OnClean detaches these handlers and cleans each child editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using DALMELIO.CognexExt.Models;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Guide;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting
{
    public class LabelItemViewModel : ViewModel
    {
        public LabelItemViewModel(IAtom atom, LabelItem labelItem)
        {
            // Index starts at 1; its setter below skips notification when the new value equals the
            // current one.
            this._index = 1;
            this.LabelItem = labelItem;
            LabelItem.Changed += LabelItem_Changed;

            // X and Y accept only manually entered values, not references to other sources.
            XVM = new AtomRefItemControlViewModel(atom, atom.Setting, labelItem.X)
            {
                DataSourceFilter = Presentation.ViewModels.Common.Reference.DataSource.Manual,
                Description = "Atom.LabelGraphics.X"
            };
            XVM.RefItemChanged += XVM_RefItemChanged;
            YVM = new AtomRefItemControlViewModel(atom, atom.Setting, labelItem.Y)
            {
                DataSourceFilter = Presentation.ViewModels.Common.Reference.DataSource.Manual,
                Description = "Atom.LabelGraphics.Y"
            };
            YVM.RefItemChanged += YVM_RefItemChanged;

            BoolResultVM = new AtomRefItemControlViewModel(atom, atom.Setting, labelItem.BoolResult) { Description = "Atom.LabelGraphics.BoolResult" };
            // The bool result is the opposite case: every data source except Manual, so it must
            // come from a reference.
            BoolResultVM.DataSourceFilter = RefItemControlViewModel.GetDataSourceFilterExcept(new List<DataSource>() { DataSource.Manual });
            BoolResultVM.RefItemChanged += BoolResultVM_RefItemChanged;

            // SpecialFormats is passed by ref, so the collection editor works on the LabelItem's
            // own field itself. Content may come from atoms, variables, recipes or system
            // variables, but not from manual input.
            ContentVMs = new AtomRefInputItemWithSpecialFormatCollectionControlViewModel(atom, labelItem.Contents, ref labelItem.SpecialFormats, null, Presentation.ViewModels.Common.Reference.DataSource.Atom | Presentation.ViewModels.Common.Reference.DataSource.Variable | Presentation.ViewModels.Common.Reference.DataSource.Recipe | Presentation.ViewModels.Common.Reference.DataSource.SystemVariable)
            {
                DefaultType = typeof(string),
                DefaultName = "",
                IsNameEditable = false,
                ShowSelectType = false,
                Title = "Atom.LabelGraphics.Content".Translate()
            };
            // Content items accept string, bool and eight numeric types: int, double, short, long,
            // uint, float, ushort and ulong.
            ContentVMs.CompatibleTypes = new List<Type>() { typeof(string), typeof(bool), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            ContentVMs.RefInputItemChanged += ContentVMs_RefInputItemChanged;
        }
        private int _index;

        public IAtom Atom { get; }
        public LabelItem LabelItem { get; }

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                if (_index == value)
                {
                    return;
                }
                _index = value;
                RaisePropertyChanged();
            }
        }
        public AtomRefItemControlViewModel XVM { get; }
        public AtomRefItemControlViewModel YVM { get; }
        /// <summary>
        /// This and each property below follow one pattern: return early on an equal value so no
        /// notification or redraw happens, otherwise write to LabelItem, notify and redraw. Strings
        /// compare by value; FontSize compares doubles exactly.
        /// </summary>
        public bool BindingToBoolResult
        {
            get
            {
                return LabelItem.BindingToBoolResult;
            }
            set
            {
                if (LabelItem.BindingToBoolResult == value)
                {
                    return;
                }
                LabelItem.BindingToBoolResult = value;
                RaisePropertyChanged();
                LabelItem.UpdateCogInteractiveGraphic();
            }
        }
        public AtomRefItemControlViewModel BoolResultVM { get; }
        public AtomRefInputItemWithSpecialFormatCollectionControlViewModel ContentVMs { get; }
        public string Color
        {
            get
            {
                return LabelItem.Color;
            }
            set
            {
                if (LabelItem.Color == value)
                {
                    return;
                }
                LabelItem.Color = value;
                RaisePropertyChanged();
                LabelItem.UpdateCogInteractiveGraphic();
            }
        }
        public string OKColor
        {
            get
            {
                return LabelItem.OKColor;
            }
            set
            {
                if (LabelItem.OKColor == value)
                {
                    return;
                }
                LabelItem.OKColor = value;
                RaisePropertyChanged();
                LabelItem.UpdateCogInteractiveGraphic();
            }
        }
        public string NGColor
        {
            get
            {
                return LabelItem.NGColor;
            }
            set
            {
                if (LabelItem.NGColor == value)
                {
                    return;
                }
                LabelItem.NGColor = value;
                RaisePropertyChanged();
                LabelItem.UpdateCogInteractiveGraphic();
            }
        }
        public string BackColor
        {
            get
            {
                return LabelItem.BackColor;
            }
            set
            {
                if (LabelItem.BackColor == value)
                {
                    return;
                }
                LabelItem.BackColor = value;
                RaisePropertyChanged();
                LabelItem.UpdateCogInteractiveGraphic();
            }
        }
        public string OKBackColor
        {
            get
            {
                return LabelItem.OKBackColor;
            }
            set
            {
                if (LabelItem.OKBackColor == value)
                {
                    return;
                }
                LabelItem.OKBackColor = value;
                RaisePropertyChanged();
                LabelItem.UpdateCogInteractiveGraphic();
            }
        }
        public string NGBackColor
        {
            get
            {
                return LabelItem.NGBackColor;
            }
            set
            {
                if (LabelItem.NGBackColor == value)
                {
                    return;
                }
                LabelItem.NGBackColor = value;
                RaisePropertyChanged();
                LabelItem.UpdateCogInteractiveGraphic();
            }
        }
        public string LabelDescription
        {
            get
            {
                return LabelItem.Description;
            }
            set
            {
                if (LabelItem.Description == value)
                {
                    return;
                }
                LabelItem.Description = value;
                RaisePropertyChanged();
                LabelItem.UpdateCogInteractiveGraphic();
            }
        }
        public double FontSize
        {
            get
            {
                return LabelItem.FontSize;
            }
            set
            {
                if (LabelItem.FontSize == value)
                {
                    return;
                }
                LabelItem.FontSize = value;
                RaisePropertyChanged();
                LabelItem.UpdateCogInteractiveGraphic();
            }
        }
        public string FontFamily
        {
            get
            {
                return LabelItem.FontFamily;
            }
            set
            {
                if (LabelItem.FontFamily == value)
                {
                    return;
                }
                LabelItem.FontFamily = value;
                RaisePropertyChanged();
                LabelItem.UpdateCogInteractiveGraphic();
            }
        }
        public bool OKVisible
        {
            get
            {
                return LabelItem.OKVisible;
            }
            set
            {
                if (LabelItem.OKVisible == value)
                {
                    return;
                }
                LabelItem.OKVisible = value;
                RaisePropertyChanged();
                LabelItem.UpdateCogInteractiveGraphic();
            }
        }
        public bool NGVisible
        {
            get
            {
                return LabelItem.NGVisible;
            }
            set
            {
                if (LabelItem.NGVisible == value)
                {
                    return;
                }
                LabelItem.NGVisible = value;
                RaisePropertyChanged();
                LabelItem.UpdateCogInteractiveGraphic();
            }
        }
        /// <summary>
        /// Runs when the model reports a change. XYChanged makes the X and Y editors re-read their
        /// values so the view shows the item's new position; Selected is forwarded as this view
        /// model's Selected event with null args; other modes are ignored.
        /// </summary>
        private void LabelItem_Changed(LabelItem sender, LabelItemChangedMode mode, RefInputItem content)
        {
            switch (mode)
            {
                case LabelItemChangedMode.XYChanged:
                    XVM.RaiseValue();
                    YVM.RaiseValue();
                    break;
                case LabelItemChangedMode.Selected:
                    Selected?.Invoke(this, null);
                    break;
            }
        }
        /// <summary>
        /// Value changes need no work here. Removing an item renumbers the rest, redraws, and drops
        /// the special format tied to the removed item; Added and SourceId changes only redraw.
        /// </summary>
        private void ContentVMs_RefInputItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            switch (mode)
            {
                case RefChangeMode.Value:
                    break;
                case RefChangeMode.Removed:
                    // Names are rewritten as 1..n in list order; e.g. removing the second of three
                    // items leaves names "1" and "2".
                    for (int i = 0; i < ContentVMs.InputViewModels.Count; i++)
                    {
                        ContentVMs.InputViewModels[i].Name = (i + 1).ToString();
                    }
                    LabelItem.UpdateCogInteractiveGraphic();
                    // The match is by the removed item's Id, taken from e.OldValue, against each
                    // format's RefItemID; only the first match is removed.
                    LabelItem.SpecialFormats.Remove(LabelItem.SpecialFormats.FirstOrDefault(x =>
                    {
                        return x.RefItemID == (e.OldValue as RefInputItem).Item.Id;
                    }));
                    break;
                case RefChangeMode.SourceId:
                case RefChangeMode.Added:
                    LabelItem.UpdateCogInteractiveGraphic();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// X, Y and BoolResult changes redraw for every change mode, with no check of what changed.
        /// </summary>
        private void XVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            LabelItem.UpdateCogInteractiveGraphic();
        }
        private void YVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            LabelItem.UpdateCogInteractiveGraphic();
        }
        private void BoolResultVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            LabelItem.UpdateCogInteractiveGraphic();
        }
        /// <summary>
        /// Handlers are detached before each child is cleaned, and the base cleanup runs last.
        /// </summary>
        protected override void OnClean()
        {
            LabelItem.Changed -= LabelItem_Changed;
            XVM.RefItemChanged -= XVM_RefItemChanged;
            XVM.Clean();
            YVM.RefItemChanged -= YVM_RefItemChanged;
            YVM.Clean();
            BoolResultVM.RefItemChanged -= BoolResultVM_RefItemChanged;
            BoolResultVM.Clean();
            ContentVMs.RefInputItemChanged -= ContentVMs_RefInputItemChanged;
            ContentVMs.Clean();
            base.OnClean();
        }

        /// <summary>
        /// Raised with this view model as sender and null event args when the LabelItem reports
        /// that it was selected.
        /// </summary>
        public event EventHandler Selected;
    }

}
