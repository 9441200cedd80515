namespace Jalnera.Framework.UI
{
	/// <summary>
	/// UI掩码模式
	/// </summary>
	public enum UIMaskMode
	{
		/// <summary>
		/// 完全透明.
		/// Lucency.
		/// </summary>
		Lucency,

		/// <summary>
		/// 半透明
		/// Translucence.
		/// </summary>
		Translucence,

		/// <summary>
		/// 不透明
		/// ImPenetrable.
		/// </summary>
		ImPenetrable,

		/// <summary>
		/// 不遮盖，允许用户点击Mask以下的UI元素
		/// Penetrable.
		/// </summary>
		Penetrable,

		/// <summary>
		/// The custom.
		/// </summary>
		Custom
	}
}
