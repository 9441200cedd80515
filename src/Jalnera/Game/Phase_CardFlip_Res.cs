/*
 * Serializable containers that group card resources under a word, for editing in the Unity
 * inspector.
 */
using System;
using System.Collections.Generic;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    public class CardFlipRes : MonoBehaviour
    {
        public List<CardGroup> cardGroups;
    }

    [Serializable]
    public class CardGroup
    {
        public string cardGroupWord;
        public List<CardResource> cardResources;
    }
}
