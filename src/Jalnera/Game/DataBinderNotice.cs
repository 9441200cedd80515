/*
 * Carries a string value plus the name of the binder it is meant for.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;

    public class DataBinderNotice : CommonValueNotice<string>
    {
        public string binderName;
    }
}
