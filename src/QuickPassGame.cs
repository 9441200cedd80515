using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;

/// <summary>
/// Tester shortcuts that send notice 2063. One way is three Escape presses; the other is five
/// Left/Right inputs spelling "ppqqp". Both are disabled when is_quick_passgame is not "true".
/// </summary>
public class QuickPassGame : MonoBehaviour
{
    int escCount = 0;
    private bool isQ = false;
    private bool isP = false;
    private bool isQuickPassGame = true;  // 允许跳关
    private bool isQuickUnlock = true;    // 是否开启快速解锁
    private bool isJump = false;
    private FramesTimer frames;

    public bool isDeleteLocalData = false;

    private string password;

    private FramesTimer passTimer;
    private int passwordNum = 0;
    private JSONObject mConfig = null;
    private ProfileProxy mProfileProxy = null;
    private string cellphone;

    void Update()
    {
        if(!isQuickPassGame)
            return;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Each press starts a new 0.5 timer that resets escCount, so the three presses must
            // come close together.
            frames = new FramesTimer(0.5f, 1, false);
            frames.Start(() =>
            {
                escCount = 0;
            });
            escCount++;

            if (escCount == 3)
            {
                Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_QUICK_PASS_GAME);
                escCount = 0;
            }
        }
    }

    void Start()
    {
        if(isDeleteLocalData)
        {
            PlayerPrefs.DeleteKey("PLAYEDDATA_00000000000");
            PlayerPrefs.DeleteKey("PLAYEDDATA_ISEXIST_00000000000");
        }
        Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_LOGIN_SUCCEED, SetQuickUnlock);
    }

    private string Password
    {
        get => password;
        set
        {
            password = value;
            // The code is checked only on the fifth input; a wrong sequence clears it and counting
            // starts again.
            if (passwordNum == 5)
            {
                if (password == "ppqqp")
                {
                    Debug.Log("跳关");
                    Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_QUICK_PASS_GAME);
                    isJump = true;
                }
                else
                {
                    Debug.Log("跳关密码错误");
                }
                password = "";
                passwordNum = 0;
            }
        }
    }

    public void Left()
    {
        // Only Left starts the 10 timer that clears a partial entry; Right does not.
        passTimer = new FramesTimer(10, 1, false);
        passTimer.Start(() =>
        {
            password = "";
            passwordNum = 0;
        });
        passwordNum++;
        Password += 'p';
    }

    public void Right()
    {
        passwordNum++;
        Password += 'q';
    }

    private void SetQuickUnlock(ref INotice param)
    {
        // The handler removes itself, so the QuickTest config is applied once.
        Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_LOGIN_SUCCEED, SetQuickUnlock);

        mConfig = Singletons<AssetBundlesManager>.Instance.GetClientConfig("QuickTest");
        // Both keys must be present in the config. Each flag is on only for the exact string
        // "true".
        isQuickPassGame = mConfig["is_quick_passgame"].str == "true";
        isQuickUnlock = mConfig["is_quick_unlock"].str == "true";
        if (!isQuickUnlock)
            return;
        mProfileProxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
        if (mProfileProxy != null)
        {
            cellphone = mProfileProxy.CellPhone;
        }
        // The local keys are prefixed with the phone number. If there is no profile, cellphone
        // stays null and the key is just "lock_state".
        string lockStateStr = Singletons<PlayerLocalData>.Instance.GetLocalStringData(cellphone + "lock_state");
        if (lockStateStr == "TRUE")
        {
            Singletons<PlayerLocalData>.Instance.UpdateLocalData(cellphone + "lock_residueTime", 10);
        }

        Singletons<Tester>.Instance.Log(-1, "log: 设置锁定时间为10秒");
    }

    public void IOSQuickPass()
    {
        if (!isQuickPassGame)
            return;
    }
}
