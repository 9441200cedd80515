/*
 * A shell that rides a wheel slot and shows a letter sprite when opened. Update copies the slot's
 * position every frame, and ChangeShellState plays the open or close animation, scales the letter
 * in or out and records isOpenState.
 */
using Spine.Unity;
using UnityEngine;
using DG.Tweening;
using Spine;

namespace Jalnera.Game{
    public class Shell : MonoBehaviour {
        public int shellIndex;
        public Transform shellPosTF;
        public SkeletonAnimation shellAnim;
        public GameObject shellClose;   //关闭状态显示的图像物体
        public GameObject shellOpen;    //打开状态显示的图像物体
        public SpriteRenderer curShowWord;  //当前显示的字母
        public bool isOpenState;

        //改变壳子物体状态
        public void ChangeShellState(bool isOpen) {
            if (isOpen) {    //打开
                curShowWord.gameObject.SetActive(isOpen);
                // Dropping a pending ResetShell stops a close that is still finishing from
                // replacing the open animation with "he".
                shellAnim.state.Complete -= ResetShell;
                shellAnim.state.SetAnimation(0, "dakai", false);
                curShowWord.transform.DOScale(1, 0.5f).SetDelay(0.5f);
            } else {    //关闭
                curShowWord.transform.DOKill();
                curShowWord.transform.DOScale(0, 0.3f);
                shellAnim.state.SetAnimation(0, "guanbi", false);
                // Once "guanbi" ends, ResetShell plays "he" a single time and unsubscribes.
                shellAnim.state.Complete += ResetShell;
            }
            isOpenState = isOpen;
        }

        //关闭壳子后重置壳子状态
        private void ResetShell(TrackEntry trackEntry) {
            shellAnim.state.Complete -= ResetShell;
            shellAnim.state.SetAnimation(0, "he", false);
        }

        //重置壳子当前打开显示的图片缩放为0
        public void ResetCurShowPic() {
            // A zero duration sets the letter's scale to 0 at once.
            curShowWord.transform.DOScale(0, 0);
        }

        //获取壳子需要显示的图片
        public void SetCurShowWord(Sprite _curShowWordSprite =null) {
            curShowWord.sprite = _curShowWordSprite;
        }

        private void Update() {
            if (shellPosTF != null) {
                transform.position = shellPosTF.position;
            }
        }
    }
}
