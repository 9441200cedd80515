/*
 * Plain data entity for one role entry, holding its flags, ids, asset names, song fields and two
 * arrays of instrument types and ids.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 角色信息实体结构
    /// </summary>
    public class ChildrenSongRoleInfo
    {
        public bool is_special;
        public bool have_bg;            // 是否携带背景
        public int position_id;
        public int special_ani_id;
        public string ab_name;
        public string asset_name;
        public string special_song;     // 特殊唱段
        public string song_num;
        public int skeleton_id;
        public bool isPiano;            // 是否又钢琴

        public int[] InstrumentsType;
        public int[] InstrumentsType_id;
    }
}
