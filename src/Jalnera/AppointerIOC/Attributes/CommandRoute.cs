namespace Jalnera.AppointerIOC.Attributes
{
	/// <summary>
	/// 命令路由: CommandSender的命令名
	/// </summary>
	public enum CommandRoute
	{
		/// <summary>
		/// 核心命令(CoreCommand, -3000)
		/// </summary>
		MAIN = -3000,
	}
}
