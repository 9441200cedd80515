/*
 * A widget that loops the Spine "zan" animation while open; when a loop completes, it closes
 * itself and sends the close-reward-window notice. It is drawn with a translucent mask.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using Jalnera.Framework.Managers;
using Jalnera.Framework.UI;
using Spine.Unity;
using UnityEngine.SceneManagement;

/// <summary>
/// 游戏点赞
/// </summary>
public class GamePraiseWidget : global::Jalnera.Framework.UI.UIWidget
{
    [SerializeField]
    private SkeletonGraphic m_RewardAnimation;
    void Start()
    {

    }

    void Update()
    {

    }
    protected override void Init()
    {
        base.Init();
        IsVisable = true;
    }
    protected override void Purge()
    {
        base.Purge();
        m_RewardAnimation = null;
    }

    protected override void OnOpen(object sender = null, IUIEventArg arg = null)
    {
        base.OnOpen(sender, arg);

        m_RewardAnimation.AnimationState.SetAnimation(0, "zan", true);
        // The handler is subscribed after the animation is set and unsubscribes itself, so only
        // the first completion after each open closes the widget.
        m_RewardAnimation.AnimationState.Complete += OnAnimationCompleted;
    }

    private void OnAnimationCompleted(Spine.TrackEntry obj)
    {
        m_RewardAnimation.AnimationState.Complete -= OnAnimationCompleted;
        Close();

        // The notice is sent after Close has been called.
        Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_CLOSE_REWARD_WINDOW);
    }

    public override UIMaskMode MaskLucenyType => UIMaskMode.Translucence;
}
