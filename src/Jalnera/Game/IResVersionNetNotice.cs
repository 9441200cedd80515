/*
 * Net notice carrying a parameterless Completion callback.
 */
using System;

namespace Jalnera.Game
{
    public interface IResVersionNetNotice : INetNotice
    {
        Action Completion { get; set; }
    }
}
