using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using TalroDor.Boing.Bonus;
using TalroDor.Boing.Challenges;
using TalroDor.Boing.Race;
using TalroDor.Continue;
using TalroDor.Menu;
using TalroDor.Shop;

namespace TalroDor.Boing
{
    /// <summary>
    /// The game loop of the game scene: a tap on the menu starts a run, platforms are kept spawned
    /// ahead one row (5 units in z) apart, the ball hops one row per two half hops and lands on a
    /// platform or misses it; a miss offers a continue, then the run ends and the scene is loaded
    /// again for the next one.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public const float rowDistance = 5f;
        /// <summary>
        /// How far above the straight line between two platforms a hop rises.
        /// </summary>
        public const float hopHeight = 2.5f;
        /// <summary>
        /// A touch across the whole screen moves the ball from -8 to 8 in x.
        /// </summary>
        public const float touchRange = 8f;

        public int rowsAhead = 12;
        public int rowsAheadRaceMode = 16;

        public bool isGameOver;
        public bool isPlaying;
        public bool isFalling;
        public bool usedContinue;
        public int score;
        public int ranking = 1;
        public int row;

        public Material plateformMaterial;
        public Material jumpEffectMaterial;
        public FormulaHelper formulaHelper;
        public AsyncOperation _async;

        static bool abTestSent;

        bool blockTouch;
        bool dailyGiftOpen;
        bool raceWon;
        int spawnRow;
        int lastRow;
        int perfectStreak;
        float positionY;
        float hopTime;
        Vector3 hopFrom;
        Platform lastSpawnPlatform;

        Transform ball { get { return Player.instance.playerSphere; } }

        void Awake()
        {
            GlobalVariable.listPlatform = new Queue<Platform>();
            GlobalVariable.platformCount = 0;
            GlobalVariable.spritePerfectCount = 0;
            GlobalVariable.diamondCount = 0;
            GlobalVariable.scaleParticleCount = 0;
            GlobalVariable.notMovingPlatformCount = 0;
            GlobalVariable.spikeCount = 0;
            GlobalVariable.lastNumberPlatformMoving = 0;
            GlobalVariable.isFeverMode = false;
            GlobalVariable.ratioSpeed = 1f;
            GlobalVariable.currentSpeedBounceInSeconds = 0.255f;
            GlobalVariable.currentScalePlatform = 3.840428f;
        }

        void Start()
        {
            ListenerManager.doBlockTouch.AddListener(OnBlockTouch);
            ListenerManager.onAdd1Diamond.AddListener(OnAdd1Diamond);
            ListenerManager.onPerfectScale.AddListener(OnPerfectScale);
            ListenerManager.onPerfectSuccess.AddListener(OnPerfectSuccess);
            ListenerManager.onFeverModeStart.AddListener(OnFeverModeStart);
            ListenerManager.onFeverModeEnd.AddListener(OnFeverModeEnd);
            ListenerManager.onClickDailyGiftStart.AddListener(OnClickDailyGiftStart);
            ListenerManager.onClickDailyGiftEnd.AddListener(OnClickDailyGiftEnd);
            ListenerManager.onDespawPlatform.AddListener(OnDespawPlatform);

            Player.instance.Reset();
            PoolManager.instance.Reset();

            CanvasMenuManager menu = CanvasMenuManager.instance;
            menu.pointText.SetText("0");
            menu.bestScoreText.SetText(Util.GetBestScore().ToString());
            StoreManager.coins = Util.GetDiamond();
            menu.PrepareScale();
            menu.DOStart();

            if (!abTestSent)
            {
                abTestSent = true;
                EventManager.ABTester((Debug.instance.FORCE_ACTIVATE_TOUCHV3 ? ABTEST.TouchControl_V3 : ABTEST.NONE).ToString());
            }

            ListenerManager.onSceneLoaded.Invoke();
        }

        void OnDestroy()
        {
            ListenerManager.doBlockTouch.RemoveListener(OnBlockTouch);
            ListenerManager.onAdd1Diamond.RemoveListener(OnAdd1Diamond);
            ListenerManager.onPerfectScale.RemoveListener(OnPerfectScale);
            ListenerManager.onPerfectSuccess.RemoveListener(OnPerfectSuccess);
            ListenerManager.onFeverModeStart.RemoveListener(OnFeverModeStart);
            ListenerManager.onFeverModeEnd.RemoveListener(OnFeverModeEnd);
            ListenerManager.onClickDailyGiftStart.RemoveListener(OnClickDailyGiftStart);
            ListenerManager.onClickDailyGiftEnd.RemoveListener(OnClickDailyGiftEnd);
            ListenerManager.onDespawPlatform.RemoveListener(OnDespawPlatform);
        }

