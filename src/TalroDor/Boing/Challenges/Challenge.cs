/*
 * Runs challenge mode: a generated catalogue of levels, a panel shown and hidden through a
 * CanvasGroup, and the rule set of the active level. Choosing a level stores it through
 * currentChallengeLevel, which fires onSelectChallenge, then subscribes type-specific handlers to
 * ListenerManager's gameplay events. Those handlers update the type and target labels on
 * CanvasMenuManager and end the attempt through DOSuccess or DOFail. Both outcomes restore the
 * level's live target, unsubscribe every rule handler and rebuild the catalogue; success also
 * stores a solved flag in PlayerPrefs through ChallengeLevel. A default-constructed ChallengeLevel
 * means no challenge is active, and Start and CloseChallenge install one.
 */
using System;
using System.Collections.Generic;
using TalroDor.Boing.Challenges;
using TalroDor.Menu;
using UnityEngine;

namespace TalroDor.Boing.Challenges
{
    public class Challenge : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so with several Challenge components the last one to wake is the one
        /// reachable here.
        /// </summary>
        public static Challenge instance;

        /// <summary>
        /// Rebuilt by ApplyChallengeList into 80 levels, ordered by target count, then challenge
        /// type, then game type.
        /// </summary>
        public List<ChallengeLevel> levels = new List<ChallengeLevel>();

 
        public DescriptionChallenge descriptionChallenge;

        public CanvasGroup canvasGroup;
        public GameObject container;
        /// <summary>
        /// Backing field of currentChallengeLevel; assigning it directly, as the inspector does,
        /// skips the onSelectChallenge notification.
        /// </summary>
        public ChallengeLevel m_currentChallengeLevel;

        public bool IsOpen
        {
            get
            {
                // Follows activeInHierarchy, so it also reads false when a parent of container is
                // inactive.
                return container.activeInHierarchy;
            }
        }

        public ChallengeLevel currentChallengeLevel
        {
            get
            {
                return m_currentChallengeLevel;
            }
            set
            {
                // The old level is read before being replaced, so m_currentChallengeLevel must not
                // be null when a new level is assigned.
                CHALLENGE_TYPE previousChallengeType = m_currentChallengeLevel.challengeType;
                m_currentChallengeLevel = value;
                // Fires on every assignment, including the empty level, and before
                // SetCurrentChallenge subscribes the new rules.
                ListenerManager.onSelectChallenge.Invoke(value);
            }
        }

        public bool m_canShowDiamond = true;
        public bool canShowDiamond
        {
            get
            {
                // Recomputed and written back on each read: true with no active challenge or for
                // the two diamond challenges, false for every other type.
                m_canShowDiamond = false;
                if (currentChallengeLevel == null)
                {
                    m_canShowDiamond = true;
                }
                else if (currentChallengeLevel.isNull())
                {
                    m_canShowDiamond = true;
                }
                else if (currentChallengeLevel.challengeType == CHALLENGE_TYPE.DONT_MISS_ANY_DIAMONDS)
                {
                    m_canShowDiamond = true;
                }
                else if (currentChallengeLevel.challengeType == CHALLENGE_TYPE.MISS_ALL_DIAMONDS)
                {
                    m_canShowDiamond = true;
                }
                return m_canShowDiamond;
            }
        }

        public bool m_canShowPerfectSprite;
        public bool canShowPerfectSprite
        {
            get
            {
                // Recomputed and written back on each read: true with no active challenge or for
                // the two perfect-landing challenges, false for every other type.
                m_canShowPerfectSprite = false;
                if (currentChallengeLevel == null)
                {
                    m_canShowPerfectSprite = true;
                }
                else if (currentChallengeLevel.isNull())
                {
                    m_canShowPerfectSprite = true;
                }
                else if (currentChallengeLevel.challengeType == CHALLENGE_TYPE.NO_PERFECT)
                {
                    m_canShowPerfectSprite = true;
                }
                else if (currentChallengeLevel.challengeType == CHALLENGE_TYPE.ONLY_PERFECT)
                {
                    m_canShowPerfectSprite = true;
                }
                return m_canShowPerfectSprite;
            }
        }

