namespace Jalnera.AppointerIOC.Attributes
{
	/// <summary>
	/// RegisterNotification的执行时机(opportunity)
	/// </summary>
	public static class AppointFrameType
	{
		/// <summary>
		/// 消息发送之后(默认时机)
		/// </summary>
		public const int Trinity = 4;
	}
}
