namespace Jalnera.AppointerIOC.Attributes
{
	/// <summary>
	/// RegisterNotification的执行时机(opportunity)
	/// </summary>
	public static class NoticeExcuteType
	{
		/// <summary>
		/// 每次收到消息都执行(默认时机)
		/// </summary>
		public const int AlwaysOnly = 4;
	}
}
