/*
 * Tracks a five-letter collectible word across games, keeping a started-game count and a
 * collected-letter count in PlayerPrefs and animating the child letter labels to match. Start
 * waits for the build-index-1 scene before subscribing to ListenerManager events. Each scene load
 * counts one more started game and recomputes the pickup's platform position, its letter and
 * whether it may appear. Collecting a pickup stores the new count and highlights the matching
 * child. With FORCE_FEVER set, the fifth pickup starts a timed fever mode whose countdown shrinks
 * the letters one by one until it ends.
 */
using System;
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using TalroDor.Boing;
using TalroDor.Boing.Challenges;

namespace TalroDor.Boing.Bonus
{
	public class BonusManager : MonoBehaviour 
	{	
		public static BonusManager instance;
		public RectTransform rect;
		/// <summary>
		/// Anchored position saved by SaveAnchor and applied by SetAnchor.
		/// </summary>
		public Vector2 position;
		public TextMeshProUGUI b;
		public TextMeshProUGUI o;
		public TextMeshProUGUI n;
		public TextMeshProUGUI u;
		public TextMeshProUGUI s;
		/// <summary>
		/// Platform index where the pickup should appear; -1 when no tier of
		/// GetPlatformPositionToShow matches.
		/// </summary>
		public int platformPositiontoShow = -1;
		public string letterToShow = string.Empty;
		/// <summary>
		/// Alpha given to letters not yet collected when DOShow reveals the row.
		/// </summary>
		private float alpha = 0.3f;
		public bool alreadyShow;
		public bool canShow;
		/// <summary>
		/// Seconds left in fever mode: reset to 6 when the countdown starts, raised by 1 on each
		/// perfect-scale event, and capped at 6 each frame after the countdown event fires.
		/// </summary>
		public float timeFeverMode = 6;
		/// <summary>
		/// Read by GetFeverCount to space fever pickups in RefreshFromPlatform.
		/// </summary>
		public int feverCount;


		void Awake()
		{
			rect = GetComponent<RectTransform> ();
			instance = this;
		}
		/// <summary>
		/// Editor context-menu action that stores the current anchored position, which SetAnchor
		/// restores after fever mode moves and scales the panel.
		/// </summary>
		[ContextMenu("SaveAnchor")]
		void SaveAnchor()
		{
			if (rect == null) {
				rect = GetComponent<RectTransform> ();
			}
			position = rect.anchoredPosition;
		}
		[ContextMenu("SetAnchor")]
		void SetAnchor()
		{
			if (rect == null) {
				rect = GetComponent<RectTransform> ();
			}
			rect.anchoredPosition = position;
		}
		/// <summary>
		/// Polls once per frame until the build-index-1 scene is loaded and another singleton's
		/// instance is set, so subscriptions happen only after both are ready.
		/// </summary>
		IEnumerator Start ()
		{
			while (true) {
				if ( UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1 ) {
					if ( UnityEngine.SceneManagement.SceneManager.GetActiveScene().isLoaded) {
						break;
					}
				}
				yield return null;
			}
			while (VoodooSauceABTesting.instance == null) {
				yield return null;
			}
			if (Debug.instance.FORCE_FEVER) {
				// Under FORCE_FEVER each perfect event adds a second of fever time, on top of
				// OnPerfectScaleFever during fever.
				ListenerManager.onPerfect.AddListener (v => {
					timeFeverMode += 1;
				});
				PlayerPrefs.DeleteKey ("BONUS COUNT");
			}
			ListenerManager.onGameStart.AddListener (OnGameStart);
			ListenerManager.onSceneLoading.AddListener (DOHide);
			ListenerManager.onCollectBonus.AddListener (OnCollectBonus);
			ListenerManager.onSceneLoaded.AddListener (OnSceneLoaded);
			Refresh ();
			DOHide ();
		}
		/// <summary>
		/// Runs on every scene load: stops any running countdown, counts one more started game, and
		/// hides each letter by zeroing its alpha and scale; under FORCE_FEVER the labels are
		/// rewritten to F, E, V, E, R by child index.
		/// </summary>
		void OnSceneLoaded()
		{
			StopAllCoroutines ();
			alreadyShow = false;
			if (Debug.instance.FORCE_FEVER) {
				PlayerPrefs.DeleteKey ("BONUS COUNT");
			}
			var startCount = GetStartCount ();
			startCount++;
			PlayerPrefs.SetInt ("startCount", startCount);
			for (int i = 0; i < transform.childCount; i++) {
				Transform t = transform.GetChild(i);
				t.DOKill ();
				Color c = t.GetComponent<TextMeshProUGUI> ().color;
				c.a = 0;
				t.GetComponent<TextMeshProUGUI> ().color = c;
				t.localScale = Vector3.zero;
				if (Debug.instance.FORCE_FEVER) {
					if (i == 0) {
						t.GetComponent<TextMeshProUGUI> ().SetText ("F");
					} else if (i == 1) {
						t.GetComponent<TextMeshProUGUI> ().SetText ("E");
					} else if (i == 2) {
						t.GetComponent<TextMeshProUGUI> ().SetText ("V");
					} else if (i == 3) {
						t.GetComponent<TextMeshProUGUI> ().SetText ("E");
					} else if (i == 4) {
						t.GetComponent<TextMeshProUGUI> ().SetText ("R");
					}
				}
			}
			Refresh ();
		}
		/// <summary>
		/// Under FORCE_FEVER the platform position comes from the fever count instead of the
		/// start-count tiers; in both cases the letter and the show flag are recomputed from the
		/// stored counts.
		/// </summary>
		void Refresh()
		{
			if (Debug.instance.FORCE_FEVER) {
				RefreshFromPlatform (0);
			} else {
				platformPositiontoShow = GetPlatformPositionToShow ();
			}
			letterToShow = GetletterToShow ();
			canShow = Show ();
		}
		public void RefreshFromPlatform (int platformCount)
		{
			// The platformCount argument is not used; with feverCount 0 this gives 10 + 5 × 1 =
			// 15, and each further fever adds 5.
			platformPositiontoShow = 10+(5*(GetFeverCount () + 1));
			letterToShow = GetletterToShow ();
			canShow = Show ();
		}
		public int GetFeverCount()
		{
			return feverCount;
		}

