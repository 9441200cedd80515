/*
 * Carries the arguments for opening the word-card table page. The page name is fixed, and the
 * asset bundle name is built by Consts.GetUIABName. The caller fills typeID and cardInfoRes.
 * Instances are reused through a pool: Create takes one from Pooling, Clean hands it back, and
 * Revert clears the card resource reference.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Game;
using Jalnera.Applications.UI;
using Jalnera.Framework.UI;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Game
{
    public class UIWordCardArg : IUIEventArg, IPoolItem
    {
        public int typeID;
        public ClassifyInfoResource cardInfoRes;

        public string UINameOverride { get; set; }

        public string UIName
        {
            get
            {
                return "WordCardTablePage";
            }

            // The setter ignores its value, so UIName always reads the fixed page name whatever a
            // caller assigns.
            set
            {

            }
        }

        public string UIABName
        {
            get
            {
                return Consts.GetUIABName("ui_word_card", true);
            }

            set
            {
            }
        }

        public Action<INotice> LoadedCallBack
        {
            get;
            set;
        }

        public static UIWordCardArg Create()
        {
            return Pooling<UIWordCardArg>.From(null);
        }

        public void Clean()
        {
            Pooling<UIWordCardArg>.To(this, null);
        }

        public void Revert()
        {
            cardInfoRes = null;
        }
    }
}
