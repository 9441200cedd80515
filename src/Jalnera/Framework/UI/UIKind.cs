/*
 * Category of a UI element; None is zero, the default value.
 */
namespace Jalnera.Framework.UI
{
    public enum UIKind
    {
        None,
        Page,
        Window,
        Widget,
    }
}
