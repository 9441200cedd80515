/*
 * Checks a password against three rules and shows each result as a pass or fail icon and text
 * color, and fades a set of graphics when the panel is shown or hidden. Check writes each result
 * into a private property whose setter swaps the sprite between m_Icons[0] and m_Icons[1] and
 * whose getter reads the sprite back, so the icon is the only stored result. IsVisable registers
 * FadeColor with GameUpdater, and FadeColor unregisters itself once the fade time has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Jalnera.Game {
    using Framework.Managers;
    using Framework.Tools;

    /// <summary>
    /// 密码格式检查组件
    /// </summary>
    public class PasswordCheck : MonoBehaviour {

        /// <summary>
        /// Index 0 is the pass icon and index 1 the fail icon; the three check getters compare
        /// against index 0.
        /// </summary>
        [SerializeField] private Sprite[] m_Icons;

        //检查项图片icon
        [SerializeField] private Image m_CharacterOk;
        [SerializeField] private Image m_LengthOk;
        [SerializeField] private Image m_ContainAccountSpaceOk;

        //检查项描述文本
        [SerializeField] private Text m_CharacterTex;
        [SerializeField] private Text m_LengthTex;
        [SerializeField] private Text m_ContainAccountSpaceTex;

        //渐变效果图片组件
        [SerializeField] private MaskableGraphic[] m_FadeGraphics;

        //正确时颜色
        private Color mRightColor;
        //错误时颜色
        private Color mWrongColor;
        //临时颜色
        private Color mTmpColor;
        //计时器
        private float mTimeCount;
        //检查匹配正则表达式规则
        private string mPatternMatchCapital = @".*[A-Z]+.*"; 
        private string mPatternMatchLowercase = @".*[a-z]+.*";
        private string mPatternMatchSpecial = @".*[^A-Za-z0-9]+.";
        private string mPatternMatchNumber = @".*[0-9]+.*";

        private string mCurrentAccount = string.Empty;

        public string CurrentAccount {
            set {
                // Null, empty and unchanged values are ignored, so an account can be replaced but
                // never cleared back to empty through this setter.
                if(string.IsNullOrEmpty(value) || mCurrentAccount.CompareTo(value)==0 ) { return; }
                mCurrentAccount = value;
            }
        }


        private float mFadeTime = 0.1F;

        /// <summary>
        /// Holds the requested fade direction; the IsVisable getter reports activeSelf instead,
        /// which stays true until a fade-out ends.
        /// </summary>
        private bool mIsDisplay = true;

        /// <summary>
        /// <see cref="PasswordCheck"/>实例是否显示
        /// </summary>
        public bool IsVisable {
            get { return this.gameObject.activeSelf; }
            set {
                mIsDisplay = value;
                // Hiding leaves the object active and only starts the fade-out.
                if (mIsDisplay) { this.gameObject.SetActive(true); }
                Singletons<GameUpdater>.Instance.Add(FadeColor, "");
            }
        }

        /// <summary>
        /// 是否同时包含字母与数字
        /// </summary>
        private bool IsCharacterOK {
            get { return m_CharacterOk.sprite == m_Icons[0]; }
            set {
                if (value) {
                    m_CharacterOk.sprite = m_Icons[0];
                    m_CharacterTex.color = mRightColor;
                }
                else {
                    m_CharacterTex.color = mWrongColor;
                    m_CharacterOk.sprite = m_Icons[1];
                }
            }
        }

        /// <summary>
        /// 密码长度是否介于6到20位
        /// </summary>
        private bool IsLengthOK {
            get { return m_LengthOk.sprite == m_Icons[0]; }
            set {
                if (value) {
                    m_LengthTex.color = mRightColor;
                    m_LengthOk.sprite = m_Icons[0];
                }
                else {
                    m_LengthTex.color = mWrongColor;
                    m_LengthOk.sprite = m_Icons[1];
                }
            }
        }

        /// <summary>
        /// 密码是否包含帐号信息
        /// </summary>
        private bool IsContainAccountSpaceOk {
            get { return m_ContainAccountSpaceOk.sprite == m_Icons[0]; }
            set {
                if (value) {
                    m_ContainAccountSpaceTex.color = mRightColor;
                    m_ContainAccountSpaceOk.sprite = m_Icons[0];
                }
                else {
                    m_ContainAccountSpaceTex.color = mWrongColor;
                    m_ContainAccountSpaceOk.sprite = m_Icons[1];
                }
            }
        }

        void Start() {
            IsVisable = false;
            var data = Singletons<AssetBundlesManager>.Instance.GetClientConfig("PasswordConfig");
            // Without this config both colors stay at default(Color), which is transparent black,
            // and the fade time stays 0.1 seconds.
            if (data != null) {
                mRightColor = ParseColor(data["right_color"].str);
                mWrongColor = ParseColor(data["wrong_color"].str);
                mFadeTime = data["fade_time"].f;
            }
            m_CharacterTex.color = mWrongColor;
            m_LengthTex.color = mWrongColor;
            m_ContainAccountSpaceTex.color = mWrongColor;
        }

        private void FadeColor(int t) {
            // The timer is shared by both directions and reset only when a fade completes, so
            // toggling mid-fade continues from the elapsed time.
            mTimeCount += Time.deltaTime;
            for (int i=0;i< m_FadeGraphics.Length; i++) {
                if (mIsDisplay) {
                    mTmpColor = m_FadeGraphics[i].color;
                    // Lerp clamps its factor to 0..1: with a 0.1 s fade and 0.02 s frames, alpha
                    // steps through 0.2, 0.4, 0.6, 0.8 and 1.0.
                    mTmpColor.a = Mathf.Lerp(0, 1, mTimeCount / mFadeTime);
                    m_FadeGraphics[i].color = mTmpColor;
                }
                else {
                    mTmpColor = m_FadeGraphics[i].color;
                    mTmpColor.a = Mathf.Lerp(1, 0, mTimeCount / mFadeTime);
                    m_FadeGraphics[i].color = mTmpColor;
                }
            }
            // On completion the callback unregisters itself and resets the timer; only a finished
            // fade-out deactivates the object.
            if (mTimeCount >= mFadeTime) {
                Singletons<GameUpdater>.Instance.Remove(FadeColor, "");
                mTimeCount = 0;
                if (!mIsDisplay) { this.gameObject.SetActive(false); }
            }
        }

        /// <summary>
        /// 解析RGBA颜色
        /// </summary>
        private Color ParseColor(string color) {
            // Reads hex pairs as red, green, blue and alpha: "FF000080" gives (1, 0, 0, about
            // 0.502); fewer than eight characters make Substring throw.
            float a = int.Parse(color.Substring(0, 2), NumberStyles.HexNumber) / 255.0F;
            float b = int.Parse(color.Substring(2, 2), NumberStyles.HexNumber) / 255.0F;
            float c = int.Parse(color.Substring(4, 2), NumberStyles.HexNumber) / 255.0F;
            float d = int.Parse(color.Substring(6, 2), NumberStyles.HexNumber) / 255.0F;
            return new Color(a,b,c,d);
        }

        /// <summary>
        /// 检查密码格式
        /// </summary>
        public bool Check(string password) {
            // A null or empty password fails all three rules without running the checks.
            if (string.IsNullOrEmpty(password)) {
                IsContainAccountSpaceOk = false;
                IsLengthOK = false;
                IsCharacterOK = false;
                return false;
            }
            // An empty account would make Contains always true, so it is skipped here; the field
            // starts empty and stays empty until an account is set.
            IsContainAccountSpaceOk = (!password.Contains(" ") && (string.IsNullOrEmpty(mCurrentAccount) || !password.Contains(mCurrentAccount)));
            // Inclusive at both ends: 6 and 20 characters pass, 5 and 21 fail.
            IsLengthOK = password.Length >= 6 && password.Length <= 20;
            bool isContainCapital = Regex.IsMatch(password, mPatternMatchCapital);
            bool isContainLowercase = Regex.IsMatch(password, mPatternMatchLowercase);
            bool isContainSpecial = Regex.IsMatch(password, mPatternMatchSpecial);
            bool isContainNumber = Regex.IsMatch(password, mPatternMatchNumber);
            // A letter of either case plus a digit is enough: "abc123" passes, "abcdef" fails;
            // special characters neither help nor hurt this rule.
            IsCharacterOK = ((isContainCapital || isContainLowercase) && isContainNumber);
            return (IsContainAccountSpaceOk && IsCharacterOK && IsLengthOK);
        }
    }
}