        void OnBlockTouch(bool block)
        {
            blockTouch = block;
        }

        void OnClickDailyGiftStart()
        {
            dailyGiftOpen = true;
        }

        void OnClickDailyGiftEnd()
        {
            dailyGiftOpen = false;
        }

        void OnFeverModeStart()
        {
            GlobalVariable.isFeverMode = true;
        }

        void OnFeverModeEnd()
        {
            GlobalVariable.isFeverMode = false;
        }

        /// <summary>
        /// Passed platforms recycle themselves oldest first; they leave the platforms in play.
        /// </summary>
        void OnDespawPlatform(Platform platform)
        {
            while (GlobalVariable.listPlatform.Count > 0 && !GlobalVariable.listPlatform.Peek().gameObject.activeSelf)
            {
                GlobalVariable.listPlatform.Dequeue();
            }
        }

        /// <summary>
        /// The menu takes a tap only when no panel covers it and no fade or button press blocks
        /// touch.
        /// </summary>
        bool CanStart()
        {
            return !isPlaying && !isGameOver && !blockTouch && !dailyGiftOpen
                && !StoreManager.instance.IsOpen && !Challenge.instance.IsOpen;
        }

        void Update()
        {
            if (!isPlaying)
            {
                if (Input.GetMouseButtonDown(0) && CanStart())
                {
                    StartRun();
                }
                return;
            }

            Hop();
        }

        void StartRun()
        {
            isPlaying = true;
            score = 0;
            row = 0;
            spawnRow = 0;
            positionY = 0;
            lastSpawnPlatform = null;

            ChallengeLevel challenge = Challenge.instance.currentChallengeLevel;
            if (!challenge.isNull() && challenge.gameType == GAME_TYPE.FAST)
            {
                GlobalVariable.ratioSpeed = 0.75f;
            }
            else if (!challenge.isNull() && challenge.gameType == GAME_TYPE.SLOW)
            {
                GlobalVariable.ratioSpeed = 1.25f;
            }
            else
            {
                GlobalVariable.ratioSpeed = 1f;
            }

            lastRow = int.MaxValue;
            if (GlobalVariable.isRaceMode)
            {
                lastRow = GlobalVariable.GetNumberOfPlatformRaceMode();
            }
            else if (Debug.instance.FORCE_LEVELS && challenge.isNull())
            {
                lastRow = GetNumberOfPlatformEndlessLevel();
            }
            GlobalVariable.distZEnd = lastRow == int.MaxValue ? float.MaxValue : lastRow * rowDistance;

            SpawnAhead();

            if (GlobalVariable.isRaceMode)
            {
                List<Bot> bots = PoolManager.instance.GetBots(RaceManager.instance.numOfBotsToSpawn);
                for (int i = 0; bots != null && i < bots.Count; i++)
                {
                    bots[i].SetPosition(i);
                }
            }

            CanvasMenuManager.instance.pointText.transform.localScale = Vector3.one * (GlobalVariable.isRaceMode ? .5f : 1);
            FormulaHelper.numberOfPlay++;
            ListenerManager.onGameStart.Invoke();
            VoodooSauce.GameStarted();
            EventManager.OnGameStart();

            if (GlobalVariable.isRaceMode)
            {
                formulaHelper.DOTweenBounceSpeed_RaceMode();
            }
            else
            {
                formulaHelper.DOTweenBounceSpeed();
            }

            hopFrom = ball.position;
            hopTime = 0;
        }

        /// <summary>
        /// Rows in an endless level: 30, and 10 more for each level, e.g. 40 at level 1.
        /// </summary>
        public static int GetNumberOfPlatformEndlessLevel()
        {
            return 30 + 10 * GlobalVariable.ENDLESS_LEVEL;
        }

        float HopDuration()
        {
            return 2 * GlobalVariable.currentSpeedBounceInSeconds * GlobalVariable.ratioSpeed;
        }

        float TouchX()
        {
            return (Input.mousePosition.x / Screen.width - 0.5f) * 2 * touchRange;
        }

        void SetBall(Vector3 position)
        {
            Player.instance.transform.position = position;
            ball.position = position;
        }

        /// <summary>
        /// Moves the ball along its arc to the next row; the held touch steers it sideways.
        /// </summary>
        void Hop()
        {
            hopTime += Time.deltaTime;
            float t = Mathf.Clamp01(hopTime / HopDuration());
            Platform next = PlatformOnRow(row + 1, ball.position.x);
            float landY = next != null ? next.myPos.y : hopFrom.y;

            Vector3 position = ball.position;
            if (Input.GetMouseButton(0))
            {
                position.x = TouchX();
            }
            position.z = hopFrom.z + rowDistance * t;
            position.y = Mathf.Lerp(hopFrom.y, landY, t) + hopHeight * 4 * t * (1 - t);
            SetBall(position);
            ListenerManager.onPlayerMove.Invoke(position);

            if (isPlaying && t >= 1)
            {
                Land();
            }
        }

