/*
 * Net notice usable as a command parameter, carrying an int error type.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface INetErrorNotice : INetNotice, ICommandParam
    {
        int ErrorNoticeType { get; set; }
    }
}
