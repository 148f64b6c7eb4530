/*
 * Creates SDK nodes for features by name through the SDK's parameter gateway; ParameterCollection
 * uses it when a name is custom or has no predefined property. MagicNode picks the node kind from
 * the name interface type T and forwards the name unchanged to the matching SDK method. The six
 * private methods are thin forwarders with no logic of their own. The SDK gateway is owned by this
 * object and released in Dispose.
 */
using System;

namespace ThridLibray
{
    /// <summary>
    /// 参数网关
    /// </summary>
    internal class ParameterGateway : IDisposable
    {
        /// <summary>
        /// 构建参数网关对象
        /// </summary>
        /// <param name="camera">SDK中的摄像机</param>
        public ParameterGateway(Melnonex.LConv.CLC_Camera camera)
        {
            // The SDK gateway is created as soon as this wrapper is, and ParameterCollection
            // builds the wrapper only on its first fallback lookup.
            _Gateway = new Melnonex.LConv.CLC_ParameterGateway(camera);
        }

        /// <summary>
        /// 把特征名称和类型分离开
        /// </summary>
        /// <typeparam name="T">特征类型</typeparam>
        /// <param name="name">特征名称</param>
        /// <returns></returns>
        public object MagicNode<T>(string name)
        {
            // Dispatch uses exact equality on the interface type passed as T, not on the runtime
            // type of the name object. For example, T = IFloatName routes to DoubleGateway and
            // returns a CLC_DoubleNode.
            if (typeof(T) == typeof(IBooleanName))
                return BoolGateway(name);
            if (typeof(T) == typeof(IIntegerName))
                return IntegerGateway(name);
            if (typeof(T) == typeof(IFloatName))
                return DoubleGateway(name);
            if (typeof(T) == typeof(IEnumName))
                return EnumeratorGateway(name);
            if (typeof(T) == typeof(IStringName))
                return StringGateway(name);
            if (typeof(T) == typeof(ICommandName))
                return CommandGateway(name);
            // Any other T yields null, which ParameterCollection passes on as a null node.
            return null;
        }

        /// <summary>
        /// 动态创建BOOL型特征
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns></returns>
        private Melnonex.LConv.CLC_BoolNode BoolGateway(string name)
        {
            return _Gateway.BooleanParamter(name);
        }
        /// <summary>
        /// 动态创建Integer型特征
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns></returns>
        private Melnonex.LConv.CLC_IntNode IntegerGateway(string name)
        {
            return _Gateway.IntegerParameter(name);
        }
        /// <summary>
        /// 动态创建Double型特征
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns></returns>
        private Melnonex.LConv.CLC_DoubleNode DoubleGateway(string name)
        {
            return _Gateway.DoubleParameter(name);
        }
        /// <summary>
        /// 动态创建Enumerator型特征
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns></returns>
        private Melnonex.LConv.CLC_EnumNode EnumeratorGateway(string name)
        {
            return _Gateway.EnumeratorParameter(name);
        }
        /// <summary>
        /// 动态创建String型特征
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns></returns>
        private Melnonex.LConv.CLC_StringNode StringGateway(string name)
        {
            return _Gateway.StringParameter(name);
        }
        /// <summary>
        /// 动态创建Command型特征
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns></returns>
        private Melnonex.LConv.CLC_CmdNode CommandGateway(string name)
        {
            return _Gateway.CommandParameter(name);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // _Gateway is set to null after release so that a second Dispose does nothing.
            // MagicNode must not be called after this, because every branch dereferences _Gateway.
            if (_Gateway != null)
            {
                _Gateway.Dispose();
                _Gateway = null;
            }
        }

        /// <summary>
        /// SDK中的参数网关对象
        /// </summary>
        private Melnonex.LConv.CLC_ParameterGateway _Gateway;
    }
}
