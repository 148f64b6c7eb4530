/*
 * Wraps a feature name string together with a flag that decides whether ParameterCollection first
 * looks it up by reflection or sends it straight to the parameter gateway.
 */
namespace ThridLibray
{
    /// <summary>
    /// Boolean数据类型的特征名称，看起来像枚举的都是这个(把它当做字符串也可以)
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface( System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class BooleanName : IBooleanName
	{
        private string m_name = string.Empty;
        /// <summary>
        /// Public construction leaves this true, so user-built names skip the reflection lookup;
        /// only the internal constructor can clear it.
        /// </summary>
        private bool m_custom = true;

        /// <summary>
        /// 用特征名构建对象
        /// </summary>
		/// <param name="name">特征名称</param>
		public BooleanName( string name ) : this( name, true ) { }

        internal BooleanName(string name, bool custom)
        {
            m_name = name;
            m_custom = custom;
        }

		/// <summary>
		/// 名子
		/// </summary>
		public virtual string Name { get { return m_name; } }
		/// <summary>
		/// 是否自定义特征
		/// </summary>
		internal bool IsCustom { get { return m_custom; } }
    }
}
