/*
 * Plain data holding a song title's text, font color and background color.
 */
namespace Jalnera.Game
{
    public class ChildrenSongSongTitleInfo
    {
        public string song_title;           // 歌名的文本
        public string song_title_color;      // 歌名的字体颜色
        public string song_title_bg_color;       // 歌名的背景颜色
    }
}
