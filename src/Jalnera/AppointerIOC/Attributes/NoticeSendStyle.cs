namespace Jalnera.AppointerIOC.Attributes
{
	/// <summary>
	/// CommandSender的发送时机(bitmask: 2 = Appoint前, 4 = Appoint后)
	/// </summary>
	public enum NoticeSendStyle
	{
		/// <summary>
		/// 发送一次, 在Appoint前(CommandSender的默认时机)
		/// </summary>
		MANYWAY = 2,
	}
}
