namespace Jalnera.Game
{
	/// <summary>
	/// 签到天数
	/// </summary>
	public interface ISignInCountValue
	{
		/// <summary>
		/// Gets a value the sign in count.
		/// </summary>
		/// <value>The sign in count.</value>
		int SignInCount { get; }
	}
}
