/*
 * Moves a Spine-animated marker along the points of a second-level map and reports each arrival
 * through a callback or a reward. InitNav must run first: it reads the first mission word as the
 * nav ID, then picks the map art and point lists by map type. It also parks every reward and puts
 * the chosen one at the last point, places the marker, and spawns point markers. NextNavStage
 * starts a tween from the shared FramesTimer; TargetMoveComplete advances the index and then
 * either enters the stage or plays the reward and starts a mission transition. The isJump flag
 * lets only one move run at a time.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
namespace Jalnera.Game
{
    [Obsolete("Will drop it")]
    //二级导航 scene103_1_第三世界导航
    public class SecondNav : MonoBehaviour
    {
        /// <summary>
        /// 岛屿对象
        /// </summary>
        [SerializeField]
        private Transform m_Target;

        /// <summary>
        /// Template that CreatePoint clones at every nav point; SetNavRes replaces its sprite
        /// first, so the clones use the current map's point art.
        /// </summary>
        [SerializeField]
        private GameObject m_MarkPoint;


        /// <summary>
        /// 岛屿移动速度
        /// </summary>
        [SerializeField]
        private float m_MoveTime = 2f;

        /// <summary>
        /// 当前导航的背景图
        /// </summary>
        [SerializeField]
        private SpriteRenderer m_NavBg;

        /// <summary>
        /// One entry per map type; SetNavRes picks the entry whose name equals map_type written as
        /// text.
        /// </summary>
        [SerializeField]
        private List<NavType> navTypeList;
        [SerializeField]
        private List<NavReward> rewardList;

        /// <summary>
        /// Placed one-to-one onto the chosen map's mark positions, so that list needs at least as
        /// many entries.
        /// </summary>
        [SerializeField]
        private List<GameObject> marks;
        private List<Transform> navPointList;
        private List<Transform> navMarksPosList;
        /// <summary>
        /// 岛屿初始位置,默认的初始位置是第一个落脚点。
        /// </summary>
        [SerializeField]
        private Transform m_TargetInitPos;

        /// <summary>
        /// 导航到当前关卡所在的场景
        /// </summary>
        private Transform m_CurNavPoint;

        /// <summary>
        /// Number of points on the current map; NextNavStage treats the last index as the reward
        /// leg.
        /// </summary>
        private int m_NavStageCount;
        private int m_CurNavIndex;
        /// <summary>
        /// Start index from InitNav; a move request to it plays no tween and goes straight to
        /// arrival handling.
        /// </summary>
        private int m_InitIndex;
        private int m_MapType;
        private int m_RewardType;
        private ProxyEnMissions proxyEnMissions;
        private LineRenderer m_Line;



        private ProxyConfigModels mProxyConfig;
        private ModelConfigBase mConfBase;
        private NoticeManager mNoticeMgr;
        private KeyValueList<string, int> m_NavPointGameList;

        private SkeletonAnimation markAnim;
        /// <summary>
        /// Gate for NextNavStage: cleared when a move starts and set again only by InitNav or
        /// EnterStage, so calls made during a move or after the reward are ignored.
        /// </summary>
        private bool isJump = false;
        bool mIsEnterFirstStage;
        private string curNavId;

        /// <summary>
        /// 岛屿对象
        /// </summary>
        public Transform Target
        {
            get
            {
                return m_Target;
            }
            set
            {
                m_Target = value;
            }
        }

        public int NavStageCount
        {
            get
            {
                return m_NavStageCount;
            }
        }

        public int CurNavIndex
        {
            get
            {
                return m_CurNavIndex;
            }
        }


        private SkeletonAnimation mReward;

        private string rewardAnimName;

        /// <summary>
        /// 获取奖励的位置
        /// </summary>
        private Transform getRewardPos;


        /// <summary>
        /// 进入下一关时，回调创建罐子对象
        /// </summary>
        public UnityAction m_EnterNextStageAction;

        private void Start()
        {
            mNoticeMgr = Singletons<NoticeManager>.Instance;
        }

        private void OnEnable()
        {
        }

        /// <summary>
        /// Shared by every move; it is created in InitNav, so NextNavStage before InitNav throws,
        /// and ResetNav disposes it.
        /// </summary>
        FramesTimer m_FramesTimer;
        /// <summary>
        /// 初始化 导航到初始位置 设置导航场景线和导航到当前关卡路径的结束位置
        /// </summary>
        /// <param name="_navId"></param>
        /// <param name="_initIndex"></param>
        public void InitNav(string _navId, int _initIndex = 0, bool isEnterFirstStage = true)
        {
            proxyEnMissions = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            // Throws if the mission proxy has no words.
            curNavId = proxyEnMissions.Words[0];

            m_FramesTimer = new FramesTimer(0.2f, 1,false);

            markAnim = m_Target.GetComponent<SkeletonAnimation>();
            if (markAnim != null)
            {
                markAnim.state.SetAnimation(0, "1_danduyou", true);
            }
            isJump = true;
            // Config is read only when mConfBase is set; otherwise the serialized move time and
            // the current map and reward types stay in use.
            if (mConfBase != null)
            {
                GetConfig(curNavId);
            }
            //设置地图资源
            SetNavRes(m_MapType);

            // Must follow SetNavRes, because SetReward places the reward on the last entry of the
            // point list chosen there.
            SetReward();
            m_InitIndex = _initIndex;
            // Without a serialized start, the marker starts on point _initIndex of the chosen map,
            // which must exist.
            if (m_TargetInitPos == null && navPointList != null && navPointList[m_InitIndex] != null) m_TargetInitPos = navPointList[m_InitIndex];
            m_Target.position = m_TargetInitPos.position;
            // Set before CreatePoint and NavPointLine, which both loop up to this count.
            if (navPointList != null) m_NavStageCount = navPointList.Count;
            CreatePoint();

            SetNavMark();

            NavPointLine();

            mIsEnterFirstStage = isEnterFirstStage;
        }


        public void EnterFirst()
        {
            if (mIsEnterFirstStage)
            {
                NextNavStage(m_InitIndex.ToString());
            }
        }

        private void CreatePoint()
        {
            
            for (int i = 0; i < m_NavStageCount; i++)
            {
                Instantiate(m_MarkPoint, navPointList[i].position, Quaternion.identity, transform);
            }
        }

        /// <summary>
        /// 获取配置数据赋值
        /// </summary>
        /// <param name="navId"></param>
        public void GetConfig(string navId)
        {
            mConfBase.GetValue(ref m_MoveTime, navId, "move_time");
            mConfBase.GetValue(ref m_MapType, navId, "map_type");
            mConfBase.GetValue(ref m_RewardType, navId, "reward_type");
 
        }


        /// <summary>
        /// 设置导航界面图片
        /// </summary>
        /// <param name="mapType"></param>
        private void SetNavRes(int mapType)
        {
            // Checks every entry, so if several names match the last one wins, and if none match
            // the sprites and lists stay unchanged. Example: map_type 2 selects the entry named
            // "2".
            for (int i = navTypeList.Count, j = 0; j < i; j++)
            {
                if (navTypeList[j].name == mapType.ToString())
                {
                    GetComponent<SpriteRenderer>().sprite = navTypeList[j].navMap;
                    m_MarkPoint.GetComponent<SpriteRenderer>().sprite = navTypeList[j].navPoint;
                    m_NavBg.sprite = navTypeList[j].navBg;
                    navPointList = navTypeList[j].navPointPosList;
                    getRewardPos = navTypeList[j].getRewardPos;
                    navMarksPosList = navTypeList[j].navMarkPosList;
                }
            }
        }

        private void SetNavMark()
        {
            for (int i = marks.Count, j = 0; j < i; j++)
            {
                marks[j].transform.position = navMarksPosList[j].position;
            }
        }

        private void SetReward()
        {
            // Parks every reward at (1000, 1000, 1000) so that only the one chosen below is moved
            // onto the map.
            for (int i = rewardList.Count, j = 0; j < i; j++)
            {
                rewardList[j].rewardAnim.transform.position = new Vector3(1000f, 1000f, 1000f);
            }
            // reward_type is 1-based: type 1 uses rewardList[0]; an unset 0 falls back to the
            // first entry; a value past the list throws.
            mReward=rewardList[Mathf.Max(m_RewardType, 1)-1].rewardAnim;
            rewardAnimName = rewardList[Mathf.Max(m_RewardType, 1) - 1].animName;
            

            if (mReward != null)mReward.transform.position = navPointList[navPointList.Count - 1].position;
        }

        private void NavPointLine()
        {
            if (m_Line == null)
            {
                return;
            }
 
            m_Line.positionCount = m_NavStageCount;
            for (int i = 0; i < m_NavStageCount; i++)
            {
                m_Line.SetPosition(i, navPointList[i].position);
            }
        }

        /// <summary>
        /// 基础导航
        /// </summary>
        /// <param name="_nextGameId">下一个场景的Id</param>
        public void NextNavStage(string _nextGameId, bool _isAutoNext = false)
        {

            // Ignores the call while a move is running or after the reward; the flag is cleared
            // before any timer starts.
            if (!isJump) return;

            isJump = false;
            // An automatic call keeps m_CurNavIndex as it is and ignores _nextGameId.
            if (!_isAutoNext)
            {
                //根据岛屿的地图索引ID计算岛屿当前的索引。
                m_CurNavIndex = int.Parse(_nextGameId);
                // -1 stands for the last point: with 5 points, "-1" becomes index 4. int.Parse
                // throws on text that is not a whole number.
                if (m_CurNavIndex == -1)
                {
                    m_CurNavIndex = m_NavStageCount - 1;
                }
            }

            if (m_CurNavIndex == m_InitIndex)
            {
                m_FramesTimer.ResetTimer(true, TargetMoveComplete, null, 1f);
                return;
            }

            if (m_CurNavIndex < m_NavStageCount)
            {
                //根据岛屿的导航ID获取到岛屿寻路的目的地。
                m_CurNavPoint = navPointList[m_CurNavIndex];
                Vector3 targetPos;

                //移动到目的地后的通知回调。
                if (m_CurNavIndex != m_NavStageCount - 1)
                {
                    targetPos = m_CurNavPoint.position;
                }
                else
                {
                    targetPos = getRewardPos.position;
                }
                // The tween is started from the timer's callback, not here, and lasts m_MoveTime
                // seconds.
                m_FramesTimer.ResetTimer(true, () =>
                {
                    m_Target.DOMove(targetPos, m_MoveTime).OnComplete(TargetMoveComplete);
                }, null, 1f);
            }
            else
            {
                //没有关卡的时候处理
                Debug.Log("没有关卡了");
            }
        }

        /// <summary>
        /// TargetMoveComplete has already advanced m_CurNavIndex, so passing it as text moves one
        /// point on. Trace: with start 0, EnterFirst arrives at 0 and the index becomes 1; this
        /// call moves to point 1, and that arrival makes it 2.
        /// </summary>
        public void NextNavStage(UnityAction action =null)
        {
            m_EnterNextStageAction = action;
            markAnim.state.SetAnimation(0, "1_danduyou", true);
            NextNavStage(m_CurNavIndex.ToString());
        }


        /// <summary>
        /// 移动完成后的回调
        /// </summary>
        private void TargetMoveComplete()
        {
            // Afterwards the index names the next point. Example: with 5 points, arriving at index
            // 4 makes it 5, which equals the count and plays the reward.
            m_CurNavIndex++;
            PlaySound("map_into_game_sprite01");
            if (m_CurNavIndex == m_NavStageCount||m_CurNavIndex==-1)
            {
                //奖励
                GetRewardAnimCom();
            }
            else
            {
                markAnim.state.SetAnimation(0, "xiaoshi", false);
                // The handler removes itself on its first call, so it runs once per arrival rather
                // than on every later animation end.
                markAnim.state.Complete += EnterStageAnimCom;
            }
        }

        private void EnterStageAnimCom(TrackEntry trackEntry)
        {
            markAnim.state.Complete -= EnterStageAnimCom;
            EnterStage();
        }

        //获取奖励动画回调
        private void GetRewardAnimCom()
        {
            PlaySound("islands_unlock");
            mReward.state.SetAnimation(0, rewardAnimName, false);
            mReward.state.Complete += RewardAnimComplete;
        }

        private void RewardAnimComplete(TrackEntry trackEntry)
        {
            mReward.state.Complete-= RewardAnimComplete;
            GetReward();
        }

        private void EnterStage()
        {
            // Reopens the gate so the next NextNavStage can move the marker.
            isJump = true;
            Debug.Log("进入关卡!!");
            CloseSecondNav();
            // The callback runs once and is then cleared, so a later arrival without a new
            // callback invokes nothing.
            m_EnterNextStageAction?.Invoke();
            m_EnterNextStageAction = null;
        }

        /// <summary>
        /// 获取奖励
        /// </summary>
        private void GetReward()
        {
            // Keeps the gate closed, so no further moves run after the reward.
            isJump = false;
            DebugUtils.LogInColor("log: 奖励获取!!");
            ToFirstNav();
            CloseSecondNav();
        }


        private void ToFirstNav()
        {
            MissionTransitionStateParam bParam = new MissionTransitionStateParam();
            // Sets the TransferPage flag, then asks the mission state machine for the transition
            // state with EnterNextMissionWorld as the state after it.
            UIService<UIManager>.Instance.GetView<TransferPage>("TransferPage").IsShowWater = true;
            bParam.nextStateName = EFSMState.EnterNextMissionWorld;
            Pooling<MissionFSMNotice>.From().ChangeFSMState(EFSMState.ToMissionTransition, bParam, true);
        }

        /// <summary>
        /// 游戏Talk指引结束关闭二级导航
        /// </summary>
        /// <param name="param"></param>
        private void CloseSecondNav(ref INotice param)
        {
            // Hides the whole navigation object; the signature matches the notice handlers used
            // with NoticeManager.
            gameObject.SetActive(false);
        }

        private void CloseSecondNav()
        {
        }


        /// <summary>
        /// Releases the timer and point list and zeroes the counters; m_Target is cleared too, so
        /// Target must be set again before InitNav.
        /// </summary>
        public void ResetNav()
        {
            if (m_FramesTimer!= null)
            {
                m_FramesTimer.Dispose();
            }
            m_Target = null;
            if (navPointList != null)
            {
                Utils.Reclaim<Transform>(ref navPointList,true);
            }
            m_TargetInitPos = null;
            m_CurNavPoint = null;
            m_NavStageCount=0;
            m_CurNavIndex = 0;
        }

        private void OnDestroy()
        {

            ResetNav();
        }

        private void PlaySound(string audioName)
        {
            // The pooled SoundNotice goes back to the pool right after PlayAudio and is not kept
            // between sounds.
            var note = Pooling<SoundNotice>.From();
            note.PlayAudio(audioName);
            Pooling<SoundNotice>.To(note);
        }
        
        private void Update()
        {

        }
    }
    /// <summary>
    /// Map art and point layout for one map type, matched by name against map_type.
    /// </summary>
    [System.Serializable]
    public class NavType
    {
        public string name;
        public Sprite navMap;
        public Sprite navPoint;
        public Sprite navBg;
        public List<Transform> navPointPosList;
        public Transform getRewardPos;
        public List<Transform> navMarkPosList;

    }
    /// <summary>
    /// A reward animation object and the Spine animation name that is played on it when the reward
    /// is reached.
    /// </summary>
    [System.Serializable]
    public class NavReward
    {
        public string name;
        public SkeletonAnimation rewardAnim;
        public string animName;
    }
}
