/*
 * One entry of the monitor list: where a value comes from, which property it is, the value itself
 * and the value's type name. Setting Value or TypeName refreshes whether the Show Viewer button is
 * visible. Only composite values get that button. Remove asks IMonitorService to stop monitoring
 * by MonitorItemId. ShowViewer passes Value to the object viewer window through the real-time
 * interop service.
 */
using System;
using DALMELIO.Core;
using System.Windows.Input;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Presentation.ViewModels.View
{
    public class MonitorItemViewModel : DALMELIO.Infrastructure.ViewModels.ViewModel
    {
        private IMonitorService _monitorService;
        public MonitorItemViewModel()
        {
            // The service is resolved at construction and used later by Remove.
            _monitorService = ServiceManager.Instance.GetService<IMonitorService>();
        }

        #region Define Properties

        /// <summary>
        /// This ID is the key passed to UnmonitorItem.
        /// </summary>
        public string MonitorItemId { get; set; }

        public string MonitorItemOwnerId { get; set; }

        private string _sourceName;
        public string SourceName
        {
            get => _sourceName;
            set
            {
                if (_sourceName != value)
                {
                    _sourceName = value;
                    RaisePropertyChanged("SourceName");
                }
            }
        }

        private string _propertyName;
        public string PropertyName
        {
            get => _propertyName;
            set
            {
                if (_propertyName != value)
                {
                    _propertyName = value;
                    RaisePropertyChanged("PropertyName");
                }
            }
        }

        private object _value;
        public object Value
        {
            get => _value;
            set
            {
                // The operands are of type object, so != compares references. Two separately boxed
                // equal values, such as two boxed 5s, count as a change and raise the notification
                // again.
                if (_value != value)
                {
                    _value = value;
                    RaisePropertyChanged("Value");
                    //Update ShowViewer Command's visibility.
                    ShowViewerCommand.IsVisible = IsTypeMatchViewer();
                }
            }
        }

        private string _typeName;
        public string TypeName
        {
            get => _typeName;
            set
            {
                if (_typeName != value)
                {
                    _typeName = value;
                    RaisePropertyChanged("TypeName");
                    //Update ShowViewer Command's visibility.
                    ShowViewerCommand.IsVisible = this.IsTypeMatchViewer();
                }
            }
        }

        private ICommand _removeCommand;
        public ICommand RemoveCommand
        {
            get
            {
                if (_removeCommand == null)
                {
                    // The command is created lazily on first access, and the same instance is
                    // returned afterwards.
                    _removeCommand = new ButtonCommand("Remove", Remove);
                }
                return _removeCommand;
            }
        }

        private ButtonCommand _showViewerCommand;
        public ButtonCommand ShowViewerCommand
        {
            get
            {
                if (_showViewerCommand == null)
                {
                    // ShowViewerCommand is created with the monitor-window icon, and its IsVisible
                    // is driven by IsTypeMatchViewer.
                    _showViewerCommand = new ButtonCommand("ShowViewer", ShowViewer) { Icon = IconEnum.MonitorWindow };
                }
                return _showViewerCommand;
            }
        }

        #endregion

        #region Define Methods

        private void Remove(object obj)
        {
            // Removal goes through the service only. This object does not take itself out of any
            // list.
            _monitorService.UnmonitorItem(this.MonitorItemId);
        }
        private void ShowViewer(object obj)
        {
            // The target must be set before the window opens so the viewer has an object to show.
            ServiceManager.Instance.GetService<IRealTimeInteropService>().ObjectViewerTarget = this.Value;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.ObjectViewer);
        }
        /// <summary>
        /// Returns false for null, primitive value types, string, enums, Guid, DateTime and Type,
        /// which are values shown inline. It returns true for anything else. For example, an int
        /// gives false and a List&lt;int&gt; gives true. A decimal also gives true, because decimal
        /// is not primitive.
        /// </summary>
        private bool IsTypeMatchViewer()
        {
            if (Value == null)
                return false;
            
            Type type = Value.GetType();
            if ((type?.IsValueType == true && type?.IsPrimitive == true) || typeof(string).Equals(type) || type?.IsEnum == true || typeof(Guid).Equals(type) || typeof(DateTime).Equals(type) || typeof(Type).Equals(type))
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
