/*
 * Notice describing loading progress through loaded and total resource counts, a title and two
 * flags; Revert sets both counts to zero and the title to an empty string so a reused instance
 * starts fresh.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Cores.Commands
{
    public class LoadingNotice : Notice, ILoadingNotice
    {
        public bool IsUpdateTitle { get; set; }
        public int ResLoadedCount { get; set; }
        public int ResTotalCount { get; set; }
        public string LoadingTitle { get; set; }
        public bool IsReleaseAfterAppoint { get; set; }

        public override void Revert()
        {
            base.Revert();

            ResTotalCount                                       = 0;
            ResLoadedCount                                      = 0;
            LoadingTitle                                        = string.Empty;
        }
    }
}
