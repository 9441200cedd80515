/*
 * A menu-entrance component that owns a GameObject created in its constructor and named
 * "MenuEntrance"; SetEntitas parents that object under the entity's transform. Its group name is
 * always "MenuEntrance" and its search name is EntranceUIName, so a grouper indexes it under both.
 * Setting IsOpenEntrance or IsOpenView to a different value reports the menus system name (default
 * "MenusSystem") through FinessECS.SystemChanged; assigning the same value does nothing.
 */
using Jalnera.Applications.Interfaces;
using System;
using UnityEngine;

namespace Jalnera.Applications.IOC
{
    public class MenuEntrance : IMenuEntrance
    {
        public GameObject gameObject { get; private set; }
        public GameObject Entitas { get; private set; }
        public bool IsViewShowed { get; set; }
        public bool IsEntranceShowed { get; set; }
        public bool IsDirectOpen { get; set; }
        public int MenuID { get; set; }
        public int RelateStateName { get; set; }
        public int LastRelateStateName { get; set; }
        public string MainViewName { get; set; }
        public string ViewABName { get; set; }
        public string EntranceUIName { get; set; }
        public Action<IMenuEntrance, bool> OnChangeFromRelateState { get; set; }

        private bool mIsOpenEntrance;
        private bool mIsOpenView;
        private string mMenusSystem;
   
        public MenuEntrance(string abName, string entranceUIName, string mainViewName, string systemName= "MenusSystem")
        {

            gameObject = new GameObject();
            gameObject.name = "MenuEntrance";
            mMenusSystem = systemName;
            ViewABName = abName;
            EntranceUIName = entranceUIName;
            MainViewName = mainViewName;

            
        }

        /// <summary>
        /// After Dispose, gameObject is null, so GetInstanceID and SetEntitas throw a
        /// NullReferenceException; the GameObject itself is not destroyed here.
        /// </summary>
        public void Dispose()
        {
            gameObject = null;
            OnChangeFromRelateState = null;
        }

        public int GetInstanceID()
        {
            return gameObject.GetInstanceID();
        }

        /// <summary>
        /// target must be non-null, since its transform becomes the parent of this entrance's
        /// GameObject.
        /// </summary>
        public void SetEntitas(GameObject target)
        {
            Entitas = target;
            gameObject.transform.SetParent(Entitas.transform);
            
        }

        public string EntitasComponentName
        {
            get
            {
                return "MenuEntrance";
            }
        }
        /// <summary>
        /// Read at call time, so changing EntranceUIName later changes what this returns but not
        /// the key a grouper already stored it under.
        /// </summary>
        public string SearchName
        {
            get
            {
                return EntranceUIName;
            }
        }

        public bool IsOpenEntrance
        {
            get
            {
                return mIsOpenEntrance;
            }

            set
            {
                // The change check keeps repeated assignments of the same value from queueing
                // another system change.
                if (value != mIsOpenEntrance)
                {
                    mIsOpenEntrance = value;
                    FinessECS.SystemChanged(mMenusSystem);
                }
            }
        }

        public bool IsOpenView
        {
            get
            {
                return mIsOpenView;
            }

            set
            {
                if(mIsOpenView != value)
                {
                    mIsOpenView = value;
                    FinessECS.SystemChanged(mMenusSystem);
                }
            }
        }
    }

}