        /// <summary>
        /// The ContextMenu attribute lets this rebuild also be run from the inspector.
        /// </summary>
        [ContextMenu("ApplyChallengeList")]
        public void ApplyChallengeList()
        {
            // Starts from a new list, so the previous ChallengeLevel objects and any camera set on
            // them are dropped, while currentChallengeLevel keeps the object it was given.
            levels = new List<ChallengeLevel>();
           
            // Four targets of 20 levels each give 80 levels with indices 0 to 79.
            CreateChallengeWithCount(50);
            CreateChallengeWithCount(100);
            CreateChallengeWithCount(150);
            CreateChallengeWithCount(200);
        }

        /// <summary>
        /// Adds one level for target i per pair of enum values cast from 0 to 4 (challenge) and 0
        /// to 3 (game). For example, the call with 100 runs second, finds 20 levels already
        /// present, and numbers its own 20 through 39.
        /// </summary>
        private void CreateChallengeWithCount(int i)
        {
            for (int j = 0; j <= 4; j++)
            {
                CHALLENGE_TYPE challengeType = (CHALLENGE_TYPE)j;
                for (int k = 0; k <= 3; k++)
                {
                    GAME_TYPE gameType = (GAME_TYPE)k;
                    // The count before the Add becomes the index, so index always equals the
                    // level's position in levels.
                    levels.Add(new ChallengeLevel(challengeType, gameType, i, levels.Count));
                }
            }
        }

        public string GetDescription(int num)
        {
            return string.Empty;
        }

        public void OpenChallenge(bool _open)
        {
            DOActivate(_open);
        }

        void DODisable()
        {
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
            container.SetActive(false);
        }

        void DOEnable()
        {
            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
            container.SetActive(true);
        }

        /// <summary>
        /// Shows or hides the panel first, then announces the change through the shop open and
        /// close events.
        /// </summary>
        void DOActivate(bool _activate)
        {
            if (_activate)
            {
                DOEnable();
            }
            else
            {
                DODisable();
            }

            if (_activate)
            {
                ListenerManager.onOpenShop.Invoke();
            }
            else
            {
                ListenerManager.onCloseShop.Invoke();
            }
        }

		/// <summary>
		/// Clears the labels, hides the description and closes the panel before installing the
		/// level, so the labels end up holding the text written by the rule setup.
		/// </summary>
		public void LaunchChallenge(ChallengeLevel currentChallenge)
		{
            CanvasMenuManager.instance.challengeType.SetText(string.Empty);
            CanvasMenuManager.instance.challengeTarget.SetText(string.Empty);

            descriptionChallenge.Hide();
			DOActivate(false);
			SetCurrentChallenge(currentChallenge);
		}

		public void CloseChallenge()
		{

			descriptionChallenge.Hide();
			// Installing the empty level makes SetCurrentChallenge remove every rule handler.
			SetCurrentChallenge(new ChallengeLevel());
            // This also reaches OnChangeChallengeCamera, which puts every level in the catalogue
            // back on the normal camera.
            ListenerManager.onClickedChallengeCameraType.Invoke(CHALLENGE_CAMERA.NORMAL);
			DOActivate(false);
		}





        void Awake()
        {
            instance = this;
        }

        void Start()
        {
 
            // Assigned through the property and again through SetCurrentChallenge, so
            // onSelectChallenge fires twice here, both times with an empty level.
            currentChallengeLevel = new ChallengeLevel();
            descriptionChallenge.ForceHide();
            // Starts hidden, which also fires onCloseShop.
            DOActivate(false);
            SetCurrentChallenge(new ChallengeLevel());

            // Subscribed here and removed in OnDestroy; ListenerManager's static events have to
            // exist by the time Start runs.
            ListenerManager.onSceneLoaded.AddListener(OnSceneLoaded);
            ListenerManager.onClickedChallengeCameraType.AddListener(OnChangeChallengeCamera);
        }

        /// <summary>
        /// Updates only the levels currently in the list; levels made by a later ApplyChallengeList
        /// start on the normal camera again, and currentChallengeLevel changes only if it is one of
        /// these objects.
        /// </summary>
        void OnChangeChallengeCamera(CHALLENGE_CAMERA _challengeCamera)
        {
            foreach (var level in levels)
            {
                level.challengeCamera = _challengeCamera;

            }
        }

        void OnSceneLoading()
        {
            ApplyChallengeList();
        }


