/*
 * Builds toolbox view models: a base collection of tool groups, where each group is a collection
 * of tools built from GroupToolInfo and ToolInfo descriptors. ToolBoxViewModelBase fetches
 * IToolBoxService and then calls the virtual Reload during construction, so derived classes fill
 * in the groups there; the base Reload does nothing. GroupToolViewModel creates one tool per info
 * item through the overridable Create. Groups and tools resolve their icons through IconRepository
 * once, when constructed.
 */
namespace DALMELIO.Presentation.ViewModels
{
    using DALMELIO.Core;
    using DALMELIO.Infrastructure.Commands;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Models.Base.Specific;

    public class ToolBoxViewModelBase : CollectionViewModel<GroupToolViewModel>
    {
        protected IToolBoxService ToolBoxService;

        public ToolBoxViewModelBase(string name)
            : base(name)
        {
            // ToolBoxService is assigned before Initialize so Reload overrides can use it.
            this.ToolBoxService = ServiceManager.Instance.GetService<IToolBoxService>();

            // Reload runs from the base constructor, so an override runs before the derived
            // constructor body and cannot rely on fields that body sets.
            this.Initialize();
        }

        protected virtual void Reload()
        {
        }

        private void Initialize()
        {
            this.Reload();
        }
    }

    public class GroupToolViewModel : CollectionViewModel<ToolViewModel>, IIconHost
    {
        public GroupToolViewModel(GroupToolInfo info, string name)
            : base(name)
        {
            // The icon is resolved once, so later changes to info.Icon are not followed.
            this._icon = IconRepository.GetIcon(info.Icon);
            this.IsVisible = info.IsVisible;

            foreach (var it in info.Items)
            {
                // Create is virtual and called here, so a derived group's override runs before
                // that group's own constructor body.
                this.Add(this.Create(it));
            }
        }

        public object Icon
        {
            get
            {
                return this._icon;
            }

            set
            {
                if (this._icon != value)
                {
                    this._icon = value;
                    this.RaisePropertyChanged(nameof(this.Icon));
                }
            }
        }

        public bool IsExpanded
        {
            get
            {
                return this._isExpanded;
            }

            set
            {
                if (this._isExpanded != value)
                {
                    this._isExpanded = value;
                    this.RaisePropertyChanged(nameof(this.IsExpanded));
                }
            }
        }

        protected virtual ToolViewModel Create(ToolInfo info)
        {
            return new ToolViewModel(info);
        }

        private object _icon;
        private bool _isExpanded;
    }

    public class ToolViewModel : ViewModel, IIconHost
    {
        public ToolViewModel(ToolInfo info)
        {
            this.Info = info;
            this.Name = info.Name;
            // Visibility comes from the info's IsEnabled flag.
            this.IsVisible = info.IsEnabled;
            this.Key = info.Key;
            this.Description = info.Description;
            this._icon = IconRepository.GetIcon(info.Icon);
        }

        /// <summary>
        /// Name, Key and Description are copied from Info, so later edits to Name leave Info.Name
        /// unchanged.
        /// </summary>
        public ToolInfo Info { get; }

        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                if (this._name != value)
                {
                    this._name = value;
                    this.RaisePropertyChanged(nameof(this.Name));
                }
            }
        }

        public string Key
        {
            get
            {
                return this._key;
            }

            set
            {
                if (this._key != value)
                {
                    this._key = value;
                    this.RaisePropertyChanged(nameof(this.Key));
                }
            }
        }

        public object Icon
        {
            get
            {
                return this._icon;
            }

            set
            {
                if (this._icon != value)
                {
                    this._icon = value;
                    this.RaisePropertyChanged(nameof(this.Icon));
                }
            }
        }

        public override string ToString()
        {
            // Reports the name held in Info, not the Name property, which may have been changed
            // since construction.
            return "Name:" + this.Info.Name;
        }

        private string _name;

        private string _key;

        private object _icon;
    }
}
