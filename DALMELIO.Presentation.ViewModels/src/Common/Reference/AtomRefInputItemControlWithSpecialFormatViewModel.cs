/*
 * Adds a true/false display-format option to atom reference inputs and shows it only when the
 * input refers to a boolean value. SpecialFormatConfigItemViewModel writes the two format strings
 * straight through to the wrapped config item and raises change notifications. The input view
 * model computes visibility once in its constructor, then recomputes it whenever its reference
 * editor reports a change. It detaches that handler in OnClean.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class SpecialFormatConfigItemViewModel:ViewModel
    {
        private SpecialFormatConfigItem _format;

        /// <summary>
        /// Holds the given config item itself rather than a copy, so edits made here land in the
        /// object the caller passed in.
        /// </summary>
        public SpecialFormatConfigItemViewModel(SpecialFormatConfigItem format)
        {
            this._format = format;
        }

        public string TrueFormat {
            get => _format.TrueFormat;
            set
            {
                _format.TrueFormat = value;
                RaisePropertyChanged(nameof(TrueFormat));
            }
        }

        public string FalseFormat {
            get => _format.FalseFormat;
            set
            {
                _format.FalseFormat = value;
                RaisePropertyChanged(nameof(FalseFormat));
            }
        }
    }
    public class AtomRefInputItemControlWithSpecialFormatViewModel : AtomRefInputItemControlViewModel
    {
        private bool specialFormatVisiblity;

        /// <summary>
        /// Recomputed from the atom setting on every read, so it always follows the current
        /// reference.
        /// </summary>
        public Type RefItemType {
            get => this.Atom.Setting.GetReferencedType(this.RefInputItem.Item);
        }
        public SpecialFormatConfigItemViewModel FormatViewModel{get;set;}
        public bool SpecialFormatVisiblity {
            get => this.specialFormatVisiblity;
            set
            {
                this.specialFormatVisiblity = value;
                RaisePropertyChanged(nameof(SpecialFormatVisiblity));
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            // Detaches the handler added in the constructor, so the reference editor stops
            // updating this view model after cleanup.
            this.RefItemControlViewModel.RefItemChanged -= RefItemControlViewModel_RefItemChanged;
        }

        public AtomRefInputItemControlWithSpecialFormatViewModel(IAtom atom, RefInputItem refInputItem, SpecialFormatConfigItem formatItem, RefInputItemCollectionControlViewModel<AtomRefInputItemControlViewModel> parent = null)
            : base(atom, refInputItem, parent)

        {
            this.FormatViewModel = new SpecialFormatConfigItemViewModel(formatItem);
            // Called directly with null arguments to set the initial visibility, which the handler
            // never reads; the subscription on the next line keeps it current afterwards.
            this.RefItemControlViewModel_RefItemChanged(null,RefChangeMode.Value, null);
            this.RefItemControlViewModel.RefItemChanged += this.RefItemControlViewModel_RefItemChanged;
        }

        private void RefItemControlViewModel_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            var refType = this.Atom.Setting.GetReferencedType(this.RefInputItem.Item);
            // The test is exact type equality, so bool shows the format option while bool? or any
            // other type hides it.
            if(refType == typeof(bool))
            {
                this.SpecialFormatVisiblity = true;
            }
            else
            {
                this.SpecialFormatVisiblity = false;
            }
        }

        /// <summary>
        /// On a value change, visibility follows whether the item is in reference mode; any other
        /// change mode falls back to the bool type test. The cast expects e to be a
        /// RefItemEventArgs.
        /// </summary>
        private void RefInputItem_RefItemChanged(object sender, EventArgs e)
        {
            if (((RefItemEventArgs)e).ChangeMode == RefItemChangeMode.Value)
            {
                if (RefInputItem.Item.IsReferenceMode)
                {
                    this.SpecialFormatVisiblity = true;
                }
                else
                {
                    this.SpecialFormatVisiblity = false;
                }
            }
            else
            {
                var refType = this.Atom.Setting.GetReferencedType(this.RefInputItem.Item);
                if (refType == typeof(bool))
                {
                    this.SpecialFormatVisiblity = true;
                }
                else
                {
                    this.SpecialFormatVisiblity = false;
                }
            }
        }
    }
}
