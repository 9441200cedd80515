/*
 * Plain data for one song setting: role count, index, names, instruments and a raw JSON role list.
 */
namespace Jalnera.Game
{
    public class ChildrenSongSettingInfo
    {
        public int roleNum;

        public int Admire_Index;

        public string main;

        public string song_name;

        public int[] list_instrument;
        public string[] list_song_name;

        //机器人列表
        public JSONObject roleList;
    }
}
