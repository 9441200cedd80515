using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 数据逻辑接口
    /// </summary>
    public interface IDataModel : IDispose,IPoolItem
    {
        /// <summary>
        /// 填入解析好的数据
        /// </summary>
        /// <param name="source"></param>
        void SetSource(ref JSONObject source);

        /// <summary>
        /// 模型ID
        /// </summary>
        int ID { get; }
    }
}
