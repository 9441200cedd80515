/*
 * Carries a child id and a text result for an evaluation request. Purge empties both strings but
 * leaves ShouldSyncToCurrent as it was.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Tools;

    public class NetEvaluationNotice : Notice, INetGameNotice,IChildIDValue,ITextValue
    {
        protected override void Purge()
        {
            base.Purge();
            ChildID = string.Empty;
            TextResult = string.Empty;
        }

        public string ChildID { set; get; }
        public string TextResult { set; get; }
        public bool ShouldSyncToCurrent { set; get; }
    }
}
