/*
 * Shows the device camera on a RawImage. While checking, it grabs a camera frame on a fixed
 * unscaled interval, hands it to the face detector, and turns the face count into a lesson
 * continue or pause notice. OpenCam has to run first, since Update waits for a playing camera.
 * mIsDetecting keeps only one detection in flight at a time.
 */
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 课程摄像头：打开后把画面显示在 RawImage 上；开始检测后每隔 m_DetectInterval 秒取一帧做人脸检测，
    /// 没有人脸时发出课程暂停通知（3216），人脸回来时发出课程继续通知（3217）。
    /// readyAnim 为 false 时（提示动画正在播放）不取帧。
    /// </summary>
    public class UseCameraController : MonoBehaviour
    {
        [SerializeField]
        private RawImage m_CamImage;
        [SerializeField]
        private float m_DetectInterval = 3f;

        /// <summary>
        /// 提示动画已就绪，可以根据检测结果暂停或继续课程
        /// </summary>
        public bool readyAnim = true;

        private WebCamTexture mCamTexture;
        private bool mIsChecking;
        private bool mIsDetecting;
        private float mTime;

        public void OpenCam()
        {
            if (mCamTexture == null)
            {
                // One WebCamTexture is created and then reused by every later OpenCam call.
                mCamTexture = new WebCamTexture();
            }
            if (m_CamImage == null)
            {
                // Without an assigned image, the first RawImage among the children, inactive ones
                // included, is used.
                m_CamImage = GetComponentInChildren<RawImage>(true);
            }
            if (m_CamImage != null)
            {
                m_CamImage.texture = mCamTexture;
            }
            mCamTexture.Play();
        }

        public void CloseCam()
        {
            // Stopping the check first means that a detection result arriving later is ignored by
            // OnFaceDetected.
            EndCheck();
            if (mCamTexture != null && mCamTexture.isPlaying)
            {
                mCamTexture.Stop();
            }
        }

        public void StartCheck()
        {
            mIsChecking = true;
            mTime = 0f;
        }

        public void EndCheck()
        {
            mIsChecking = false;
        }

        private void Update()
        {
            // While a detection is in flight the timer stands still, so the next frame is taken a
            // full interval after the previous result returns.
            if (!mIsChecking || !readyAnim || mIsDetecting || mCamTexture == null || !mCamTexture.isPlaying)
            {
                return;
            }
            // The lesson pause sets the time scale to 0, so the interval runs on unscaled time.
            mTime += Time.unscaledDeltaTime;
            if (mTime < m_DetectInterval)
            {
                return;
            }
            mTime = 0f;
            // GetPixels copies the whole current camera image into a new texture, which is what
            // gets sent for detection.
            Texture2D frame = new Texture2D(mCamTexture.width, mCamTexture.height);
            frame.SetPixels(mCamTexture.GetPixels());
            frame.Apply();
            mIsDetecting = true;
            // FaceDetect destroys the frame once it has its JPEG bytes.
            Singletons<FacePlusPlusDetect>.Instance.FaceDetect(ref frame, OnFaceDetected);
        }

        private void OnFaceDetected(int faceCount)
        {
            // The flag is cleared before the guards so that checking can resume even when this
            // result is dropped.
            mIsDetecting = false;
            if (!mIsChecking || !readyAnim)
            {
                return;
            }
            // VideoGameManager acts on these only when the pause state really changes.
            NoticeManagerExtensions.Dispatch(faceCount > 0 ? Consts.NOTICE_LESSON_CONTINUE : Consts.NOTICE_LESSON_PAUSE, false);
        }

        private void OnDestroy()
        {
            CloseCam();
        }
    }
}
