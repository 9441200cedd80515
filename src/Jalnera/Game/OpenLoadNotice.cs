/*
 * Notice whose value is an Action callback; it adds no members of its own.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;
    using System;

    public class OpenLoadNotice:CommonValueNotice<Action>
    {

    }
}
