/*
 * Animates a UI button when pressed and switches whether it can be clicked as the game state
 * changes. Awake stores the starting scale and the Button. Start subscribes to ListenerManager
 * events: game start disables the button, while game over, scene loaded and scene loading
 * re-enable it. OnDestroy removes the same listeners. OnClicked plays a haptic, raises onClick and
 * runs a short scale tween that blocks touch and disables the button until the tween completes.
 */
using DG.Tweening;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;

public class ButtonAnimation : MonoBehaviour
{
    public Vector3 defaultLocalScale;

    public Button button;
    
    private Tweener twenner;

    private void Awake()
    {
        // The scale is captured once, so every press returns to the scale the button had at load
        // rather than to a scale left over from an earlier tween.
        defaultLocalScale = transform.localScale;
        button = GetComponent<Button>();
    }

    private void OnEnable()
    {
        // Kills any press tween still on the transform when the object is re-enabled; twenner is
        // not cleared here, so the next OnClicked kills again, which is harmless.
        if (twenner != null)
            transform.DOKill();
    }

    private void Start()
    {
        ListenerManager.onGameStart.AddListener(OnGameStart);
        ListenerManager.onSceneLoaded.AddListener(OnGameOver);
        ListenerManager.onGameOver.AddListener(OnGameOver);
        ListenerManager.onSceneLoading.AddListener(OnGameOver);
        ListenerManager.onUpdateWorldBuilder.AddListener(OnUpdateWorldBuilder);
    }

    private void OnDestroy()
    {
        ListenerManager.onGameStart.RemoveListener(OnGameStart);
        ListenerManager.onSceneLoaded.RemoveListener(OnGameOver);
        ListenerManager.onGameOver.RemoveListener(OnGameOver);
        ListenerManager.onSceneLoading.RemoveListener(OnGameOver);
        ListenerManager.onUpdateWorldBuilder.RemoveListener(OnUpdateWorldBuilder);
    }

    void OnUpdateWorldBuilder(int level)
    { }

    void OnGameStart()
    {
        // Awake normally sets the field, but it is public and can be cleared, so it is fetched
        // again before use.
        if (button == null) button = GetComponent<Button>();
        if (button == null) return;
        button.interactable = false;
    }

    void OnGameOver()
    {
        if (button == null) button = GetComponent<Button>();
        if (button == null) return;
        button.interactable = true;
    }

    void SetInterectable()
    {
        if (button == null) button = GetComponent<Button>();
        if (button != null)
        {
            button.interactable = true;
            if (button.image != null)
                button.image.raycastTarget = true;
        }
    }

    void SetNonInterectable()
    {
        if (button == null) button = GetComponent<Button>();

        if (button != null)
        {
            button.interactable = false;
            if (button.image != null)
                button.image.raycastTarget = false;
        }
    }

    public void OnClicked()
    {
        MMVibrationManager.Haptic(HapticTypes.LightImpact);


        // Killing the previous tween first lets rapid presses restart the bounce instead of
        // stacking scale tweens.
        if (twenner != null) transform.DOKill();
        ListenerManager.onClick.Invoke();
        // Two yoyo loops of .1s shrink the button to 85% and back over .2s in total, for example
        // from 1 to .85 to 1. SetUpdate(true) runs the tween on unscaled time, so it still plays
        // while Time.timeScale is 0.
        twenner = transform.DOScale(defaultLocalScale * .85f, .1f).SetUpdate(true).SetLoops(2, LoopType.Yoyo).OnStart(() =>
             {
                 // Touch is blocked and the button disabled when the bounce begins, so a second
                 // press cannot land mid-animation.
                 ListenerManager.doBlockTouch.Invoke(true);
                 SetNonInterectable();
             }).OnUpdate(

                     () => { ListenerManager.doBlockTouch.Invoke(true); }

                 )
             .OnComplete(() =>
             {
                 // Touch input and the button are released only when the tween completes; a tween
                 // killed early skips this callback.
                 ListenerManager.doBlockTouch.Invoke(false);
                 SetInterectable();
                 // The exact stored scale is set again, and twenner is nulled so OnEnable and the
                 // next press skip DOKill.
                 transform.localScale = defaultLocalScale;
                 twenner = null;
             });
    }

}
