/*
 * Builds the children's song play scene from data fetched through IOCManager. Awake creates the
 * player and the instrument sound controller and emits the serialized instrument items.
 * PlayeSceneInit then pulls ChildrenSongPlaySceneData and sets up the background, the instrument
 * buttons and the role prefabs in that order. All three steps read mPlaySceneData, so the fetch
 * must come first. Instrument buttons are shown only in mode 1, where the item list is trimmed or
 * grown to match the instrument count before sprites and sounds are assigned by index. Pruge
 * reclaims the player and the sound controller.
 */
using System.Collections.Generic;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Jalnera
{
    public class ChildrenSongPlaySceneController : MonoBehaviour
    {
        [SerializeField]
        private Image m_PlaySceneBg;
        [SerializeField]
        private Image m_PlaySceneSongNameColor;
        [SerializeField]
        private Text m_PlaySceneSongNameText;
        [SerializeField]
        private Transform m_InstrumentsBtnsBg;
        [SerializeField]
        private Transform m_InstrumentsBtnsParent;
        [SerializeField]
        private List<InstrumentsItem> m_InstrumentsItems;

        private Color mColor;

        private AssetBundlesManager m_AssetBundlesManager;
        /// <summary>
        /// Looks up the AssetBundlesManager singleton on first access and caches it in the backing
        /// field.
        /// </summary>
        public Jalnera.Framework.Managers.AssetBundlesManager mAssetBundlesManager
        {
            get
            {
                if (m_AssetBundlesManager == null)
                {
                    m_AssetBundlesManager = Singletons<AssetBundlesManager>.Instance;
                }
                return m_AssetBundlesManager;
            }
        }
        private ChildrenSongPlaySceneData mPlaySceneData;
        private ChildrenSongPlayer mPlayer;
        private InstrumentSoundController mInstrumentSoundController;

        private void Awake()
        {
            mPlayer = new ChildrenSongPlayer();
            mInstrumentSoundController = new InstrumentSoundController();

            IOCManager.Emit<List<InstrumentsItem>>("SetInstrumentsItems", m_InstrumentsItems, "GetInstrumentsNotice");
        }

        public void PlayeSceneInit()
        {
            // The current mPlaySceneData is sent as the emitted value and the result replaces it.
            // On the first call that field is still null.
            mPlaySceneData = IOCManager.Emit<ChildrenSongPlaySceneData>("GetChildrenSongPlaySceneData", mPlaySceneData, "GetChildrenSongPlaySceneDataNotice");

            // These steps all dereference mPlaySceneData, so they must run after the fetch above.
            PlaySceneBgInit();
            PlaySceneInstrumentBtnsInit();
            PlayScenePlayerInit();
        }

        /// <summary>
        /// Applies the background color, title text and text color. It then fades the text in over
        /// 0.7 seconds and scales the color bar's Y to 1 over 2 seconds; when that scale finishes,
        /// StartAdmireShotAnimation hides the bar and starts the player's animation.
        /// </summary>
        private void PlaySceneSongNameInit()
        {
            // mColor is reused as a scratch value for both colors, so each GetColor result is
            // assigned before the next call overwrites it.
            GetColor(ref mColor, mPlaySceneData.SongTitleInfo.song_title_bg_color);
            m_PlaySceneSongNameColor.color = mColor;
            m_PlaySceneSongNameText.text = mPlaySceneData.SongTitleInfo.song_title;
            GetColor(ref mColor, mPlaySceneData.SongTitleInfo.song_title_color);
            m_PlaySceneSongNameText.color = mColor;


            m_PlaySceneSongNameColor.gameObject.SetActive(true);
            m_PlaySceneSongNameText.DOFade(1, 0.7f);
            m_PlaySceneSongNameColor.transform.DOScaleY(1, 2).OnComplete(StartAdmireShotAnimation);
        }

        /// <summary>
        /// Expects three 0–255 numbers separated by semicolons; for example, "255;128;0" gives (1,
        /// 0.502, 0). Any other number of parts leaves vector unchanged, and float.Parse throws on
        /// a part that is not a number.
        /// </summary>
        private void GetColor(ref Color vector, string vectorStr)
        {
            string[] tempStr = vectorStr.Split(';');
            if (tempStr.Length == 3)
            {
                vector = new Color(float.Parse(tempStr[0]) / 255, float.Parse(tempStr[1]) / 255, float.Parse(tempStr[2]) / 255);
            }
        }

        private void StartAdmireShotAnimation()
        {
            m_PlaySceneSongNameColor.gameObject.SetActive(false);

            mPlayer.StartAdmireShotAnimation();
        }

        private void PlaySceneBgInit()
        {
            // The bundle path is built from SongStartID. For example, 3 gives
            // en_children_songs/song_3 with .ab appended. The sprite named scenebg is read from
            // that bundle.
            string path = $"en_children_songs/song_{mPlaySceneData.SongStartID}".Append(".ab");
            string assetPath = "scenebg";
            m_PlaySceneBg.sprite = Singletons<AssetBundlesManager>.Instance.GetAsset<Sprite>(path, assetPath);
        }

        private void PlaySceneInstrumentBtnsInit()
        {
            // Only mode 1 shows the instrument buttons and loads their sounds. Every other mode
            // hides the button background.
            if (mPlaySceneData.SelectedMode == 1)
            {
                m_InstrumentsBtnsBg.gameObject.SetActive(true);
                InstrumentListInit();
                InstrumentSoundsInit();
            }
            else
            {
                m_InstrumentsBtnsBg.gameObject.SetActive(false);
            }
        }

        private void PlayScenePlayerInit()
        {
            // Each role's position_id indexes RolePositions, whose entry holds x, y and z in its
            // first three elements.
            JSONObject resovlePositions = mPlaySceneData.RolePositions;
            int childrenSongRoleCount = mPlaySceneData.ChildrenSongRoles.Count;

            for (int i = 0; i < childrenSongRoleCount; i++)
            {
                // Each role entry is turned back into JSON text so JsonUtility can parse it into a
                // ChildrenSongRoleInfo.
                ChildrenSongRoleInfo groupRoleInfo = JsonUtility.FromJson<ChildrenSongRoleInfo>(mPlaySceneData.ChildrenSongRoles[i].ToString());
                int positionID = groupRoleInfo.position_id;

                JSONObject positionData = resovlePositions[positionID];

                Vector3 position = new Vector3(positionData[0].f, positionData[1].f, positionData[2].f);
                mPlayer.InitChildrenSongRolePrefab(position, mPlaySceneData, transform, ref groupRoleInfo);
            }
        }

        /// <summary>
        /// Matches the number of button items to the instrument count. If there are too many items,
        /// the extras are hidden and the method returns; if there are too few, clones are added.
        /// For example, 2 instruments and 4 items hides items 2 and 3, while 5 instruments and 3
        /// items adds two clones. When the counts are equal, nothing changes.
        /// </summary>
        private void InstrumentListInit()
        {
            int instrumentCount = mPlaySceneData.list_instrument.Length;
            int itemCount = m_InstrumentsItems.Count;

            if (instrumentCount < itemCount)
            {
                for (int i = instrumentCount; i < itemCount; i++)
                {
                    m_InstrumentsItems[i].gameObject.SetActive(false);
                }
                return;
            }
            if (instrumentCount > itemCount)
            {
                // New buttons are cloned from the first serialized item under
                // m_InstrumentsBtnsParent, so this branch needs at least one item in the list.
                GameObject itemGameObject = m_InstrumentsItems[0].gameObject;
                for (int i = itemCount; i < instrumentCount; i++)
                {
                    InstrumentsItem instrumentsItem = Instantiate(itemGameObject, m_InstrumentsBtnsParent).GetComponent<InstrumentsItem>();

                    if (!m_InstrumentsItems.Contains(instrumentsItem))
                    {
                        m_InstrumentsItems.Add(instrumentsItem);
                    }
                }
            }
        }

        /// <summary>
        /// Uses index i into m_InstrumentsItems and list_song_name, so it relies on
        /// InstrumentListInit having made enough items and on there being one song name per
        /// instrument.
        /// </summary>
        private void InstrumentSoundsInit()
        {
            int[] instruments = mPlaySceneData.list_instrument;
            string[] musicNames = mPlaySceneData.list_song_name;

            int instrumentCount = instruments.Length;

            for (int i = 0; i < instrumentCount; i++)
            {
                int instrumentID = instruments[i];
                // Each instrument id is emitted as AddSkeletonType before its button gets a sprite
                // and an audio source.
                IOCManager.Emit<int>("AddSkeletonType", instrumentID, "GetIntNotice");

                string assetBundlePath = "en_children_songs/song_".Append(mPlaySceneData.SongStartID.ToString(), ".ab");
                string assetPath = musicNames[i];

                m_InstrumentsItems[i].SetInstrumentsSprite(instrumentID);
                m_InstrumentsItems[i].SetAudioSource(assetBundlePath, assetPath);
            }
        }

        /// <summary>
        /// Reclaims the player and the sound controller and clears both fields.
        /// </summary>
        public void Pruge()
        {
            Utils.Reclaim(mPlayer);
            mPlayer = null;

            Utils.Reclaim(mInstrumentSoundController);
            mInstrumentSoundController = null;
        }
    }
}
