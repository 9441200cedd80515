/*
 * Holds what a children's song play scene needs: instrument and song-name arrays, role, position
 * and skeleton JSON, the selected mode, the start song id and title info.
 */
namespace Jalnera.Game
{
    public class ChildrenSongPlaySceneData
    {
        public int[] list_instrument;
        public string[] list_song_name;
        public JSONObject RolePositions { get; set; }
        public JSONObject ChildrenSongRoles { get; set; }
        public JSONObject SkeletonParameter { get; set; }
        public int SelectedMode { get; set; }
        public int SongStartID { get; set; }
        public ChildrenSongSongTitleInfo SongTitleInfo { get; set; }

        public void Purge()
        {
        }
    }
}
