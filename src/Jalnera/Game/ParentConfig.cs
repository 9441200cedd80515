/*
 * Reads parent-center settings from the source JSON of the setting table. Init must run first to
 * fetch it. Each getter then finds a row by group name and id and copies its fields into a new
 * content object. It returns null when the table, the group or the row is missing.
 */
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// 家长中心的配置：en_setting 表（ProxyEnMissions 的 kSetting）里四组行，各按 id 取：
    /// part 设置块，item 单项，other_item 单项的子项，content 文字
    /// </summary>
    public class ParentConfig : IParentConfig
    {
        /// <summary>
        /// Holds the whole table source, grouped by name and then keyed by id text; it stays null
        /// until Init runs.
        /// </summary>
        private JSONObject mTable;

        public IParentConfig Init()
        {
            mTable = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).GetTabelModel((int)ConfigTableEnum.kSetting).Source;
            return this;
        }

        public PartContent GetSettingContent(int id)
        {
            JSONObject row = Row("part", id);
            // The item id range set here tells the settings panel which items its block holds.
            return row == null ? null : new PartContent
            {
                NameId = row.GetIntValue("name_id"),
                KeyName = row.GetStringValue("key"),
                ItemStartId = row.GetIntValue("item_start_id"),
                ItemEndId = row.GetIntValue("item_end_id"),
            };
        }

        public ItemContent GetItemContent(int id)
        {
            return ItemOf(Row("item", id));
        }

        public ParentContent GetParentContent(int id)
        {
            JSONObject row = Row("content", id);
            return row == null ? null : new ParentContent { Text = row.GetStringValue("text") };
        }

        public ItemContent GetOtherItemContent(int id)
        {
            return ItemOf(Row("other_item", id));
        }

        /// <summary>
        /// Looks up text by content id; a missing row yields an empty string instead of null.
        /// </summary>
        public string this[int id, LanguageType type = LanguageType.Chinese]
        {
            get
            {
                ParentContent content = GetParentContent(id);
                return content == null ? string.Empty : content.Text;
            }
        }

        private JSONObject Row(string group, int id)
        {
            JSONObject rows = mTable != null ? mTable.GetField(group) : null;
            // Ids are looked up as decimal text, so id 3 reads the row keyed "3".
            return rows != null ? rows.GetField(id.ToString()) : null;
        }

        private static ItemContent ItemOf(JSONObject row)
        {
            // Shared by item and other_item rows, which use the same columns.
            return row == null ? null : new ItemContent
            {
                PrefabName = row.GetStringValue("prefab"),
                NameId = row.GetIntValue("name_id"),
                ItemKeyName = row.GetStringValue("key"),
                IconName = row.GetStringValue("icon"),
                AndroidValid = row.GetBoolValue("android_valid"),
                OtherItemStartId = row.GetIntValue("other_start_id"),
                OtherItemEndId = row.GetIntValue("other_end_id"),
            };
        }
    }
}
