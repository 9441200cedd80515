/*
 * Serves core sub-commands: a window-size request is stored and later applied to the screen, and
 * restart callbacks are gathered into one delegate that a restart request fires once and then
 * clears. Execute picks the work by the notice's SubCommand and casts the parameter to the value
 * notice each case expects. SetWindowSize only records the values and sets a pending flag, which
 * LateUpdate consumes.
 */
namespace Jalnera.Framework.Cores.Commands
{
    using Notices;
    using UnityEngine;
    using Tools;
    using Interfaces;
    using System;

    public class CoreCommand : Command
    {
        /// <summary>
        /// Sub-command identifiers matched against ICommandParam.SubCommand in Execute; the sender
        /// picks one and supplies the matching notice type, FWindowSize for 0 and Action for 1 and
        /// 2.
        /// </summary>
        public const int SUB_SET_WINDOW_SIZE          = 0;
        public const int SUB_ADD_APPLICATION_RESTART  = 1;
        public const int SUB_REMOVE_APPLICATION_RESTART = 2;
        public const int SUB_RESTART_APPLICATION        = 3;

        public override int Name { get { return CoreConsts.COMMAND_CORE; } }

        /// <summary>
        /// Multicast delegate of restart callbacks; adding the same action twice makes it run twice
        /// on restart, and each removal drops one occurrence.
        /// </summary>
        private Action                                  mOnRestart;
        private float                                   mNewScreenWidth;
        private float                                   mNewScreenHeight;
        private bool                                    mIsFullScreen;
        /// <summary>
        /// Pending flag set by SetWindowSize and cleared by LateUpdate, so several requests before
        /// the next LateUpdate collapse into the last one, e.g. 800x600 then 1024x768 applies only
        /// 1024x768.
        /// </summary>
        private bool                                    mIsUpdateScreenSize;

        public override void DeinitCommand()
        {
            base.DeinitCommand();

            mOnRestart                              = null;
        }

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);

            switch(param.SubCommand)
            {
                case SUB_SET_WINDOW_SIZE:
                    {
                        CommonValueNotice<FWindowSize> notice   = param as CommonValueNotice<FWindowSize>;

                        SetWindowSize(notice.Value);
                    }
                break;
                case SUB_ADD_APPLICATION_RESTART:
                    {
                        CommonValueNotice<Action> notice        = param as CommonValueNotice<Action>;
                        Action action                           = notice.Value;
                        if (action != null)
                        {
                            mOnRestart                          += action;
                        }
                    }
                break;
                case SUB_REMOVE_APPLICATION_RESTART:
                    {
                        CommonValueNotice<Action> notice        = param as CommonValueNotice<Action>;
                        Action action                           = notice.Value;
                        if (action != null)
                        {
                            mOnRestart                          -= action;
                        }
                    }
                break;
                case SUB_RESTART_APPLICATION:
                    {
                        // Invoking and then clearing means each registered callback runs at most
                        // once per restart request; anything that must react to a later restart
                        // has to register again.
                        if (mOnRestart != null)
                        {
                            mOnRestart();
                        }

                        mOnRestart                           = null;
                    }
                break;
            }
        }

        public object SetWindowSize(FWindowSize param)
        {
            mIsUpdateScreenSize                              = true;
            mIsFullScreen                                    = param.IsFullscreen;
            mNewScreenWidth                                  = param.Width;
            mNewScreenHeight                                 = param.Height;

            return null;
        }

        private void LateUpdate()
        {
            if (mIsUpdateScreenSize)
            {
                // Stored floats are truncated to int here; they were filled from FWindowSize's int
                // properties, so no fraction is lost.
                Screen.SetResolution((int)mNewScreenWidth, (int)mNewScreenHeight, mIsFullScreen);
                mIsUpdateScreenSize                          = false;
                DebugUtils.LogInColor("log: New resolution: ", mNewScreenWidth.ToString(), ", ", mNewScreenHeight.ToString());
            }
        }

    }
}
