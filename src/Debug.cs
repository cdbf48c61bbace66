using UnityEngine;

/// <summary>
/// Feature switches set in the start-up scene; the scripts read them through instance.
/// </summary>
public class Debug : MonoBehaviour
{
    public static Debug instance;

    public bool FORCE_FEVER;
    public bool FORCE_LEVELS;
    public bool FORCE_ACTIVATE_DAILY_GIFT;
    public bool FORCE_ACTIVATE_WHEEL_OF_FORTUNE;
    public bool FORCE_ACTIVATE_GAME_OVER_MENU;
    public bool FORCE_ACTIVATE_TOUCHV3;
    public bool CONTINUE_DELAY;
    public bool COUNTDOWN_5_CONTINUE_DELAY_2;
    public bool AB_TEST_CONTROLL;

    void Awake()
    {
        instance = this;
    }
}