        /// <summary>
        /// After each scene load the catalogue is rebuilt and the grid redrawn; if a challenge is
        /// still active its panel is reopened and its description shown unless the level is already
        /// solved.
        /// </summary>
        void OnSceneLoaded()
        {
            CanvasMenuManager.instance.challengeType.SetText(string.Empty);
            CanvasMenuManager.instance.challengeTarget.SetText(" ");
            ApplyChallengeList();
            CreateChallengeGrid.instance.DOAction();

            if (!currentChallengeLevel.isNull())
            {
                OpenChallenge(true);
                if (currentChallengeLevel.IsSolved() == false)
                {
                    instance.descriptionChallenge.ShowText(currentChallengeLevel);
                }
                else
                {
                    instance.descriptionChallenge.Hide();
                }
                ListenerManager.onOpenShop.Invoke();

            }
        }

        public void SetCurrentChallenge(ChallengeLevel currentChallengeLevel)
        {
            CanvasMenuManager.instance.challengeType.SetText(string.Empty);
            CanvasMenuManager.instance.challengeTarget.SetText(" ");
            // Goes through the property, so onSelectChallenge fires before any rule is subscribed.
            this.currentChallengeLevel = currentChallengeLevel;

   

            // The empty level ends challenge mode by dropping all rule handlers and subscribing
            // none.
            if (this.currentChallengeLevel.isNull())
            {
                RemoveAllListener();
                return;
            }

            // One Rules_ method per listed type subscribes the handlers; a type not listed here
            // gets none and so can never reach DOSuccess or DOFail.
            if (this.currentChallengeLevel.challengeType == CHALLENGE_TYPE.GET_X_POINT)
            {
                Rules_GetXPoint();
            }
            else if (this.currentChallengeLevel.challengeType == CHALLENGE_TYPE.NO_PERFECT)
            {
                Rules_NoPerfect();
            }
            else if (this.currentChallengeLevel.challengeType == CHALLENGE_TYPE.ONLY_PERFECT)
            {
                Rules_OnlyPerfect();
            }
            else if (this.currentChallengeLevel.challengeType == CHALLENGE_TYPE.DONT_MISS_ANY_DIAMONDS)
            {
                Rules_GetAllDiamonds();
            }
            else if (this.currentChallengeLevel.challengeType == CHALLENGE_TYPE.MISS_ALL_DIAMONDS)
            {
                Rules_MissAllDiamonds();
            }


        }

        /// <summary>
        /// Reset restores the live target first. IsSolved is read before SetIsSolved, so
        /// SuccessChallenge learns whether this level had already been solved before this win.
        /// </summary>
        void DOSuccess()
        {
            currentChallengeLevel.Reset();
            FindObjectOfType<GameManager>().SuccessChallenge(currentChallengeLevel.IsSolved());
            currentChallengeLevel.SetIsSolved();
            // Handlers go before the rebuild so no later event counts toward the finished attempt.
            RemoveAllListener();
            ApplyChallengeList();
        }


        /// <summary>
        /// Same cleanup as DOSuccess without storing the solved flag. Handlers are removed before
        /// GameOverChallenge, so an onGameOver raised during that call no longer reaches DOFail.
        /// </summary>
        void DOFail()
        {
            currentChallengeLevel.Reset();
            RemoveAllListener();
            ApplyChallengeList();
            FindObjectOfType<GameManager>().GameOverChallenge();
        }

        /// <summary>
        /// Adds up points from onAddPoint until they reach the target; a game over first fails the
        /// attempt.
        /// </summary>
        public void Rules_GetXPoint()
        {
            CanvasMenuManager.instance.challengeType.SetText(currentChallengeLevel.ToString());
            CanvasMenuManager.instance.challengeTarget.SetText(string.Empty);
            // Cleared at setup so points from an earlier attempt don't carry over.
            point_GetXPoint = 0;
            ListenerManager.onAddPoint.AddListener(Rules_GetXPoint_OnAddPoint);
            ListenerManager.onGameOver.AddListener(DOFail);
        }

        private void Rules_GetXPoint_OnAddPoint(int point)
        {
            point_GetXPoint += point;
            CanvasMenuManager.instance.challengeType.SetText(currentChallengeLevel.ToString());
            CanvasMenuManager.instance.challengeTarget.SetText((point_GetXPoint).ToString());
            
            // Compares against the live target, which this rule never decrements. Example: target
            // 50, total 48, a 3-point award makes 51, which is at least 50 and succeeds.
            if (point_GetXPoint >= currentChallengeLevel.targetNumberOfPlatforms)
            {
                DOSuccess();
            }

        }
        int point_GetXPoint = 0;

