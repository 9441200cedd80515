/*
 * Holds the answer cards for one level; the game phase indexes AnsList by position 0 to 3 and
 * needs at least four entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Game.Components.TenonGameFacade.ChildrenTest;

namespace Game.Components.TenonGameFacade.WordTestTest
{
    public class FourAnsList_WordCard1 : MonoBehaviour
    {
        public List<AnswerPicInfo_WordCard1> AnsList;
    }
}
