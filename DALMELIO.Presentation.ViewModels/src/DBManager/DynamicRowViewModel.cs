/*
 * Represents one table row whose columns are not known at compile time. Dynamic member reads and
 * writes on the object go through TryGetMember and TrySetMember into a name-to-value dictionary.
 * Each write raises PropertyChanged under the column's name, so a binding on that name refreshes.
 * Sequence is an ordinary property kept outside the dictionary.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Dynamic;
using System.Runtime.CompilerServices;

namespace DALMELIO.Presentation.ViewModels.DBManager
{
    public class DynamicRowViewModel : DynamicObject, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Maps column name to cell value. Names use the default string comparer, so they are
        /// case-sensitive.
        /// </summary>
        private Dictionary<string, object> _mValues;
        private int _sequence;

        #endregion

        #region Constructors

        public DynamicRowViewModel()
        {
            _mValues = new Dictionary<string, object>();
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Public Members

        public int Sequence
        {
            get { return _sequence; }
            set
            {
                if (_sequence != value)
                {
                    _sequence = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Returns null both for an unknown name and for a column that holds null; use
        /// ContainsProperty to tell the two apart.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            if (_mValues.ContainsKey(propertyName))
            {
                return _mValues[propertyName];
            }

            return null;
        }

        /// <summary>
        /// Adds the value or overwrites it, so setting "Temp" to 3.2 twice leaves one entry.
        /// PropertyChanged is raised every time, even when the value is unchanged.
        /// </summary>
        public void SetPropertyValue(string propertyName, object value)
        {
            if (_mValues.ContainsKey(propertyName))
            {
                _mValues[propertyName] = value;
            }
            else
            {
                _mValues.Add(propertyName, value);
            }
            RaisePropertyChanged(propertyName);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = GetPropertyValue(binder.Name);
            // A member holding null reports success with a null result; only an unknown name
            // reports failure.
            return ContainsProperty(binder.Name);
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            SetPropertyValue(binder.Name, value);
            return true;
        }

        public bool ContainsProperty(string propertyName)
        {
            return _mValues != null && _mValues.ContainsKey(propertyName);
        }
        #endregion
    }
}
