/*
 * An AI racer that hops forward one row at a time over platforms in race mode. SetPosition puts
 * the bot at row 3n+1 and starts DOStart, which subscribes to game start and snaps the bot onto a
 * platform in its row. On game start, PlayerMove chains one .51s hop per row through tween
 * callbacks until the race length is reached, then calls GameOverRace. Every fifth frame, Update
 * sets the movement tweens' timeScale from speedVariable. That value combines the starting rank, a
 * boost after landing on a perfect platform, and slowdowns when the bot is far ahead of the player
 * or near the end. OnDisable resets all state for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace TalroDor.Boing.Race
{
    public class Bot : MonoBehaviour
    {
        //speed variable
        private float ratioGameOverCount = 0f;

        /// <summary>
        /// A multiplier lowered by OnPerfectSuccess and eased back toward 1 in SetSpeed.
        /// </summary>
        private float onPerfectSpeedEffect = 1f;
        private float ratio = 1f;

        /// <summary>
        /// Lerps from .7 to .9 by rank over bot count, and Lerp clamps ratios above 1. For example,
        /// REAL_startPosition 2 of 4 bots gives ratio .5 and .8; with speedMultiplicator 2 and
        /// onPerfectSpeedEffect 1, the result is 1.6.
        /// </summary>
        private float speedVariable
        {
            get
            {
                ratio = 1f * REAL_startPosition / (1f * RaceManager.instance.numOfBotsToSpawn);
                return Mathf.Lerp(
                    0.7f,
                    0.9f,
                    ratio)
                *
                speedMultiplicator*onPerfectSpeedEffect;
            }
        }


        //speedup
        public bool canSpeedUp = false;

        private RaycastHit hit;

        private Tweener tweenerMoveZ;
        private Tweener tweenerMoveY1;
        private Tweener tweenerMoveY2;
        private Tweener tweenerMoveX;
        private Tweener tweenerSpeed;
        private Tweener tweenerSpeedVariable;
        private Tweener tweenerRotate;
        private Tweener tweenerScale;
        private Tweener tweenerScale2;

        /// <summary>
        /// Grows by .51 for each hop taken while more than 10 units behind the player, and resets
        /// when the bot is closer. The sixth such hop reaches 3.06, passes 3 and disables the bot.
        /// </summary>
        public float timerOffScreen;

        /// <summary>
        /// startPosition is the starting row, REAL_startPosition is the rank passed to SetPosition,
        /// and count is the row the bot is at or hopping toward.
        /// </summary>
        public int startPosition = 1;
        public int REAL_startPosition = 1;
        public int count = 1;
        public Platform platform;

        public TextMeshPro textMeshPro;
        public Renderer m_renderer;
        public Material m_material;
        public Color color;
        /// <summary>
        /// A scratch list refilled by each GetNextPlatform call.
        /// </summary>
        public List<Platform> platformFounded = new List<Platform>();
        private Platform platformCheckGround;
        private GameManager gameManager;

        public float speedMultiplicator = 1f;

        private void DORaycast()
        {
            if (!canSpeedUp) return;
            // Boost checks happen only within 10 units of the player along z.
            if (Mathf.Abs(Player.instance.transform.position.z - transform.position.z) > 10f) return;

            // When called from a hop's completion, the bot is about one row short of count's row,
            // so ratio is about 1/count. For example, count 5 gives .2, and a random number below
            // Lerp(30, 90, .2) = 42 returns early.
            float ratio = (count * GameManager.rowDistance - transform.position.z) / (count * GameManager.rowDistance);

            if (Util.GetRandomNumber(0f, 100f) < Mathf.Lerp(30f, 90f, ratio)) return;
            // Casts 10 units down from one unit above the bot, hitting only layer 8 (mask 1 << 8).
            if (Physics.Raycast(
                transform.position + Vector3.up,
                transform.TransformDirection(Vector3.down), out hit, 10f, 1 << 8))
            {
                // The Platform component sits on the parent of the hit collider.
                platformCheckGround = hit.transform.parent.GetComponent<Platform>();

                if (platformCheckGround != null)
                {
                    // The boost and sprite effect fire only if the platform's perfect sprite is
                    // showing.
                    if (platformCheckGround.spritePerfect.gameObject.activeInHierarchy)
                    {
                        platformCheckGround.spritePerfect.DOSpritePerfectEffect();

                        DOSpeed();
                    }

                }
            }
        }

        private void Update()
        {
            // Runs every fifth frame only. SetSpeed's lerps still use a single frame's deltaTime,
            // so they converge at about a fifth of the per-frame rate.
            if (Time.frameCount % 5 != 0) return;
            SetSpeed();
            // Only the four movement tweens are scaled; the speed and effect tweens run at normal
            // rate.
            if (tweenerMoveZ != null)
                tweenerMoveZ.timeScale = speedVariable;

            if (tweenerMoveY1 != null)
                tweenerMoveY1.timeScale = speedVariable;

            if (tweenerMoveY2 != null)
                tweenerMoveY2.timeScale = speedVariable;

            if (tweenerMoveX != null)
                tweenerMoveX.timeScale = speedVariable;
        }

        private void SetSpeed()
        {
            // Eases any perfect-landing slowdown back toward 1.
            onPerfectSpeedEffect = Mathf.Lerp(onPerfectSpeedEffect, 1f, Time.deltaTime);

            if (GlobalVariable.distZEnd - transform.position.z < 50)
            {
                canSpeedUp = false;
            }
            // While a boost is allowed, speedMultiplicator is left to DOSpeed's tween. Otherwise
            // it eases toward .7 near the end, or back toward 1 at three times the rate elsewhere.
            if (!canSpeedUp)
                if (GlobalVariable.distZEnd - transform.position.z < 50)
                {
                    speedMultiplicator = Mathf.Lerp(speedMultiplicator, .7f, 1f * Time.deltaTime);
                }
                else
                {
                    speedMultiplicator = Mathf.Lerp(speedMultiplicator, 1f, Time.deltaTime * 3f);
                }
        }

        private void Awake()
        {
            // Reading .material gives this renderer its own material instance, so colour changes
            // affect this bot only.
            m_material = m_renderer.material;
            color = m_renderer.material.color;
            // count follows the inspector value until SetPosition sets both fields.
            count = startPosition;
            if (tweenerSpeedVariable != null)
                tweenerSpeedVariable.Kill();
        }

        public IEnumerator Start()
        {
            // Subscribes only once ListenerManager exists, plus one further frame.
            while (ListenerManager.instance == null)
            {
                yield return null;
            }
            yield return null;
            
            ListenerManager.onPerfectSuccess.AddListener(OnPerfectSuccess);
        }

        /// <summary>
        /// Only a plain SUCCESS counts. A bot more than 30 ahead of the player is slowed
        /// to .7 minus saved game-over count / 40, never below .5; e.g. 8 game overs gives .5.
        /// </summary>
        void OnPerfectSuccess(PerfectSuccessType perfectSuccessType)
        {
            // Inactive pooled bots ignore the event.
            if (!gameObject.activeInHierarchy) return;
            if (perfectSuccessType == PerfectSuccessType.SUCCESS)
            {
                if (Player.instance.playerSphere.position.z + 30f < transform.position.z)
                {
                    onPerfectSpeedEffect = .7f - ratioGameOverCount/40f;
                    if (onPerfectSpeedEffect < .5f)
                    {
                        onPerfectSpeedEffect = .5f;
                    }
                }
            }
        }

        public void SetPosition(int _startPosition)
        {
            // Re-read on every placement, so the slowdown reflects the latest saved count.
            ratioGameOverCount = PlayerPrefs.GetFloat("GameOverRaceCount", 0f);

            REAL_startPosition = _startPosition;
            gameObject.SetActive(true);
            // Ranks sit three rows apart: rank 0 goes to row 1, rank 1 to row 4 and rank 2 to row
            // 7.
            startPosition = 3 * _startPosition + 1;
            count = startPosition;
            // A provisional position at the row's z with x and y at 0; DOStart later snaps the bot
            // onto a platform.
            transform.position = Vector3.forward * GameManager.rowDistance * count;
            // Restarts placement and stops any DOStart still searching from an earlier call.
            StopAllCoroutines();
            StartCoroutine(DOStart());
        }

        /// <summary>
        /// Resets the bot for pooling. transform.DOKill stops the movement, rotate and scale tweens
        /// because they target the transform.
        /// </summary>
        private void OnDisable()
        {
            gameManager = null;
            StopAllCoroutines();
            if (tweenerSpeed != null)
                tweenerSpeed.Kill();
            if (tweenerSpeedVariable != null)
                tweenerSpeedVariable.Kill();
            REAL_startPosition = 0;
            startPosition = 0;
            count = 0;
            transform.position = Vector3.zero;
            transform.DOKill();
            platformFounded.Clear();
            platform = null;
            timerOffScreen = 0f;
            speedMultiplicator = 1f;

            ListenerManager.onGameStart.RemoveListener(DOPlayerMove);
        }

        /// <summary>
        /// Scans the global platform list for active platforms in count's row within 10 units of
        /// the bot in x. It gathers a platform and its linked race platform, stops at two,
        /// shuffles, and takes the first, so either one can be chosen. platform stays null if none
        /// matches, and the scan does nothing while gameManager is null.
        /// </summary>
        private void GetNextPlatform()
        {
            if (gameManager == null) return;
            platform = null;
            platformFounded.Clear();
            foreach (Platform platform in GlobalVariable.listPlatform)
            {
                if (gameManager == null) break;
                if (gameManager.isGameOver) break;
                // A null entry ends the whole scan, so later platforms are not checked.
                if (platform == null) break;
                if (platform.gameObject.activeInHierarchy)
                {
                    // Platforms are matched to the row by an approximate z comparison.
                    if (Mathf.Approximately(platform.transform.position.z, count * GameManager.rowDistance))
                    {
                        if (Mathf.Abs(platform.transform.position.x - transform.position.x) < 10)
                        {
                            platformFounded.Add(platform);
                            if (platform.racePlatformLinked != null)
                            {
                                platformFounded.Add(platform.racePlatformLinked);
                            }

                            if (platformFounded.Count >= 2)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            Util.Shuffle(platformFounded);

            if (platformFounded.Count > 0)
            {
                this.platform = platformFounded[0];
            }
        }

        private IEnumerator DOStart()
        {
            

            while (ListenerManager.instance == null)
            {
                yield return null;
            }
            // Removing before adding stops repeated SetPosition calls from subscribing
            // DOPlayerMove twice.
            ListenerManager.onGameStart.RemoveListener(DOPlayerMove);
            ListenerManager.onGameStart.AddListener(DOPlayerMove);
            while (PoolManager.instance == null)
            {
                yield return null;
            }

            gameManager = null;
            platform = null;

            // The first pass finds nothing because gameManager is still null. That pass fetches
            // gameManager and updates the ranking, so the bot snaps onto a platform on a later
            // frame at the earliest. The loop retries each frame until a platform exists in the
            // row.
            while (true)
            {
                GetNextPlatform();
                if (platform != null)
                {
                    transform.position = platform.transform.position;
                }

                if (gameManager == null)
                {
                    gameManager = FindObjectOfType<GameManager>();
                    gameManager.UpdateRanking();
                }
                if (platform != null)
                    break;
                yield return null;
            }
        }

        private void DOPlayerMove()
        {
            // Fires once per placement.
            ListenerManager.onGameStart.RemoveListener(DOPlayerMove);

            // Stops DOStart if it is still waiting for a platform.
            StopAllCoroutines();
            
            // A random start delay of up to .1s keeps the bots from moving in lockstep.
            DOVirtual.DelayedCall(Util.GetRandomNumber(0f, .1f), PlayerMove);
        }

        /// <summary>
        /// Kills any running speed tween so a new boost restarts cleanly. The multiplier is set to
        /// 2, held there for 1s, then tweened back to 1 over .3s.
        /// </summary>
        void DOSpeed()
        {
            if (tweenerSpeed != null)
                tweenerSpeed.Kill();

            if (gameManager == null)
            {
                gameManager = FindObjectOfType<GameManager>();
            }

            if (gameManager == null) return;
            if (gameManager.isGameOver) return;
            DOSpeedEffect();
            speedMultiplicator = 2f;
            tweenerSpeed = DOVirtual.Float(2f, 1f, .3f, f => { speedMultiplicator = f; }).SetDelay(1f);
        }

        void DOSpeedEffect()
        {
            if (tweenerRotate != null)
                tweenerRotate.Kill();
            if (tweenerScale != null)
                tweenerScale.Kill();
            if (tweenerScale2 != null)
                tweenerScale2.Kill();

            if (gameManager == null)
            {
                gameManager = FindObjectOfType<GameManager>();
            }

            if (gameManager == null) return;
            if (gameManager.isGameOver) return;

            // Rotation and scale are reset first, so overlapping effects start from identity. The
            // bot then spins once over two bounce durations, grows to 2x in .1s and returns to 1x
            // in .3s.
            transform.localEulerAngles = Vector3.zero;
            tweenerRotate = transform
                .DOLocalRotate(Vector3.up * 360f, GlobalVariable.currentSpeedBounceInSeconds * 2f, RotateMode.FastBeyond360)
                .SetEase(Ease.Linear)
                .OnComplete(() => { transform.localEulerAngles = Vector3.zero; });

            transform.localScale = Vector3.one;
            tweenerScale = transform.DOScale(Vector3.one * 2f, .1f).OnComplete(() =>
            {
                tweenerScale2 = transform.DOScale(Vector3.one, .3f);
            });
        }

        /// <summary>
        /// One hop per call. Z moves one row in .51s, Y rises for .255s and falls for .255s to
        /// match, and X drifts to a random offset within ±45% of the platform scale. When the Z
        /// tween completes, it calls PlayerMove again and then DORaycast.
        /// </summary>
        private void PlayerMove()
        {
            if (Player.instance.playerSphere.position.z - transform.position.z > 10f)
            {
                timerOffScreen += .51f;
                if (timerOffScreen > 3f)
                {
                    gameObject.SetActive(false);
                    return;
                }
            }
            else
            {
                timerOffScreen = 0f;
            }

            // The row is advanced before the end check, so count - 1 is the row the bot currently
            // stands on.
            count++;

            // With a race length of 50, the race ends when count becomes 51, that is, after the
            // bot lands on row 50. It calls GameOverRace and settles onto the platform's height
            // instead of hopping.
            if (GlobalVariable.GetNumberOfPlatformRaceMode() == count - 1)
            {
                if (gameManager == null)
                {
                    gameManager = FindObjectOfType<GameManager>();
                }

                if (gameManager == null) return;
                gameManager.GameOverRace();
                if (platform != null)
                    transform.DOMoveY(platform.transform.position.y, .3f).SetUpdate(true);
            }
            else
            {
                GetNextPlatform();
                // SetRelative moves the bot exactly one row from its current z, keeping z in step
                // with count.
                tweenerMoveZ = transform.DOMoveZ(GameManager.rowDistance, .51f).SetRelative().SetEase(Ease.Linear)
                    .OnComplete(() =>
                    {
                        PlayerMove();
                        DORaycast();
                    });

                if (platform != null)
                {
                    // The hop peaks hopHeight above the target platform and lands on the
                    // platform's y.
                    tweenerMoveY1 = transform.DOMoveY(GameManager.hopHeight + platform.transform.position.y, .255f)
                        .SetEase(Ease.OutCubic).OnComplete(
                            () =>
                            {
                                tweenerMoveY2 = transform
                                    .DOMoveY(platform.transform.position.y, .255f)
                                    .SetEase(Ease.InCubic);
                            });

                    tweenerMoveX = transform
                        .DOMoveX(platform.transform.position.x + (Util.GetRandomNumber(-1f, 1f) * GlobalVariable.currentScalePlatform * .45f),
                            .51f)
                        .SetEase(Ease.Linear);
                }
                else
                {
                    // With no platform in the row, the hop is relative to the current y, and x
                    // heads for a random spot near world x 0.
                    tweenerMoveY1 = transform.DOMoveY(GameManager.hopHeight, .255f).SetRelative()
                        .SetEase(Ease.OutCubic).OnComplete(
                            () =>
                            {
                                tweenerMoveY2 = transform
                                    .DOMoveY(-GameManager.hopHeight, .255f)
                                    .SetRelative().SetEase(Ease.InCubic);
                            });

                    tweenerMoveX = transform
                        .DOMoveX((Util.GetRandomNumber(-1f, 1f) * GlobalVariable.currentScalePlatform * .45f),
                            .51f)
                        .SetEase(Ease.Linear);
                }
            }
        }
    }
}
