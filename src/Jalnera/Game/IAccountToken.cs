/*
 * Exposes a settable AccountToken string for objects that hold one.
 */
namespace Jalnera.Game
{
    public interface IAccountToken
    {
        string AccountToken { get; set; }
    }
}
