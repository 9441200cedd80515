/*
 * Integer ids of the mission state machine's states. They are passed to state constructors and to
 * ChangeState and ChangeFSMState calls. The values run from 0 to 15 without gaps, so every id is
 * distinct.
 */
namespace Jalnera.Game

{

    public class MissionStateNames

    {

        public const int MISSION_NAV_1 = 0;



        public const int CUT_SCENE = 1;

        public const int TIMELINE_SCENE = 2;

        public const int MISSION_NAV_2 = 3;

        public const int GAME_NORMAL = 4;

        public const int GAME_ASSESSMENT = 5;

        public const int LITTLE_O_HOME_SHOW = 6;

        public const int REWARD_SHOW = 7;

        public const int TRANSITION = 8;

        public const int PERIODICAL_REVIEW = 9;

        public const int GAME_TOTAL_REVIEW = 10;

        public const int GAME_BIG_RANDOM = 11;

        public const int MISSION_IDLE = 12;

        public const int GAME_EVALUATING = 13;

        public const int GAME_VIDEO_LESSON = 14;

        public const int STUDY_REPORT = 15;



    }





}
