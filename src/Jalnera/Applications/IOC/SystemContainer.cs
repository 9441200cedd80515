/*
 * Drives all registered entity systems from the game updater. Start registers two pooled
 * value-notice types; Finish binds handlers that add, remove and look up systems by
 * EntitasSystemName, plus a SystemChanged handler for string notices, and defers activation until
 * all containers are ready. Each tick first flags the systems whose names were queued as changed,
 * then runs every active system with this container as the argument, and only after that drops the
 * systems queued for removal, so removal requests take effect after the run.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using System.Collections.Generic;
using UnityEngine;
namespace Jalnera.Applications.IOC
{
    public class SystemContainer : ContainerIOC,IEntitasSystem
    {
        public string EntitasSystemName { get { return "AllEntitasSystem"; } }
        public bool IsActive { get; set; }
        public bool IsChanged { get; set; }
        private string mSystemName;
        private bool mHasSystemChanged;
        private IEntitasSystem mSystemItem;
        private IEntitasSystem mSystemContainerRef;
        /// <summary>
        /// Names queued by SystemChanged; created lazily by CheckNotEmpty, and entries are removed
        /// as the matching systems run.
        /// </summary>
        private List<string> mWillChangedSystemName;
        private List<IEntitasSystem> mSystemList;
        /// <summary>
        /// Systems waiting for removal; held until the end of a tick so mEntitasSystems is not
        /// changed while OnExecute walks its values.
        /// </summary>
        private List<IEntitasSystem> mWillDeleteSystem = new List<IEntitasSystem>();
        private KeyValueList<string, IEntitasSystem> mEntitasSystems = new KeyValueList<string, IEntitasSystem>();

        /// <summary>
        /// Unhooks the tick first so ExecuteAllSystem does not run against the cleared references
        /// and reclaimed collections.
        /// </summary>
        protected override void Purge()
        {
            base.Purge();
            GameUpdater.Instance.Remove(ExecuteAllSystem);
            mSystemName = string.Empty;
            mSystemItem = null;
            mSystemList = null;
            mSystemContainerRef = null;
            Utils.Reclaim(ref mWillDeleteSystem, true, false);
            Utils.Reclaim(ref mEntitasSystems, true, false);

        }


        public override void Start()
        {
            base.Start();
            Register<CommonValueNotice<IEntitasSystem>, IValueHolder<IEntitasSystem>>("GetEntitasSystemNotice", Pooling<CommonValueNotice<IEntitasSystem>>.Instance);
            Register<CommonValueNotice<string,IEntitasSystem>, IValueHolder<string,IEntitasSystem>>("GetEntitasSystemNotice_R", Pooling<CommonValueNotice<string,IEntitasSystem>>.Instance);
        }


        public override void Finish()
        {
            base.Finish();


            SetAppoint<IValueHolder<IEntitasSystem>>(this, AddEntitasSystem, "GetEntitasSystemNotice");
            SetAppoint<IValueHolder<IEntitasSystem>>(this, RemoveEntitasSystem, "GetEntitasSystemNotice");
            SetAppoint<IValueHolder<string,IEntitasSystem>>(this, GetEntitasSystem, "GetEntitasSystemNotice_R");

            SetAppoint<IValueHolder<string>>(this, SystemChanged, "GetStringNotice");



            // Activation waits for every container to be ready; until OnContainersReady runs, no
            // tick is registered and queued names only accumulate.
            IOCManager.OnContainersReady(OnContainersReady);
        }

        private void CheckNotEmpty()
        {
            if (mWillChangedSystemName == null)
            {
                mWillChangedSystemName = new List<string>();
            }
        }

        /// <summary>
        /// A name can be queued more than once; each copy is flagged and removed separately.
        /// </summary>
        private void SystemChanged<I>(ref I target)
        {
            CheckNotEmpty();
            mSystemName = ((target as IValueHolder<string>).GetValue());
            mWillChangedSystemName.Add(mSystemName);
        }

        /// <summary>
        /// mSystemContainerRef is set before the tick is added, so ExecuteAllSystem never passes a
        /// null system into OnExecute.
        /// </summary>
        private void OnContainersReady()
        {
            IsActive = true;
            mSystemContainerRef = this;
            CheckNotEmpty();
            GameUpdater.Instance.Add(ExecuteAllSystem);
        }

        /// <summary>
        /// The first system registered under a name wins; a later one with the same
        /// EntitasSystemName is ignored.
        /// </summary>
        private void AddEntitasSystem<I>(ref I target)
        {
            IEntitasSystem system = (target as IValueHolder<IEntitasSystem>).GetValue();
            if (!mEntitasSystems.IsContainsKey(system.EntitasSystemName))
            {
                mEntitasSystems[system.EntitasSystemName] = system;
            }
        }

        /// <summary>
        /// Only queues the system; it stays registered until CheckWillDeleteSystem runs at the end
        /// of a tick, and that removal goes by EntitasSystemName, so whichever instance is
        /// registered under that name is removed.
        /// </summary>
        private void RemoveEntitasSystem<I>(ref I target)
        {
            IEntitasSystem system = (target as IValueHolder<IEntitasSystem>).GetValue();
            if (!mWillDeleteSystem.Contains(system))
            {
                mWillDeleteSystem.Add(system);
            }
        }

        /// <summary>
        /// When the name is not registered, Result is left as it was, so callers see whatever value
        /// the notice already held.
        /// </summary>
        private void GetEntitasSystem<I>(ref I target)
        {
                IValueHolder< string, IEntitasSystem> result = target as IValueHolder<string, IEntitasSystem>;
                string name = result.GetValue();
                if (mEntitasSystems.IsContainsKey(name))
                {
                    result.Result = mEntitasSystems[name];
                }

        }

        /// <summary>
        /// Marks each queued system as changed but leaves the names queued; OnExecute removes a
        /// name once its system has run. A queued name with no registered system is logged and
        /// stays in the queue.
        /// </summary>
        private void CheckWillChangedSystem()
        {
            int systemWillChanged = mWillChangedSystemName.Count;
            mHasSystemChanged = systemWillChanged > 0;
            if (mHasSystemChanged)
            {
                for (int i = 0; i < systemWillChanged; i++)
                {
                    mSystemName = mWillChangedSystemName[i];

                    Tester.Instance.Log(TesterBaseApp.Instance,9, !mEntitasSystems.IsContainsKey(mSystemName) , "error: system is null. name is ", mSystemName);

                    if (mEntitasSystems.IsContainsKey(mSystemName))
                    {
                        mEntitasSystems[mSystemName].IsChanged = true;
                    }


                }
            }
        }

        private void CheckWillDeleteSystem()
        {
            int count = mWillDeleteSystem.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    mSystemName = mWillDeleteSystem[i].EntitasSystemName;

                    if (mEntitasSystems.IsContainsKey(mSystemName))
                    {
                        mEntitasSystems.Remove(mSystemName);
                    }


                }

                mWillDeleteSystem.Clear();
            }
        }

        /// <summary>
        /// Order matters: flags are set before systems run so each sees its IsChanged, and
        /// deletions come after so no system disappears mid-run.
        /// </summary>
        private void ExecuteAllSystem(int time)
        {

            CheckWillChangedSystem();

            OnExecute(ref mSystemContainerRef, time);

            CheckWillDeleteSystem();



        }

        /// <summary>
        /// Systems run in the order of mEntitasSystems.Values, and null or inactive entries are
        /// skipped. After a system runs, its IsChanged is cleared and one queued copy of its name
        /// is removed; with IsActive false nothing runs.
        /// </summary>
        public  void OnExecute(ref IEntitasSystem system, int time)
        {
            if(IsActive)
            {
                mSystemList = mEntitasSystems?.Values;
                int count = (mSystemList == null) ? 0 : mSystemList.Count;
                for (int i = 0; i < count; i++)
                {
                    mSystemItem = mSystemList[i];
                    if( mSystemItem != null &&  mSystemItem.IsActive)
                    {
                        if(system != null)
                        {
                            mSystemItem.OnExecute(ref system, time);
                            mSystemItem.IsChanged = false;
                            mWillChangedSystemName?.Remove(mSystemItem.EntitasSystemName);

                        }

                        Tester.Instance.Log(-1, system == null, GExtension.Append("error: system entitas is null, system is", mSystemItem.EntitasSystemName));

                    }
                }
            }


        }


    }
}