		void OnGameStart()
		{
			// Nothing is shown during a challenge level or in race mode; otherwise the saved
			// anchor is restored and the collected letters are revealed.
			if (!Challenge.instance.currentChallengeLevel.isNull ()) {
				return;
			} 
			if (GlobalVariable.isRaceMode) {return;}
			SetAnchor ();
			DOShow ();
		}

		/// <summary>
		/// Returns false in a challenge level and true under FORCE_FEVER; otherwise the first
		/// matching tier decides, where each tier needs a minimum start count and an exact
		/// collected count. After the first tier, showing also needs a random draw. For example, 20
		/// starts with one letter collected matches the second tier and shows when
		/// Util.GetRandomNumber(0, 100) is below 80.
		/// </summary>
		bool Show()
		{
			if (!Challenge.instance.currentChallengeLevel.isNull ()) {
				return false;
			}
			if (Debug.instance.FORCE_FEVER) {
				return true;
			}
			if (GetStartCount () >= 5 && GetBonusCount () == 0) {
				return true;
			} else if (GetStartCount () >= 15 && GetBonusCount () == 1) {
				if (Util.GetRandomNumber (0, 100) < 80) {
					return true;
				}
				return false;
			} else  if (GetStartCount () >= 50 && GetBonusCount () == 2) {
				if (Util.GetRandomNumber (0, 100) < 70) {
					return true;
				}
				return false;
			} else if (GetStartCount () >= 150 && GetBonusCount () == 3) {
				if (Util.GetRandomNumber (0, 100) < 60) {
					return true;
				}
				return false;
			} else  if (GetStartCount () >= 300 && GetBonusCount () == 4) {
				if (Util.GetRandomNumber (0, 100) < 50) {
					return true;
				}
				return false;
			} else  if (GetStartCount () >= 700 && GetBonusCount () == 5) {
				if (Util.GetRandomNumber (0, 100) < 40) {
					return true;
				}
				return false;
			}
			return false;
		}
		/// <summary>
		/// Unity's integer Random.Range excludes its upper bound, so the first tier yields 30 to
		/// 49. The thresholds differ from Show's: with 3 starts and no letters, a position exists
		/// while Show still returns false. A collected count above 5 gives -1.
		/// </summary>
		public int GetPlatformPositionToShow()
		{
			if (Debug.instance.FORCE_FEVER) {
				return 0;
			}
			if (GetStartCount () >= 2 && GetBonusCount () == 0) {
				return UnityEngine.Random.Range (30, 50);
			} else if (GetStartCount () >= 5 && GetBonusCount () == 1) {
				return UnityEngine.Random.Range (50, 70);
			} else if (GetStartCount () >= 30 && GetBonusCount () == 2) {
				return UnityEngine.Random.Range (150, 300);
			} else if (GetStartCount () >= 150 && GetBonusCount () == 3) {
				return UnityEngine.Random.Range (300, 600);
			} else  if (GetStartCount () >= 400 && GetBonusCount () == 4) {
				return UnityEngine.Random.Range (600, 1000);
			} else if (GetStartCount () >= 2000 && GetBonusCount () == 5) {
				return UnityEngine.Random.Range (1000, 2000);
			}
			return -1;
		}
		/// <summary>
		/// Maps a collected count of 0 to 4 to the next letter to collect; 5 or more returns an
		/// empty string.
		/// </summary>
		public string GetletterToShow()
		{
			var bonusCount = GetBonusCount ();
			if (Debug.instance.FORCE_FEVER) {
				if (bonusCount == 0) {
					return "F";
				} else if (bonusCount == 1) {
					return "E";
				} else if (bonusCount == 2) {
					return "V";
				} else if (bonusCount == 3) {
					return "E";
				} else if (bonusCount == 4) {
					return "R";
				}
			} else {
				if (bonusCount == 0) {
					return "B";
				} else if (bonusCount == 1) {
					return "O";
				} else if (bonusCount == 2) {
					return "N";
				} else if (bonusCount == 3) {
					return "U";
				} else if (bonusCount == 4) {
					return "S";
				}
			}
			return string.Empty;
		}
		public int GetStartCount()
		{
			return PlayerPrefs.GetInt ("startCount", 0);
		}
		public int GetBonusCount()
		{
			return PlayerPrefs.GetInt ("BONUS COUNT", 0);
		}
		/// <summary>
		/// Ignored while fever mode runs. On the first letter DOShow still reads a stored count of
		/// 0, so it runs the callback at once and SetBonusCount happens immediately; later letters
		/// store the count directly.
		/// </summary>
		void OnCollectBonus()
		{
			if (GlobalVariable.isFeverMode) {
				return;
			}
			alreadyShow = false;
			var count = GetBonusCount ();
			count++;
			if (count == 1) {
				DOShow (() => {
					SetBonusCount (count);
				});
			} else {
				SetBonusCount (count);
			}
			// Uses the incremented local count, so under FORCE_FEVER the fifth collection starts
			// fever mode.
			if (Debug.instance.FORCE_FEVER && count >= 5) {
				StartFeverMode ();
				return;
			}
		}
		/// <summary>
		/// Raises the fever-start event, clears the collected count and starts the countdown;
		/// removing the listener before adding it keeps OnPerfectScaleFever subscribed only once.
		/// </summary>
		void StartFeverMode()
		{
			if (GlobalVariable.isFeverMode) {
				return;
			}
			ListenerManager.onFeverModeStart.Invoke ();
			PlayerPrefs.SetInt ("BONUS COUNT", 0);
			StartCoroutine (FeverModeCountdown ());
			ListenerManager.onPerfectScale.RemoveListener (OnPerfectScaleFever);
			ListenerManager.onPerfectScale.AddListener (OnPerfectScaleFever);
		}
		void OnPerfectScaleFever(bool ok)
		{
			timeFeverMode += 1;
		}
		/// <summary>
		/// Each frame it reports the remaining time, caps it at 6 and subtracts the frame delta.
		/// Child i stays at full size while at least i+1 seconds remain; otherwise its scale is the
		/// remaining time minus i, clamped at 0. At 2.5 seconds, children 0 and 1 are full size,
		/// child 2 is at 0.5, and children 3 and 4 are hidden.
		/// </summary>
		IEnumerator FeverModeCountdown()
		{
			timeFeverMode = 6;
			// The panel is doubled and moved to a fixed anchored position for the countdown;
			// FeverModeEnd restores both.
			rect.localScale = Vector2.one * 2;
			rect.anchoredPosition = new Vector2 (126, -200);
			List<Transform> listFEVER = new List<Transform> ();
			for (int i = 0; i < transform.childCount; i++) {
				listFEVER.Add (transform.GetChild (i));
			}
			while (timeFeverMode > 0) {
				ListenerManager.onFeverCountdown.Invoke (timeFeverMode);
				if (timeFeverMode > 6) {
					timeFeverMode = 6;
				}
				timeFeverMode -= Time.deltaTime;
				for (int i = 0; i < listFEVER.Count; i++) {
					float scale = 1;
					if (timeFeverMode >= i + 1) {
						scale = 1f;
					} else {
						scale = (timeFeverMode - i);
					}
					if (scale < 0) {scale = 0;}
					listFEVER [i].localScale = Vector3.one * scale;
				}
				yield return null;
			}
			FeverModeEnd ();
		}
		/// <summary>
		/// The time bonus is unsubscribed before the final perfect-scale event with true fires, so
		/// that event adds no fever time. The method then restores the saved anchor and unit scale.
		/// </summary>
		public void FeverModeEnd()
		{
			StopAllCoroutines ();
			for (int i = 0; i < transform.childCount; i++) {
				transform.GetChild (i).localScale = Vector3.zero;
			}
			ListenerManager.onPerfectScale.RemoveListener (OnPerfectScaleFever);
			ListenerManager.onFeverModeEnd.Invoke ();
			ListenerManager.onPerfectScale.Invoke (true);
			SetAnchor ();
			rect.localScale = Vector3.one;
		}
		/// <summary>
		/// The count must be stored before DOCollectEffect runs, because that method reads it back
		/// to pick the letter.
		/// </summary>
		void SetBonusCount(int count)
		{
			PlayerPrefs.SetInt ("BONUS COUNT", count);
			DOCollectEffect ();
		}
		/// <summary>
		/// Plays a success haptic and highlights the child at the stored count minus one, which is
		/// the letter just collected. That letter fades in over one second and pulses toward double
		/// size for six yoyo loops, an even number, so it ends at its starting scale.
		/// </summary>
		void DOCollectEffect()
		{
			MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.Success);
			int bonusCount = GetBonusCount () - 1;
			for (int i = 0; i < transform.childCount; i++) {
				if (i == bonusCount) {
					Transform t = transform.GetChild (i);
					if (t != null) {
						t.DOScale (Vector3.one * 2, 0.3f).SetLoops (6, LoopType.Yoyo);
						t.GetComponent<TextMeshProUGUI> ().DOFade (1, 1);
					}
				}
			}
		}
		/// <summary>
		/// Scale drops to zero at once while the alpha fade runs over one second on unscaled time.
		/// </summary>
		void DOHide()
		{
			foreach (Transform t in transform) {
				if (t != null) {
					t.GetComponent<TextMeshProUGUI> ().DOFade (0, 1).SetUpdate (true);
					t.localScale = Vector3.zero;
				}
			}
		}	
		/// <summary>
		/// With no letters collected, this only runs the callback. Otherwise every child is
		/// revealed: those whose sibling index is below the count get full alpha, and the rest get
		/// the faint alpha. Only the last child's tween receives the callback.
		/// </summary>
		public void DOShow(Action callback = null)
		{
			int bonusCount = GetBonusCount ();
			if (bonusCount == 0) {
				if (callback != null) {
					callback.Invoke ();
				}
				return;
			}
			foreach (Transform t in transform) {
				int i = t.GetSiblingIndex ();
				if (t != null) {
					DOEffectIN (t, i < bonusCount, i, i == transform.childCount - 1, callback);
				}
			}
		}
		/// <summary>
		/// Kills running tweens on the transform and its label before restarting, then scales from
		/// zero to one after 0.1 s per index (child 3 starts at 0.3 s). Unscaled time lets this
		/// play while Time.timeScale is 0.
		/// </summary>
		void DOEffectIN (Transform t, bool isUnlocked, int i, bool isLast = false, Action callback = null)
		{
			if (t != null) {
				t.DOKill ();
				t.GetComponent<TextMeshProUGUI> ().DOKill ();
				Color c = t.GetComponent<TextMeshProUGUI> ().color;
				if (isUnlocked) {
					c.a = 1;
				} else {
					c.a = alpha;
				}
				t.GetComponent<TextMeshProUGUI> ().color = c;
				t.localScale = Vector3.zero;
				if (isLast) {
					t.DOScale (Vector3.one, 0.3f).SetDelay (0.1f * i).SetUpdate (true).OnComplete (() =>
					{	
						if (callback != null) {
							callback.Invoke();
						}
					});
				} else {
					t.DOScale (Vector3.one, 0.3f).SetDelay (0.1f * i).SetUpdate (true).OnComplete (() =>
					{	
					});
				}
			}
		}

		/// <summary>
		/// Public entry point that only hides the letters.
		/// </summary>
		public void OnGameOver()
		{
			DOHide ();
		}
	}
}
