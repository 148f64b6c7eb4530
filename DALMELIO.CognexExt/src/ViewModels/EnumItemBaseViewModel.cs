/*
 * Wraps an EnumItemBase for binding. DisplayName and Enabled read through to the item, and setting
 * Enabled writes back and raises the Enabled change notification. The generic subclass also
 * exposes the typed Value.
 */
using System;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.ViewModels;

namespace DALMELIO.CognexExt.ViewModels
{
    public class EnumItemBaseViewModel : ViewModel
    {
        public EnumItemBaseViewModel(EnumItemBase item)
        {
            Item = item;
        }
        public EnumItemBase Item { get; set; }
        public string DisplayName
        {
            get
            {
                return Item.DisplayName;
            }
        }

        public bool Enabled
        {
            get
            {
                return Item.Enabled;
            }
            set
            {
                Item.Enabled = value;
                this.RaisePropertyChanged("Enabled");
            }
        }
    }
    public class EnumItemViewModel<T> : EnumItemBaseViewModel where T : Enum
    {
        public EnumItemViewModel(EnumItem<T> item) : base(item)
        {
        }
        public T Value
        {
            get
            {
                // Throws InvalidCastException if Item has been replaced by something other than an
                // EnumItem<T>.
                return ((EnumItem<T>)Item).Value;
            }
        }
    }
}
