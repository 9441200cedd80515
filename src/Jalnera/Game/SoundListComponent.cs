/*
 * Optionally activates its audio clip list through the SoundNotice on Awake, and deactivates the
 * same list on destroy. mIsAdditionAuto records whether activation happened, so OnDestroy only
 * deactivates what Awake activated.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    public class SoundListComponent : MonoBehaviour
    {
        [SerializeField]
        private bool m_IsAddSoundsInAwake ;

        private bool mIsAdditionAuto;
        public List<AudioClip> m_SoundList;

        private void Awake()
        {
            if (!m_IsAddSoundsInAwake) return;
        
            MethodParmsExtensions.Var("ActiveAudioList", m_SoundList).VarEnd<ISoundNotice>("SoundNotice");
            mIsAdditionAuto = true;
        }

        private void OnDestroy()
        {
            if (mIsAdditionAuto)
            {
	            MethodParmsExtensions.Var("DeactiveAudioList", m_SoundList).VarEnd<ISoundNotice>("SoundNotice");
	            mIsAdditionAuto = false;
            }
        }
    }
}
