/*
 * Holds one named, Unity-serializable variable with separate int, float and bool value slots and a
 * type tag that defaults to Bool.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Timeline
{
    /// <summary>
    /// Playable variables
    /// </summary>
    [Serializable]
    public class PlayableVar
    {
        public static string NONE_NAME = "[none]";

        public string name;
        public int intValue;
        public float floatValue;
        public bool boolValue;

        public PlayableVarType type = PlayableVarType.Bool;
    }
}
