/*
 * Runs a balloon-popping success scene. PlaySuccess fades in a mask and particles, enables mouse
 * clicks on the balloon layer and spawns rising balloons by coroutine. Popping a normal balloon
 * raises the shown score; clicking a non-counting balloon sends it flying and resets the score to
 * zero. A random praise voice and Spine chain start when the last balloon is clicked, or three
 * seconds after spawning ends. When that chain finishes, the mask fades, curMaxScore goes to the
 * proxy, the object destroys itself and the callback fires.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Tools;
using UnityEngine;
using Jalnera.Framework;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Spine;
using Spine.Unity;
using UnityEngine.Events;
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Managers;

namespace Jalnera.Game
{
	public class SuccessAnim : MonoBehaviour
	{
		[SerializeField]
		private TextMesh scoreText;
		public SpriteRenderer mask;

		public SkeletonAnimation successAnim;
		public SkeletonAnimation highScoreAnim;
		public SkeletonAnimation perfectAnim;

		public ParticleSystem successEffect;

		private UnityAction m_SuccessAnimComplete;

		[SerializeField]
		private Transform balloonPos;
		[SerializeField]
		private Vector2 balloonCountRange = Vector2.zero;

		[SerializeField]
		private List<Transform> balloons;
		[SerializeField]
		private List<Transform> ranPos;
		public int mistakeProbability = 2;//失误率:20%

		[SerializeField]
		private List<AudioClip> m_SuccessAudio;

		private MouseInputer m_MouseInputer;

		private Camera m_MainCamera;

		private ProxyEnMissions mProxy;

		private float curTime = 0;

		private FramesTimer framesTimer;
		/// <summary>
		/// Maps each spawned balloon to its rising tween, so a click can stop that tween.
		/// </summary>
		private KeyValueList<Transform, Tweener> curBalloons = new KeyValueList<Transform, Tweener>();

		public LayerMask balloonLayer;

		private int mClickBalloonCount;

		private bool isPlayedHigh = false;//一轮一次

		private int curMaxScore;

		private bool isFirst;//当选手未点中正常气球就要闯入时为true

		private int balloonCreateCount;

		/// <summary>
		/// Guards the praise coroutine, so the last-balloon click and the post-spawn timeout start
		/// it only once per round.
		/// </summary>
		private bool isClickLast = false;

		private Transform lastBalloon;

		private string curSuccessAudio;

		private void OnEnable()
		{
			curTime = 0;

			scoreText.GetComponent<Renderer>().sortingOrder = 55;
			scoreText.GetComponent<Renderer>().sortingLayerName = "Game";
			scoreText.text = "0";

			mProxy = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
			GameSettingComponent gsc = ComponentSingletons.Get<GameSettingComponent>(CoreConsts.COMP_SETTING);
			if (gsc != null)
			{
				if (gsc.clientConfig != null)
				{
					// If the setting component or its config is missing, curMaxScore keeps its
					// current value, which is 0 on a fresh instance; in normal play it is 20, so
					// the high-score effect fires on the 20th pop.
					if (!gsc.clientConfig.isSimulateWord)
					{
						curMaxScore = 20;
					}
					else
					{
						curMaxScore = 1;
					}
				}
			}
			// isFirst is true only when curMaxScore is 0; it blocks the high-score effect until
			// ClickBalloon clears it.
			isFirst = curMaxScore == 0;

			isPlayedHigh = false;
			ClickBalloonCount = 0;
			ClickItemCount = 0;

			mask.DOFade(0, 0);
			// Parks the success skeleton far off-screen until PlaySmallO moves it into view.
			successAnim.transform.localPosition = new Vector3(10000, 10000, 10000);
			successAnim.gameObject.SetActive(false);
			successEffect.gameObject.SetActive(false);

			SetAudio(m_SuccessAudio);

			m_MainCamera = Camera.main;
			if (m_MainCamera != null)
			{
				// The object is parented to the main camera, 6.5 units ahead on its local Z, so
				// the scene follows the view.
				transform.parent = m_MainCamera.transform;
				transform.localPosition = new Vector3(0, 0, 6.5f);
				transform.localRotation = Quaternion.Euler(Vector3.zero);
				transform.localScale = Vector3.one;
			}
		}

		private void Update()
		{
			if (m_MouseInputer != null)
			{
				// Clicks are only polled once InitAnim has set the inputer.
				m_MouseInputer.CheckInteracting();
			}

			curTime += Time.deltaTime;
		}

		public void InitAnim()
		{
			framesTimer = new FramesTimer(2, 1, false);

			m_MouseInputer = Singletons<MouseInputer>.Instance;
			// Clicks on objects in balloonLayer are routed to ClickBalloon.
			m_MouseInputer.Init(true, 5f, balloonLayer);
			m_MouseInputer.onClickObjDown = ClickBalloon;
		}

		public int ClickBalloonCount
		{
			get => mClickBalloonCount;
			set
			{
				mClickBalloonCount = value;
				// The setter keeps the on-screen score in step, so resetting the count to 0 also
				// updates the text.
				scoreText.text = value.ToString();
			}
		}

		public int ClickItemCount { get; set; }

		public int TotalClickCount { get => ClickBalloonCount + ClickItemCount; }

		private void ClickBalloon(InputData arg0)
		{
			Debug.Log("点气球");
			var go = arg0.target.gameObject;
			if (go != null)
			{
				//保证每个气球只能点击一次
				go.GetComponent<Collider>().enabled = false;
				// Clicking the final spawned balloon starts the praise sequence after 1 s, once
				// per round.
				if (go.transform == lastBalloon && !isClickLast)
				{
					isClickLast = true;
					StartCoroutine(PlaySmallO(1f));
				}
				go.layer = 0;
				SkeletonAnimation sketAnim = go.GetComponent<SkeletonAnimation>();

				if (sketAnim != null)
				{
					if (curBalloons.IsContainsKey(go.transform))
					{
						// Kill(false) stops the rise where it is rather than jumping the tween to
						// its end.
						curBalloons[go.transform].Kill(false);
					}

					// The names match because BalloonPlay strips the clone suffix from
					// instantiated balloons.
					switch (go.name)
					{
						case("balloon01"):
						case ("balloon02"):
						case ("balloon03"):
						case ("balloon04"):
						case ("balloon05"):
							PlayGameAudio("balloon_explore");
							sketAnim.state.SetAnimation(0, go.name + "_explore", false);
							ClickBalloonCount++;
							// The voice clip name follows the new count; for example, the third
							// pop plays success_num_3.
							PlayGameAudio($"success_num_{ClickBalloonCount}");
							// isPlayedHigh lets the high-score effect play only once until a
							// non-counting balloon resets it.
							if (ClickBalloonCount >= curMaxScore)
							{
								if (!isPlayedHigh && !isFirst)
								{
									PlayGameAudio("success_highScore");
									highScoreAnim.state.SetAnimation(0, "bengchu_ok", false);
									highScoreAnim.transform.localPosition = Vector3.zero;
									isPlayedHigh = true;
								}
							}

							// Only exactly 30 triggers the perfect animation, so it plays once per
							// streak.
							if (ClickBalloonCount == 30)
							{
								perfectAnim.state.SetAnimation(0, "bengchu_ok", false);
								perfectAnim.transform.localPosition = Vector3.zero;
							}
							break;
						case ("balloon06"):
						case ("balloon07"):
						case ("balloon08"):
							PlayGameAudio("kick_away");
							int ranIndex = Random.Range(0, ranPos.Count);//随机产生停靠点
							var panPos = ranPos[ranIndex].position;
							if (isFirst && ClickBalloonCount != 0)//防止粉色气球与普通气球同事产生,若这样让孩子直接失败很不好
							{
								isFirst = false;
							}

							// SetSpeedBased makes 8 a speed in units per second rather than a
							// duration.
							go.transform.DOMove(panPos, 8f).SetSpeedBased().SetEase(Ease.Linear);//使fear气球不停下，直接飞走
							ClickItemCount++;
							// A non-counting balloon resets the score and re-arms the high-score
							// effect.
							ClickBalloonCount = 0;
							isPlayedHigh = false;
							break;
					}
				}
			}
		}

		private IEnumerator BalloonPlay()
		{
			curBalloons.Clear(false);
			// Only balloonCountRange.x is used, as the number of counting balloons per round.
			var balloonCount = (int)balloonCountRange.x;
			for (int i = 0; i < balloonCount; i++)
			{
				int ran = Random.Range(0, 10);
				int ranNum = 0;
				// Rolls 0 to 9; values below mistakeProbability spawn a non-counting balloon, so
				// with 2 the rolls 0 and 1 (20%) do.
				if (ran > mistakeProbability - 1)
				{
					balloonCreateCount++;
					// The integer Range excludes its max, so this picks prefab index 0 to 4, and
					// Range(6, 8) below picks 6 or 7.
					ranNum = Random.Range(0, 5);
				}
				else
				{
					// Decrementing i means non-counting balloons don't use up the count, so the
					// loop spawns balloonCount counting balloons plus a random number of others.
					i--;
					ranNum = Random.Range(6, 8);
				}

				//生成气球
				var ball = Instantiate(balloons[ranNum]);
				// Removes the 7-character "(Clone)" suffix Unity appends, so the switch below and
				// ClickBalloon see the prefab name.
				ball.name = ball.name.Remove(ball.name.Length - 7, 7);
				ball.parent = balloonPos;
				// The integer Range gives an x from -5 to 4.
				ball.localPosition = new Vector3(Random.Range(-5, 5), 0,0);
				Tweener ballerAni = null;
				
				switch (ball.name)
				{
					case("balloon01"):
					case ("balloon02"):
					case ("balloon03"):
					case ("balloon04"):
					case ("balloon05"):
						var smallTime = Random.Range(1f, 1.2f);
						// Rise speed grows with the index: with smallTime 1.1, balloon 0 moves at
						// 2.2 units/s and balloon 9 at 1.1 × 2.9 = 3.19.
						ballerAni = ball.DOLocalMoveY(15, smallTime * (i / 10f + 2)).SetSpeedBased().SetEase(Ease.Linear);
						break;
					case ("balloon06"):
					case ("balloon07"):
					case ("balloon08"):
						ballerAni = ball.DOLocalMoveY(15, 1.5f).SetSpeedBased().SetEase(Ease.Linear);
						break;
				}

				curBalloons.Put(ball, ballerAni);

				// A non-counting spawn at this index steps i back, so lastBalloon is always the
				// final counting balloon.
				if (i == balloonCount - 1)
				{
					lastBalloon = ball;
				}
				var ballTime = Random.Range(0.5f, 0.6f);


				// The spawn gap shrinks as i grows; for example, i 8 gives 0.5–0.6 minus 0.1 minus
				// 0.1, which is 0.3–0.4 s.
				yield return new WaitForSeconds(ballTime - i/80f- 0.1f);
			}

			// This is the fallback that starts praise when the last balloon was never clicked.
			yield return new WaitForSeconds(3);
			if (!isClickLast)
			{
				isClickLast = true;
				StartCoroutine(PlaySmallO(1f));
			}
		}

		public void PlaySuccess(UnityAction action = null)
		{
			scoreText.gameObject.SetActive(true);
			// Reset before spawning starts, so this round's last balloon can trigger praise again.
			isClickLast = false;
			InitSuccess();
			InitAnim();
			StartCoroutine(BalloonPlay());

			m_SuccessAnimComplete = action;
		}

		private void InitSuccess()
		{
			successAnim.gameObject.SetActive(false);
			// Fades the mask to 230/255 alpha, about 0.9, over 1 s.
			mask.DOFade((230f / 255f), 1f);
			successEffect.gameObject.SetActive(true);
			successEffect.Play(true);
		}

		private IEnumerator PlaySmallO(float f)
		{
			yield return new WaitForSeconds(f);
			var successAudios = new string[]
			{
				"excellent", "great_job", "youdid"
			};

			var ranIndex = Random.Range(0, successAudios.Length);
			curSuccessAudio = successAudios[ranIndex];
			PlayGameAudio(curSuccessAudio);
			successAnim.gameObject.SetActive(true);
			successAnim.state.SetAnimation(0, "chuxian", false);
			// Waits one frame before moving the skeleton into view.
			yield return 0;
			successAnim.transform.localPosition = new Vector3(0, -2.36f, 0);
			// The end of chuxian chains into ExitState, which plays xiaoshi on track 1 and then
			// hands off to End.
			successAnim.state.Complete += ExitState;
		}
		/// <summary>
		/// Praise-only path: hides the score and starts the Spine chain after 0.5 s, without
		/// spawning balloons or enabling clicks.
		/// </summary>
		public void PlaySmallOShow(UnityAction action = null)
		{
			scoreText.gameObject.SetActive(false);
			InitSuccess();
			StartCoroutine(PlaySmallO(0.5f));
			m_SuccessAnimComplete = action;
		}

		private void StandState(TrackEntry trackEntry)
		{
			successAnim.state.Complete -= StandState;
			successAnim.state.SetAnimation(1, "stand", false);
			successAnim.state.Complete += ExitState;
		}

		private void ExitState(TrackEntry trackEntry)
		{
			// Each chain handler unsubscribes itself before subscribing the next, so each runs
			// once.
			successAnim.state.Complete -= ExitState;
			successAnim.state.SetAnimation(1, "xiaoshi", false);
			successAnim.state.Complete += End;
		}

		private void End(TrackEntry trackEntry)
		{
			successAnim.state.Complete -= End;
			mask.DOFade(0, 1f).OnComplete(SuccessDisappear);
		}

		private void SuccessDisappear()
		{
			if (mProxy != null)
			{
				// Writes the settings-derived curMaxScore back to the proxy, not the click count.
				mProxy.CurMaxBalloonCount = curMaxScore;
			}
			Debug.Log("当前分数为:" + ClickBalloonCount);
			// Destroy takes effect after the current frame's update, so the callback below still
			// runs.
			Destroy(gameObject);
			if (m_SuccessAnimComplete != null)
			{
				m_SuccessAnimComplete();
			}
		}
		public void PlayGameAudio(string _audioName)
		{
			PlayGameAudio(_audioName, 0, false, null);
		}

		public void PlayGameAudio(string _audioName, float _interval, bool isBGM, System.Action action, float _Vum = 1, bool _isLoop = false)
		{
			// Borrows a pooled SoundNotice, plays through it and returns it to the pool right
			// after.
			SoundNotice _note = Pooling<SoundNotice>.From();
			_note.PlayAudio(_audioName, isBGM, action, _Vum, _interval, _isLoop);
			Pooling<SoundNotice>.To(_note);
		}

		public void SetAudio(List<AudioClip> audioClips)
		{
			// This is the same activation call that SoundListComponent makes in Awake, applied to
			// the given clips.
			MethodParmsExtensions.Var("ActiveAudioList", audioClips).VarEnd<ISoundNotice>("SoundNotice");
		}

		private void OnDestroy()
		{
			m_SuccessAnimComplete = null;
			if (m_MouseInputer != null)
			{
				// Disposes the shared MouseInputer instance that InitAnim fetched.
				m_MouseInputer.Dispose();
			}
		}
	}
}
