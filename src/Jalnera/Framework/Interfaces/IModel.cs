namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 数据模型。
    /// </summary>
    public interface IModel : IDispose
    {
        int ID { get; }

        IModel Copy(IModel model);

        void SetValue(int value, int field = int.MaxValue, bool isCover = false);

        void SetValue(bool value, int field = int.MaxValue);

        void SetValue(float value, int field = int.MaxValue, bool isCover = false);

        void SetValue(IModel value, int field = int.MaxValue);
    }
}
