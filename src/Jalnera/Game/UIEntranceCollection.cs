/*
 * Holds an inspector-set array of UI entrance infos. Init initializes each entry in order, and
 * Dispose reclaims the array through Utils.Reclaim.
 */
using Jalnera.Framework.Tools;
using System;
using UnityEngine;

namespace Jalnera.Game
{
    [Serializable]
    public class UIEntranceCollection : Jalnera.Framework.Interfaces.IDispose
    {
        [SerializeField]
        private UIEntrancerInfo[] m_UIEntrances;

        public void Dispose()
        {
            Utils.Reclaim(ref m_UIEntrances, true, true);
        }

        public void Init()
        {
            // The array and every element must be non-null, or Init throws part way through.
            int count = m_UIEntrances.Length;
            for (int i = 0; i < count; ++i)
            {
                m_UIEntrances[i].Init();
            }
        }
    }
}
