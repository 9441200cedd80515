/*
 * Holds navigation arguments: a sub-command plus either a MoveDirector or an island-visibility
 * flag, depending on which InitNavigation overload is called, and an offset that callers can set
 * freely. Purge puts every field back to its starting value: -1 index and offset, empty id,
 * visible island and no director.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;

    public class NavigationNotice : Notice
    {
        int mCurrentIndex = -1;
        string mCurrentId = string.Empty;
        int mOffsetValue = -1;
        bool mIsVisableIsland = true;
        MoveDirector mDirector;
        /// <summary>
        /// Read-only; set only by the bool overload of InitNavigation and reset to true by Purge.
        /// </summary>
        public bool IsVisableIsland
        {
            get
            {
                return mIsVisableIsland;
            }
        }

        /// <summary>
        /// Leaves mIsVisableIsland untouched, so it keeps its earlier value, or true after Purge.
        /// </summary>
        public void InitNavigation(int sub, MoveDirector director)
        {
            SetSubCommand(sub);
            mDirector = director;
        }

        /// <summary>
        /// Does not touch mDirector, so a director from an earlier call stays until Purge.
        /// </summary>
        public void InitNavigation(int sub, bool isVisable = true)
        {
            SetSubCommand(sub);

            mIsVisableIsland = isVisable;
        }

        protected override void Purge()
        {
            base.Purge();
            mCurrentIndex = -1;
            mCurrentId = string.Empty;
            mIsVisableIsland = true;
            mOffsetValue = -1;
            mDirector = null;
        }
        public MoveDirector Director
        {
            get
            {
                return mDirector;
            }
        }

        public int OffsetValue
        {
            get
            {
                return mOffsetValue;
            }
            set
            {
                mOffsetValue = value;
            }
        }
    }
}
