/*
 * Couples a role's info with its instrument controller and configures that controller for the
 * selected mode and song. Special roles, and any role in mode 0, get an audio clip and a special
 * animation, plus speed and count parameters read from the song's JSON entry. Other roles get
 * instrument types, and piano roles also emit their skeleton id.
 */
using UnityEngine;
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.AppointerIOC.IOC;

namespace Jalnera.Game
{
    public class ChildrenSongRoleItem : IDispose
    {
        public ChildrenSongRoleInfo roleInfo;
        public RoleInstrumentController controller;
        private InstrumentsParameterInfo mInstrumentsParameterInfo;
        public void InitRoleController(int selectType, int songItemID, ref JSONObject currentSongJSON)
        {
            string songItemIDValue = songItemID.ToString();
            controller.selectType = selectType;
            controller.skeletonId = roleInfo.skeleton_id;
            if (roleInfo.is_special || selectType == 0)
            {
                // Example: songItemID 3 loads the clip named by special_song from
                // "en_children_songs/song_3.ab"; roles with have_bg also pass "3" to the
                // controller, and the others pass an empty string.
                AudioClip audioClip = GetAudioClip(songItemIDValue);
                int specialAniId = roleInfo.special_ani_id;
                if (roleInfo.have_bg)
                {
                    controller.SetRoleInstrumentInfo(audioClip, specialAniId, songItemIDValue);
                }
                else
                {
                    controller.SetRoleInstrumentInfo(audioClip, specialAniId, "");
                }
                // Picks this role's parameter entry from the current song's skeleton JSON by
                // song_num.
                mInstrumentsParameterInfo = JsonUtility.FromJson<InstrumentsParameterInfo>(currentSongJSON[roleInfo.song_num].ToString());
                SetInstrumentsParameter(mInstrumentsParameterInfo);
            }
            else
            {
                if (roleInfo.isPiano)
                {
                    IOCManager.Emit("SetPainoSkeletonId", controller.skeletonId, "GetIntNotice", "");
                }
                controller.SetInstrumentsTypes(roleInfo.InstrumentsType, roleInfo.InstrumentsType_id);
            }
        }

        private AudioClip GetAudioClip(string songItemIDValue)
        {
            var key = roleInfo.special_song;
            string url = "en_children_songs/" + "song_" + songItemIDValue + ".ab";
            return Singletons<AssetBundlesManager>.Instance.GetAsset<AudioClip>(url, key);
        }

        public Vector3 OldLocalScale => controller.transform.localScale;

        /// <summary>
        /// Copies each speed, count and sound flag of the parameter entry into the matching
        /// controller field.
        /// </summary>
        public void SetInstrumentsParameter(InstrumentsParameterInfo info)
        {
            controller.aniTimeScale = info.speed;
            controller.aniFastTimeScale = info.fast_speed;
            controller.aniUpTimeScale = info.up_speed;
            controller.mNum = info.m_num;
            controller.maxNum = info.max_num;
            controller.IsProlongedSound = info.is_prolonged;
            controller.IsOnlyFlatSound = info.is_flat;
        }

        public int RoleID => roleInfo.skeleton_id;

        /// <summary>
        /// Drops both references so the item no longer holds the controller or the role info.
        /// </summary>
        public void Dispose()
        {
            controller = null;
            roleInfo = null;
        }
    }
}
