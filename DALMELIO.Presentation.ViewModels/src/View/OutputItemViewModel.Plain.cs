/*
 * One row of the output panel, describing a single data item of an atom: its Id, source and
 * property names, its type and value, and whether it is being monitored. Only SourceName and
 * IsMonitored raise change notifications, and only when the value really changes; the other
 * properties are plain stored values.
 */
using System;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.View
{
    public class OutputItemViewModel : ViewModel
    {
        protected IDeviceService _deviceService;
        private bool _isMonitored = false;
        private string _sourceName;
        /// <summary>
        /// The atom and the device service are stored; OutputViewModel sets all other properties
        /// through an object initializer.
        /// </summary>
        public OutputItemViewModel(IAtom atom)
        {
            Atom = atom;
            this._deviceService = DALMELIO.Core.ServiceManager.Instance.GetService<IDeviceService>();
        }

        public IAtom Atom { set; get; }

        /// <summary>
        /// The data item's Id; OutputViewModel uses it to find this row again when events arrive.
        /// </summary>
        public Guid Id { get; set; }

        public object Value { get; set; }

        public string SourceName
        {
            get => this._sourceName;
            set
            {
                if (this._sourceName != value)
                {
                    this._sourceName = value;
                    this.RaisePropertyChanged(nameof(this.SourceName));
                }
            }
        }

        public string PropertyName { get; set; }

        /// <summary>
        /// Empty string when Type is null, so filtering and display never get a null type name.
        /// </summary>
        public string TypeName => this.Type == null ? string.Empty : this.Type.Name;

        public string ReadOnlySymbol { get; set; }

        public Type Type { get; set; }

        /// <summary>
        /// True while the monitor service holds an item with the same Id.
        /// </summary>
        public bool IsMonitored
        {
            get => this._isMonitored;
            set
            {
                if (this._isMonitored != value)
                {
                    this._isMonitored = value;
                    this.RaisePropertyChanged(nameof(this.IsMonitored));
                }
            }
        }
    }
}
