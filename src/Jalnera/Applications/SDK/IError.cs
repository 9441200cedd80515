namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// The error part of a server response; what it holds is up to the response.
    /// </summary>
    public interface IError
    {
    }
}
