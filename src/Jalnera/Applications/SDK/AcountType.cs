/*
 * Account kinds that ITalkingDataSDK.SetAccountType reports to the analytics SDK.
 */
namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// 统计账号类型
    /// </summary>
    public enum AcountType
    {
        Anonymous,
        Registered,
    }
}
