/*
 * Declares the result notice sent when an answer is chosen, and the per-question config record:
 * layout type, ';'-separated content, and the 1-based position of the right answer.
 */
using UnityEngine;
using Random = System.Random;

namespace Game.Components.TenonGameFacade.PicBookGame_1
{
    public class Picbook1ResultNotice : Jalnera.Framework.Cores.Notices.Notice
    {
        public bool IsRight;
        public int AnsId;
        public bool IsTimeOut;

        public override void Revert()
        {
            base.Revert();
            IsRight = false;
            AnsId = 0;
        }
    }


    public class PicGame1Data
    {
        public int type;
        public string content;
        public int ansId;
    }
}
