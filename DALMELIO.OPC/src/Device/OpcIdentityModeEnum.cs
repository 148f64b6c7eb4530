using DALMELIO.Core.Utilities;

namespace DALMELIO.OPC.Device
{
	/// <summary>
	/// 操作员身份
	/// </summary>
	public enum OpcIdentityModeEnum
	{
		/// <summary>
		/// 匿名
		/// </summary>
		[TranslaterDescription("Opc.IdentityMode.Anonymous")]
		Anonymous = 0,

		/// <summary>
		/// 用户名/密码
		/// </summary>
		[TranslaterDescription("Opc.IdentityMode.UserNamePassword")]
		UserNamePassword = 1,
	}
}
