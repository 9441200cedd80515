/*
 * Wraps a serialized list of SwitchItem entries, exposed through the Items property.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Timeline
{
    [System.Serializable]
    public class SwitchItemList
    {
        [SerializeField]
        private List<SwitchItem> m_Items;

        public List<SwitchItem> Items
        {
            get
            {
                return m_Items;
            }

            set
            {
                m_Items = value;
            }
        }

        /// <summary>
        /// Items starts as an empty list rather than null, though its setter can still assign null
        /// later.
        /// </summary>
        public SwitchItemList()
        {
            Items = new List<SwitchItem>();
        }
    }
}
