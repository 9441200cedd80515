/*
 * Starts the evaluation flow from the start-evaluation button. It stops if the network check
 * returns true; otherwise it closes the evaluating page, clears the UI mask, resets letter data,
 * broadcasts an empty evaluate status and switches the mission state machine to the evaluation
 * game.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Applications.UI;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications;
using Jalnera.Framework.UI;
using DG.Tweening;

namespace Jalnera.Game
{
    public class MainestEvaCardComponent : MonoBehaviour
    {
		#region 评测面板

		// !!!! 请把下面的方法绑定在开始评测按钮的OnClick() 事件上~~~~，开始评测
        public void OnStartEvaluating()
        {
			if(NetDistributer.CheckAndPromptDisconnect())
			{
				return;
			}
			var levelUpUIAgent = FinessECS.GetUIAgent<PartsUIAgent>("EvaluatingPage", "UISystem");
			if (levelUpUIAgent != null)
			{
				levelUpUIAgent.IsClose=true;
				levelUpUIAgent.Vaild = true;
			}
				
			Singletons<UIRootBusiness>.Instance.SetMaskAlpha(false, 0.0f);
			Singletons<AllLettersData>.Instance.Init();
			// The notice object is taken from the pool and handed back right after Send.
			var evaluateStatusNotice = Pooling<CommonValueNotice<string>>.From();
			evaluateStatusNotice.SetValue(string.Empty);
			evaluateStatusNotice.Send((int)EVALUATE_NOTICE.CHANGE_EVALUATE_STATUS);
			Pooling<CommonValueNotice<string>>.To(evaluateStatusNotice);
            FinessECS.SearchComponent<MissionFSMComponent>("missionFSM").StateName = (int)MissionFSMComponent.FSM_EVALUATE.EVA_GAME;
        }
		#endregion
	}
}
