namespace Jalnera.Framework.Tools
{
    using System;
    using System.Collections.Generic;
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Interfaces;
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.ObjectPool;

    /// <summary>
    /// 游戏帧更新：把方法挂到帧更新组件上，每帧以毫秒间隔调用；CallLater的方法在下一帧调用一次。
    /// It adds itself to the frame updater component once that component is ready.
    /// </summary>
    public class GameUpdater : Singletons<GameUpdater>, IUpdate
    {
        private struct UpdaterItem
        {
            public Action<int> method;
            public string name;
        }

        /// <summary>
        /// 是否已加入帧更新组件
        /// </summary>
        public bool isRegistered;

        private readonly List<UpdaterItem> mUpdaters = new List<UpdaterItem>();
        private readonly List<UpdaterItem> mRunning = new List<UpdaterItem>();
        private List<Action<int>> mCallLaters = new List<Action<int>>();
        private List<Action<int>> mCallLatersRunning = new List<Action<int>>();

        /// <summary>
        /// 加入每帧调用的方法；同一方法与名称只加入一次
        /// </summary>
        public void Add(Action<int> method, string name = "")
        {
            if (method == null || IndexOf(method, name) >= 0)
            {
                return;
            }
            mUpdaters.Add(new UpdaterItem { method = method, name = name ?? string.Empty });
            CheckRegister();
        }

        public void Remove(Action<int> method, string name = "")
        {
            int index = IndexOf(method, name);
            if (index >= 0)
            {
                mUpdaters.RemoveAt(index);
            }
        }

        /// <summary>
        /// 下一帧调用一次
        /// </summary>
        public void CallLater(Action<int> method)
        {
            if (method == null)
            {
                return;
            }
            mCallLaters.Add(method);
            CheckRegister();
        }

        /// <summary>
        /// 帧更新组件准备好时由它调用，把自身加入帧更新
        /// </summary>
        public void RegisteredOnFrameUpdaterReady()
        {
            Utils.SetUpdater(this, true);
            isRegistered = true;
        }

        private int IndexOf(Action<int> method, string name)
        {
            name = name ?? string.Empty;
            for (int i = 0; i < mUpdaters.Count; i++)
            {
                if (mUpdaters[i].method == method && mUpdaters[i].name == name)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Asks the frame updater component (-1024) whether it is ready; if it is, joins it now,
        /// otherwise RegisteredOnFrameUpdaterReady does it later.
        /// </summary>
        private void CheckRegister()
        {
            if (isRegistered)
            {
                return;
            }
            var notice = Pooling<CommonValueNotice<bool>>.From();
            notice.Value = false;
            notice.Call(CoreConsts.FNOTICE_IS_FRAME_UPDATER_COMP_READY);
            bool isReady = notice.Value;
            Pooling<CommonValueNotice<bool>>.To(notice);
            if (isReady)
            {
                RegisteredOnFrameUpdaterReady();
            }
        }

        public void AddUpdate()
        {
            isRegistered = true;
        }

        public void RemoveUpdate()
        {
            isRegistered = false;
        }

        /// <summary>
        /// Methods added or called later during this pass run from the next frame on.
        /// </summary>
        public void OnUpdate(int dTime)
        {
            RunCallLaters(ref mCallLaters, ref mCallLatersRunning, dTime);

            mRunning.Clear();
            mRunning.AddRange(mUpdaters);
            for (int i = 0; i < mRunning.Count; i++)
            {
                // Skips a method removed by an earlier one in this pass.
                if (IndexOf(mRunning[i].method, mRunning[i].name) >= 0)
                {
                    mRunning[i].method(dTime);
                }
            }
            mRunning.Clear();
        }

        /// <summary>
        /// Runs once the methods queued by CallLater (here and in TicksUpdater); ones queued while they run wait for the next run.
        /// </summary>
        internal static void RunCallLaters(ref List<Action<int>> queued, ref List<Action<int>> running, int dTime)
        {
            if (queued.Count == 0)
            {
                return;
            }
            var temp = running;
            running = queued;
            queued = temp;
            for (int i = 0; i < running.Count; i++)
            {
                running[i](dTime);
            }
            running.Clear();
        }

        public void OnLateUpdate()
        {
        }

        public void OnFixedUpdate(int dTime)
        {
        }

        public bool IsUpdate
        {
            get { return true; }
        }

        public bool IsFixedUpdate
        {
            get { return false; }
        }

        public bool IsLateUpdate
        {
            get { return false; }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (isRegistered)
            {
                Utils.SetUpdater(this, false);
            }
            mUpdaters.Clear();
            mCallLaters.Clear();
            isRegistered = false;
        }
    }
}
