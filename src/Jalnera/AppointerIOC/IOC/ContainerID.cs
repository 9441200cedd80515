/*
 * Pooled key pairing an integer resolve ID with an alias string; Revert resets it to an empty
 * alias and int.MaxValue.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.AppointerIOC.IOC
{
    public class ContainerID : IPoolItem
    {
        public int resolveID;
        public string alias;

        public void Reinit(int resolveIDValue, string aliasValue)
        {
            alias = aliasValue;
            resolveID = resolveIDValue;
        }

        public void Revert()
        {
            alias = string.Empty;
            resolveID = int.MaxValue;
        }

    }
}
