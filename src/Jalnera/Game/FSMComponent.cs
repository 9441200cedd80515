/*
 * Wraps an IStateMachine as an entity component. The main constructor creates a child GameObject
 * named "FSMComponent", stores the machine and search name, sets StateName to int.MaxValue,
 * optionally runs the machine, then reports that "FSMSystem" changed. SetEntitas parents that
 * GameObject under the owning entity, and GetInstanceID reports the child's id. StateName,
 * StateParam and their sub-state counterparts are plain settable slots that other code writes to
 * request a state. MissionFSMComponent routes TransferToNextState through
 * MissionTransitionBetweenStates, and NavIslandParam adds island navigation data that Revert
 * reclaims.
 */
using UnityEngine;
using System;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public class FSMComponent : IEntitasComponent, IDispose
    {
        private GameObject mGameObject;
        public FSMComponent(IStateMachine mFSM, string searchName, bool isRun = true)
        {
            this.mGameObject = new GameObject();
            this.mGameObject.name = "FSMComponent";
            this.FSM = mFSM;
            this.SearchName = searchName;
            this.StateName = int.MaxValue;
            if (isRun)
            {
                // Runs with no parameter and int.MaxValue, the same value StateName is given
                // above.
                mFSM.Run(null, int.MaxValue);
            }
            FinessECS.SystemChanged("FSMSystem");
        }

        /// <summary>
        /// Only the other constructor creates mGameObject. SetEntitas, GetInstanceID and gameObject
        /// all rely on it.
        /// </summary>
        public FSMComponent()
        {

        }

        public void Dispose()
        {
        }

        public void SetEntitas(UnityEngine.GameObject target)
        {
            this.Entitas = target;
            // Reparents the component's own GameObject under the entity's transform, so it sits in
            // the entity's hierarchy.
            this.mGameObject.transform.SetParent(Entitas.transform);
        }

        public int GetInstanceID()
        {
            return this.mGameObject.GetInstanceID();
        }

        public GameObject Entitas { get; private set; }

        public string SearchName { get; private set; }

        public GameObject gameObject
        {
            get
            {
                return mGameObject;
            }
        }

        public string EntitasComponentName
        {
            get
            {
                return "FSM";
            }
        }

        public int StateName { get; set; }

        public int SubStateName { get; set; }

        public IStateMachine FSM { get; set; }

        public virtual IStateParam StateParam { get; set; }

        public virtual IStateParam SubStateParam { get; set; }

        public virtual Action<IStateMachine, int> OnFSMChanged { get; set; }
    }

    public class MissionFSMComponent : FSMComponent
    {
        /// <summary>
        /// State entered from the evaluation entrance.
        /// </summary>
        public enum FSM_EVALUATE
        {
            EVA_GAME = MissionStateNames.GAME_EVALUATING,
        }

        /// <summary>
        /// State entered from the random-words island: the random review games.
        /// </summary>
        public enum Status
        {
            MONSTER = MissionStateNames.PERIODICAL_REVIEW,
        }

        public MissionFSMComponent(string searchName, bool isRun = true) : base(new MissionStateMachine(), searchName, isRun)
        {
            mMissionTransition = new MissionTransitionBetweenStates(this);
        }

        public int TransferToNextState
        {
            set { this.mMissionTransition.TransferToNextState = value; }
        }

        /// <summary>
        /// IsFromFirstNav and IsInitSecondNav expect StateParam to hold a
        /// MissionTransitionStateParam. Setting TransferToNextState installs one, so set that
        /// first.
        /// </summary>
        public bool IsFromFirstNav
        {
            set
            {
                ((this.StateParam as MissionTransitionStateParam).isFromFirstNav) = value;
            }
        }
        public bool IsInitSecondNav
        {
            set
            {
                ((this.StateParam as MissionTransitionStateParam).isInitSecondNav) = value;
            }
        }
        private MissionTransitionBetweenStates mMissionTransition;
    }

    public class NavIslandParam : MissionFSMParam
    {
        public string[] islandIds;
        public int subNavCommand = -1;
        public int currentIndex = -1;
        public bool isFadeWater;

        public override void Revert()
        {
            base.Revert();
            // After the base reset, islandIds is handed to Utils.Reclaim by ref. subNavCommand,
            // currentIndex and isFadeWater are not reset here.
            Utils.Reclaim<string>(ref islandIds, true, false);
        }
    }
}
