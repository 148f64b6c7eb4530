/*
 * Presents one output or result item of an atom as a bindable row, with change-notifying source
 * name, property name, value, type and monitored state. MonitorCommand adds the matching data item
 * to the monitor service or removes it, according to IsMonitored. ShowViewerCommand hands Value to
 * the object viewer window, and its visibility is recomputed whenever Value or Type changes.
 */
using System;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;

namespace DALMELIO.Presentation.ViewModels.View
{
    public class OutputItemViewModel : ViewModel
    {
        IMonitorService _monitorService;

        IAtom _atom;

        public OutputItemViewModel(IAtom atom)
        {
            _atom = atom;
            _monitorService = ServiceManager.Instance.GetService<IMonitorService>();
        }

        public IAtom Atom => _atom;

        /// <summary>
        /// Key used by OnMonitor to find the data item in the atom's common result and output
        /// collections.
        /// </summary>
        public string Id { get; set; }
        string _sourceName;
        public string SourceName
        {
            get => _sourceName; set
            {
                if (_sourceName != value)
                {
                    _sourceName = value;
                    RaisePropertyChanged(nameof(SourceName));
                }
            }
        }

        string _propertyName;
        public string PropertyName
        {
            get => _propertyName; set
            {
                if (_propertyName != value)
                {
                    _propertyName = value;
                    RaisePropertyChanged(nameof(PropertyName));
                }
            }
        }

        object _value;
        public object Value
        {
            get => _value; set
            {
                // On object this != compares references, so assigning a freshly boxed 5 over an
                // existing boxed 5 still counts as a change and raises notification.
                if (_value != value)
                {
                    _value = value;
                    RaisePropertyChanged(nameof(Value));
                    ShowViewerCommand.IsVisible = IsTypeMatchViewer();
                }
            }
        }

        public string TypeName => _type?.Name;

        bool _isMonitored;
        public bool IsMonitored
        {
            get => _isMonitored; set
            {
                if (_isMonitored != value)
                {
                    _isMonitored = value;
                    RaisePropertyChanged(nameof(IsMonitored));
                    // MonitorToolTip is derived from _isMonitored, so it must be re-raised here
                    // for its text to switch between the Monitor and Unmonitor translations.
                    RaisePropertyChanged(nameof(MonitorToolTip));
                }
            }
        }

        public string MonitorToolTip => _isMonitored ? TranslateHelper.GetTranslation("View.Monitor.Unmonitor") : TranslateHelper.GetTranslation("View.Monitor.Monitor");

        Type _type;
        public Type Type
        {
            get => _type; set
            {
                if (_type != value)
                {
                    _type = value;
                    // Only TypeName is raised, since it is derived from _type; no notification is
                    // sent under the name Type itself.
                    RaisePropertyChanged(nameof(TypeName));
                    ShowViewerCommand.IsVisible = IsTypeMatchViewer();
                }
            }
        }

        ICommand _monitorCommand;
        public ICommand MonitorCommand
        {
            get
            {
                if (_monitorCommand == null)
                {
                    _monitorCommand = new Command(nameof(Monitor), Monitor);
                }

                return _monitorCommand;
            }
        }

        ButtonCommand _showViewerCommand;
        public ButtonCommand ShowViewerCommand
        {
            get
            {
                if (_showViewerCommand == null)
                {
                    _showViewerCommand = new ButtonCommand(nameof(ShowViewer), ShowViewer)
                    { Icon = IconEnum.Zoom, Description = "Viewer" };
                }

                return _showViewerCommand;
            }
        }

        public void ResetValue()
        {
            Value = null;
        }

        /// <summary>
        /// The current IsMonitored value is passed as is and is not flipped here, so the intended
        /// state must already be in IsMonitored when the command runs.
        /// </summary>
        void Monitor(object obj) => OnMonitor(this, IsMonitored);

        void ShowViewer(object obj)
        {
            ServiceManager.Instance.GetService<IRealTimeInteropService>().ObjectViewerTarget = Value;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.ObjectViewer);
        }

        /// <summary>
        /// If there is no atom, or the Id is found in neither collection, nothing happens.
        /// </summary>
        void OnMonitor(OutputItemViewModel item, bool isMonitored)
        {
            if (_atom != null)
            {
                var dataItem = (IDataItem)_atom.CommonResultItems.GetItemById(item.Id)
                            ?? _atom.OutputItems.GetItemById(item.Id);
                if (dataItem != null)
                {
                    if (isMonitored)
                        _monitorService.MonitorItem(dataItem);
                    else
                        _monitorService.UnmonitorItem(dataItem.Id);
                }
            }
        }

        /// <summary>
        /// The viewer is offered only for composite values. Null, primitives, string, enums, Guid
        /// and DateTime all return false, e.g. an int gives false, while a List&lt;int&gt; or a
        /// decimal (a value type that is not primitive) gives true.
        /// </summary>
        bool IsTypeMatchViewer()
        {
            if (Value == null) return false;
            var type = Value.GetType();
            if (type.IsValueType && type.IsPrimitive) return false;
            if (typeof(string).Equals(type)) return false;
            if (type.IsEnum) return false;
            if (typeof(Guid).Equals(type) || typeof(DateTime).Equals(type)) return false;

            return !typeof(Type).Equals(type);
        }
    }
}
