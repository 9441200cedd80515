/*
 * Wires the buy button of one store cell. A click first checks the player's login state: a guest
 * is sent to the login page, and only a logged-in player reaches onBuy with the cell's Item.
 */
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 商店里的一个商品格：点击购买时，未登录先打开登录页（登录页据此知道来自商店），已登录则交给 onBuy
    /// </summary>
    public class StoreCell : MonoBehaviour
    {
        [SerializeField]
        private Button m_BuyButton;

        public UnityAction<StoreItem> onBuy;

        public StoreItem Item { get; set; }

        private void Awake()
        {
            if (m_BuyButton != null)
            {
                m_BuyButton.onClick.AddListener(OnBuyClick);
            }
        }

        private void OnDestroy()
        {
            if (m_BuyButton != null)
            {
                m_BuyButton.onClick.RemoveListener(OnBuyClick);
            }
            // Clearing onBuy drops the owner's handler so the destroyed cell no longer holds it.
            onBuy = null;
        }

        private void OnBuyClick()
        {
            if (!Singletons<PlayerLocalData>.Instance.IsLogined)
            {
                ViewLoader.CheckUpdateAndOpenView("ui_login_page", "LoginPage", null, true, this);
                return;
            }
            if (onBuy != null)
            {
                // StoreItem is a struct, so the handler gets a copy, and changes it makes don't
                // reach Item.
                onBuy(Item);
            }
        }
    }
}
