/*
 * Builds the fish game's word list: for each ID in WordIdGroupList it loads two sprites and a
 * sound from that word's asset bundle and appends an item holding them.
 */
using Jalnera.Game;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Game.Components.TenonGameFacade.ShootFish
{
    [System.Serializable]
    public class ShootFishResItem
    {
        public string ID;
        public Sprite UpWordSprite;
        public Sprite DonwWordSprite;
        public AudioClip wordSound;
    }

    public class ShootFishResReader : GameSourceReader
    {
        public List<ShootFishResItem> wordItemList = new List<ShootFishResItem>();
        /// <summary>
        /// Scratch fields filled by GetSprite and GetAuidoClip on each pass, then copied into a new
        /// item.
        /// </summary>
        private Sprite upWordPic;
        private Sprite lowerWordPic;
        private AudioClip wordSound;

        protected override void CommitAssets()
        {
            base.CommitAssets();
            // One StringBuilder is shared by reference across every Append call for all names.
            StringBuilder interactionSpineDataAssetPath = null;
            for (int i = 0; i < WordIdGroupList.Count; i++)
            {
                string resName = WordIdGroupList[i];
                // The bundle name and asset names are assembled from fixed prefixes and the word
                // ID.
                string abName = GExtension.Append(GExtension.Append("word_", ref interactionSpineDataAssetPath, WordIdGroupList[i]), ref interactionSpineDataAssetPath, "/", "word_", WordIdGroupList[i], ".ab");
                string picName = GExtension.Append("en_stage_2_uc_", ref interactionSpineDataAssetPath, resName);
                this.GetSprite(ref upWordPic, ref picName, abName);
                picName = GExtension.Append("en_stage_2_lc_", ref interactionSpineDataAssetPath, resName);
                this.GetSprite(ref lowerWordPic, ref picName, abName);
                string audioName = GExtension.Append("word_sound_normal_", ref interactionSpineDataAssetPath, resName);
                this.GetAuidoClip(ref wordSound, ref audioName, abName);
                ShootFishResItem resItem = new ShootFishResItem();
                // ID stays a string; ShootFishResPhase matches it against its word ID converted
                // with ToString.
                resItem.ID = WordIdGroupList[i];
                resItem.UpWordSprite = upWordPic;
                resItem.DonwWordSprite = lowerWordPic;
                resItem.wordSound = wordSound;
                wordItemList.Add(resItem);

            }
        }
    }
}
