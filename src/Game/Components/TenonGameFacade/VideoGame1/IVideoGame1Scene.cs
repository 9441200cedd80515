/*
 * Each scene implements the same steps, so one driver can run any of them: InitRes and ClearScene,
 * speaking, the teacher and student writing steps, and the two click games. ShowRight and
 * ShowWrong receive the clicked GameObject.
 */
using UnityEngine;

namespace Game.Components.TenonGameFacade.VideoGame1
{
    /// <summary>
    /// 视频游戏 1（学字母）的一个场景：读字母和单词、老师写、学生写、点选游戏
    /// </summary>
    public interface IVideoGame1Scene
    {
        void InitRes();

        void ClearScene();

        void SpeakLetter();

        void SpeakWord();

        void WriteUpLetterTeacher();

        void WriteUpLetterTeacher2();

        void WriteDownLetterTeacher();

        void WriteDownLetterTeacher2();

        void StudentWrite();

        void ClickGame1();

        void ClickGame2();

        void ShowRight(GameObject id);

        void ShowWrong(GameObject id);
    }
}
