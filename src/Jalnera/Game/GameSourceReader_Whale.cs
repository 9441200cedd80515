/*
 * Reuses the crab loader with both clip prefixes set to the same name, so each word's wordAudio
 * and wordHintAudio come from a single asset.
 */
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 抓鲸鱼 声音资源
    /// </summary>
    public class GameSourceReader_Whale : GameSourceReader_Review_Crab
    {
        protected override void CommitAssets()
        {
            hintAudioName = "word_sound_normal_";
            wordAudioName = "word_sound_normal_";

            base.CommitAssets();
        }
    }
}
