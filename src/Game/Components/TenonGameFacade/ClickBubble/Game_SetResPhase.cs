/*
 * Base phase for resource setup that turns a 1-based word ID into its letter name, shared by the
 * bubble and stone resource phases.
 */
using UnityEngine;
using Jalnera.Game;
namespace Game.Components.TenonGameFacade.ClickBubble
{
    public class Game_SetResPhase : GamePhase
    {
       
        /// <summary>
        /// Maps 1 to 26 onto "A" to "Z" in order, e.g. 3 gives "C" and 26 gives "Z"; 0, negatives
        /// and anything above 26 fall to default and return string.Empty, never null.
        /// </summary>
        public string GetItemNameFromID(int wordID)
        {
            string name = string.Empty;
            switch (wordID)
            {
                case 1:
                    name="A";
                    break;
                case 2:
                    name="B";
                    break;
                case 3:
                    name="C";
                    break;
                case 4:
                    name="D";
                    break;
                case 5:
                    name="E";
                    break;
                case 6:
                    name="F";
                    break;
                case 7:
                    name="G";
                    break;
                case 8:
                    name="H";
                    break;
                case 9:
                    name="I";
                    break;
                case 10:
                    name="J";
                    break;
                case 11:
                    name="K";
                    break;
                case 12:
                    name="L";
                    break;
                case 13:
                    name="M";
                    break;
                case 14:
                    name="N";
                    break;
                case 15:
                    name="O";
                    break;
                case 16:
                    name="P";
                    break;
                case 17:
                    name="Q";
                    break;
                case 18:
                    name="R";
                    break;
                case 19:
                    name="S";
                    break;
                case 20:
                    name="T";
                    break;
                case 21:
                    name="U";
                    break;
                case 22:
                    name="V";
                    break;
                case 23:
                    name="W";
                    break;
                case 24:
                    name="X";
                    break;
                case 25:
                    name="Y";
                    break;
                case 26:
                    name="Z";
                    break;
                default:
                    break;
            }
            return name;
        }
    }
}
