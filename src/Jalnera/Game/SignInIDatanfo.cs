using System;

namespace Jalnera.Game
{
    /// <summary>
    /// 签到请求的通用返回（签到与签到记录以外的应答，或请求失败时），只有返回码与信息
    /// </summary>
    [Serializable]
    public class SignInIDatanfo : GameServerResult
    {
    }
}
