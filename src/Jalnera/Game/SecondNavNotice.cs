/*
 * Notice carrying second-navigation parameters (nav id, initial stage, callbacks and flags) that
 * also acts as an ECS component. Each instance owns a GameObject created in its constructor.
 * SetEntitas parents that GameObject under the first entity it is attached to. Revert clears the
 * navigation data, and Purge destroys the owned GameObject and clears the entity.
 */
using UnityEngine;
using UnityEngine.Events;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public class SecondNavNotice : Notice, ISecondNavNotice, IEntitasComponent, IVaildabel
    {
        public int initStageId { get; set; }
        public string navId { get; set; }
        public UnityAction nextStageAction { get; set; }
        public UnityAction loadedAction { get; set; }
        public bool IsNextNav2 { get; set; }
        public bool IsExitNav2 { get; set; }
        public bool IsFirstEnterNav2 { get; set; }
        public bool Vaild { get; set; }

        public SecondNavNotice()
        {
            gameObject = new GameObject() { name = "SecondNavNotice"};
        }

        /// <summary>
        /// Clears only nextStageAction, navId and initStageId; loadedAction and the flags keep
        /// their values.
        /// </summary>
        public override void Revert()
        {
            base.Revert();
            nextStageAction = null;
            navId = string.Empty;
            initStageId = 0;
        }


        protected override void Purge()
        {
            base.Purge();
            UnityEngine.Object.Destroy(gameObject);
            gameObject = null;
            Entitas = null;
        }

        #region IEntitasComponent Impl
        public GameObject Entitas { get; private set; }

        public GameObject gameObject { get; private set; }

        public string EntitasComponentName { get { return "SecondNavNotice"; } }

        public virtual string SearchName { get; set; }

        /// <summary>
        /// Returns the id of this notice's own GameObject, not the entity's.
        /// </summary>
        public int GetInstanceID()
        {
            return gameObject.GetInstanceID();
        }

        /// <summary>
        /// Only the first call takes effect; later calls are ignored until Purge clears Entitas.
        /// </summary>
        public void SetEntitas(GameObject target)
        {
            if (Entitas == null)
            {
                Entitas = target;
                gameObject.transform.SetParent(target.transform);
            }
        }
        #endregion
    }
}
