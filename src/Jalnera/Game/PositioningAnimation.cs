/*
 * Loops an idle Spine animation on a SkeletonGraphic; each button click plays a one-shot animation
 * once, then returns to the idle loop. Start picks both animations by index from the skeleton
 * data's animation list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
public class PositioningAnimation : MonoBehaviour
{
    [SerializeField]
    private Button m_ChangeAniBtn;
    [SerializeField]
    private Spine.Unity.SkeletonGraphic m_PosiyioningAni;
    [SerializeField]
    private int m_ClikeIndex;
    [SerializeField]
    private int m_StaticIndex;


    private string m_AnimationNamem;
   private string m_WaimtAnimationName;
    /// <summary>
    /// 开始
    /// </summary>
    void Start()
    {
        m_ChangeAniBtn.onClick.AddListener(ChangeAni);

        // Both indices must be within the skeleton's animation count.
        m_AnimationNamem = m_PosiyioningAni.Skeleton.Data.animations.Items[m_ClikeIndex].name;
        m_WaimtAnimationName = m_PosiyioningAni.Skeleton.Data.animations.Items[m_StaticIndex].name;

        m_PosiyioningAni.AnimationState.SetAnimation(0, m_WaimtAnimationName, true);

    }


    private void ChangeAni()
    {
       
        // The handler is added to this track entry only, so each click's entry hooks it once.
        m_PosiyioningAni.AnimationState.SetAnimation(0, m_AnimationNamem, false).Complete += T;
    }

    void T(Spine.TrackEntry trackEntry)
    {
        //要播放的动画(这里播放待机动画)   
        m_PosiyioningAni.AnimationState.SetAnimation(0, m_WaimtAnimationName, true);     
    }
}
}
