using System.Collections.Generic;

namespace DALMELIO.Core.DataManager
{
    /// <summary>
    /// A key-value store keyed by RecordEnums values.
    /// </summary>
    public interface IDataModel
    {
        /// <summary>
        /// Insert/Replace value by key.
        /// </summary>
        /// <param name="param"></param>
        /// <param name="value"></param>
        void SetParameter(RecordEnums param, object value);

        /// <summary>
        /// Get value by key.
        /// Return defaultValue if value is null or error occurred.
        /// </summary>
        /// <param name="param"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        T GetParameter<T>(RecordEnums param, T defaultValue);

        /// <summary>
        /// Try to get parameter by key.
        /// If key not exist, use default value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        bool TryGetParameter<T>(RecordEnums param, out T value);

        /// <summary>
        /// Deep copy, even if the value in DataModel is its own type
        /// </summary>
        /// <param name="source"></param>
        void CopyFrom(IDataModel source);

        /// <summary>
        /// Returns a snapshot of the pairs as a list.
        /// </summary>
        IList<KeyValuePair<RecordEnums, object>> GetAllParameters();
    }
}
