/*
 * Seven plain int fields, from level to word_sort, copied by value as a struct.
 */
namespace Jalnera.Game
{
    public struct ArchInfo
    {
        public int level;
        public int word_id;
        public int group_id;
        public int game_id;
        public int game_type;
        public int stage_id;
        public int word_sort;
    }
}
