/*
 * Node in a tree of tables. Each node carries a display name, icon, table id and type, child nodes
 * and context menu items, and most of these raise change notifications for binding. Children and
 * MenuItems start as empty collections, so items can be added to a new node without first
 * assigning a collection.
 */
using System.Collections.ObjectModel;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.DBManager;
using DALMELIO.Presentation.ViewModels.DiagramDesigner.AtomMenu;

namespace DALMELIO.Presentation.ViewModels.DBManager
{
    public class TableNodeViewModel : SelectableViewModel
    {
        #region Fields

        private bool _isDisabled;

        private TableType _tableType;

        private bool _isExpanded;

        #endregion

        #region Public Members

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// An auto-property with no change notification, so later changes to it are not announced.
        /// </summary>
        public IconEnum Icon { get; set; }

        /// <summary>
        /// Unlike the other settable properties, TableId raises no change notification. It defaults
        /// to an empty string, not null.
        /// </summary>
        public string TableId
        {
            get { return _tableId; }
            set { _tableId = value; }
        }

        public bool IsDisabled
        {
            get { return _isDisabled; }
            set
            {
                if (_isDisabled != value)
                {
                    _isDisabled = value;
                    RaisePropertyChanged("IsDisabled");
                }
            }
        }

        /// <summary>
        /// Replacing the collection raises a notification here, while adding to or removing from
        /// the current collection is reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<TableNodeViewModel> Children
        {
            get { return _children; }
            set
            {
                if (_children != value)
                {
                    _children = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Holds the enum's default value until it is set.
        /// </summary>
        public TableType TableType
        {
            get { return _tableType; }
            set
            {
                if (_tableType != value)
                {
                    _tableType = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    RaisePropertyChanged();
                }
            }
        }

        public ObservableCollection<MenuItemViewModelBase> MenuItems
        {
            get { return _menuItems; }
            set
            {
                if (_menuItems != value)
                {
                    _menuItems = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        #region Fields

        /// <summary>
        /// Name and TableId start as empty strings, so readers get "" rather than null until they
        /// are set.
        /// </summary>
        private string _name = string.Empty;

        private string _tableId = string.Empty;

        private ObservableCollection<TableNodeViewModel> _children = new ObservableCollection<TableNodeViewModel>();

        private ObservableCollection<MenuItemViewModelBase> _menuItems = new ObservableCollection<MenuItemViewModelBase>();
        #endregion
    }
}
