/*
 * Runs the shared visual steps of a word-picture video game and hands each step on to a game-type
 * component through IVideoGame2Type. The constructor casts the component to that interface, then
 * Init copies the scene objects from VideoGame2ResList into fields and blanks every sprite
 * renderer. The public steps then load images from resPhase.resItem, fade them with DOTween,
 * scroll the main body and background, and call the matching method on the type component.
 */
using UnityEngine;
using System;
using Jalnera.Framework.Tools;
using Jalnera.Framework;
using Jalnera.Applications.Interfaces;
using DG.Tweening;
using Jalnera.Framework.Interfaces;
using Jalnera.Game;
using Game.Components.TenonGameFacade.VideoGame2;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏通用
    /// </summary>
    public class VideoGame2Common
    {
        /// <summary>
        /// The type component every public step ends by calling into.
        /// </summary>
        IVideoGame2Type mCurVideoGame2Type;
        VideoGame2ResList m_VideoGame2ResList;

        GameObject _mainBody;
        GameObject sceneBg;
        SpriteRenderer _letterPic;
        //表示单个单词下载
        SpriteRenderer _wordPic;
        SpriteRenderer _wordNamePic;
        //表示复习
        SpriteRenderer _wordPic1;
        SpriteRenderer _wordPic2;
        SpriteRenderer _wordPic3;
        /// <summary>
        /// Read on every step, so assigning a new phase changes the images loaded by the next call.
        /// </summary>
        public VideoGame2ResPhase resPhase { get; set; }

        public VideoGame2Common(VideoGameTypeComponent _videoGameTypeComponent, VideoGame2ResPhase _resPhase)

        {
            mCurVideoGame2Type = _videoGameTypeComponent as IVideoGame2Type;
            Init(_videoGameTypeComponent.videoGame2ResList, _resPhase);
        }

        private void ClearScene()
        {
            _letterPic.sprite = null;
            _wordPic.sprite = null;
            _wordNamePic.sprite = null;
            _wordPic1.sprite = null;
            _wordPic2.sprite = null;
            _wordPic3.sprite = null;

        }

        private void Init(VideoGame2ResList _videoGame2ResList, VideoGame2ResPhase _resPhase)
        {
            m_VideoGame2ResList = _videoGame2ResList;
            resPhase = _resPhase;
            // SetRes must come first: ClearScene writes through the renderer fields that SetRes
            // fills.
            SetRes();
            ClearScene();
        }

        private void SetRes()
        {
            _mainBody = m_VideoGame2ResList.mainBody;
            sceneBg = m_VideoGame2ResList.sceneBg;
            _letterPic = m_VideoGame2ResList.letterPic;
            _wordPic = m_VideoGame2ResList.wordPic;
            _wordNamePic = m_VideoGame2ResList.wordNamePic;
            _wordPic1 = m_VideoGame2ResList.wordPic1;
            _wordPic2 = m_VideoGame2ResList.wordPic2;
            _wordPic3 = m_VideoGame2ResList.wordPic3;


        }

        public void StartShow()
        {

            _letterPic.sprite = resPhase.resItem.letterPic;
            // A zero-length fade sets alpha to 0 at once, so the letter sprite is loaded but
            // hidden.
            _letterPic.DOFade(0, 0);
            mCurVideoGame2Type.StartShow();

        }

        public void ShowWord(int wordIndex)
        {
            // Word 1 scrolls the scene into place; words 2 and 3 keep that position and swap
            // sprites through CaHeiBan.
            if (wordIndex == 1)
            {
                _wordPic.DOFade(0, 0.0f);
                _wordNamePic.DOFade(0, 0);

                _wordPic.sprite = resPhase.resItem.wordPic1;
                _wordNamePic.sprite = resPhase.resItem.wordNamePic1;
                // Main body moves 19 units left and background 5 over one second, a parallax
                // scroll: from x=10 they end at -9 and 5. The word fades in when the background
                // tween completes.
                _mainBody.transform.DOMoveX(_mainBody.transform.position.x - 19, 1f);
                sceneBg.transform.DOMoveX(sceneBg.transform.position.x - 5, 1f).onComplete = () =>
                {
                    _wordPic.DOFade(1, 0.5f);
                    _wordNamePic.DOFade(1, 0.5f);
                };
            }
            else
            {
                // The sprite swap runs inside the callback, so it happens only when the type
                // component invokes it. Any index other than 2 or 3 just fades the current sprites
                // back in.
                CaHeiBan(() =>
                {
                    if (wordIndex == 2)
                    {
                        _wordPic.sprite = resPhase.resItem.wordPic2;
                        _wordNamePic.sprite = resPhase.resItem.wordNamePic2;

                    }
                    else if (wordIndex == 3)
                    {
                        _wordPic.sprite = resPhase.resItem.wordPic3;
                        _wordNamePic.sprite = resPhase.resItem.wordNamePic3;
                    }
                    _wordPic.DOFade(1, 0.5f);
                    _wordNamePic.DOFade(1, 0.5f);
                });
            }

            // Called right after the tweens start, not after they finish.
            mCurVideoGame2Type.ShowWord(wordIndex);

        }


        /// <summary>
        /// 游戏屏幕的移动
        /// </summary>
        public void GameMove()
        {
            UnityEngine.Debug.Log("game1");

            // Same offsets as ShowWord(1), so calling both scrolls the scene twice as far.
            sceneBg.transform.DOMoveX(sceneBg.transform.position.x - 5, 1f);
            _mainBody.transform.DOMoveX(_mainBody.transform.position.x - 19, 1f);

            _wordPic1.sprite = resPhase.resItem.wordPic1;
            _wordPic2.sprite = resPhase.resItem.wordPic2;
            _wordPic3.sprite = resPhase.resItem.wordPic3;

            // Review pictures are loaded but made invisible at once.
            _wordPic1.DOFade(0, 0.0f);
            _wordPic2.DOFade(0, 0.0f);
            _wordPic3.DOFade(0, 0.0f);

            mCurVideoGame2Type.GameMove();

        }
        /// <summary>
        /// 游戏素材的展示
        /// </summary>
        public void GameShow()
        {
            mCurVideoGame2Type.GameShow();


        }

        public void GameStart()
        {
            // Same setup as GameMove, but without scrolling the scene.
            _wordPic1.sprite = resPhase.resItem.wordPic1;
            _wordPic2.sprite = resPhase.resItem.wordPic2;
            _wordPic3.sprite = resPhase.resItem.wordPic3;

            _wordPic1.DOFade(0, 0.0f);
            _wordPic2.DOFade(0, 0.0f);
            _wordPic3.DOFade(0, 0.0f);

            mCurVideoGame2Type.GameStart();
        }
        /// <summary>
        /// 卡黑板的过程
        /// </summary>
        /// <param name="callBack"></param>
        public void CaHeiBan(Action callBack)
        {
            // When the callback runs is up to the type component.
            mCurVideoGame2Type.CaHeiBan(callBack);


        }

        /// <summary>
        /// 玩家点击过后的状态
        /// </summary>
        /// <param name="_r"></param>
        public void ClickResult(int _id, bool _r)
        {
            mCurVideoGame2Type.ClickResult(_id, _r);
        }



        public void ErrorPass()
        {
            mCurVideoGame2Type.ErrorPass();
        }


    }
}
