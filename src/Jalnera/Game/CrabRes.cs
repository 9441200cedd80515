/*
 * Holds a list of CrabResources set in the Unity inspector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
    public class CrabRes : MonoBehaviour
    {
        public List<CrabResources> crabResources;
    }
}
