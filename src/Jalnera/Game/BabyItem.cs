/*
 * List entry that shows one child's profile by writing into the inherited m_Items array at fixed
 * indices: 0 is the head image, 2 the name text, 3 the title text, 4 the age text and 10 the
 * gender icon. Setters push values straight to those widgets. Only the name and the header can be
 * read back. A login cover stays visible while IsLogined is set to false.
 */
using Jalnera.Applications;
using Jalnera.Applications.UI;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class BabyItem : IItemEntry
    {
        [SerializeField]
        private GameObject m_LoginBg = null;
        [SerializeField]
        private Sprite[] m_HeaderPics = null;
        [SerializeField]
        private Sprite[] m_GenderPics = null;
        protected ProfileProxy mProfileProxy;
        /// <summary>
        /// Width and height come from the entry's own rect, so the list uses the prefab's laid-out
        /// size.
        /// </summary>
        public override float ItemHeight
        {
            get
            {
                return RectTran.rect.height;
            }
        }

        public override float ItemWidth
        {
            get
            {
                return this.RectTran.rect.width;
            }
        }

        public bool IsLogined
        {
            set
            {
                // The cover is active while not logged in and hidden once logged in.
                m_LoginBg.SetActive(!value);
            }
        }

        /// <summary>
        /// True picks the first entry of both the gender and the header sprite arrays plus the
        /// prince title. False picks the second entries and the princess title, so each array needs
        /// at least two sprites.
        /// </summary>
        public bool IsBoy
        {
            set
            {
                (m_Items[3] as Text).text = value ? "小王子" : "小公主";
                (m_Items[10] as Image).sprite = value ? m_GenderPics[0] : m_GenderPics[1];

                var head = m_Items[0] as Image;
                head.sprite = value ? m_HeaderPics[0] : m_HeaderPics[1];
                // SetNativeSize resizes the head image to the chosen sprite's pixel size.
                head.SetNativeSize();
            }
        }

        public string BabyName
        {
            get
            {
                return (m_Items[2] as Text).text;
            }
            set
            {
                (m_Items[2] as Text).text = value;
            }
        }
        public string Age
        {
            set
            {
                // Null or empty input leaves the previous age text as it is. Otherwise the age
                // unit suffix is appended to the value.
                if (!string.IsNullOrEmpty(value))
                {
                    (m_Items[4] as Text).text = GExtension.Append(value, "岁");
                }
            }
        }

        public Sprite Header
        {
            get
            {
                return (m_Items[0] as Image).sprite;
            }
            set
            {
                var head = m_Items[0] as Image;
                head.sprite = value;
                head.SetNativeSize();
            }
        }

        /// <summary>
        /// An entry at index that is not a Button is skipped by the null-conditional. Repeated
        /// calls add further listeners rather than replacing earlier ones.
        /// </summary>
        public override void SetItemCallback(int index, UnityEngine.Events.UnityAction action)
        {
            (m_Items[index] as Button)?.onClick.AddListener(action);
        }
    }
}
