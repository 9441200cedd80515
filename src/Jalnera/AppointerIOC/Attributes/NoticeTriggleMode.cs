namespace Jalnera.AppointerIOC.Attributes
{
	/// <summary>
	/// RegisterNotification的触发时机(opportunity)
	/// </summary>
	public static class NoticeTriggleMode
	{
		/// <summary>
		/// 消息发送之后触发(默认时机)
		/// </summary>
		public const int NOTICE_TRIGGLE_ONCE = 4;
	}
}
