/*
 * Column names that the study report reads from the picture book, word and related-word config
 * tables.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 学习报告读取的配置表字段名
    /// </summary>
    public static class ConfigField
    {
        //绘本表
        public const string picture_book_is_read_picname = "is_read_picname";
        /// <summary>
        /// The picture book's ws id is read from the "content" column.
        /// </summary>
        public const string picture_book_ws_id = "content";

        //单词表
        public const string single_word_level = "level";
        public const string single_word_point_id = "point_id";
        public const string single_word_w_name = "w_name";
        public const string single_word_word_sort = "word_sort";
        public const string single_word_word_type = "word_type";

        //关联词表
        public const string specific_words_word_id = "word_id";
    }
}
