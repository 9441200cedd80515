/*
 * On entry, destroys the game UI widget, hides the social controller and opens the study report
 * page. The page gets the word, experience flag and level from a MissionStudyReportParam; level 2
 * also emits a ChildrenSongFinish event.
 */
using Jalnera.Framework.Cores.Notices;

using Jalnera.Framework.Managers;

using Jalnera.Framework.StateMachines.States;

using Jalnera.Framework.Tools;

using Jalnera.Framework.UI;

using Jalnera.AppointerIOC.IOC;



namespace Jalnera.Game

{
    public class MissionStudyReportState : FState

    {





        public MissionStudyReportState() : base(MissionStateNames.STUDY_REPORT)

        {



        }



        public override void InitState(Jalnera.Framework.Interfaces.IStateParam param = null)

        {

            base.InitState(param);



            UIService<UIManager>.Instance.DestroyView<UIWidget> ("GameUIComponentWidget", false);

            Singletons<NoticeManager>.Instance.SendNotice((int)NoticeIDs.HideSocialContorller);



            // The param must be a MissionStudyReportParam; with any other type p is null and the
            // reads below throw.
            MissionStudyReportParam p = param as MissionStudyReportParam;

            StudyReportUIArg arg = new StudyReportUIArg() {

                word = p.currentWord,

                isExperience = p.isExperience,

                level = p.level

            };

            // Only level 2 raises the ChildrenSongFinish event, and it does so before the report
            // page opens.
            if (p.level == 2) {

                IOCManager.Emit<bool> ("ChildrenSongFinish", true, "GetBoolNotice", "");
            }

            UIService<UIManager>.Instance.OpenUI(this, arg);

        }




    }



    public class MissionStudyReportParam : MissionFSMParam

    {

        public int level;

        public string currentWord;

        public int lessonType;

        public bool isExperience;

    }





}
