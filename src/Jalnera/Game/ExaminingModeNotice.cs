/*
 * Notice whose only payload is an account token, exposed through IAccountToken.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;

    public class ExaminingModeNotice : Notice, IAccountToken
    {
        public string AccountToken { set; get; }
    }
}
