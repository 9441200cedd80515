/*
 * Carries a child id and a level for a game request. Level reads and writes the public level
 * field, so both name the same value. Revert zeroes the level and empties ChildID but leaves
 * ShouldSyncToCurrent.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;

    public class NetGameNotice : Notice, INetGameNotice,IChildIDValue,ILevelValue
    {
        public int level;

        public override void Revert()
        {
            base.Revert();
            level = 0;
            ChildID = string.Empty;
        }

        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }

        public string ChildID { set; get; }

        public bool ShouldSyncToCurrent { set; get; }
    }
}
