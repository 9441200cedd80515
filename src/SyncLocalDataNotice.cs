/*
 * Notice reporting progress of the local-data resync. SendSyncProcess stamps the progress name and
 * both counts, then sends itself; SyncingLocalDataPage shows the counts.
 */
using UnityEngine;
using Jalnera.Framework.Cores.Notices;

public class SyncLocalDataNotice : Notice
{
    public int totalCount = 0;
    public int curIndex = 0;
    public void SendSyncProcess(int _curIndex, int _totalCount)
    {
        SetNoticeName(Consts.NOTICE_RESYNC_PROCESS);
        totalCount = _totalCount;
        curIndex = _curIndex;
        NoticeMgr.SendNotice(this);
    }
    /// <summary>
    /// After the base reset, zeroes both counts so a reused instance starts with no progress.
    /// </summary>
    public override void Revert()
    {
        base.Revert();
        totalCount = 0;
        curIndex = 0;
    }

}
