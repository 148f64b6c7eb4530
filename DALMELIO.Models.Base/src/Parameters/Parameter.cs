using System;
using DALMELIO.Models.Base.ParamMetas;

namespace DALMELIO.Models.Base.Parameters
{
    /// <summary>
    /// A parameter holding a value of type T. Setting a value that Equals the current one
    /// changes nothing.
    /// </summary>
    [Serializable]
    public abstract class Parameter<T> : ParameterBase
    {
        private T _value;

        protected Parameter(ParameterMeta meta) : base(meta)
        {
        }

        public T Value
        {
            get { return _value; }
            set
            {
                if (Equals(value))
                    return;

                _value = value;
                ParamValueDirty = true;
            }
        }

        protected abstract bool Equals(T value);
    }
}
