/*
 * A pooled platform for a bouncing game. Init decides which extra the platform carries: a bonus
 * letter, a scale pickup, a perfect sprite, a diamond, a back-and-forth swing or a spike. The odds
 * come from counters kept in GlobalVariable and shared by every platform; most rise by one on each
 * miss and fall when their feature is chosen, so a feature's chance grows until it appears. After
 * InitListeners, global events drive the platform: player moves check distance and despawn it,
 * scale and fever events resize its cube, and OnPlayerBounce handles landings. Deactivation,
 * through OnDisable, kills tweens and returns everything to the state Reset sets.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using MoreMountains.NiceVibrations;
using TalroDor.Boing.Challenges;
using TalroDor.Boing.Bonus;
using TalroDor.Shop;

namespace TalroDor.Boing {

public class Platform : MonoBehaviour, IPlatform {

	public Splash splash;
	public Transform transform;
	/// <summary>
	/// Previously spawned platform; DOAnimMove clamps this platform's swing against its myPos, and
	/// only while it is active.
	/// </summary>
	public Platform lastSpawnPlatform;
	/// <summary>
	/// Twin platform in race mode; materials, cube scale and the perfect sprite are mirrored or
	/// shared with it.
	/// </summary>
	public Platform racePlatformLinked;
	public GameObject flag;

	public bool m_canShowPerfectSprite;


	/// <summary>
	/// Swing centre and reference x for the next platform's clamp. Init captures it from
	/// transform.position before any move offset, so the position must be set before Init runs.
	/// </summary>
	public Vector3 myPos;

	public GameObject particleEffectScaleToPick;
	public ParticleEffectScaleToPick m_ParticleEffectScaleToPick;



    public SpritePerfect spritePerfect;
	public GameObject spritePerfectEffect;
	public TextMeshPro bonus;

	public Transform jumpEffect;
	public Transform cube;

	public PlatformShopManager platformShopManager;

	public Diamond diamond;
	public Collider diamondCollider;

	public Spike spike;

	public bool diamondWasActivated;

	/// <summary>
	/// Resting cube scale; every resize keeps its y and changes only x and z.
	/// </summary>
	public Vector3 defaultScale;

	/// <summary>
	/// Stops InitListeners from registering the same handlers twice.
	/// </summary>
	bool listenerInitialised;



	/// <summary>
	/// Shows the flag and clears every roll flag, effect object and tween, like the first half of
	/// Init, but rolls nothing, so the flag platform carries no extras.
	/// </summary>
	public void ActivateFlag()
	{

		flag.SetActive(true);

		activateParticleScale = false;
		activateDiamond = false;
		activateSpritePerfect = false;
		movePlatform = false;
		condPlatMove = false;
		replacePlatformAnim = false;
		activateSpkike = false;

		spike.Reset();
		myPos = transform.position;

		jumpEffect.gameObject.SetActive(false);
		diamond.gameObject.SetActive(false);
		spritePerfectEffect.SetActive(false);
		spritePerfect.gameObject.SetActive(false);
		particleEffectScaleToPick.SetActive(false);

		spike.spikeContainer.DOKill();
		spike.gameObject.SetActive(false);
		spike.m_collider.enabled = false;

		diamondWasActivated = false;

		transform.DOKill();
		bonus.gameObject.SetActive(false);
	}




	/// <summary>
	/// These read the active challenge from Challenge.instance on each access.
	/// </summary>
	public ChallengeLevel challengeLevel { get => Challenge.instance.currentChallengeLevel; }
	public bool canShowDiamond { get => Challenge.instance.canShowDiamond; }
	public bool canShowPerfectSprite { get => Challenge.instance.canShowPerfectSprite; }

	/// <summary>
	/// Looked up through the shop manager on each access and may be null, so callers check it
	/// first.
	/// </summary>
	private Renderer m_renderer_cylinder { get => platformShopManager.GetRendererCylinder(); }

	/// <summary>
	/// Staggers a colour tween by index i. The delay is i × 0.1 × ratioSpeed, so with ratioSpeed 1
	/// and i = 3 the tween starts after 0.3 s and lasts 1 s. While it runs, a visible spike
	/// refreshes its colour. When it ends, platformMaterial replaces the tweened material here and
	/// on the twin.
	/// </summary>
	public void DOAnimMaterialColor(Color co, int i, Material platformMaterial)
	{
		if (m_renderer_cylinder == null)
		{
			return;
		}

		if (m_renderer_cylinder.material == null)
		{
			return;
		}

		if (racePlatformLinked != null)
		{
			racePlatformLinked.SetMaterial(m_renderer_cylinder.material);
			racePlatformLinked.spike.m_meshRenderer.material = spike.m_meshRenderer.material;
		}

		m_renderer_cylinder.material.DOColor(co, 1 * GlobalVariable.ratioSpeed).SetDelay(i * 0.1f * GlobalVariable.ratioSpeed).OnUpdate( () => {
			if(spike.gameObject.activeInHierarchy)
			{
				spike.DOColorUpdate();
			}
		 }).OnComplete(()=> {
			SetMaterial(platformMaterial);

			if (racePlatformLinked != null)
			{
				racePlatformLinked.SetMaterial(platformMaterial);
			}

			 	if (racePlatformLinked != null)
			 	{
					racePlatformLinked.spike.m_meshRenderer.material = spike.m_meshRenderer.material;
				}
		 }
		);
	}

	public Material GetMaterial()
	{
		return m_renderer_cylinder.material;
	}

	/// <summary>
	/// In race mode the material is also pushed to the twin.
	/// </summary>
	public void SetMaterial(Material m)
	{
		if (m_renderer_cylinder == null)
		{
			return;
		}

		m_renderer_cylinder.material = m;

		if (GlobalVariable.isRaceMode)
		{
			if(racePlatformLinked != null)
			{
				racePlatformLinked.SetMaterial(m);
			}
		}
	}

	public void SetColor(Color c)
	{
		if (m_renderer_cylinder == null)
		{
			return;
		}

		m_renderer_cylinder.material.color = c;
	}



	/// <summary>
	/// Wrappers over static GlobalVariable counters; every platform reads and writes the same
	/// values, so each roll in Init depends on the platforms spawned before it.
	/// </summary>
	int platformCount {
		get { return GlobalVariable.platformCount; }
		set { GlobalVariable.platformCount = value; }
	}

	int spritePerfectCount {
		get { return GlobalVariable.spritePerfectCount; }
		set { GlobalVariable.spritePerfectCount = value; }
	}

	int lastNumberPlatformMoving {
		get { return GlobalVariable.lastNumberPlatformMoving; }
		set { GlobalVariable.lastNumberPlatformMoving = value; }
	}

	int scaleParticleCount {
		get { return GlobalVariable.scaleParticleCount; }
		set { GlobalVariable.scaleParticleCount = value; }
	}

	int diamondCount {
		get { return GlobalVariable.diamondCount; }
		set { GlobalVariable.diamondCount = value; }
	}

	int notMovingPlatformCount {
		get { return GlobalVariable.notMovingPlatformCount; }
		set { GlobalVariable.notMovingPlatformCount = value; }
	}

	int spikeCount {
		get { return GlobalVariable.spikeCount; }
		set { GlobalVariable.spikeCount = value; }
	}

	/// <summary>
	/// Hides every extra and zeroes the position as soon as the object is created.
	/// </summary>
	void Awake ()
	{
		Reset ();
	}

	/// <summary>
	/// Hooks the platform to global events; OnDestroy removes the same eleven listeners. Scene load
	/// and the end of a fade-in both deactivate the platform.
	/// </summary>
	public void InitListeners()
    {
        if (listenerInitialised)
        {
            return;
        }

		ListenerManager.onPlayerMove.AddListener (DoCheckVisibility);
		ListenerManager.onPlatformScale.AddListener (DOScale);
		ListenerManager.onAddPoint.AddListener (OnPerfectCount);
		ListenerManager.onSelectChallenge.AddListener(OnSelectChallenge);
		ListenerManager.onSceneLoaded.AddListener(OnSceneLoaded);
		ListenerManager.onAnimFadeInEnd.AddListener(OnSceneLoaded);
		ListenerManager.onContinueSuccess.AddListener(OnContinueSuccess);
		ListenerManager.onCollectBonus.AddListener(OnCollectBonus);
		ListenerManager.onFeverCountdown.AddListener(SetCubeScaleFEVER);
		ListenerManager.onFeverModeStart.AddListener(OnFeverModeStart);
		ListenerManager.onFeverModeEnd.AddListener(OnFeverModeEnd);
		listenerInitialised = true;
	}

	void OnBounce()
	{
	}

	void OnEndlessLevelChanged(int level)
	{
	}

	void OnDestroy ()
	{
		ListenerManager.onPlayerMove.RemoveListener (DoCheckVisibility);
		ListenerManager.onPlatformScale.RemoveListener (DOScale);
		ListenerManager.onAddPoint.RemoveListener (OnPerfectCount);
		ListenerManager.onSelectChallenge.RemoveListener(OnSelectChallenge);
		ListenerManager.onSceneLoaded.RemoveListener(OnSceneLoaded);
		ListenerManager.onAnimFadeInEnd.RemoveListener(OnSceneLoaded);
		ListenerManager.onContinueSuccess.RemoveListener(OnContinueSuccess);
		ListenerManager.onCollectBonus.RemoveListener(OnCollectBonus);
		ListenerManager.onFeverCountdown.RemoveListener(SetCubeScaleFEVER);
		ListenerManager.onFeverModeStart.RemoveListener(OnFeverModeStart);
		ListenerManager.onFeverModeEnd.RemoveListener(OnFeverModeEnd);
	}

	/// <summary>
	/// Widens the cube to 5 on x and z over 0.3 s and keeps its resting height.
	/// </summary>
	void OnFeverModeStart()
	{
		cube.DOScale(new Vector3(5, defaultScale.y, 5), 0.3f);
	}

	/// <summary>
	/// Also restores the perfect sprite's scale, which the bounce animation shrinks to zero.
	/// </summary>
	void OnFeverModeEnd()
	{
		spritePerfect.transform.localScale = Vector3.one;

		cube.DOScale(defaultScale, 0.3f);
	}

	/// <summary>
	/// Only the platform whose bonus letter is visible updates its text and reports its count to
	/// BonusManager.
	/// </summary>
	void OnCollectBonus()
	{
		if (bonus.gameObject.activeInHierarchy)
		{
			bonus.SetText( BonusManager.instance.GetletterToShow() );
			BonusManager.instance.RefreshFromPlatform(platformCount);
		}
	}

	/// <summary>
	/// Removes the spike from every listening platform after a successful continue.
	/// </summary>
	void OnContinueSuccess()
	{
		if (spike != null)
		{
			spike.gameObject.SetActive(false);
			spike.spikeContainer.DOKill();
			spike.m_collider.enabled = false;
		}
	}

	void OnSceneLoaded()
	{
		ForceOnSceneLoaded();
	}

	/// <summary>
	/// Deactivating the object runs OnDisable, which kills tweens, hides all extras and resets the
	/// position.
	/// </summary>
	public void ForceOnSceneLoaded()
	{
		if (spike != null)
		{
			spike.gameObject.SetActive(false);
			spike.spikeContainer.DOKill();
			spike.m_collider.enabled = false;
		}

		gameObject.SetActive(false);
	}

	/// <summary>
	/// challengeIsNull selects between the free-play and challenge thresholds used throughout Init.
	/// </summary>
	void OnSelectChallenge(ChallengeLevel challengeLevel)
	{
		challengeIsNull = challengeLevel.isNull();
	}

	/// <summary>
	/// Each reuse from the pool starts with the spike hidden; Init decides later whether to show
	/// it.
	/// </summary>
	void OnEnable ()
	{
		spike.gameObject.SetActive(false);
		spike.m_collider.enabled = false;

		spike.spikeContainer.DOKill();
	}

	void Reset ()
	{
		jumpEffect.transform.localScale = Vector3.zero;
		jumpEffect.gameObject.SetActive(false);

		diamond.gameObject.SetActive(false);
		diamond.m_collider.enabled = false;

		spritePerfectEffect.SetActive(false);
		spritePerfect.gameObject.SetActive(false);

		particleEffectScaleToPick.SetActive(false);

		spike.gameObject.SetActive(false);
		spike.m_collider.enabled = false;

		activateParticleScale = false;
		activateDiamond = false;
		activateSpritePerfect = false;
		movePlatform = false;
		condPlatMove = false;
		replacePlatformAnim = false;
		activateSpkike = false;

		spike.spikeContainer.DOKill();

		transform.position = Vector3.zero;
	}

	/// <summary>
	/// Announces the spawn, clears state left over from the last use, matches the cube to the
	/// current fever state and then rolls the extras in a fixed order: bonus letter, scale pickup,
	/// perfect sprite, diamond, swing, spike. Most later extras are skipped when an earlier one is
	/// on.
	/// </summary>
	public void Init ()
	{
        splash.gameObject.SetActive(false);
		flag.SetActive(false);

		ListenerManager.onSpawnPlatform.Invoke (this);

		spike.spikeContainer.DOKill();

		activateParticleScale = false;
		activateDiamond = false;
		activateSpritePerfect = false;
		movePlatform = false;
		condPlatMove = false;
		replacePlatformAnim = false;
		activateSpkike = false;

		spike.Reset();
		myPos = transform.position;

		jumpEffect.gameObject.SetActive(false);
		diamond.gameObject.SetActive(false);
		spritePerfectEffect.SetActive(false);
		spritePerfect.gameObject.SetActive(false);
		particleEffectScaleToPick.SetActive(false);

		spike.spikeContainer.DOKill();
		spike.gameObject.SetActive(false);
		spike.m_collider.enabled = false;

		diamondWasActivated = false;

		transform.DOKill();
		bonus.gameObject.SetActive(false);

		if(GlobalVariable.isFeverMode)
		{
			OnFeverModeStart();
		}
		else
		{
			OnFeverModeEnd();
		}

		// Bonus letters appear only outside race mode. Showing one returns early, so no other
		// extra is rolled and none of the shared counters change for this platform.
		if (!GlobalVariable.isRaceMode)
		{
			if(Debug.instance.FORCE_FEVER)
			{
				if(GlobalVariable.isFeverMode)
				{
					bonus.gameObject.SetActive(false);
				}
				else
				{
					// Past platform 10, platformPositiontoShow counts down once per spawn.
					// Starting from 2, the first spawn leaves 1, the second leaves 0 and the third
					// shows the letter.
					if (platformCount > 10)
					{
						if(BonusManager.instance.canShow)
						{
							if (BonusManager.instance.platformPositiontoShow <= 0)
							{
								if(BonusManager.instance.alreadyShow == false)
								{
									bonus.gameObject.SetActive(true);
									bonus.SetText( BonusManager.instance.GetletterToShow() );
									diamond.gameObject.SetActive(false);
									BonusManager.instance.alreadyShow = true;
									return;
								}
							}
							else
							{
								BonusManager.instance.platformPositiontoShow --;
							}
						}
					}
				}
			}
			else
			{
				if (BonusManager.instance.canShow)
				{
					// Without FORCE_FEVER, the letter goes on the platform whose count equals
					// platformPositiontoShow exactly.
					if (BonusManager.instance.platformPositiontoShow == platformCount)
					{
						if (BonusManager.instance.alreadyShow == false)
						{
							bonus.gameObject.SetActive(true);
							bonus.SetText(BonusManager.instance.letterToShow);
							diamond.gameObject.SetActive(false);
							BonusManager.instance.alreadyShow = true;
							return;
						}
					}
				}
			}
		}

		// Scale-pickup threshold: above platform 20 in free play, above 10 in a challenge.
		int levelToCheck = 20;
		if(!challengeIsNull)
		{
			levelToCheck = 10;
		}

		activateParticleScale = false;


		// Needs the draw to beat the counter and the counter to reach a random 15–34. After a
		// pickup resets it to 0, at least 15 more Init calls pass before the next one, except the
		// pickup forced at platform 20 in free play.
		activateParticleScale = platformCount > levelToCheck && Util.GetRandomNumber (0, 20) < scaleParticleCount;
		activateParticleScale = activateParticleScale && scaleParticleCount >= Random.Range(15, 35);

		if(challengeIsNull)
		{
			activateParticleScale = activateParticleScale || platformCount == 20;
		}

		if (activateParticleScale) {
			scaleParticleCount = 0;
		}
		else
		{
			scaleParticleCount ++;
		}

		particleEffectScaleToPick.SetActive (activateParticleScale);


		activateSpritePerfect = false;

		int alphaRange = 1;


		// Perfect sprites start after platform 20 in free play and after platform 3 in race mode
		// or a challenge.
		int spriteLevelToCheck = 20;

		if (GlobalVariable.isRaceMode)
		{
			spriteLevelToCheck = 3;
		}

		if(!challengeIsNull)
		{
			spriteLevelToCheck = 3;
			if (!activateParticleScale)
			{
				// In a challenge the chance is a flat GetRandom100 draw below 30, not tied to
				// spritePerfectCount.
				activateSpritePerfect = platformCount > spriteLevelToCheck && AAUtils.GetRandom100() < 30;
				activateSpritePerfect = activateSpritePerfect && !activateParticleScale;
			}
		}
		else
		{
			if (!activateParticleScale)
			{
				activateSpritePerfect = platformCount > spriteLevelToCheck && Util.GetRandomNumber (0, (5 * alphaRange)) < spritePerfectCount;
				activateSpritePerfect = activateSpritePerfect && !activateParticleScale;
			}
		}

		if(!canShowPerfectSprite)
		{
			activateSpritePerfect = false;
		}

		// A hit usually takes 10 off the counter and can push it negative; from 3 it becomes −7,
		// and for draws of 0 or more it must climb back through misses before it can be beaten
		// again. A miss adds 1, with occasional extra bumps of 1 or 10.
		if (activateSpritePerfect) {
			if (!GlobalVariable.isRaceMode)
			{
				if (AAUtils.GetRandom100() < 80)
				{
					spritePerfectCount -= 10;
				}
				else
				{
					spritePerfectCount --;
				}
			}
			else
			{
				spritePerfectCount = 0;
			}
		} else {
			spritePerfectCount ++;
			if (!GlobalVariable.isRaceMode)
			{
				if (AAUtils.GetRandom100() < 10)
				{
					spritePerfectCount ++;
				}

				if (AAUtils.GetRandom100() < 3)
				{
					spritePerfectCount += 10;
				}
			}
		}

		spritePerfect.gameObject.SetActive (activateSpritePerfect);

		// If either twin shows a perfect sprite, a coin flip leaves it on exactly one of them.
		if(GlobalVariable.isRaceMode && racePlatformLinked != null)
		{
			if(racePlatformLinked.spritePerfect.gameObject.activeInHierarchy || spritePerfect.gameObject.activeInHierarchy)
			{
				if (AAUtils.GetRandom100() < 50)
				{
					spritePerfect.gameObject.SetActive (true);
					racePlatformLinked.spritePerfect.gameObject.SetActive (false);
				}
				else
				{
					spritePerfect.gameObject.SetActive (false);
					racePlatformLinked.spritePerfect.gameObject.SetActive (true);
				}
			}
		}


		// Diamonds need no earlier extra. The threshold is platform 20 in free play or 2 in a
		// challenge. A hit takes 10 off the counter, floored at 0, so from 4 it goes to 0; a miss
		// adds 1.
		activateDiamond = false;

		if(!activateParticleScale && !activateSpritePerfect)
		{
			int diamondLevelToCheck = 20;
			if(!challengeIsNull)
			{
				diamondLevelToCheck = 2;
			}

			activateDiamond = platformCount > diamondLevelToCheck && Util.GetRandomNumber(0, 10) < diamondCount;
			activateDiamond = activateDiamond && !activateParticleScale && !activateSpritePerfect;
		}

		if(!canShowDiamond)
		{
			activateDiamond = false;
		}

		if (activateDiamond) {
			diamondCollider.enabled = true;
			diamond.gameObject.SetActive(true);
			diamondWasActivated = true;
			diamondCount -= 10;
            if (diamondCount < 0)
            {
                diamondCount = 0;
            }
        } else {
			diamond.gameObject.SetActive (false);
			diamondWasActivated = false;
			diamondCount ++;
		}

		movePlatform = false;

		// The upper bound of the draw that notMovingPlatformCount must beat; a smaller bound makes
		// swings more likely. The steps are divided by defaultLevel using integer division: in
		// free play it falls to 60 above platform 65 and to 20 above 250; in a challenge 65/10 =
		// 6, so it falls to 60 above platform 6.
		float notMovingPlatformPercent = 80;

		notMovingPlatformPercent = 70;

		int defaultLevel = 1;

		if (!challengeIsNull)
		{
			defaultLevel = 10;
		}

		if (platformCount > 65 / defaultLevel)
		{
			notMovingPlatformPercent = 60;
		}

		if (platformCount > 100 / defaultLevel)
		{
			notMovingPlatformPercent = 50;
		}

		if (platformCount > 150 / defaultLevel)
		{
			notMovingPlatformPercent = 40;
		}

		if (platformCount > 200 / defaultLevel)
		{
			notMovingPlatformPercent = 30;
		}

		if (platformCount > 250 / defaultLevel)
		{
			notMovingPlatformPercent = 20;
		}


		int levelToCheckMoving = 50;
		if (!challengeIsNull)
		{
			levelToCheckMoving = 3;
		}

		movePlatform = platformCount > levelToCheckMoving && Util.GetRandomNumber (0, (notMovingPlatformPercent)) < notMovingPlatformCount;
		condPlatMove = false;
		// Blocks a swing if the last swinging platform is too recent. A gap of 0 or 1 always
		// blocks; 2 and 3 block below 300/defaultLevel and 200/defaultLevel; outside
		// crazy-platform challenges, 4 and 5 also block below 100 and 75. For example, in free
		// play a last swing at 60 blocks platform 64, but a last swing at 120 does not block 124.
		if (!challengeIsNull && challengeLevel.gameType == GAME_TYPE.CRAZY_PLATFORM)
		{
			condPlatMove = lastNumberPlatformMoving == platformCount || lastNumberPlatformMoving + 1 == platformCount || (lastNumberPlatformMoving + 2 == platformCount && platformCount < 300 / defaultLevel) || (lastNumberPlatformMoving + 3 == platformCount && platformCount < 200 / defaultLevel);
		}
		else
		{
			condPlatMove = lastNumberPlatformMoving == platformCount || lastNumberPlatformMoving + 1 == platformCount || (lastNumberPlatformMoving + 2 == platformCount && platformCount < 300 / defaultLevel) || (lastNumberPlatformMoving + 3 == platformCount && platformCount < 200 / defaultLevel) || (lastNumberPlatformMoving + 4 == platformCount && platformCount < 100 / defaultLevel) || (lastNumberPlatformMoving + 5 == platformCount && platformCount < 75 / defaultLevel);
		}


		// A blocked swing still raises the counter by Random.Range(1, 6), which is 1 to 5.
		if (condPlatMove)
		{
			notMovingPlatformCount += Random.Range(1, 6);
			movePlatform = false;
		}

		// In crazy-platform challenges every platform from 5 on swings on a GetRandom100 draw
		// below 30, ignoring the counter, the recency check and other extras.
		if (!challengeIsNull && challengeLevel.gameType == GAME_TYPE.CRAZY_PLATFORM)
		{
			movePlatform = platformCount >= 5;
			movePlatform = movePlatform && AAUtils.GetRandom100() < 30;
		}
		else
		{
			movePlatform = movePlatform && !activateDiamond && !activateParticleScale && !activateSpritePerfect;
		}


		if (movePlatform)
		{
			// DOAnimMove repositions from myPos, which was captured before this shift, when it
			// starts the swing.
			Vector3 temp = transform.position;
			temp.x -= 3;
			transform.position = temp;
			// With multiplier 2 the tiers are below 10, 30 and 60. A draw of 45 gives amplitude
			// 1.5 over 1 s; a draw of 70 gives 1 over 0.75 s.
			float rnd = Util.GetRandomNumber(0, 100);
			int multiplier = 2;
			if (rnd < 5 * multiplier)
			{
				DOAnimMove(2.5f, 1.5f);
			}
			else if (rnd < 15 * multiplier)
			{
				DOAnimMove(2, 1.25f);
			}
			else if (rnd < 30 * multiplier)
			{
				DOAnimMove(1.5f, 1);
			}
			else
			{
				DOAnimMove(1, 0.75f);
			}

			// A swing takes a draw from GetRandomNumber(25, 35) off the counter and records this
			// platform for the recency check.
			notMovingPlatformCount -= (int) Util.GetRandomNumber(25, 35);
			lastNumberPlatformMoving = platformCount;
		}
		else
		{
			notMovingPlatformCount ++;
		}

		int platformCountToAnim = 120;
		replacePlatformAnim = platformCount > platformCountToAnim && !movePlatform && !activateDiamond && !activateParticleScale && !activateSpritePerfect;
		replacePlatformAnim = replacePlatformAnim && AAUtils.GetRandom100() < 10;

		replacePlatformAnim = false;

		if (replacePlatformAnim)
		{
			Vector3 playerTargetPos = Player.instance.transform.position;
			myPos = transform.position;
			if (AAUtils.GetRandom100() < 50)
			{
				StartCoroutine(WaitForReplacePlatformAnim(myPos.x - 2));

				myPos.x += 2;
				transform.position = myPos;
			}
			else
			{
				StartCoroutine(WaitForReplacePlatformAnim(myPos.x + 2));

				myPos.x -= 2;
				transform.position = myPos;
			}
		}

		// Spikes appear only in free play or NORMAL challenges and only on platforms with no other
		// extra.
		activateSpkike = false;
		if(challengeIsNull || (!challengeIsNull && challengeLevel.challengeType == CHALLENGE_TYPE.NORMAL) )
		{
			int spikeLevelToCheck = 30;
			if(!challengeIsNull)
			{
				spikeLevelToCheck = 5;
			}

			activateSpkike = !replacePlatformAnim && !movePlatform && !activateDiamond && !activateParticleScale && !activateSpritePerfect;
			// spikeCount is 1 right after a spike, which blocks the next platform and then drops
			// back to 0, so two spikes are never placed back to back.
			activateSpkike = activateSpkike && !(spikeCount > 0);
			// The chance rises with distance: at platform 80 the draw must be below 8, and from
			// platform 200 on it is capped at 20 out of 120.
			activateSpkike = activateSpkike && platformCount > spikeLevelToCheck && Util.GetRandomNumber (0, 120) < Mathf.Min (20, platformCount / 10f);
		}

		if (activateSpkike) {
			spike.gameObject.SetActive (true);
			spike.m_collider.enabled = true;

			spikeCount ++;
		} else {
			spikeCount --;
            if (spikeCount < 0)
            {
                spikeCount = 0;
            }
			spike.gameObject.SetActive (false);
			spike.m_collider.enabled = false;
		}
	}

	/// <summary>
	/// Picks a random direction. Past platform 100, or on any platform in a challenge, the ease
	/// becomes InOutQuad 30% of the time, InOutExpo 30% of the time and otherwise stays InOutQuart.
	/// </summary>
	void DOAnimMove (float moveAmplitude, float moveTime) {

		int direction = AAUtils.GetRandom100() < 50 ? 1 : -1;

		Ease easeType = Ease.InOutQuart;

		float ejectDist = 6.5f;

		int levelCheck = 100;

		if (!challengeIsNull)
		{
			levelCheck = 0;
		}

		if (platformCount > levelCheck)
		{
			float rnd = AAUtils.GetRandom100();
			if (rnd < 30)
			{
				easeType = Ease.InOutQuad;

			}
			else if (rnd < 60)
			{
				easeType = Ease.InOutExpo;
			}
		}



		float defaultPos = myPos.x;
		
		// The platform swings back and forth between targetDef and swingEnd, one moveAmplitude on
		// each side of myPos.x. For example, with myPos.x 0, amplitude 2 and direction 1, it swings
		// from -2 to 2.
		float targetDef = defaultPos - (direction * moveAmplitude);

		Transform player = Player.instance.transform;

		if (lastSpawnPlatform != null && lastSpawnPlatform.gameObject.activeInHierarchy)
		{
			float swingEnd = defaultPos + (direction * moveAmplitude);

			// swingEnd is clamped to within ejectDist (6.5) of the previously spawned platform, so
			// one end of the swing stays reachable from it.
			if (lastSpawnPlatform.myPos.x - swingEnd > ejectDist)
			{
				swingEnd = lastSpawnPlatform.myPos.x - ejectDist;
			}
			else if (lastSpawnPlatform.myPos.x - swingEnd < -ejectDist)
			{
				swingEnd = lastSpawnPlatform.myPos.x + ejectDist;
			}
			// Snaps to targetDef, then loops to swingEnd and back forever after a random delay;
			// only transform.DOKill in Init or DisableAllEffects stops it. No swing starts without
			// an active lastSpawnPlatform.
			transform.position = new Vector3 (targetDef, transform.position.y, transform.position.z);
			transform.DOMoveX (swingEnd , moveTime).SetLoops (-1, LoopType.Yoyo).SetEase(easeType).SetDelay(Util.GetRandomNumber(0, 2));
		}
	}

	/// <summary>
	/// Polls once per frame until the player is within 15 units, then slides to targetPos over 0.2
	/// × ratioSpeed × 0.8, which is 0.16 s at ratioSpeed 1.
	/// </summary>
	IEnumerator WaitForReplacePlatformAnim(float targetPos)
	{
		while(true)
		{
			float dist = Vector3.Distance(Player.instance.transform.position, transform.position);

			if (dist < 15)
			{
				break;
			}

			yield return null;
		}

		transform.DOMoveX(targetPos, 0.2f * GlobalVariable.ratioSpeed * 0.8f);
	}

	/// <summary>
	/// Kills the cylinder and transform tweens, including an endless swing, and hides every extra.
	/// The bonus letter and flag are left as they are.
	/// </summary>
	public void DisableAllEffects()
	{
		m_renderer_cylinder.DOKill();
		transform.DOKill();

		if (spike != null)
		{
			spike.gameObject.SetActive(false);
			spike.spikeContainer.DOKill();
			spike.m_collider.enabled = false;
		}

		jumpEffect.gameObject.SetActive(false);
		diamond.gameObject.SetActive(false);
		spritePerfectEffect.SetActive(false);
		spritePerfect.gameObject.SetActive(false);
		particleEffectScaleToPick.SetActive(false);
		diamondWasActivated = false;
	}

	/// <summary>
	/// After the effects are cleared, the scale is restored and Reset zeroes the position, ready
	/// for the next use from the pool.
	/// </summary>
	void OnDisable () {
		DisableAllEffects();

		transform.localScale = Vector3.one;

		Reset ();
	}

	/// <summary>
	/// Reacts to a landing. A live spike counts as a success and returns early with confetti. With
	/// justDoJumpEffect, IDLE is reported and the method stops. A perfect sprite reports FAIL
	/// outside fever, then stretches the jump effect and resets the perfect state. Anything else is
	/// an idle bounce.
	/// </summary>
	public void OnPlayerBounce (Vector3 bouncePosition, bool justDoJumpEffect = false) {
		splash.DOAnim (bouncePosition);

		if (particleEffectScaleToPick.gameObject.activeInHierarchy) {
			ListenerManager.onPerfectScale.Invoke(false);
		}

		DOAnimBounce ();

		// The collider is turned off first so the same spike cannot score twice.
		if (spike.m_collider.enabled) {
			spike.m_collider.enabled = false;

			spike.HideMe();

			MMVibrationManager.Haptic (HapticTypes.HeavyImpact);
			ListenerManager.onPerfectSuccess.Invoke (PerfectSuccessType.SUCCESS);
			ListenerManager.onPerfect.Invoke (spike.transform.position);

			ParticleSystem particle = PoolManager.instance.GetExplosionConfettiParticle ();
			particle.transform.position = spike.transform.position + (Vector3.up * 1);
			particle.gameObject.SetActive (true);
			return;
		}
		else if (jumpEffect != null) {
			jumpEffect.gameObject.SetActive (true);
		}

		if(justDoJumpEffect)
		{
			ListenerManager.onPerfectSuccess.Invoke (PerfectSuccessType.IDLE);
			return;
		}

		if (spritePerfect.gameObject.activeInHierarchy) {

			if (!GlobalVariable.isFeverMode)
			{
				ListenerManager.onPerfectSuccess.Invoke (PerfectSuccessType.FAIL);
			}

			MMVibrationManager.Haptic (HapticTypes.LightImpact);
			DOPerfectEffect (1);

			ListenerManager.onResetPerfect.Invoke (bouncePosition);

			if (!GlobalVariable.isRaceMode)
			{
				// Outside race mode the sprite shrinks away and its scale is restored for the next
				// use.
				spritePerfect.transform.DOScale (Vector3.zero, 0.15f).OnComplete (() => {
					spritePerfect.gameObject.SetActive (false);
					spritePerfect.transform.localScale = Vector3.one;
				});
			}
		} else {
			ListenerManager.onIdleBounce.Invoke(bouncePosition);
			MMVibrationManager.Haptic (HapticTypes.LightImpact);
		}
	}

	/// <summary>
	/// Sinks the platform 10 units below its current y over 1 s.
	/// </summary>
	public void DOAnimBounce () {
		transform.DOMoveY (transform.position.y - 10, 1).SetEase (Ease.InBack);
	}

	int perfectCount = 1;

	/// <summary>
	/// Stores the onAddPoint count plus one for the next jump effect.
	/// </summary>
	void OnPerfectCount (int count) {
		perfectCount = count + 1;
	}

	/// <summary>
	/// Stretches the jump effect's height to the square root of perfectCount, then yoyos back and
	/// hides it. A count of 8 gives perfectCount 9 and a height of 3.
	/// </summary>
	public void DOPerfectEffect (int point) {

		float testPerfectCount = perfectCount;

		testPerfectCount = Mathf.Sqrt(testPerfectCount);

		jumpEffect.DOScale (new Vector3(defaultEffectScale.x, testPerfectCount, defaultEffectScale.z), 0.2f).SetLoops (2, LoopType.Yoyo).OnComplete (() => {
			jumpEffect.gameObject.SetActive (false);
		});
	}

	/// <summary>
	/// Lerps toward width x with t = deltaTime × 50; at 60 fps t is about 0.83, so most of the
	/// change happens in one call. It is ignored during fever and copied to the twin.
	/// </summary>
	public void SetCubeScale (float x) {

		if (cube != null)
		{
			if(!GlobalVariable.isFeverMode)
			{
				cube.localScale = Vector3.Lerp(cube.localScale, new Vector3(x, defaultScale.y, x), Time.deltaTime * 50);

				if (racePlatformLinked != null)
				{
					racePlatformLinked.cube.localScale = cube.localScale;
				}
			}
		}

	}

	/// <summary>
	/// Outcomes of the last Init roll.
	/// </summary>
	public bool replacePlatformAnim;
	public bool activateSpkike;

	public bool movePlatform;

	bool condPlatMove;

	public bool activateParticleScale;
	public bool activateDiamond;
	public bool activateSpritePerfect;

	public Vector3 defaultEffectScale;
	/// <summary>
	/// Starts as true, so free-play thresholds apply until a challenge is selected.
	/// </summary>
	public bool challengeIsNull = true;

	/// <summary>
	/// Only in fever mode. It restarts the 0.3 s widening tween, clamps x to between 3.840428 and
	/// 5, then nudges the width by a small Lerp step of deltaTime × 0.1.
	/// </summary>
	public void SetCubeScaleFEVER(float x)
	{
		if (GlobalVariable.isFeverMode)
		{
			OnFeverModeStart();

			if(cube != null)
			{
				if(x < 3.840428f)
				{
					x = 3.840428f;
				}

				if (x > 5)
				{
					x = 5;
				}

				cube.localScale = Vector3.Lerp(cube.localScale, new Vector3(x, defaultScale.y, x), Time.deltaTime * 0.1f);
			}
		}
	}

	public float GetCurrentScalePlatform()
	{
		return cube.localScale.x;
	}

	/// <summary>
	/// Runs on every player move. Once the player is more than 2 units past an uncollected diamond,
	/// its collider is turned off and a miss is reported once. More than 20 units past the
	/// platform, the platform is despawned.
	/// </summary>
	void DoCheckVisibility (Vector3 playerPosition) {

        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

		if (diamond.gameObject.activeInHierarchy && diamondCollider.enabled) {
			if (playerPosition.z > transform.position.z + 2.0f) {
				diamondCollider.enabled = false;
				ListenerManager.onDiamiond.Invoke (-1, false);
			}
		}

		if (Player.instance.transform.position.z > transform.position.z + 20.0f) {
			DODestroy ();
		}
	}

	void DOScale (float x) {
		SetCubeScale (x);
	}

	/// <summary>
	/// With FORCE_FEVER, a letter that was shown but not collected is handed back to BonusManager
	/// and alreadyShow is cleared, so it can appear again. Deactivation runs OnDisable before the
	/// despawn event fires.
	/// </summary>
	void DODestroy () {

		if (spike != null)
		{
			spike.gameObject.SetActive (false);
			spike.spikeContainer.DOKill();
			spike.m_collider.enabled = false;
		}

		if (Debug.instance.FORCE_FEVER)
		{
			if (bonus.gameObject.activeInHierarchy)
			{
				bonus.gameObject.SetActive(false);

				BonusManager.instance.RefreshFromPlatform(platformCount);
				BonusManager.instance.alreadyShow = false;
			}
		}
		else
		{
			bonus.gameObject.SetActive(false);
		}

		gameObject.SetActive (false);
		ListenerManager.onDespawPlatform.Invoke (this);
	}
}

}