        int point_GetXPoint_NoPerfect = 0;

        /// <summary>
        /// Same point counting as Rules_GetXPoint with its own counter, plus failure on a perfect
        /// landing on a circle.
        /// </summary>
        public void Rules_GetXPoint_No_Prefect()
        {
 
			CanvasMenuManager.instance.challengeType.SetText(currentChallengeLevel.ToString());
			CanvasMenuManager.instance.challengeTarget.SetText(string.Empty);
			point_GetXPoint_NoPerfect = 0;
			ListenerManager.onAddPoint.AddListener(Rules_GetXPoint_No_Perfect_OnAddPoint);
            ListenerManager.onPerfectSuccess.AddListener(Rules_GetXPoint_No_Perfect_OnPerfectSuccess);
			ListenerManager.onGameOver.AddListener(DOFail);
        }
        void Rules_GetXPoint_No_Perfect_OnAddPoint(int point)
        {
			point_GetXPoint_NoPerfect += point;
			CanvasMenuManager.instance.challengeType.SetText(currentChallengeLevel.ToString());
			CanvasMenuManager.instance.challengeTarget.SetText(point_GetXPoint_NoPerfect.ToString());
			if (point_GetXPoint_NoPerfect >= currentChallengeLevel.targetNumberOfPlatforms)
			{
				DOSuccess();
			}
        }

        void Rules_GetXPoint_No_Perfect_OnPerfectSuccess(PerfectSuccessType success)
        {
            if (success == PerfectSuccessType.PERFECT_ON_CIRCLE)
            {
                DOFail();
            }
        }

        /// <summary>
        /// Counts bounces down to zero; a PERFECT_ON_CIRCLE result fails the attempt.
        /// </summary>
        public void Rules_NoPerfect()
		{
			CanvasMenuManager.instance.challengeType.SetText(currentChallengeLevel.ToString());
			CanvasMenuManager.instance.challengeTarget.SetText(string.Empty);
			ListenerManager.onPlayerBounce.AddListener(OnPlayerBounce_TargetNumberOfPlatforms);
			ListenerManager.onPerfectSuccess.AddListener(Rules_NoPerfect_OnPerfect);
			ListenerManager.onGameOver.AddListener(DOFail);
		}

        void Rules_NoPerfect_OnPerfect(PerfectSuccessType success)
        {
			if (success == PerfectSuccessType.PERFECT_ON_CIRCLE)
			{
				DOFail();
			}
        }



		/// <summary>
		/// Counts bounces down to zero; only a FAIL result from onPerfectSuccess ends the attempt,
		/// every other result lets it go on.
		/// </summary>
		public void Rules_OnlyPerfect()
		{
			CanvasMenuManager.instance.challengeType.SetText(currentChallengeLevel.ToString());
			CanvasMenuManager.instance.challengeTarget.SetText(string.Empty);
			ListenerManager.onPlayerBounce.AddListener(OnPlayerBounce_TargetNumberOfPlatforms);
			ListenerManager.onPerfectSuccess.AddListener(Rules_OnlyPerfect_OnPerfect);
			ListenerManager.onGameOver.AddListener(DOFail);
		}

        void Rules_OnlyPerfect_OnPerfect(PerfectSuccessType success)
        {
            if (success == PerfectSuccessType.FAIL)
            {
                DOFail();
            }
          
        }

        /// <summary>
        /// Decrements the live target and shows what remains. Example: target 50 reaches 0 on the
        /// 50th bounce and succeeds; Reset later restores 50 from targetNumberOfPlatforms_save.
        /// </summary>
        void OnPlayerBounce_TargetNumberOfPlatforms()
        {
            currentChallengeLevel.targetNumberOfPlatforms--;
            CanvasMenuManager.instance.challengeType.SetText(currentChallengeLevel.ToString());
            CanvasMenuManager.instance.challengeTarget.SetText(currentChallengeLevel.targetNumberOfPlatforms.ToString());
            if (currentChallengeLevel.targetNumberOfPlatforms <= 0)
            {
                DOSuccess();
            }
        }

