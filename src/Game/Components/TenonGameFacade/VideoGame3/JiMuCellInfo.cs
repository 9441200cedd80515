/*
 * Stores a block's original position, top and right flags, its sprite renderer and two Spine
 * animations. Each physics collision that enters this object plays one fixed sound clip through a
 * pooled SoundNotice, unless openSound has been cleared.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Components.TenonGameFacade.VideoGame3
{
    public class JiMuCellInfo : MonoBehaviour
    {
        public Vector3 oriPos;
        public bool isTop;
        public bool isRight;
        public bool openSound = true;

        public SpriteRenderer spriteRenderer;
        public Spine.Unity.SkeletonAnimation spineAni;
        public Spine.Unity.SkeletonAnimation redAni;

        void OnCollisionEnter(Collision other)
        {
            // openSound starts true, so collisions are heard until something sets it false.
            if (!openSound)
            {
                return;
            }
            PlaySound("shipingfuxi_jimushangmianxiaochudiaoluo2");
        }

        public void PlaySound(string wordSoundName)
        {
            var sndNotice = Pooling<SoundNotice>.From();
            sndNotice.PlayAudio(wordSoundName);
            Pooling<SoundNotice>.To(sndNotice);
        }
    }
}
