/*
 * Moves a pooled sunflower image from its anchored position to a target. GotoToTarget stores
 * origin and offset and registers UpdatePos with the game updater, which, after an optional delay,
 * moves x linearly and y along m_Curve[0]. When the time is up it unregisters, plays the reward
 * page's sunflower sound, runs the move-over action and any queued callbacks once, hides the image
 * and returns itself to the pool. Fade separately raises the image alpha.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.Tools;
using Jalnera.Framework;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;

namespace Jalnera.Game
{
    public class Sunflower : MonoBehaviour
    {
        [SerializeField]
        Image m_Sunflower;
        [SerializeField]
        AnimationCurve[] m_Curve;
        [SerializeField]
        RectTransform m_RectTran;
              
        float mTime = 0f;

        float mDelay = 0f;

        float mTimeCount = 0f;

        Action mOver;

        Vector2 mOrigin = Vector2.zero;
        Vector2 mTarget = Vector2.zero;
        Vector3 mOringinScale = Vector3.zero;
        Vector2 mOffset = Vector2.zero;

        Vector2 mTmpPos = Vector2.zero;

        bool mAppeared = false;
        Action mCallback;

        JSONObject mConfig;

        // Use this for initialization
        void Awake()
        {
            gameObject.name = GetType().Name;
            mConfig = Singletons<AssetBundlesManager>.Instance.GetClientConfig("RewardPage");
        }

        /// <summary>
        /// The setter combines with +=, so several callbacks can queue up; all are cleared after
        /// they fire.
        /// </summary>
        public Action CallBack { set => mCallback += value; }

        public Vector2 Position2D { get => m_RectTran.anchoredPosition; 
            set{
                // Zeroing localPosition first clears any z offset before the anchored position is
                // applied.
                transform.localPosition = Vector3.zero;
                m_RectTran.anchoredPosition = value; 
                }
        }

        public Vector3 LocScale { get => transform.localScale; set => transform.localScale = value; }

        public Transform Parent { set => transform.SetParent(value, false); }

        public void Fade(float time, float delay)
        {
            m_Sunflower.FadeTo(1f, time,  EaseType.Linear).SetDelay(delay);
        }

        public void GotoToTarget(Vector2 target, float time, float delay=0.0f, Action moveOver=null)
        {
            // A non-positive time returns without registering, so neither moveOver nor callbacks
            // fire.
            if(time <= 0.0f)
                return;
            mTime = time;
            mDelay = delay;
            mOver = moveOver;
            mTarget = target;
            mOrigin = m_RectTran.anchoredPosition;
            mOffset = mTarget - mOrigin;
            Singletons<GameUpdater>.Instance.Add(UpdatePos);
        }

        void UpdatePos(int t)
        {
            mTimeCount += Time.deltaTime;

            if (mTimeCount - mDelay > 0.0f)
            {
                // Example: time 1, delay 0.2 and 0.7 s elapsed give progress 0.5, so x is halfway
                // and y is offset.y times m_Curve[0] at 0.5.
                mTmpPos.x = mOrigin.x + (mTimeCount - mDelay) / mTime * mOffset.x;
                mTmpPos.y = mOrigin.y + m_Curve[0].Evaluate((mTimeCount - mDelay) / mTime) * mOffset.y;
                m_RectTran.anchoredPosition = mTmpPos;
            }
            if(mTimeCount-mDelay>mTime)
            {
                Singletons<GameUpdater>.Instance.Remove(UpdatePos);
                // Counters reset so the pooled instance can start a later GotoToTarget from zero.
                mTime = 0f;
                mDelay = 0f;
                mTimeCount = 0f;
                mAppeared = false;
                mTarget = Vector2.zero;
                var sound = Pooling<SoundNotice>.From(null);
                sound.PlayAudio(mConfig["sound_sunflower"].str);
                Pooling<SoundNotice>.To(sound, null);
                if (mOver != null)
                {
                    mOver();
                    mOver = null;
                }
                if (mCallback != null)
                {
                    mCallback();
                    mCallback = null;
                }
                // Alpha 0 hides it until Fade raises it again.
                m_Sunflower.color = new Color(1f, 1f, 1f, 0.0f);
                Singletons<GameObjectPoolManager>.Instance.ToPool(Consts.POOL_ASSET_SUNFLOWER, this);
            }
        }
    }
}
