/*
 * Declares the stage callbacks that each layout must implement; CaHeiBan is the only one that
 * takes a callback.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 视频游戏 2 的一种玩法版式：由 VideoGame2Common 按视频进度调用
    /// </summary>
    public interface IVideoGame2Type
    {
        void StartShow();

        void ShowWord(int wordIndex);

        void GameShow();

        void GameMove();

        void GameStart();

        void ClickResult(int _id, bool _r);

        void ErrorPass();

        void CaHeiBan(System.Action callBack);
    }
}
