/*
 * A card that shows its front. Each time it is enabled, the front gets forwordSortingOrder and the
 * image and word layers both get that value plus one. With the default of 15, they become 16.
 */
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 跟读卡片：正面朝上显示，启用时按设置的层级排好正面、图片和单词
    /// </summary>
    public class CardReadVoice : CardItem
    {
        private void OnEnable()
        {
            if (forword != null)
            {
                forword.sortingOrder = forwordSortingOrder;
            }
            if (texture != null)
            {
                texture.sortingOrder = forwordSortingOrder + 1;
            }
            if (word != null)
            {
                word.sortingOrder = forwordSortingOrder + 1;
            }
        }
    }
}
