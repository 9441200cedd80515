namespace Jalnera.AppointerIOC.Attributes
{
	/// <summary>
	/// CommandSender的别名模式
	/// </summary>
	public static class CommandMode
	{
		/// <summary>
		/// 默认: 不指定别名
		/// </summary>
		public const string Default = "";
	}
}
