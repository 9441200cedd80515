/*
 * Holds video IDs as string constants whose values spell exactly their own identifiers, so code
 * can pass a constant wherever the video name is expected. Because they are const, each value is
 * compiled into the code that uses it.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 视频课的视频 ID（即视频名）
    /// </summary>
    public static class VIDEO_NAME_ID
    {
        public const string SC004_picturebook_read_flow = "SC004_picturebook_read_flow";
        public const string SC011_picturebook_book_questions_1_mistake_2 = "SC011_picturebook_book_questions_1_mistake_2";
        public const string SC014_picturebook_book_questions_2_mistake_2 = "SC014_picturebook_book_questions_2_mistake_2";
        public const string SC017_picturebook_book_questions_3_mistake_2 = "SC017_picturebook_book_questions_3_mistake_2";
        public const string SC020_picturebook_book_questions_4_mistake_2 = "SC020_picturebook_book_questions_4_mistake_2";
        public const string SC022_children_song_enter = "SC022_children_song_enter";
        public const string SC023_picturebook_book_questions_5_mistake_2 = "SC023_picturebook_book_questions_5_mistake_2";
    }
}
