/*
 * Event data carrying a ParameterBase. The constructor rejects null, so handlers always receive a
 * non-null Parameter.
 */
using System;
using DALMELIO.Models.Base.Parameters;

namespace DALMELIO.Models.Base
{
    public class ParameterEventArgs : EventArgs
    {
        private readonly ParameterBase _parameter = null;
        public ParameterBase Parameter { get { return _parameter; } }

        public ParameterEventArgs(ParameterBase parameter)
        {
            if (parameter == null)
                throw new ArgumentNullException("parameter");
            _parameter = parameter;
        }
    }
}
