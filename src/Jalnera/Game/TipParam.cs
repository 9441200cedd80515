/*
 * Pooled argument that opens the tip box: Create takes an instance from the pool and sets text and
 * timings, defaulting to a 1 fade-out and 0.7 stay, while the UI name and bundle name are fixed
 * and ignore assignment. Clean returns the instance to the pool.
 */
using System;
using Jalnera.Framework.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Game
{
    public class TipParam : IUIEventArg, IPoolItem
    {
        public string UINameOverride { get; set; }

        public string UIName { get { return "UITipBox"; } set { } }

        public string UIABName { get { return Consts.GetUIABName("ui_tips", true); } set { } }

        public Action<INotice> LoadedCallBack { get; set; }

        public string Content { get; set; }

        public float StayTime { get; private set; }

        public float DisapearTime { get; private set; }

        public static TipParam Create(string content, float disapearTime = 1f, float stayTime = 0.7f)
        {
            var param = Pooling<TipParam>.From();
            param.Content = content;
            param.DisapearTime = disapearTime;
            param.StayTime = stayTime;

            return param;
        }

        public void Clean()
        {
            Pooling<TipParam>.To(this);
        }

        public void Revert()
        {
            // Only the text is cleared; Create overwrites both timings on reuse.
            Content = string.Empty;
        }
    }
}
