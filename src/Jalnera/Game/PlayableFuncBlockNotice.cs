/*
 * Broadcasts an action from a playable function block. BlockAction sets the notice name and stores
 * the source block, the action name and the parameter array, then sends the instance through
 * NoticeManager. Listeners can call CheckParamExist before indexing blockParams. Purge sets all
 * three references to null.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.Tools;
    using Jalnera.Timeline;
    using System;

    public class PlayableFuncBlockNotice : Notice
    {
        public IPlayableFuncBlock sourceBlock;
        public string actionName;
        public ValueObject[] blockParams;

        /// <summary>
        /// Stores the references as given, with no null checks; the array is shared with the
        /// caller.
        /// </summary>
        public void Reinit(IPlayableFuncBlock source, string actionName, ValueObject[] blockParamsValue)
        {
            this.sourceBlock = source;
            this.actionName = actionName;
            this.blockParams = blockParamsValue;
        }

        /// <summary>
        /// Blocks the action.发送剧本播放通自
        /// </summary>
        /// <returns>The action.</returns>
        /// <param name="name">Name.</param>
        /// <param name="source">Source.</param>
        /// <param name="actionName">Action name.</param>
        public void BlockAction(int name, IPlayableFuncBlock source, string actionName, ValueObject[] blockParams)
        {
            // The name is set per call, so one instance can carry different notices over its life.
            SetNoticeName(name);
            Reinit(source, actionName, blockParams);
            Singletons<NoticeManager>.Instance.SendNotice(this);
        }

        /// <summary>
        /// True when value is a valid index into blockParams: with 3 params, 2 gives true and 3
        /// gives false. A null array gives false, and any negative value gives true while the array
        /// exists.
        /// </summary>
        public bool CheckParamExist(int value)
        {
            if (blockParams == null)
                return false;

            return blockParams.Length > value;
        }

        protected override void Purge()
        {
            base.Purge();
            this.sourceBlock = null;
            this.actionName = null;
            this.blockParams = null;
        }
    }
}
