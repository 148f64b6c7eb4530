/*
 * Gives generic wrappers a data field of type T and a Dispose that disposes that value if it
 * implements IDisposable, then resets the field to default(T).
 */
using System;

namespace BradadexCore
{
    /// <summary>
    /// 实现了Dispose操作，释放数据并将数据置为默认值
    /// </summary>
    /// <typeparam name="T">为基础类型创建泛型类</typeparam>
    public abstract class BradadexObjectBase<T> : BradadexObjectBase, IDisposable
    {
        protected T data;   //托管代码的成员变量

        // 通过属性访问数据成员
        internal T Data
        {
            get { return this.data; }
        }

        public override void Dispose()
        {
            if (data != null && data is IDisposable)
            {
                ((IDisposable)data).Dispose();
            }
            this.data = default(T);
        }
    }
}