        /// <summary>
        /// The ball lands when its centre is over the platform's top: within half the platform's
        /// width of its centre, edge included.
        /// </summary>
        bool IsOverPlatform(Platform platform, float x)
        {
            return Mathf.Abs(x - platform.transform.position.x) <= platform.GetCurrentScalePlatform() / 2f;
        }

        /// <summary>
        /// The active platform on that row under x, or the row's nearest one when x is over none.
        /// </summary>
        Platform PlatformOnRow(int index, float x)
        {
            Platform nearest = null;
            foreach (Platform p in GlobalVariable.listPlatform)
            {
                if (!p.gameObject.activeInHierarchy || !Mathf.Approximately(p.myPos.z, index * rowDistance))
                {
                    continue;
                }
                if (IsOverPlatform(p, x))
                {
                    return p;
                }
                if (nearest == null || Mathf.Abs(p.transform.position.x - x) < Mathf.Abs(nearest.transform.position.x - x))
                {
                    nearest = p;
                }
            }
            return nearest;
        }

        void Land()
        {
            row++;
            Vector3 position = ball.position;
            Platform platform = PlatformOnRow(row, position.x);
            if (platform == null || !IsOverPlatform(platform, position.x))
            {
                Miss();
                return;
            }

            position.y = platform.transform.position.y;
            SetBall(position);
            hopFrom = position;
            hopTime = 0;

            int perfectsBefore = perfectStreak;
            CollectPickups(platform, position);
            if (!isPlaying) return;
            if (perfectStreak == perfectsBefore)
            {
                perfectStreak = 0;
            }

            platform.OnPlayerBounce(position);
            if (!isPlaying) return;
            ListenerManager.onPlayerBounce.Invoke();
            if (!isPlaying) return;
            AddPoint(1 + perfectStreak, position);
            if (!isPlaying) return;

            if (GlobalVariable.isRaceMode)
            {
                UpdateRanking();
            }

            if (!EndIfLastRow())
            {
                SpawnAhead();
            }
        }

        /// <summary>
        /// On the last row the race or the level is over.
        /// </summary>
        bool EndIfLastRow()
        {
            if (row < lastRow)
            {
                return false;
            }
            if (GlobalVariable.isRaceMode)
            {
                GameOverRace();
            }
            else
            {
                EndlessLevelDone();
            }
            return true;
        }

        /// <summary>
        /// Takes what lies under the ball: diamonds and letters through their trigger, the scale
        /// pickup and the perfect circle through their action. Each is taken when the ball's
        /// centre is within its collider's width.
        /// </summary>
        void CollectPickups(Platform platform, Vector3 position)
        {
            foreach (ICollision pickup in platform.GetComponentsInChildren<ICollision>())
            {
                if (Touches((Component)pickup, position.x))
                {
                    pickup.DOOnTriggerEnter();
                }
            }

            foreach (SpriteScaleCollider pickup in platform.GetComponentsInChildren<SpriteScaleCollider>())
            {
                if (isPlaying && pickup.gameObject.activeInHierarchy && Touches(pickup, position.x))
                {
                    pickup.DOAction(position);
                }
            }
        }

        static bool Touches(Component pickup, float x)
        {
            BoxCollider box = pickup.GetComponent<BoxCollider>();
            if (box == null || !box.enabled)
            {
                return false;
            }
            float halfWidth = Mathf.Abs(box.size.x * box.transform.lossyScale.x) / 2f;
            return Mathf.Abs(x - box.transform.TransformPoint(box.center).x) <= halfWidth;
        }

        void OnPerfectSuccess(PerfectSuccessType type)
        {
            if (type == PerfectSuccessType.PERFECT_ON_CIRCLE)
            {
                perfectStreak++;
            }
        }

        /// <summary>
        /// A landing is worth one point, plus one for each perfect in a row.
        /// </summary>
        void AddPoint(int point, Vector3 position)
        {
            score += point;
            if (!GlobalVariable.isRaceMode)
            {
                CanvasMenuManager.instance.pointText.SetText(score.ToString());
            }

            TextMeshPro text = PoolManager.instance.GetTextScoreAndPerfect();
            text.SetText("+" + point);
            text.transform.position = position + Vector3.up;
            text.gameObject.SetActive(true);
            text.transform.DOMoveY(position.y + 3, 0.5f).OnComplete(() => text.gameObject.SetActive(false));

            ListenerManager.onAddPoint.Invoke(point);
        }

