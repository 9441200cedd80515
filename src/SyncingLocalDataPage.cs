/*
 * Page shown during the local-data resync. Init subscribes to progress and success notices. Each
 * progress notice rewrites the text as current over total, such as "3/10". The success notice
 * unsubscribes both handlers and hides the page.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.UI;
using Jalnera.Framework.Interfaces;

public class SyncingLocalDataPage : UIPage
{
    public Text process_Text;

    protected override void Init()
    {
        base.Init();
        mNoticeMgr.Register(Consts.NOTICE_RESYNC_PROCESS, OnGetSyncProcess);
        mNoticeMgr.Register(Consts.NOTICE_RESYNC_RECORED_SUCCESSED, OnCloseSyncPage);
    }

    /// <summary>
    /// Unsubscribes before hiding, so further progress notices no longer touch the hidden page.
    /// </summary>
    private void OnCloseSyncPage(ref INotice param)
    {
        mNoticeMgr.Unregister(Consts.NOTICE_RESYNC_RECORED_SUCCESSED, OnCloseSyncPage);
        mNoticeMgr.Unregister(Consts.NOTICE_RESYNC_PROCESS, OnGetSyncProcess);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Expects the notice sent by SyncLocalDataNotice.SendSyncProcess. The text updates only when
    /// process_Text is assigned.
    /// </summary>
    private void OnGetSyncProcess(ref INotice param)
    {
        SyncLocalDataNotice syncNotice = param as SyncLocalDataNotice;
        if (process_Text != null)
        {
            process_Text.text = syncNotice.curIndex + "/" + syncNotice.totalCount;
        }
    }

    protected override void OnClose(object sender = null, IUIEventArg arg = null)
    {
        base.OnClose(sender, arg);

    }
}
