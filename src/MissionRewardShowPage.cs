/*
 * Shows the reward panel after missions end. Init hides both panels and binds both close buttons
 * to one handler. OnOpen reads a MissionRewardPaneType argument to show one panel and start its
 * Spine animation. Either close button then sends the reward-over notice, and Purge removes the
 * listeners.
 */
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

/// <summary>
/// 任务完成后出现的奖励界面（ps：全部完成和部分完成两套面板）
/// </summary>
public class MissionRewardShowPage : UIPage
{
    private NoticeManager mNoticeManager;

    public GameObject type1Panel;
    public SkeletonGraphic rewardSpineAni_1;
    public Button panelCloseBtn1;

    
    public GameObject type2Panel;
    public SkeletonGraphic rewardSpineAni_2;
    public Button panelCloseBtn2;

    protected override void Init()
    {
        base.Init();

        mNoticeManager = Singletons<NoticeManager>.Instance;
        type1Panel.SetActive(false);
        type2Panel.SetActive(false);
        panelCloseBtn1.onClick.AddListener(Click2NextState);
        panelCloseBtn2.onClick.AddListener(Click2NextState);
    }

    protected override void OnOpen(object sender = null, IUIEventArg arg = null)
    {
        base.OnOpen(sender, arg);
        /*
         *  PanelTye { 
         *      0 ：全部完成界面
         *      1： 有任务未完成界面
         *  }
         */
        Debug.LogError(" MissionRewardPaneType PanelTye = arg as MissionRewardPaneType;");

        // arg must be a MissionRewardPaneType, because null or any other type makes this cast null
        // and the field read below then throws a NullReferenceException.
        MissionRewardPaneType PanelTye = arg as MissionRewardPaneType;
        // panelType 0 picks the first panel, and every other value, such as 1, picks the second;
        // rewardNum is passed only in the first case.
        if (PanelTye.panelType == 0)
        {
            ShowType1Panel(PanelTye.rewardNum);
        }
        else
        {
            ShowType2Panel();
        }
    }
    
    protected override void Purge()
    {
        base.Purge();

        mNoticeManager = null;
        panelCloseBtn1.onClick.RemoveListener(Click2NextState);
        panelCloseBtn2.onClick.RemoveListener(Click2NextState);
    }

    private void ShowType1Panel(int num)
    {
        type1Panel.SetActive(true);
        rewardSpineAni_1.AnimationState.SetAnimation(0, "", false);
    }

    private void ShowType2Panel()
    {
        type2Panel.SetActive(true);
        rewardSpineAni_2.AnimationState.SetAnimation(0, "", false);

    }

    /// <summary>
    /// Both close buttons land here. The page does not close itself; it only sends the notice for
    /// other code to act on.
    /// </summary>
    private void Click2NextState()
    {
        mNoticeManager.SendNotice(Consts.NOTICE_MISSION_REWORD_OVER);
    }
    
}

/// <summary>
/// 用于转换任务UI
/// </summary>
public class MissionRewardPaneType
{
    public int panelType;
    public int rewardNum;
}