        /// <summary>
        /// Any onDiamiond report with success false fails; bounces count down through a handler of
        /// its own that works like OnPlayerBounce_TargetNumberOfPlatforms.
        /// </summary>
        public void Rules_GetAllDiamonds()
        {
			CanvasMenuManager.instance.challengeType.SetText(currentChallengeLevel.ToString());
			CanvasMenuManager.instance.challengeTarget.SetText(string.Empty);
			ListenerManager.onDiamiond.AddListener(Rules_GetAllDiamonds_OnGetDiamond);
            ListenerManager.onPlayerBounce.AddListener(OnPlayerBounce_TargetNumberOfPlatforms_GetAllDiamonds);
			ListenerManager.onGameOver.AddListener(DOFail);
        }

        void Rules_GetAllDiamonds_OnGetDiamond(int i, bool success)
        {
            if (!success)
            {
                DOFail();
            }
        }

        void OnPlayerBounce_TargetNumberOfPlatforms_GetAllDiamonds()
        {
            currentChallengeLevel.targetNumberOfPlatforms--;
            CanvasMenuManager.instance.challengeType.SetText(currentChallengeLevel.ToString());
            CanvasMenuManager.instance.challengeTarget.SetText(currentChallengeLevel.targetNumberOfPlatforms.ToString());
            if (currentChallengeLevel.targetNumberOfPlatforms <= 0)
            {
                DOSuccess();
            }
        }

        /// <summary>
        /// Any onAdd1Diamond event fails the attempt; bounces count down as in the perfect rules.
        /// </summary>
        public void Rules_MissAllDiamonds()
        {
			CanvasMenuManager.instance.challengeType.SetText(currentChallengeLevel.ToString());
			CanvasMenuManager.instance.challengeTarget.SetText(string.Empty);
			ListenerManager.onAdd1Diamond.AddListener(Rules_MissAllDiamonds_OnAdd1Diamonds);
            ListenerManager.onPlayerBounce.AddListener(OnPlayerBounce_TargetNumberOfPlatforms);
			ListenerManager.onGameOver.AddListener(DOFail);
        }

        public void Rules_MissAllDiamonds_OnAdd1Diamonds()
        {
            DOFail();
        }

        void Rules_MissAllDiamonds_OnGetDiamond()
        {
            DOFail();
        }



        void OnGameStart()
        {
        }

        void OnGameOver()
        {
        }

        void OnPlayerMove(GameManager _gameManager)
        {
        }

        void OnPerfect(bool success)
        {

        }

        void OnDiamiond(int diamondCount, bool success)
        {
            
        }

        void OnAddPoint(int pointCount)
        {
            
        }




        void OnPerfectScale(bool success)
        {
        }



        void OnDestroy()
        {
            // Uses onGameStart to check that ListenerManager's static events still exist; when it
            // is null, nothing is unsubscribed.
            if (ListenerManager.onGameStart == null)
            {
                return;
            }
            RemoveAllListener();
            ListenerManager.onSceneLoaded.RemoveListener(OnSceneLoaded);
            ListenerManager.onClickedChallengeCameraType.RemoveListener(OnChangeChallengeCamera);
        }

