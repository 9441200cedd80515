namespace Jalnera.Framework.ObjectPool
{
    /// <summary>
    /// The owner of a parameter chain: the method ID it is kept under, and the queue its items
    /// join in the order they are added.
    /// </summary>
    public interface IMethodParams
    {
        string MethodName { get; }

        void Reinit(IParamQueueItem value);
    }
}
