/*
 * A slide unit that makes itself visible on Init and exposes its transform scale as ItemScale. On
 * each state update it moves itself to the first sibling, which in Unity UI draws it behind its
 * siblings.
 */
using ECSModule;
using UnityEngine;

namespace Jalnera.Game
{
    public class PicbookViewUnit : SlideUnit
    {
        public PicbookItem childItem;

        public override void Init()
        {
            base.Init();
            this.Visible(true);
        }

        private void OnDestroy()
        {
            childItem = null;
        }

        public Vector3 ItemScale
        {
            get
            {
                return transform.localScale;
            }
            set
            {
                transform.localScale = value;
            }
        }

        public override void UpdateState(int index, bool isPositive)
        {
            transform.SetAsFirstSibling();
        }
    }
}