        /// <summary>
        /// Keeps rows spawned ahead of the ball, up to the run's last row.
        /// </summary>
        void SpawnAhead()
        {
            int ahead = GlobalVariable.isRaceMode ? rowsAheadRaceMode : rowsAhead;
            while (spawnRow <= row + ahead && spawnRow <= lastRow)
            {
                if (!SpawnRow())
                {
                    return;
                }
            }
        }

        bool SpawnRow()
        {
            float x = 0;
            if (spawnRow > 0)
            {
                positionY += formulaHelper.GetPositionYMove(GlobalVariable.platformCount, positionY);
                x = formulaHelper.GetPosXmax(GlobalVariable.listPlatform, lastSpawnPlatform, positionY, GlobalVariable.platformCount);
            }

            Platform platform = SpawnPlatform(new Vector3(x, positionY, spawnRow * rowDistance));
            if (platform == null)
            {
                return false;
            }

            spawnRow++;
            return true;
        }

        /// <summary>
        /// In race mode a row holds two platforms side by side; the first one links the second,
        /// which is set up first so the first can share the perfect target with it.
        /// </summary>
        Platform SpawnPlatform(Vector3 position)
        {
            Platform linked = null;
            if (GlobalVariable.isRaceMode && spawnRow > 0)
            {
                Platform previous = lastSpawnPlatform;
                linked = PlacePlatform(position + Vector3.right * 2.5f, null);
                lastSpawnPlatform = previous;
                position -= Vector3.right * 2.5f;
            }
            return PlacePlatform(position, linked);
        }

        Platform PlacePlatform(Vector3 position, Platform linked)
        {
            Platform platform = PoolManager.instance.GetPlatform(this);
            if (platform == null)
            {
                return null;
            }

            GlobalVariable.platformCount++;
            formulaHelper.spawnPlatformCount++;
            platform.gameObject.SetActive(true);
            platform.transform.position = position;
            platform.lastSpawnPlatform = lastSpawnPlatform;
            platform.racePlatformLinked = linked;
            platform.Init();
            if (spawnRow == lastRow)
            {
                platform.ActivateFlag();
            }
            GlobalVariable.listPlatform.Enqueue(platform);
            lastSpawnPlatform = platform;
            return platform;
        }

        void Miss()
        {
            isPlaying = false;
            isFalling = true;
            if (GlobalVariable.isFeverMode)
            {
                BonusManager.instance.FeverModeEnd();
            }
            ball.DOMoveY(ball.position.y - 10, 0.5f).SetEase(Ease.InCubic).OnComplete(OfferContinue);
        }

        void OfferContinue()
        {
            if (usedContinue || isGameOver)
            {
                GameOver();
                return;
            }
            ContinueManager.instance.Show(OnContinueAnswer);
        }

        /// <summary>
        /// A watched video puts the ball back over the row it missed, at the slow pace again; a
        /// run allows one continue.
        /// </summary>
        void OnContinueAnswer(bool success)
        {
            if (!success || isGameOver)
            {
                GameOver();
                return;
            }

            usedContinue = true;
            isFalling = false;
            ListenerManager.onContinueSuccess.Invoke();
            formulaHelper.UpgradeSpeedBounceWithContinue();

            Platform platform = PlatformOnRow(row, ball.position.x);
            Vector3 position = platform != null ? platform.transform.position : new Vector3(0, hopFrom.y, row * rowDistance);
            SetBall(position);
            hopFrom = position;
            hopTime = 0;
            isPlaying = true;
            if (!EndIfLastRow())
            {
                SpawnAhead();
            }
        }

        void SaveScore()
        {
            if (score > Util.GetBestScore())
            {
                PlayerPrefs.SetInt(Util.BEST_SCORE_KEY, score);
            }
            Util.ForceCumulatedScore(Util.GetCumulatedScore() + score);
            PlayerPrefs.Save();
        }

        void GameOver()
        {
            if (isGameOver)
            {
                return;
            }

            isGameOver = true;
            isPlaying = false;
            isFalling = false;
            SaveScore();
            if (GlobalVariable.isRaceMode && !raceWon)
            {
                PlayerPrefs.SetFloat("GameOverRaceCount", PlayerPrefs.GetFloat("GameOverRaceCount", 0f) + 1);
                PlayerPrefs.Save();
            }

            ListenerManager.onGameOver.Invoke();
            EventManager.OnGameOver(score, usedContinue);
            EndRun();
        }

