/*
 * Exposes a settable TextResult string for objects that produce text.
 */
namespace Jalnera.Game
{
    public interface ITextValue
    {
        string TextResult { get; set; }

    }
}
