/*
 * Lets the sender refresh a request's user_id and child_id GET parameters from the current profile
 * through NetCommonCommand.ProfileParamer.
 */
using System;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    public class ProfileNetParamsCacher : INetParamsCacher
    {
        private NetCommonCommand mCommand;

        public Action<GameHTTPToken> OnRefresh { get; set; }

        public ProfileNetParamsCacher(NetCommonCommand command)
        {
            mCommand = command;
        }

        public void Clean()
        {
            mCommand = null;
        }

        public void RefreshParam(GameHTTPToken requester)
        {
            // A fresh ProfileNetParam is read on each call, and both keys are written even for a
            // course-status request built with only user_id.
            ProfileNetParam param = mCommand.ProfileParamer;
            requester.GETParam["user_id"] = param.UserID;
            requester.GETParam["child_id"] = param.ChildID;
        }
    }
}
