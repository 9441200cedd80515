/*
 * Card for a flipping game that sets up its two faces each time it is enabled and swaps their draw
 * order when flipped. OnEnable plays a drop-in tween that reopens mouse input when it ends. It
 * then calls InitCard, which swaps the front and back sprite references for a face-down start.
 * FlipBack toggles isFlip, swaps the sorting orders, moves the texture and word layers with them,
 * and tweens the X scale. OnDisable undoes the reference swap so the next enable starts from the
 * serialized layout.
 */
using Jalnera.Framework.ObjectPool;
using UnityEngine;
using DG.Tweening;
using Jalnera.Framework.Cores.Notices;
using UnityEngine.Rendering;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Cores.Interacters;

namespace Jalnera.Game
{
    /// <summary>
    /// 翻牌中的牌组件
    /// </summary>
    public class CardFlip : CardItem
    {

        /// <summary>
        /// 反面贴图
        /// </summary>
        [Space(10)]
        [Header("卡片背面")]
        public SpriteRenderer back;

        /// <summary>
        /// 机床背面层级
        /// </summary>
        public SortingGroup sortingGroup;

        /// <summary>
        /// Picks the starting face on each enable; FlipBack and OnDisable also read it to choose
        /// the texture order and to undo the swap.
        /// </summary>
        public bool initIsBack = true;

        /// <summary>
        /// 牌是否翻转过
        /// </summary>
        private bool isFlip = false;

        /// <summary>
        /// 缓存的反面
        /// </summary>
        private SpriteRenderer tempB;

        /// <summary>
        /// 缓存的正面
        /// </summary>
        private SpriteRenderer tempF;

        public AnimationCurve cardInitCurve;

        private Tweener flipTweener;

        private void OnEnable()
        {
            InitAnim();
            InitCard(initIsBack);
        }

        /// <summary>
        /// 卡牌初始运动
        /// </summary>
        void InitAnim()
        {
            // From() starts the card at local (0, 5, 0) and moves it back to where it was over one
            // second; input opens only when that move completes.
            transform.DOLocalMove(new Vector3(0, 5, 0), 1f, false).From().SetEase(cardInitCurve).OnComplete(Singletons<MouseInputer>.Instance.OpenInput);
        }

        /// <summary>
        /// 卡牌初始赋值
        /// </summary>
        /// <param name="_isBack"></param>
        /// <param name="_order"></param>
        public void InitCard(bool _isBack, int _order = 15)
        {
            isFlip = false;

            // Trace: with _isBack true, tempB = back and tempF = forword, so the next two lines
            // swap the references and the serialized back sprite fills the forword slot. With
            // false, both references stay as they were.
            if (_isBack)
            {
                tempB = back;
                tempF = forword;
            }
            else
            {
                tempB = forword;
                tempF = back;
            }

            forword = tempB;
            back = tempF;

            forword.sortingOrder = forwordSortingOrder;

            // The texture sits one above forwordSortingOrder for a face-up start and one below
            // backSortingOrder for a face-down start.
            if (texture != null)
            {
                if (!_isBack)
                {
                    texture.sortingOrder = forwordSortingOrder+1;
                }
                else
                {
                    texture.sortingOrder = backSortingOrder-1;
                }
                    
            }
                

            back.sortingOrder = backSortingOrder;

            if (sortingGroup != null)
            {
                sortingGroup.sortingOrder = _order;
            }

            // Word copies the texture's order, so a card with word set must also have texture set,
            // or this line throws.
            if (word != null)
            {
                word.sortingOrder=texture.sortingOrder;
            }
        }

        public void Flip()
        {
            // Parameterless entry point that forwards null to the one-argument Flip overload.
            Flip(null);
        }

        /// <summary>
        /// 翻牌动作
        /// </summary>
        public override void FlipBack()
        {
            // Each call alternates the state, so two calls bring the sorting orders back to where
            // InitCard left them.
            isFlip = !isFlip;

            if (isFlip)
            {
                forword.sortingOrder = backSortingOrder;
                if (texture != null)
                {
                    if (initIsBack)
                    {
                        texture.sortingOrder = forwordSortingOrder+1;
                    }
                    else
                    {
                        texture.sortingOrder = backSortingOrder-1;
                    }
                }
                back.sortingOrder = forwordSortingOrder;
            }
            else
            {
                forword.sortingOrder = forwordSortingOrder;
                if (texture != null)
                {
                    if (!initIsBack)
                    {
                        texture.sortingOrder = forwordSortingOrder + 1;
                    }
                    else
                    {
                        texture.sortingOrder = backSortingOrder - 1;
                    }
                }
                back.sortingOrder = backSortingOrder;
            }

            if (word != null)
            {
                word.sortingOrder = texture.sortingOrder;
            }

            // Tweens the X scale linearly to 1 over flipTime, then FlipComplete runs.
            flipTweener = transform.DOScaleX(1, flipTime).SetEase(Ease.Linear).OnComplete(FlipComplete);
        }

        public override void SetCardMaterial(Material cardM)
        {
            // One array holding the given material is set on all four renderers, so texture and
            // word must be set here as well.
            Material[] materials = new Material[] { cardM };
            forword.materials = materials;
            texture.materials = materials; 
            word.materials = materials;
            back.materials = materials;
        }

        private void OnDisable()
        {
            // InitCard swapped the references only for a face-down start; putting tempF and tempB
            // back restores the serialized layout.
            if (initIsBack)
            {
                forword = tempF;
                back = tempB;
            }
            isFlip = false;
        }
    }
}
