/*
 * Read-only system variable whose value comes from a getter delegate given at construction. Each
 * GetValue call runs the getter under a lock, stores the result in Value and raises a ValueChanged
 * notification with the old and new value. The first exception from the getter disables it for
 * good. The item then takes a type-specific error value and logs the failure, and later GetValue
 * calls return null without running the getter.
 */
using System;
using System.Runtime.ExceptionServices;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Variable;

namespace DALMELIO.Services.Zalnovio.SytemVariable
{
    /// <summary>
    /// 系统常量 只读不可写入
    /// </summary>
    public class SytemVariableItem : DataItem, ISystemVariableItem
    {
        /// <summary>
        /// 文件内节点名称
        /// </summary>
        private const string SegParentId = "SytemReadOnlyVariable";

        /// <summary>
        /// 取值时是否出错
        /// </summary>
        private bool _isGetError;

        /// <summary>
        /// 获取值方法
        /// </summary>
        private Func<object> _getter;
       
        /// <summary>
        /// 定义域
        /// </summary>
        public string Definition { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// default变量
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// 是否恢复成变量
        /// </summary>
        public bool RevertToDefaultValue { get; set; }

        /// <summary>
        /// 系统常量分组
        /// </summary>
        public SystemVariableItemGroup Group { get; set; }

        /// <summary>
        /// 锁对象
        /// </summary>
        private object _lockObj = new object();

        /// <summary>
        /// 构造函数
        /// </summary>
        public SytemVariableItem(string id, string name, Type type, SystemVariableItemGroup group, Func<object> getter)
            : base(id, name, type, null)
        {
            // Value starts as 0d whatever Type is declared. The notification reports 0d to 0d, so
            // listeners see a value before the getter ever runs.
            _getter = getter;
            Value = 0d;
            Group = group;
            NotifyDataItemChanged(this, DataItemChangeMode.ValueChanged, 0d, Value);
        }

        /// <summary>
        /// 获取当前值
        /// </summary>
        /// <returns>当前值</returns>
        [HandleProcessCorruptedStateExceptions]
        public override object GetValue()
        {
            //如果取值出现过错，则不再进行取值。
            if (_isGetError)
            {
                return null;
            }
            // On .NET Framework the HandleProcessCorruptedStateExceptions attribute lets this
            // catch also receive corrupted-state exceptions, such as access violations raised in
            // native code the getter calls.
            try
            {
                // The lock keeps the old-value read, the getter call and the notification
                // together, so concurrent callers cannot report mismatched old and new values.
                lock (_lockObj)
                {
                    object oldValue = this.Value;
                    // A null getter leaves Value null instead of throwing.
                    this.Value = _getter?.Invoke();
                    NotifyDataItemChanged(this, DataItemChangeMode.ValueChanged, oldValue, this.Value);
                    return this.Value;
                }
            }
            catch (Exception ex)
            {
                //如果获取值出现问题，则默认该函数有bug，下次不再取值
                _isGetError = true;
                // The flag is already set here, so even if SetErrorValue throws, later calls stop
                // at the check above.
                SetErrorValue();
                Logger.WriteLineError($"系统常量 id : {Id}  name : {Name}  group : {Group} 更新异常!");
                Logger.WriteLineError($"{ex}");
            }
            return null;
        }

        /// <summary>
        /// 取值报错时，设置变量值
        /// </summary>
        public void SetErrorValue()
        {
            object oldValue = this.Value;
            var type = this.Type;
            //尽量不会出现异常，但有些非c#内存报错无法导入包，还是写上保险
            if (type != null)
            {
                // Sentinels exist only for double, DateTime, int and string. Any other type keeps
                // its last value, but the notification below still fires.
                if (type == typeof(double))
                {
                    this.Value = -999.999;
                }
                else if (type == typeof(DateTime))
                {
                    this.Value = DateTime.MinValue;
                }
                else if (type == typeof(int))
                {
                    this.Value = -999;
                }
                else if (type == typeof(string))
                {
                    this.Value = "Get Error";
                }
            }
            NotifyDataItemChanged(this, DataItemChangeMode.ValueChanged, oldValue, Value);
        }
    }
}
