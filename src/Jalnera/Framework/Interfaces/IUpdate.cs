namespace Jalnera.Framework.Interfaces
{
	/// <summary>
	/// 驱动接口
	/// </summary>
	public interface IUpdate
	{
		/// <summary>
		/// Registers this object with whatever drives the per-frame calls; pair every call with
		/// RemoveUpdate so a disposed object stops being driven.
		/// </summary>
		void AddUpdate();

		/// <summary>
		/// Undoes AddUpdate; the driver no longer calls OnUpdate, OnLateUpdate or OnFixedUpdate for
		/// this object.
		/// </summary>
		void RemoveUpdate();

		/// <summary>
		/// 用于更新游戏逻辑
		/// </summary>
		/// <param name="dTime"></param>
		void OnUpdate(int dTime);

        /// <summary>
        /// 用于重置更新优先级
        /// </summary>
        void OnLateUpdate();

        /// <summary>
        /// 物理引擎的驱动
        /// </summary>
        /// <param name="dTime">固定时间步长</param>
        void OnFixedUpdate(int dTime);

		/// <summary>
		/// 是否需要更新逻辑
		/// </summary>
		bool IsUpdate { get; }

		/// <summary>
		/// 是否需要更新逻辑
		/// </summary>
		bool IsFixedUpdate { get; }

		/// <summary>
		/// 是否需要更新
		/// </summary>
		bool IsLateUpdate { get; }
	}
}
