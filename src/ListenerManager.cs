/*
 * Declares the game's static UnityEvents, grouped by payload type. Scripts invoke them and listen
 * on them instead of holding references to each other. GameManager adds its listeners in Start and
 * removes them in OnDestroy. Because the events are static, they outlive the game scene that is
 * reloaded after each run.
 */
using UnityEngine;
using UnityEngine.Events;
using TalroDor.Boing;
using TalroDor.Boing.Challenges;

/// <summary>
/// The game's event hub. The events are static, so scripts may subscribe before the hub wakes;
/// instance tells that the start-up scene is up. The hub is kept across scene loads.
/// </summary>
public class ListenerManager : MonoBehaviour
{
    public static ListenerManager instance;

    /// <summary>
    /// GameManager invokes onGameStart after the first rows are spawned. It invokes onGameOver only
    /// from GameOver, after the score is saved, so a finished endless level or a won challenge does
    /// not raise it.
    /// </summary>
    public static UnityEvent onGameStart = new UnityEvent();
    public static UnityEvent onGameOver = new UnityEvent();
    public static UnityEvent onPlayerBounce = new UnityEvent();
    /// <summary>
    /// Raised by a scene reload that does not wait for the restart button; onSceneLoaded is raised
    /// at the end of GameManager.Start.
    /// </summary>
    public static UnityEvent onSceneLoading = new UnityEvent();
    public static UnityEvent onSceneLoaded = new UnityEvent();
    public static UnityEvent onClick = new UnityEvent();
    public static UnityEvent onCollectBonus = new UnityEvent();
    /// <summary>
    /// Adds one diamond to the saved total without raising onDiamiond.
    /// </summary>
    public static UnityEvent onAdd1Diamond = new UnityEvent();
    public static UnityEvent onContinueSuccess = new UnityEvent();
    public static UnityEvent onOpenShop = new UnityEvent();
    public static UnityEvent onCloseShop = new UnityEvent();
    public static UnityEvent onClickDailyGiftStart = new UnityEvent();
    public static UnityEvent onClickDailyGiftEnd = new UnityEvent();
    public static UnityEvent onFeverModeStart = new UnityEvent();
    /// <summary>
    /// These set GlobalVariable.isFeverMode, which Miss checks to end fever on a fall.
    /// </summary>
    public static UnityEvent onFeverModeEnd = new UnityEvent();
    public static UnityEvent onAnimFadeInStart = new UnityEvent();
    public static UnityEvent onAnimFadeInEnd = new UnityEvent();
    public static UnityEvent onAnimFadeOutStart = new UnityEvent();
    public static UnityEvent onAnimFadeOutEnd = new UnityEvent();

    public static UnityEvent<bool> onRaceModeClicked = new UnityEvent<bool>();
    public static UnityEvent<bool> onNightMode = new UnityEvent<bool>();
    /// <summary>
    /// true while a run is on grows the platforms in play.
    /// </summary>
    public static UnityEvent<bool> onPerfectScale = new UnityEvent<bool>();
    /// <summary>
    /// While true, a tap on the menu does not start a run.
    /// </summary>
    public static UnityEvent<bool> doBlockTouch = new UnityEvent<bool>();

    /// <summary>
    /// Carries 1 plus the perfect streak: a second perfect landing in a row gives 3.
    /// </summary>
    public static UnityEvent<int> onAddPoint = new UnityEvent<int>();
    /// <summary>
    /// Carries the new level, already saved.
    /// </summary>
    public static UnityEvent<int> onEndlessLevelChanged = new UnityEvent<int>();
    public static UnityEvent<int> onUpdateWorldBuilder = new UnityEvent<int>();
    public static UnityEvent<int> onUpdateWorldBuilderDone = new UnityEvent<int>();

    public static UnityEvent<float> onPlatformScale = new UnityEvent<float>();
    public static UnityEvent<float> onFeverCountdown = new UnityEvent<float>();

    /// <summary>
    /// Raised on every frame of a hop with the ball's new position.
    /// </summary>
    public static UnityEvent<Vector3> onPlayerMove = new UnityEvent<Vector3>();
    public static UnityEvent<Vector3> onIdleBounce = new UnityEvent<Vector3>();
    public static UnityEvent<Vector3> onPerfect = new UnityEvent<Vector3>();
    public static UnityEvent<Vector3> onResetPerfect = new UnityEvent<Vector3>();

    public static UnityEvent<string> onUpdateCurrentCharacter = new UnityEvent<string>();
    public static UnityEvent<string> onUpdateCurrentPlatform = new UnityEvent<string>();
    public static UnityEvent<string> onUpdateCurrentCamera = new UnityEvent<string>();

    /// <summary>
    /// Diamonds won or lost and whether it was a success; a diamond passed by gives (-1, false).
    /// </summary>
    public static UnityEvent<int, bool> onDiamiond = new UnityEvent<int, bool>();

    public static UnityEvent<Platform> onSpawnPlatform = new UnityEvent<Platform>();
    public static UnityEvent<Platform> onDespawPlatform = new UnityEvent<Platform>();
    /// <summary>
    /// Only PERFECT_ON_CIRCLE raises GameManager's streak.
    /// </summary>
    public static UnityEvent<PerfectSuccessType> onPerfectSuccess = new UnityEvent<PerfectSuccessType>();
    public static UnityEvent<ChallengeLevel> onSelectChallenge = new UnityEvent<ChallengeLevel>();
    public static UnityEvent<CHALLENGE_CAMERA> onClickedChallengeCameraType = new UnityEvent<CHALLENGE_CAMERA>();

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
