/*
 * Holds serializable client settings for the game: simulation and guide options, service
 * addresses, and a debug block. DebugInfos exposes that block through the framework interface.
 * Resync uses it to reset local login state when debugging is applied.
 */
using Jalnera.Framework.Data;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏的客户端配置（资源文件，挂在 GameSettingComponent 上）
    /// </summary>
    [System.Serializable]
    public class ClientConfig : JalneraClientConfig
    {
        /// <summary>
        /// 模拟单词（测试时游戏取固定的单词与分数）
        /// </summary>
        public bool isSimulateWord;

        /// <summary>
        /// 新手引导的配置 id
        /// </summary>
        public string guideSettingID = "1";

        /// <summary>
        /// 游戏服务器的网关与端口（NetDistributer.SetServer），本地设置文件可改
        /// </summary>
        public string gateway = Services.GATE_WAY;
        /// <summary>
        /// The port is paired with gateway in the same SetServer call.
        /// </summary>
        public string port = Services.PORT;

        /// <summary>
        /// 语音听写服务的地址（NetVoiceTranslateCommand）
        /// </summary>
        public string voiceGateway = Services.GATE_VOICE;

        /// <summary>
        /// 人脸检测服务的地址（FacePlusPlusDetect，配置表 LocalSystem 里有时以表为准）
        /// </summary>
        public string faceGateway = "https://api-cn.faceplusplus.com/facepp/v3/detect";

        /// <summary>
        /// 调试用的配置
        /// </summary>
        public ClientDebugConfig debug = new ClientDebugConfig();

        /// <summary>
        /// Returns the same debug instance the inspector edits.
        /// </summary>
        public override IJalneraDebugConfig DebugInfos
        {
            get { return debug; }
        }

        /// <summary>
        /// 按调试配置清掉本地的资源版本/登录数据
        /// </summary>
        public override void Resync()
        {
            // With no debug block, or with isApplyDebug off, nothing is reset.
            if (debug == null || !debug.isApplyDebug)
            {
                return;
            }
            PlayerLocalData localData = Jalnera.Framework.Tools.Singletons<PlayerLocalData>.Instance;
            // Either flag is enough. Only the logged-in flag is changed here.
            if (debug.isClearLogined || debug.isFirstInitstall)
            {
                localData.IsLogined = false;
            }
        }
    }
}
