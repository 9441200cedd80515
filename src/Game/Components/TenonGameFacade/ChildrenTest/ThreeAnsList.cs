/*
 * Holds an inspector-assigned list of AnswerPicInfo entries on a GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.ChildrenTest
{
    public class ThreeAnsList : MonoBehaviour
    {
        public List<AnswerPicInfo> AnsList;
    }
}
