using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    /// <summary>
    /// 校准数据变更事件参数（泛型）
    /// </summary>
    /// <typeparam name="T">变更的数据类型，如 CalibStep、CalibResultItem</typeparam>
    public class CalibrationEventArgs<T> : ExtendedValueChangedEventArgs<object> where T : class
    {
        /// <summary>
        /// 获取变更的实际数据对象
        /// </summary>
        public T Source => base.Source as T;

        /// <summary>
        /// 获取变更类型（增删改等）
        /// </summary>
        public CalibrationItemChangeMode ChangeMode { get; private set; }

        /// <summary>
        /// 初始化 CalibrationEventArgs{T} 类的新实例
        /// </summary>
        /// <param name="source">变更的数据源对象</param>
        /// <param name="changeMode">变更类型</param>
        /// <param name="oldValue">原始值</param>
        /// <param name="newValue">变更后的值</param>
        public CalibrationEventArgs(T source, CalibrationItemChangeMode changeMode, object oldValue, object newValue) : base(source, oldValue, newValue)
        {
            // ChangeMode is stored separately because the base class only carries source, old and
            // new values; Source is recovered by casting the base source to T, so it is null if
            // the stored object is not a T.
            ChangeMode = changeMode;
        }
    }
}