        /// <summary>
        /// Shows the game over menu and waits for its restart button, or without that menu fades
        /// out and loads the scene again.
        /// </summary>
        void EndRun()
        {
            CanvasMenuManager.instance.OnGameOver();
            if (Debug.instance.FORCE_ACTIVATE_GAME_OVER_MENU)
            {
                CanvasMenuManager.instance.ShowGameOverMenu();
                ReloadScene(true);
            }
            else
            {
                ReloadScene(false);
            }
        }

        void ReloadScene(bool waitForRestart)
        {
            if (_async != null)
            {
                return;
            }

            _async = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
            _async.allowSceneActivation = false;
            if (!waitForRestart)
            {
                ListenerManager.onSceneLoading.Invoke();
            }
        }

        /// <summary>
        /// The scene is held back while the fade covers the screen and loads once it has.
        /// </summary>
        public void SetCanContinueAfterFade(bool canContinue)
        {
            if (_async != null)
            {
                _async.allowSceneActivation = canContinue;
            }
        }

        void EndlessLevelDone()
        {
            isGameOver = true;
            isPlaying = false;
            SaveScore();
            GlobalVariable.ENDLESS_LEVEL += 1;
            PlayerPrefs.Save();
            ListenerManager.onEndlessLevelChanged.Invoke(GlobalVariable.ENDLESS_LEVEL);
            CanvasMenuManager.instance.OnGameOver();
            AnimPlayerSuccess(null, () => ReloadScene(false));
        }

        /// <summary>
        /// The challenge's goal is reached: the run ends as a win.
        /// </summary>
        public void SuccessChallenge(bool wasAlreadySolved)
        {
            if (isGameOver)
            {
                return;
            }

            isGameOver = true;
            isPlaying = false;
            SaveScore();
            CanvasMenuManager.instance.OnGameOver();
            AnimPlayerSuccess(null, () => ReloadScene(false));
        }

        /// <summary>
        /// The challenge's rule is broken: the run ends as a game over.
        /// </summary>
        public void GameOverChallenge()
        {
            GameOver();
        }

        void OnAdd1Diamond()
        {
            SpawnDiamondSuccess(1, false);
        }

        /// <summary>
        /// Adds diamonds to the saved total and shows it.
        /// </summary>
        public void SpawnDiamondSuccess(int amount, bool isReward)
        {
            PlayerPrefs.SetInt(Util.DIAMOND_KEY, Util.GetDiamond() + amount);
            PlayerPrefs.Save();
            StoreManager.coins = Util.GetDiamond();
            if (isReward)
            {
                ListenerManager.onDiamiond.Invoke(amount, true);
            }
        }

        /// <summary>
        /// The ball's reward jump; onStart when it leaves, onComplete when it is back.
        /// </summary>
        public void AnimPlayerSuccess(Action onStart, Action onComplete)
        {
            ball.DOKill();
            ball.DOMoveY(ball.position.y + hopHeight * 2, 0.4f).SetEase(Ease.OutCubic).SetLoops(2, LoopType.Yoyo).SetUpdate(true)
                .OnStart(() => { if (onStart != null) onStart(); })
                .OnComplete(() => { if (onComplete != null) onComplete(); });
        }

        void OnPerfectScale(bool taken)
        {
            if (taken && isPlaying)
            {
                formulaHelper.IncreaseScale(GlobalVariable.listPlatform, Player.instance.transform.position, plateformMaterial, jumpEffectMaterial);
            }
        }

        /// <summary>
        /// The player's place in the race among the bots still running, shown as "place/racers".
        /// </summary>
        public void UpdateRanking()
        {
            if (!GlobalVariable.isRaceMode)
            {
                return;
            }

            int racers = 1;
            ranking = 1;
            foreach (Bot bot in PoolManager.instance.bots)
            {
                if (!bot.gameObject.activeInHierarchy)
                {
                    continue;
                }
                racers++;
                if (bot.transform.position.z > ball.position.z)
                {
                    ranking++;
                }
            }
            CanvasMenuManager.instance.pointText.SetText(ranking + "/" + racers);
        }

        /// <summary>
        /// The first racer reached the last row: first place wins the race level, any other
        /// place ends the run as a lost race. A fallen ball's continue offer is closed.
        /// </summary>
        public void GameOverRace()
        {
            if (isGameOver)
            {
                return;
            }

            if (isFalling)
            {
                ContinueManager.instance.OnClickedClose();
            }
            UpdateRanking();
            raceWon = ranking == 1;
            if (raceWon)
            {
                GlobalVariable.RACE_LEVEL += 1;
            }
            GameOver();
        }
    }
}
