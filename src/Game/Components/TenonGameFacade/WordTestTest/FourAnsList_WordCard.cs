/*
 * Holds a serialized list of AnswerPicInfo components from the ChildrenTest namespace; it has no
 * logic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Game.Components.TenonGameFacade.ChildrenTest;

namespace Game.Components.TenonGameFacade.WordTestTest
{
    public class FourAnsList_WordCard : MonoBehaviour
    {
        public List<AnswerPicInfo> AnsList;
    }
}
