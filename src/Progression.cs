/*
 * Tracks the cumulated score against a target of targetDefault times the saved level and shows it
 * as an avatar moving along a row of fill images. UpdateProgression runs every frame and shows the
 * wheel-of-fortune button once the score reaches the target. Opening the wheel spawns its prefab,
 * copies its UI references into this component, raises the level and resets the score. When the
 * wheel stops, CollectReward shows the prize, and claiming it (doubled after a watched video)
 * destroys the wheel and gives the diamonds to the GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using I2.MiniGames;
using TMPro;

public class Progression : MonoBehaviour
{
    public GameObject wheelOfFortunePrefab;

    public GameObject wheelOfFortuneCanvas;
    public PrizeWheel _Game;
    public GameObject imageCongratulation;
    public Button buttonLaunch; 
    public Button buttonCongratulationClaim;
    public Button buttonCongratulationClaimX2;

    public float progression;
    public GameObject buttonWheelOfFortune;
    public GameObject imageRayonFade;

    /// <summary>
    /// CollectReward and DestroyWheelOfFortune act on the fields filled here, so each spawn points
    /// them at the newest clone. Init receives the level before OnClickedOpenWheelOfFortune
    /// increments it.
    /// </summary>
    public void SpawnWheelOfFortune()
    {
        var clone = GameObject.Instantiate(wheelOfFortunePrefab);
        var helper = clone.GetComponent<WheelOfFortuneHelper>();

        wheelOfFortuneCanvas = helper.wheelOfFortuneCanvas;
        _Game = helper._Game;
        imageCongratulation = helper.imageCongratulation;
        buttonLaunch = helper.buttonLaunch;

        textCongratulation = helper.textCongratulation;
        buttonCongratulationClaim = helper.buttonCongratulationClaim;
        buttonCongratulationClaimX2 = helper.buttonCongratulationClaimX2;
        imageCongratulation.gameObject.SetActive(false);

        _Game._OnFinishSpinning.AddListener(CollectReward);

        buttonCongratulationClaim.onClick.AddListener(OnClickedButtonCongratulation);
        buttonCongratulationClaimX2.onClick.AddListener(OnClickedButtonCongratulationWithRewarded);

        helper.Init(level);
    }

    /// <summary>
    /// Removes the listeners added at spawn, destroys the canvas and clears the references. The
    /// null checks let it run when no wheel exists, and any exception is swallowed.
    /// </summary>
    public void DestroyWheelOfFortune()
    {

        try
        {
            if (_Game != null && _Game._OnFinishSpinning != null)
                _Game._OnFinishSpinning.RemoveAllListeners();
            if (buttonCongratulationClaim != null && buttonCongratulationClaim.onClick != null)
                buttonCongratulationClaim.onClick.RemoveAllListeners();
            if (buttonCongratulationClaimX2 != null && buttonCongratulationClaimX2.onClick != null)
                buttonCongratulationClaimX2.onClick.RemoveAllListeners();
            if (wheelOfFortuneCanvas != null)
                Destroy(wheelOfFortuneCanvas.gameObject);

            wheelOfFortuneCanvas = null;
            _Game = null;
            imageCongratulation = null;
            buttonLaunch = null;
        }
        catch (System.Exception)
        { }
        
       
    }

   

    public GameObject buttonUnlockLevel;
    public int buttonUnlockLevel_count;
    /// <summary>
    /// The button is hidden as soon as the video is requested, whatever the video's result.
    /// </summary>
    public void OnClickedUnlockLevel()
    {
        VoodooSauce.ShowRewardedVideo(OnCompleteRewardedVideo_OnClickedUnlockLevel);
        buttonUnlockLevel.gameObject.SetActive(false);
    }
    void OnCompleteRewardedVideo_OnClickedUnlockLevel(bool success)
    {
        if(success)
        {
            // Forcing the score one above the target makes the next UpdateProgression treat the
            // target as reached; at level 2 the target is 1000, so the score becomes 1001.
            Util.ForceCumulatedScore((int)targetPoint + 1);
        }
    }

    void OnClickedButtonCongratulationWithRewarded()
    {
        VoodooSauce.ShowRewardedVideo(OnClickedButtonCongratulationWithRewardedCallBack);
    }
    void OnClickedButtonCongratulationWithRewardedCallBack(bool success)
    {
        if (success)
        {
            // Only a watched video doubles the prize, for example 40 becomes 80; the claim goes
            // ahead either way.
            rewardDiamonds *= 2;
        }
        OnClickedButtonCongratulation();
    }

    /// <summary>
    /// The wheel is destroyed before the diamonds are granted. With the debug game-over flag off,
    /// touch stays blocked while the success animation plays. The animation's end callback unblocks
    /// touch, raises the daily-gift end event and resets rewardDiamonds to -1.
    /// </summary>
    public void OnClickedButtonCongratulation()
    {
        DestroyWheelOfFortune();
        GameObject.FindObjectOfType<TalroDor.Boing.GameManager>().SpawnDiamondSuccess(rewardDiamonds, true);
        if (!Debug.instance.FORCE_ACTIVATE_GAME_OVER_MENU)
        {
            ListenerManager.onClickDailyGiftStart.Invoke();
            ListenerManager.doBlockTouch.Invoke(true);
            GameObject.FindObjectOfType<TalroDor.Boing.GameManager>().AnimPlayerSuccess(() => { ListenerManager.doBlockTouch.Invoke(true); }, () => { ListenerManager.doBlockTouch.Invoke(false); ListenerManager.onClickDailyGiftEnd.Invoke(); rewardDiamonds = -1; });

        }
        else
        {
            ListenerManager.doBlockTouch.Invoke(false);
            rewardDiamonds = -1;
        }

    }

    public TextMeshProUGUI textCongratulation;

    int rewardDiamonds = -1;
    /// <summary>
    /// The listener is removed first so that a later finish event does not run this again. The
    /// reward's Probability is truncated to int and used as the diamond amount, so 25.7 gives 25.
    /// Each translation falls back to English when it is empty or throws.
    /// </summary>
    public void CollectReward(int Index)
    {
        _Game._OnFinishSpinning.RemoveListener(CollectReward);
        MiniGame_Reward reward = _Game.mRewards[Index];
        rewardDiamonds = (int)reward.Probability;

        string congratulation_string = string.Empty;
        try
        {
            congratulation_string = AALocalizationManager.instance.Translate("CONGRATULATION_WHEEL");
            if (string.IsNullOrEmpty(congratulation_string))
                congratulation_string = "Congratulations! You earn";
        }
        catch(System.Exception) { congratulation_string = "Congratulations! You earn"; }

        string diamond_string = string.Empty;


        try
        {
            diamond_string = AALocalizationManager.instance.Translate("DIAMONDS");
            if (string.IsNullOrEmpty(diamond_string))
                diamond_string = "diamonds";
        }
        catch (System.Exception) { diamond_string = "diamonds"; }

        var text = string.Format("{0}\n{1} {2}", congratulation_string, ((int)reward.Probability).ToString(), diamond_string);
        textCongratulation.SetText(text);

        imageCongratulation.SetActive(true);
    }

    /// <summary>
    /// Every read reloads the value from PlayerPrefs, where the default is 1, and clamps it to at
    /// least 1. Writing 0 or less stores 1.
    /// </summary>
    public int level { get { m_level = PlayerPrefs.GetInt("Progression_Level", 1); if (m_level < 1) m_level = 1; return m_level; } set { m_level = value; if (m_level < 1) m_level = 1;  PlayerPrefs.SetInt("Progression_Level", m_level); } }
    public int m_level;
    public float targetPoint;
    public float targetDefault = 500f;

    /// <summary>
    /// The wheel is spawned before the level is incremented. The score is then reset, so the
    /// closing UpdateProgression compares 0 with the new, larger target.
    /// </summary>
    public void OnClickedOpenWheelOfFortune()
    {
        VoodooSauce.HideCrossPromo();
        EventManager.OnClickedWheelOfFortune(level);
        SpawnWheelOfFortune();
        level += 1;
        textLevel.SetText(level.ToString());
        Util.ResetCumulatedScore();
        buttonWheelOfFortune.gameObject.SetActive(false);
        wheelOfFortuneCanvas.gameObject.SetActive(true);
        buttonLaunch.enabled = true;
        imageRayonFade.gameObject.SetActive(false);
        UpdateProgression();
    }
    public float cumulatedPoint;

    public RectTransform fillImagesParent;
    public RectTransform fillImageFirst;
    public RectTransform fillImageLast;

    public RectTransform avatar;

    public Color normal;
    public Color colored;

    public CanvasGroup canvasGroup;
    /// <summary>
    /// The first and last children of fillImagesParent mark the two ends of the avatar's track.
    /// With a single child, both ends are the same point.
    /// </summary>
    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        buttonUnlockLevel.SetActive(false);
        fillImageFirst = fillImagesParent.GetChild(0).GetComponent<RectTransform>();
        fillImageLast = fillImagesParent.GetChild(fillImagesParent.childCount - 1).GetComponent<RectTransform>();
    }

    /// <summary>
    /// Waits until the A/B testing instance exists, plus one more frame. It then keeps the object
    /// only when the debug flag forces the wheel on.
    /// </summary>
    IEnumerator Start()
    {
        while (true)
        {
            if (VoodooSauceABTesting.instance != null)
                break;
            yield return null;
        }

        yield return null;

        bool shouldContinue = false;
        if (Debug.instance.FORCE_ACTIVATE_WHEEL_OF_FORTUNE)
        {
            shouldContinue = true;
        }
        else
        {

            
            shouldContinue = false;
            Destroy(this.gameObject);
            
            
        }

        if (shouldContinue)
        {
            UpdateProgression();
        }
    }
    /// <summary>
    /// The unlock button is offered only above 30% progress and only when a rewarded video is
    /// available. Without the A/B testing instance, the video counts as unavailable.
    /// </summary>
    void OnEnable()
    {
        UpdateProgression();
        textLevel.SetText(level.ToString());
        bool isAvailable = false;
        if (VoodooSauceABTesting.instance == null) { }
        else
        {
            isAvailable = VoodooSauce.IsRewardedVideoAvailable();
        }
        if (progression > 0.3f && isAvailable)
        {
            buttonUnlockLevel.gameObject.SetActive(true);
        }
        else
        {
            buttonUnlockLevel.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Alpha is reset before activation so the 0.3 s fade always starts from transparent.
    /// </summary>
    public void Show()
    {
        canvasGroup.alpha = 0;
        this.gameObject.SetActive(true);
        canvasGroup.DOFade(1, 0.3f);
    }

    public void Hide()
    {
        canvasGroup.DOFade(0, 0.3f).OnComplete(() => { this.gameObject.SetActive(false); });
    }

    void SetTargetPoint()
    {
        targetPoint = targetDefault * level;
    }

    public TextMeshProUGUI textLevel;
    void Update()
    {
        UpdateProgression();
    }

    void UpdateProgression()
    {
        SetTargetPoint();
        cumulatedPoint = Util.GetCumulatedScore();
        progression = cumulatedPoint / targetPoint;

        if (cumulatedPoint >= targetPoint)
        {
            VoodooSauce.HideCrossPromo();
            buttonWheelOfFortune.gameObject.SetActive(true);
            imageRayonFade.gameObject.SetActive(true);

            buttonUnlockLevel.gameObject.SetActive(false);
        }
        else
        {
            buttonWheelOfFortune.gameObject.SetActive(false);
            imageRayonFade.gameObject.SetActive(false);
        }

        // Clamped to the range 0 to 1 for drawing only; 750 points against a target of 500 gives
        // 1.5, which is drawn as 1.
        if (progression < 0)
            progression = 0;

        if (progression > 1)
            progression = 1;


        // Linear interpolation between the end fill images; a progression of 0.5 puts the avatar
        // halfway.
        avatar.position = fillImageFirst.position + progression * (fillImageLast.position - fillImageFirst.position);


        // While the wheel button is shown, every segment is colored. Otherwise a segment is
        // colored only if its x lies left of the avatar's x.
        foreach (RectTransform child in fillImagesParent)
        {
            if (buttonWheelOfFortune.gameObject.activeInHierarchy)
            {
                child.GetComponent<Image>().color = colored;
            }
            else
            {
                child.GetComponent<Image>().color = child.position.x < avatar.position.x ? colored : normal;
            }

        }
    }




}
