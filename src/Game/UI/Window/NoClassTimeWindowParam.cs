using Jalnera.Framework;
using ObjectPool = Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
#if G_LOG
using Jalnera.Framework.Tools;
#endif
using Jalnera.Game;
using UnityEngine.Events;

namespace Game.UI.Window
{
#pragma warning disable CS0428

    public class NoClassTimeWindowParam : IUIEventArg,IPoolItem
    {
        public string UINameOverride { get; set; }
        public UnityAction FreeClassFunc;
        public UnityAction BuyClassFunc;
        public UnityAction OnClosePageFunc;


        #region
        string IUIEventArg.UIName { get => "NoClassTimeWindow"; set { } }
        string IUIEventArg.UIABName { get => Consts.GetUIABName("no_class_time_window"); set { } }
        System.Action<INotice> IUIEventArg.LoadedCallBack { get; set; }

        public string Content{get;set;}
        public float StayTime{get;private set;}
        public float DisapearTime{get;private set;}
        #endregion


        public static NoClassTimeWindowParam Create(string content,float disapearTime=1.0f,float stayTime=0.7f)
        {
            NoClassTimeWindowParam data = ObjectPool.Pooling<NoClassTimeWindowParam>.From();
            data.Content = content;
            data.DisapearTime = disapearTime;
            data.StayTime = stayTime;
            return data;
        }

        public void Clean()
        {
            ObjectPool.Pooling<NoClassTimeWindowParam>.To(this);
        }

        public void Revert()
        {
            Content = string.Empty;
        }

    }
}
