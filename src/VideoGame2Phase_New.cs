/*
 * Runs one phase of a video game round. On start it hooks mouse clicks and the video-game "next"
 * notice, picks the scene component that matches the serialized scene type, and hands it with
 * resPhase to a VideoGame2Common that plays the shows. Each "next" notice moves a step counter
 * forward while the last answer stands as right; the steps show words, move the game, then open
 * clicking with a new expected id. Clicks compare the clicked object's clickId with rightId, force
 * a pass after two wrong clicks, and broadcast each result as a pooled notice.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalnera.Framework.Managers;
using Jalnera.Game;
using Game.Components.TenonGameFacade.VideoGame2;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
/// <summary>
/// 视频游戏第二关新视频使用说明
/// 1：precedence改为20
/// 2：修改视频游戏类型列表中的对象为新的类型对象
/// 3：将这个脚本挂在GamePhase上面，记得删除老的脚本
/// 4：删除老的预制体，
/// 5：删除老场景的中视频播放器camera在canvas下面的视频播放器，换上新视频播放器
/// 6：修改每个场景中脚本继承类型
/// </summary>
public class VideoGame2Phase_New : GamePhase
{
    public LayerMask layerMask;//进行同一格式操作
    private MouseInputer mouseInputer;

    public VideoGame2ResPhase resPhase;
    /// <summary>
    /// Step counter: Step1 sets it to 1 and each accepted "next" notice adds one; values past 8
    /// select no action.
    /// </summary>
    private int step;
    /// <summary>
    /// Click id counted as correct; it stays 0 until step 5 sets it to 1, and steps 7 and 8 raise
    /// it to 2 and 3.
    /// </summary>
    private int rightId = 0;
    /// <summary>
    /// Wrong clicks since the last correct click or forced pass.
    /// </summary>
    private int wrongNum = 0;

    /// <summary>
    /// Gate for OnClickGo; it is set by some steps and by a rejected "next", and cleared by the
    /// first click it lets through.
    /// </summary>
    private bool canClick = false;
    private int wordId;
    [SerializeField]
    private VideoGame2SceneType sceneType;
    [Header("场景类型列表")]
    public List<Jalnera.Game.VideoGame2Type> videoGameTypeComponentList;
    /// <summary>
    /// 当前场景脚本
    /// </summary>
    private VideoGameTypeComponent curVideoGameType;
    /// <summary>
    /// 视频2公共方法类
    /// </summary>
    private VideoGame2Common videoGame2Common;
    /// <summary>
    /// The notice handler is registered before InitRes, so notices raised by the opening show
    /// already reach NextStep.
    /// </summary>
    protected override void OnPhaseStart(IGamePhaseParam param)
    {
        Debug.Log("视频游戏2开始啦！");
        mouseInputer = Singletons<MouseInputer>.Instance;
        mouseInputer.Init(true, 5, layerMask);
        mouseInputer.onClickObjDown += OnClickGo;
        mouseInputer.IsNullStart = false;

        Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_VIDEO_GAME_NEXT, NextStep);
        // Takes the first key of the current word list; here the id is only logged.
        wordId = Foundation.curPlayWordTrueIdList.Keys[0];
        Debug.Log("当前字母ID" + wordId);
        InitRes();
    }

    /// <summary>
    /// Needs an entry whose sceneType equals the serialized sceneType; the first match wins and is
    /// initialised before VideoGame2Common is built around it.
    /// </summary>
    private void InitRes()
    {
        for (int i = 0; i < videoGameTypeComponentList.Count; i++)
        {
            if (videoGameTypeComponentList[i].sceneType == sceneType)
            {
                curVideoGameType = videoGameTypeComponentList[i].videoGameTypeComponent;
                break;
            }
        }

        curVideoGameType.InitGameBody();

        videoGame2Common = new VideoGame2Common(curVideoGameType, resPhase);
        Step1();
    }

    private void Step1()
    {
        step++;
        videoGame2Common.StartShow();
    }

    /// <summary>
    /// When the last click was wrong, the step is not advanced; clicking is reopened so the same
    /// round can be retried.
    /// </summary>
    private void NextStep(ref INotice param)
    {
        if (isRight)
            step++;
        else
        {
            canClick = true;
            return;
        }
        switch (step)
        {
            // Steps 2 to 4 show words 1 to 3; for example step 3 calls ShowWord(2).
            case 2:
            case 3:
            case 4:
                videoGame2Common.ShowWord(step - 1);
                break;
            // Clicking stays closed here; only the expected id is set before the game moves.
            case 5:
                videoGame2Common.GameMove();
                //存储正确ID
                rightId = 1;
                break;
            case 6:
                canClick = true;
                videoGame2Common.GameShow();

                break;
            case 7:
                canClick = true;
                rightId = 2;
                videoGame2Common.GameStart();
                break;
            case 8:
                canClick = true;
                rightId = 3;
                videoGame2Common.GameStart();

                break;
        }
    }
    /// <summary>
    /// 点击精灵触发点
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickGo(InputData arg0)
    {
        // Clearing the flag first means each opening of the gate accepts one click.
        if (!canClick) return;
        canClick = false;
        var clickId = arg0.target.GetComponent<VideoGame2ClickInfo>().clickId;
        if (clickId != rightId)
        {
            //进行的错误逻辑
            //结果出现问题，点击错误
            isRight = false;
            wrongNum++;
            Debug.Log("错误");

            //错误通知
            videoGame2Common.ClickResult(clickId,false);

            // On the second wrong click isRight is set back to true, so the next "next" notice
            // advances the step as if the answer were right.
            if (wrongNum == 2)
            {
                //直接跳过
                isRight = true;
                videoGame2Common.ErrorPass();
                wrongNum = 0;
            }

        }
        else
        {
            //进行的正确逻辑
            isRight = true;
            Debug.Log("正确");

            videoGame2Common.ClickResult(clickId, true);
            wrongNum = 0;

        }
        //通知点击开关
        var notice = Pooling<CommonValueNotice<bool>>.From();
        notice.Call(Consts.NOTICE_VIDEO_GAME_RESULT,clickId == rightId);
        Pooling<CommonValueNotice<bool>>.To(notice);

    }

    /// <summary>
    /// Maps a word id to a scene through list membership; ids in cookTrueIdList give Farm, and all
    /// other ids, listed or not, give Magic.
    /// </summary>
    private VideoGame2SceneType GetSceneType(int wordId)
    {
        VideoGame2SceneType sceneType = VideoGame2SceneType.Magic;
        List<int> magicTrueIdList = new List<int> { 10, 14, 17, 18, 21, 22, 24 };
        List<int> magicFalseIdList = new List<int> { 6, 9, 15, 19, 23, 25 };
        List<int> cookTrueIdList = new List<int> { 1, 3, 4, 7, 8, 12, 16};
        List<int> cookFalseIdList = new List<int> { 2, 5, 11, 13, 20, 26 };

        if (magicTrueIdList.Contains(wordId))
        {
            sceneType = VideoGame2SceneType.Magic;
        }
        else if (magicFalseIdList.Contains(wordId))
        {
            sceneType = VideoGame2SceneType.Magic;
        }
        else if (cookTrueIdList.Contains(wordId))
        {
            sceneType = VideoGame2SceneType.Farm;
        }
        else if (cookFalseIdList.Contains(wordId))
        {
            sceneType = VideoGame2SceneType.Magic;
        }

        return sceneType;

    }

    private bool isRight = true;
    void Update()
    {
        mouseInputer?.CheckInteracting();
        // Pressing L calls NextStep with a null notice, taking the same path as a real "next"
        // notice.
        if (Input.GetKeyDown(KeyCode.L))
        {
            INotice tmp = null;
            NextStep(ref tmp);
        }

    }
}
