/*
 * Notice carrying the index of the feature shot to play or drop.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public class FeatureShotNotice : Notice
    {
        public int FeatureShotId { get; set; }
    }
}