        /// <summary>
        /// Covers every handler any Rules_ method adds, so one call clears whichever rule set is
        /// active; the onSceneLoaded and camera subscriptions from Start stay.
        /// </summary>
        public void RemoveAllListener()
        {
            ListenerManager.onAddPoint.RemoveListener(Rules_GetXPoint_OnAddPoint);
            ListenerManager.onAddPoint.RemoveListener(Rules_GetXPoint_No_Perfect_OnAddPoint);
            ListenerManager.onPerfectSuccess.RemoveListener(Rules_GetXPoint_No_Perfect_OnPerfectSuccess);
            ListenerManager.onPlayerBounce.RemoveListener(OnPlayerBounce_TargetNumberOfPlatforms);
            ListenerManager.onPerfectSuccess.RemoveListener(Rules_OnlyPerfect_OnPerfect);
            ListenerManager.onDiamiond.RemoveListener(Rules_GetAllDiamonds_OnGetDiamond);
            ListenerManager.onPlayerBounce.RemoveListener(OnPlayerBounce_TargetNumberOfPlatforms_GetAllDiamonds);
            ListenerManager.onAdd1Diamond.RemoveListener(Rules_MissAllDiamonds_OnAdd1Diamonds); 
            ListenerManager.onPlayerBounce.RemoveListener(OnPlayerBounce_TargetNumberOfPlatforms);
            ListenerManager.onPerfectSuccess.RemoveListener(Rules_NoPerfect_OnPerfect);
            ListenerManager.onGameOver.RemoveListener(DOFail);
        }

    
    }
    /// <summary>
    /// Serializable description of one challenge: a live target counted down during play, the
    /// original target kept for display and the solved key, and the solved flag stored in
    /// PlayerPrefs.
    /// </summary>
    [System.Serializable]
    public class ChallengeLevel
    {


		[SerializeField]
		public CHALLENGE_CAMERA challengeCamera;

        [SerializeField]
        public CHALLENGE_TYPE challengeType;

        [SerializeField]
        public GAME_TYPE gameType;

        [SerializeField]
        public int targetNumberOfPlatforms;

        [SerializeField]
        public int targetNumberOfPlatforms_save;

        [SerializeField]
        public int index;

        /// <summary>
        /// Sets both markers isNull checks, so this constructor builds the empty level.
        /// </summary>
        public ChallengeLevel()
        {
            challengeType = CHALLENGE_TYPE.NONE;
            targetNumberOfPlatforms = -1;
            challengeCamera = CHALLENGE_CAMERA.NORMAL;
        }


        public ChallengeLevel(CHALLENGE_TYPE challengeType, GAME_TYPE gameType, int targetNumberOfPlatforms, int index)
        {
            challengeCamera = CHALLENGE_CAMERA.NORMAL;
            this.challengeType = challengeType;
            this.gameType = gameType;
            this.targetNumberOfPlatforms = targetNumberOfPlatforms;
            this.targetNumberOfPlatforms_save = targetNumberOfPlatforms;
            this.index = index;
        }

		public bool isNull()
		{
			// Either marker alone makes the level count as empty.
			return (targetNumberOfPlatforms == -1) || (challengeType == CHALLENGE_TYPE.NONE);
		}


		/// <summary>
		/// Needs AALocalizationManager.instance; NONE yields an empty string. Example: GET_X_POINT
		/// with a saved target of 100 has "{[XXX]}" in its translation replaced by "100". The saved
		/// target keeps the heading fixed while the live target counts down.
		/// </summary>
		public override string ToString()
        {
            string result = string.Empty;

            if (challengeType == CHALLENGE_TYPE.DONT_MISS_ANY_DIAMONDS)
            {
                result = AALocalizationManager.instance.Translate("DONT_MISS_ANY_DIAMONDS");
            }
            else if (challengeType == CHALLENGE_TYPE.GET_X_POINT)
            {
                string textChallenge = AALocalizationManager.instance.Translate("GET_X_POINT");
                textChallenge = textChallenge.Replace("{[XXX]}", targetNumberOfPlatforms_save.ToString());
                result = textChallenge;
            }
            else if (challengeType == CHALLENGE_TYPE.MISS_ALL_DIAMONDS)
            {
                result = AALocalizationManager.instance.Translate("MISS_ALL_DIAMONDS");
            }
            else if (challengeType == CHALLENGE_TYPE.NO_PERFECT)
            {
                result = AALocalizationManager.instance.Translate("NO_PERFECT");
            }
            else if (challengeType == CHALLENGE_TYPE.ONLY_PERFECT)
            {
                result = AALocalizationManager.instance.Translate("ONLY_PERFECT");
            }
            return result;
        }

        /// <summary>
        /// Built only from fields that stay fixed during play, so the solved flag survives the
        /// countdown; the same level on another camera or game type has a separate flag.
        /// </summary>
        string playerPrefString
        {
            get
            {
                string result = "ChallengeLevel_";
                result += challengeType.ToString();
                result += "_targetNumberOfPlatforms_";
                result += targetNumberOfPlatforms_save.ToString();
                result += "_CHALLENGE_CAMERA_" + challengeCamera.ToString();
                result += "_CHALLENGE_TYPE_" + challengeType.ToString();
                result += "_GAME_TYPE_" + gameType.ToString();
                return result;
            }
        }

        public bool IsSolved()
        {
            // False until SetIsSolved has stored the flag under this key.
            return PlayerPrefsX.GetBool(playerPrefString, false);
        }

        public void SetIsSolved()
        {
            PlayerPrefsX.SetBool(playerPrefString, true);
        }

        public void Reset()
        {
            // Puts the live counter back to the original target after an attempt ends.
            targetNumberOfPlatforms = targetNumberOfPlatforms_save;
        }
    }
}
