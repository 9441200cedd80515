/*
 * Carries the step name, the small-helper flag and the level to LittleOHint; each method fills
 * these fields, names the notice for the hint or the exit channel, and sends itself.
 */
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    public class LittleOHintNotice : Notice
    {
        public string stepName;
        public bool isSmallO;
        public int level;

        public void StartHint(string _stepName, bool _isSmallO, int _level = -1)
        {
            stepName = _stepName;
            isSmallO = _isSmallO;
            level = _level;
            SetNoticeName(Consts.NOTICE_VIDEO_GAME_LITTLE_O_HINT);
            NoticeMgr.SendNotice(this);
        }

        public void ExitHint(bool _isSmallO, int _level = -1)
        {
            isSmallO = _isSmallO;
            level = _level;
            SetNoticeName(Consts.NOTICE_VIDEO_GAME_LITTLE_O_HINT_EXIT);
            NoticeMgr.SendNotice(this);
        }
    }
}
