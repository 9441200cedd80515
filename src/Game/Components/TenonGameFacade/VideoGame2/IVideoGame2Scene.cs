/*
 * Each scene implements the same steps, so one driver can run any of them: InitRes, the Step
 * methods, BeforeGame, LastStep, and click feedback through HasClicked, ShowRight and ShowWrong.
 * AfterGame returns an IEnumerator, so the caller can run it as a coroutine for the clicked
 * object.
 */
using System.Collections;
using UnityEngine;

namespace Game.Components.TenonGameFacade.VideoGame2
{
    /// <summary>
    /// 视频游戏 2 的一个场景：按视频进度一步步演示(Step1 到 Step5_3)，游戏前后的表现和点选反馈
    /// </summary>
    public interface IVideoGame2Scene
    {
        void InitRes();

        void ClearScene();

        void Step1();

        void Step2();

        void Step3();

        void Step4();

        void Step5();

        void Step5_2();

        void Step5_3();

        void LastStep();

        void BeforeGame();

        IEnumerator AfterGame(GameObject go);

        void HasClicked();

        void ShowRight(GameObject go);

        void ShowWrong(GameObject go);
    }
}
