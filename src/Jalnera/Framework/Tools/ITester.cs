namespace Jalnera.Framework.Tools
{
	/// <summary>
	/// 测试接口
	/// </summary>
	public interface ITester
	{
		/// <summary>
		/// Display name used to tell testers apart.
		/// </summary>
		string Name { get; set; }     
	}
}
