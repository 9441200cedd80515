/*
 * Evaluation result from the server. On update, a positive level is stored as both the evaluation
 * level and the suggested level, and the profile is marked evaluated and saved.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 测评结果（保存/读取测评的返回）
    /// </summary>
    [System.Serializable]
    public class EvaluatingDataInfo : GameServerResult
    {
        /// <summary>
        /// 测评得到的级别，0 表示没有测评
        /// </summary>
        public int level;

        /// <summary>
        /// 个人信息代理：有级别时记下测评级别与推荐级别，并标记已测评
        /// </summary>
        public override void UpdateData<T>(ref T proxy, int notifyNoticeName = int.MaxValue)
        {
            ProfileProxy profile = proxy as ProfileProxy;
            // A level of 0 or below leaves the profile untouched, but the base update below still
            // runs.
            if (profile != null && level > 0)
            {
                profile.EvaluationLevel = level;
                profile.SuggestId = level;
                profile.Evaluated();
                profile.FlushToLocal();
            }
            base.UpdateData(ref proxy, notifyNoticeName);
        }
    }
}
