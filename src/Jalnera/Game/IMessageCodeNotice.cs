/*
 * Message-code notice that carries phone info plus a MSGType for the view.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface IMessageCodeNotice : ICellphoneInfoValue, INotice
    {
        MSGType ViewMSGType { get; set; }
    }
}
