/*
 * Maps a prefab's m_Items slots by fixed index: 0 is the icon Image, 1 the name Text, 2 the
 * extra-info Text, 3 the Button and 4 the tip Text. Each cast assumes the prefab's array follows
 * that order. The item's size is read from its RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Jalnera.Game
{
    public class CommonItem : IItemEntry    //通用类型的小控件
    {
        public override Sprite Icon
        {
            set
            {
                (m_Items[0] as Image).sprite = value;
                (m_Items[0] as Image).SetNativeSize();
            }
        }

        public override string ItemName
        {
            get { return (m_Items[1] as Text).text; }
            set { (m_Items[1] as Text).text = value; }
        }

        public string OtherInfo
        {
            get { return (m_Items[2] as Text).text; }
            set { (m_Items[2] as Text).text = value;}
        }
 

        public override float ItemHeight{ get { return RectTran.rect.height; } }
  
        public override float ItemWidth { get { return RectTran.rect.width;} }

        public override void SetItemCallback(int index, UnityAction action)
        {
            // A negative index or a null action does nothing; beyond that check, slot 3 is always
            // the button that gets wired.
            if (index < 0 || action == null)
                return;

            Button tempBut = m_Items[3] as Button;
            tempBut.interactable = true;
            // Clearing the listeners first means repeated calls leave only the latest action on
            // the button.
            tempBut.onClick.RemoveAllListeners();
            tempBut.onClick.AddListener(action);
        }
        public override void SetTipsState(bool isVisable, string tipText = "New")
        {
            Text tip = m_Items[4] as Text;
            Color tipColor = tip.color;
            // The tip is hidden through alpha 0 rather than by deactivating it, so its text still
            // updates while hidden.
            tipColor.a = isVisable?1:0;
            tip.color = tipColor;
            tip.text = tipText;
        }
    }
}
