// Stand-in for AVPro Video's RenderHeads.Media.AVProVideo.DisplayUGUI (AVPro Video is not on this
// machine): the UI graphic that would show a MediaPlayer's picture. No picture is decoded, so it shows its
// default texture. It draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo
{
    public class DisplayUGUI : MaskableGraphic
    {
        /// <summary>The texture shown while the player has no picture.</summary>
        public Texture _defaultTexture;
    }
}
