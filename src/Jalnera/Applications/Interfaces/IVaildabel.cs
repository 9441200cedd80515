namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// Something a system acts on only while it is marked valid.
    /// </summary>
    public interface IVaildabel
    {
        bool Vaild { get; set; }
    }
}
