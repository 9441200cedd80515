/*
 * Adapts the base pick phase for this game, and input starts closed. A correct pick closes input
 * and plays a find sound. A wrong pick plays a wrong sound, and if the picked answer's name parses
 * as an integer, it passes that number to Foundation.CutWsScore.
 */
using Jalnera.Framework;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using UnityEngine;

namespace Jalnera.Game
{
	public class SubmarinePickPhase : PickShapeClickPhase
	{
		int curName;
		protected override void OnPhaseStart(IGamePhaseParam param)
		{
			base.OnPhaseStart(param);
			mouseInputer.CloseInput();
		}

		protected override void PickCorrect(Transform tf)
		{
			base.PickCorrect(tf);

			mouseInputer.CloseInput();
			Foundation.PlayGameAudio("game_5_s_rock_find_something");
		}
		
		protected override void PickMistake(Transform arg0)
		{
			base.PickMistake(arg0);
			// A name that does not parse skips the score cut, but the wrong sound still plays.
			if(int.TryParse( m_AnswerList.GetAnswerNameFromObj(arg0.gameObject),out curName))
			{
				Foundation.CutWsScore(curName);
			};
			Foundation.PlayGameAudio("game_5_s_cards_wrong");
		}
	}
}
