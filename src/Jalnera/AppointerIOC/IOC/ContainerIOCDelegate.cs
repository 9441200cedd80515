namespace Jalnera.AppointerIOC.IOC
{
    /// <summary>
    /// A resolver, decorator or appoint handler: gets the target by ref and may replace it.
    /// </summary>
    public delegate void ContainerIOCDelegate<T>(ref T target);
}
