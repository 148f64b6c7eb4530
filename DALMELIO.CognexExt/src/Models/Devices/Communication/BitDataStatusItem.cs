/*
 * Models one named status bit that raises StatusChanged whenever its value actually changes
 * through the Status setter. Index defaults to -1 and IsShow to true when the shorter constructors
 * are used.
 */
using System;

namespace DALMELIO.CognexExt.Models.Devices.Communication
{
    public class BitDataStatusItem
    {
        public bool IsShow { get; }
        public bool Status
        {
            get => _status;
            set
            {
                // Assigning the same value raises no event, so subscribers see only real
                // transitions.
                if (_status != value)
                {
                    _status = value;
                    StatusChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        public int Index { get; }
        public string Name { get; }

        private bool _status;
        public event EventHandler StatusChanged;

        public BitDataStatusItem(string name) : this(name, false, true, -1) { }
        public BitDataStatusItem(string name, int index) : this(name, false, true, index) { }
        public BitDataStatusItem(string name, bool status) : this(name, status, true, -1) { }
        public BitDataStatusItem(string name, bool status, bool isShow) : this(name, status, isShow, -1) { }
        public BitDataStatusItem(string name, bool status, bool isShow, int index)
        {
            Name = name;
            // The initial status goes to the field, not the property, so constructing an item
            // never raises StatusChanged.
            _status = status;
            Index = index;
            IsShow = isShow;
        }
    }
}
