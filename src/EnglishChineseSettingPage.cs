/*
 * A pop-up page whose single button toggles the mission language instead of closing anything. Each
 * click flips a local flag, shows one of two images and writes the matching value into the
 * missions data proxy. Init fetches that proxy, so it must run before any click. Opening the page
 * shows the button and closing it hides it.
 */
using Jalnera.Framework.UI;
using UnityEngine;
using Jalnera.Game;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using UnityEngine.UI;

public class EnglishChineseSettingPage : UIPage
{
    public Button btn;
    public Image enImage;
    public Image cnImage;
    protected override void Init()
    {
        base.Init();
        btn.onClick.AddListener(ClosePage);
        proxyEnMissions= Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
    }
    /// <summary>
    /// Starts false, so the first click switches to the Chinese image and sets IsSpeakEnglish to
    /// false; the second click switches back.
    /// </summary>
    bool isCn = false;
    private ProxyEnMissions proxyEnMissions;
    private void ClosePage()
    {
        isCn = !isCn;
        if (isCn)
        {
            cnImage.gameObject.SetActive(true);
            enImage.gameObject.SetActive(false);
            proxyEnMissions.IsSpeakEnglish = false;
        }
        else
        {
            cnImage.gameObject.SetActive(false);
            enImage.gameObject.SetActive(true);
            proxyEnMissions.IsSpeakEnglish = true;
        }
    }
    protected override void OnClose(object sender = null, IUIEventArg arg = null)
    {
        btn.gameObject.SetActive(false);
    }

    protected override void OnOpen(object sender = null, IUIEventArg arg = null)
    {
        btn.gameObject.SetActive(true);
    }
    public override UIShowMode PanelShowMode
    {
        get
        {
            return UIShowMode.PopUp;
        }
    }
}
