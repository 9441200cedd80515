/*
 * Description  : 小O的家UI界面原型，主要用于展示作用和入口
 */
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.UI;
using Jalnera.Game;
/// <summary>
/// Buttons for the five room objects, assigned in the inspector; Init binds each one to exactly one
/// Show handler below.
/// </summary>
public class LittleOHomePage : UIPage
{
    public Button shuJiaBtn;
    public Button biChuBtn;
    public Button shouYinJiBtn;
    public Button shuZhuoBtn;
    public Button huaPenBtn;


    /// <summary>
    /// Listeners are added after the base initialisation, and each click reaches only its matching
    /// handler.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        shuJiaBtn.onClick.AddListener(ShowLessons);
        biChuBtn.onClick.AddListener(ShowWordCard);
        shouYinJiBtn.onClick.AddListener(ShowChildSongs);
        shuZhuoBtn.onClick.AddListener(ShowHomeWork);
        huaPenBtn.onClick.AddListener(ShowSunFlower);
    }

    /// <summary>
    /// Every Show handler only writes a log line naming the room object and the feature it stands
    /// for; none of them opens another page.
    /// </summary>
    private void ShowSunFlower()
    {
        Debug.Log("（花盆）显示太阳花");
    }
    private void ShowHomeWork()
    {
        Debug.Log("（书桌）显示课后习题");
    }
    private void ShowChildSongs()
    {
        Debug.Log("（收音机）显示儿歌");
    }
    private void ShowWordCard()
    {
        Debug.Log("（壁橱）显示单词卡");
    }
    private void ShowLessons()
    {
        Debug.Log("（书架）显示课程一览");
    }
    protected override void OnOpen(object sender = null, IUIEventArg arg = null)
    {
        Debug.Log("打开小O的家！");
        base.OnOpen(sender, arg);
    }
    /// <summary>
    /// Closes the popup first, then moves the app state machine to the main page state.
    /// </summary>
    protected override void OnClose(object sender = null, IUIEventArg arg = null)
    {
        base.OnClose(sender, arg);
        // The state machine is looked up by the string key appFSM on each close rather than kept
        // in a field.
        FinessECS.SearchComponent<AppFSMComponent>("appFSM").StateName = ApplicationStateNames.MAINEST;
    }
    public override UIShowMode PanelShowMode => UIShowMode.PopUp;
}
